/*
 * Connects the drag-trigger tutorial to the scene's PossesionCardDragManager. RegisterRelation and
 * UnRegisterRelation each look up the manager again and add or remove handlers for its start and
 * end events; if no manager is found, nothing is wired. Once the threshold is crossed,
 * SetupDragStart hides this card, looks up possession info for m_CardIdArt and asks the manager to
 * begin a drag. The manager's start event moves the dragging card in front of the tutorial UI, and
 * its end event resets the press state through OnEventDragEnd.
 */
using SystemTutorial;
using UnityEngine;
using UnityEngine.Assertions;

namespace DeckEdit
{
    /// <summary>
    /// デッキ編集シーンでの所持カードをドラッグを行うチュートリアル
    /// </summary>
    public class PossesionCardDragTriggerTutorial : DragTriggerTutorial
    {
        #region extends functions

        /// <summary>
        /// リレーションを登録
        /// </summary>
        protected override void RegisterRelation()
        {
            var manager = FindObjectOfType<PossesionCardDragManager>();
            if (manager != null)
            {
                manager.EventDragStart += OnEventDragStart;
                manager.EventDragEnd += OnEventDragEnd;
            }
        }

        /// <summary>
        /// リレーションを解除
        /// </summary>
        protected override void UnRegisterRelation()
        {
            var manager = FindObjectOfType<PossesionCardDragManager>();
            if (manager != null)
            {
                // Removes the same method groups that RegisterRelation added, so the manager stops
                // calling this component after OnDestroy.
                manager.EventDragStart -= OnEventDragStart;
                manager.EventDragEnd -= OnEventDragEnd;
            }
        }

        /// <summary>
        /// 指定したカードidでドラッグを開始するように設定する
        /// </summary>
        protected override void SetupDragStart()
        {
            this.gameObject.SetActive(false);
            // Clears the pressed state, so the hidden card does not stay pressed while the manager
            // takes over the drag.
            isPressed = false;
            // The tutorial card id is cast to uint to build the CardID used for the possession
            // lookup.
            var info = UserPossessionCardDataManager.Instance.GetInfo(new CardID((uint)this.m_CardIdArt, false));
            var manager = FindObjectOfType<PossesionCardDragManager>();
            manager.TryBeginPossesionCardDrag(info);
        }

        /// <summary>
        /// ドラッグ可能になった際に、親オブジェクトをUIManagerに付け替え、シーンの最前面に移動させる。
        /// </summary>
        protected override void OnEventDragStart(CardID cardID)
        {
            DraggingCardController draggingCardDeckEdit = FindObjectOfType<DraggingCardController>();
            TutorialUIManager tutorialUIManager = FindObjectOfType<TutorialUIManager>();
            if (draggingCardDeckEdit != null && tutorialUIManager != null)
            {
                // Moves the dragging card under the TutorialUIManager, so it is drawn within the
                // tutorial UI.
                draggingCardDeckEdit.transform.SetParent(tutorialUIManager.transform);
                // As the last sibling it renders on top of the other children of the tutorial UI.
                draggingCardDeckEdit.GetComponent<RectTransform>().SetAsLastSibling();
            }
        }

        #endregion

    }
}
