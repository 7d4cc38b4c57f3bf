/*
 * Decides what a completed tap on a deck cell does, based on the drag manager's mode flags. A
 * release during an exchange drag only clears the exchange flag. Otherwise, delete mode opens the
 * delete dialog, name-edit mode opens the rename dialog, and in any other case the deck is
 * selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace DeckList
{
    public class DeckDragTrigger : LongTapButton
    {
        [SerializeField]
        DeckCell deckCell = null;

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            // Leaving the cell clears pressed (see OnPointerExit), so releasing after dragging off
            // the cell does nothing.
            if (!pressed || !enabled)
            {
                return;
            }

            // Exchange takes precedence over the other modes: the release only resets the flag and
            // opens no dialog.
            if (!SingletonMonoBehaviour<DeckDragManager>.Instance.isExchangeDeck)
            {
                if (SingletonMonoBehaviour<DeckDragManager>.Instance.isDeleteMode)
                {
                    SingletonMonoBehaviour<DeckDragManager>.Instance.OpenDeleteDeckDialog(deckCell);
                }
                else if (SingletonMonoBehaviour<DeckDragManager>.Instance.isEditDeckNameMode)
                {
                    SingletonMonoBehaviour<DeckDragManager>.Instance.OpenEditDeckNameDialog(deckCell);
                }
                else
                {
                    deckCell.SelectDeck();
                    Debug.Log("OnSelect");
                }
            }
            else
            {
                SingletonMonoBehaviour<DeckDragManager>.Instance.isExchangeDeck = false;
            }
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            // Leaving the cell while pressed cancels the press and re-enables cells and buttons.
            if (pressed)
            {
                pressed = false;

                SingletonMonoBehaviour<DeckDragManager>.Instance.SetEnableDeckCell(true);
                SingletonMonoBehaviour<DeckDragManager>.Instance.SetEnableButtons(true);

            }
        }
    }
}
