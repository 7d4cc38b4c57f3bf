/*
 * Handles UI drop targets for dragged hand cards in battle. Each OnDrop first marks the pointer
 * event as used, then runs a chain of guard checks that return silently on failure. Only when
 * every check passes does it call HandlerUse on the dragged HandCardController and fire its
 * serialized UnityEvent with the card's hand index. The evolution area also passes the index of
 * the unit under it. RayDisableHandler only swallows drops.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events.Custom;
using Alralin.Modules.StaticData.Types;

namespace Battle
{
    [RequireComponent(typeof(RaycastTarget))] //OnDrop処理をこちらに切り替えて使用しているので必須
    public sealed class DriveFieldHandler : MonoBehaviour, IDropHandler
    {
        /// <summary>
        /// Receives the hand index of a card dropped on the drive field; it is configured in the
        /// inspector.
        /// </summary>
        [SerializeField]
        private UnityEventInt OnDropEventListener;

        public void OnDrop(PointerEventData eventdata)
        {
            // The event is marked used before any guard, so the drop counts as consumed even when
            // it is rejected below.
            eventdata.Use();

            // Drops are refused while the function lock disallows summoning from hand, or when it
            // is not the local player's turn.
            if (!FunctionLockController.Instance.HandSummons)
            {
                return;
            }

            if (!BattleContext.Instance.IsSelfTurn())
            {
                return;
            }

            if (OnDropEventListener == null)
            {
                return;
            }

            if (eventdata.pointerDrag == null)
            {
                return;
            }

            // Only objects carrying a HandCardController that is currently flagged as dragging are
            // accepted; anything else is ignored.
            var cardController = eventdata.pointerDrag.GetComponent<HandCardController>();
            if (cardController == null)
            {
                return;
            }

            if (!cardController.IsDragObject)
            {
                return;
            }

            //DragBeginHandlerを直接OnDropに使うスクリプトを作るのはあれなので、こちらに移行・・・
            cardController.HandlerUse();

            // イベント発火
            OnDropEventListener.Invoke(cardController.CardInfo.Index);
        }
    }

    /// <summary>
    /// Catches drops on its object and marks them used without doing anything else.
    /// </summary>
    public sealed class RayDisableHandler : MonoBehaviour, IDropHandler
    {
        public void OnDrop(PointerEventData eventdata)
        {
            eventdata.Use();
        }
    }

    [RequireComponent(typeof(RaycastTarget))] //OnDrop処理をこちらに切り替えて使用しているので必須
    public class TriggerZoneHandler : MonoBehaviour, IDropHandler
    {
        [SerializeField]
        private UnityEventInt OnDropTriggerZone;

        public void OnDrop(PointerEventData eventdata)
        {
            eventdata.Use();

            // Unlike the drive field, this handler has no summon-lock check; only the turn, the
            // drag object and the listener are required.
            if (!BattleContext.Instance.IsSelfTurn())
            {
                return;
            }

            if (eventdata.pointerDrag == null)
            {
                return;
            }

            if (OnDropTriggerZone == null)
            {
                return;
            }

            var cardController = eventdata.pointerDrag.GetComponent<HandCardController>();

            if (cardController == null)
            {
                return;
            }

            if (!cardController.IsDragObject)
            {
                return;
            }

            cardController.HandlerUse();

            OnDropTriggerZone.Invoke(cardController.CardInfo.Index);
        }
    }

    [RequireComponent(typeof(RaycastTarget))]
    public sealed class UnitEvoluteAreaHandler : MonoBehaviour, IDropHandler
    {
        [SerializeField]
        private UnitEvoluteEvent onDropEventListener;

        /// <summary>
        /// Connects the local player's UnitEvolution to the drop event once, at Start, so drops
        /// reach it only after this has run.
        /// </summary>
        private void Start()
        {
            var player = BattleContext.Instance.PlayerSelf;
            onDropEventListener.AddListener(player.UnitEvolution);
        }

        public void OnDrop(PointerEventData eventdata)
        {
            eventdata.Use();

            if (this.onDropEventListener == null)
            {
                return;
            }

            if (eventdata.pointerDrag == null)
            {
                return;
            }

            var cardController = eventdata.pointerDrag.GetComponent<HandCardController>();

            if (cardController == null)
            {
                return;
            }

            if (!cardController.IsDragObject)
            {
                return;
            }
            // Only cards whose base category is EvoMonster can be dropped here. The unit is taken
            // from the nearest UnitCanvasUIController in the parents.
            if (cardController.CardInfo.BaseCardInfo.Category != CardCategory.EvoMonster)
            {
                return;
            }
            var ucuic = GetComponentInParent<UnitCanvasUIController>();
            Unit unit = ucuic.Unit;
            // A drop on an opponent's unit is ignored; only the player's own units accept
            // evolution cards.
            if (!unit.IsSelfUnit)
            {
                return;
            }

            cardController.HandlerUse();

            // Passes the hand card index first and the target unit's index second, matching
            // UnitEvoluteEvent's two arguments.
            this.onDropEventListener.Invoke(cardController.CardInfo.Index, unit.Info.Index);
        }
    }
}
