/*
 * Lets a dragged hand card be dropped onto another hand card for an override. The drop is checked
 * against the lock flag, the player's turn and the dropped card's override list. When the checks
 * pass, the dropped card stops moving and is used, and the player's UnitOverride receives the
 * target card index and the dropped card index.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Events.Custom;

namespace Battle
{
    /// <summary>
    /// The card this component sits on is the override target.
    /// </summary>
    [RequireComponent(typeof(HandCardController))]
    public class OverrideController : MonoBehaviour, IDropHandler
    {
        private HandCardController ownHandCard;
        private UnitOverrideEvent onDropEventListener = new UnitOverrideEvent();

        /// <summary>
        /// Starts locked, so drops are refused until SetIsLock(false) is called.
        /// </summary>
        private bool m_IsLock = true;
        public void SetIsLock(bool value)
        { m_IsLock = value; }
        public bool IsLock
        { get { return m_IsLock; } }

        void Start()
        {
            ownHandCard = GetComponent<HandCardController>();
            var player = SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf;
            // Start binds the listener to the player's UnitOverride method.
            onDropEventListener.AddListener(player.UnitOverride);
        }

        /// <summary>
        /// this method is called from the UGUI event system
        /// you can subscribe to this event by adding a trigger to the object
        /// that should be notified of drop events
        /// </summary>
        /// <param name="eventdata"></param>
        public void OnDrop(PointerEventData eventdata)
        {
            // The event is marked as used before the checks run, so a refused drop is still
            // consumed.
            eventdata.Use();

            if (eventdata.pointerDrag == null) return;
            if (m_IsLock) return;
            if (!SingletonMonoBehaviour<BattleContext>.Instance.IsSelfTurn()) return;

            HandCardController handcard = eventdata.pointerDrag.GetComponent<HandCardController>();
            // Only a HandCardController that is being dragged can be dropped.
            if (handcard == null || !handcard.IsDragObject) return;

            if (CanOverride(handcard) == true)
            {
                // Stops the dropped card from moving before it is used and the event fires.
                handcard.SetIsMove(false);
                handcard.HandlerUse();
                // The target card's index comes first, then the index of the dropped card.
                onDropEventListener.Invoke(ownHandCard.CardInfo.Index, handcard.CardInfo.Index);
            }
        }

        private bool CanOverride(HandCardController droppedHandCard)
        {
            if (droppedHandCard == null) return false;
            // The dropped card's OverrideList has to contain this card's index, and the card must
            // still be movable.
            if (droppedHandCard.CardInfo.OverrideList.Contains(ownHandCard.CardInfo.Index) == false) return false;
            if (droppedHandCard.IsMove == false) return false;
            return true;
        }
    }
}
