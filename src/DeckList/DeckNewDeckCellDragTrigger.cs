/*
 * Long-tap button on the new-deck cell of the deck list. Releasing it creates a deck unless delete
 * or rename mode is active, and leaving the cell cancels the press.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace DeckList
{
    /// <summary>
    /// デッキリストのトリガーを継承したデッキ追加用（長押しボタンを実装）
    /// </summary>
    public class DeckNewDeckCellDragTrigger : LongTapButton
    {
        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);

            // pressed is read after the base handler runs. A press that was cancelled on exit, or
            // a disabled component, stops here without creating a deck.
            if (!pressed || !enabled) return;

            if (!SingletonMonoBehaviour<DeckDragManager>.Instance.isDeleteMode && !SingletonMonoBehaviour<DeckDragManager>.Instance.isEditDeckNameMode)
            {
                SingletonMonoBehaviour<DeckListController>.Instance.CreateDeck();
                return;
            }
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);

            if (pressed == true)
            {
                pressed = false;
            }
        }
    }
}
