/*
 * Bridges a DeckEdit.InfiniteScroll to whatever handler is assigned to OnActionUpdateItem,
 * forwarding each item update's index and object.
 */
using UnityEngine;
using UnityEngine.UI;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Managers;
using Alralin.Modules.Data.interfaces;
using UniRx.Triggers;
using UniRx;

namespace Shop
{
    [RequireComponent(typeof(DeckEdit.InfiniteScroll))]
    public class ShopDetailListItemControllerLoop : UnityEngine.EventSystems.UIBehaviour, DeckEdit.IInfiniteScrollSetup
    {
        private UnityEngine.Events.UnityAction<int, UnityEngine.GameObject> ActionUpdateItem;
        public UnityEngine.Events.UnityAction<int, UnityEngine.GameObject> OnActionUpdateItem
        {
            get { return ActionUpdateItem; }
            set { ActionUpdateItem = value; }
        }

        /// <summary>
        /// Once the scroll has set up its items, its onUpdateItem event is routed to OnUpdateItem
        /// and the parent ScrollRect is made Unrestricted.
        /// </summary>
        public void OnPostSetupItems()
        {
            GetComponent<DeckEdit.InfiniteScroll>().onUpdateItem.AddListener(OnUpdateItem);
            GetComponentInParent<ScrollRect>().movementType = ScrollRect.MovementType.Unrestricted;
        }

        public void OnUpdateItem(int itemCount, UnityEngine.GameObject obj)
        {
            // With no handler assigned, updates are dropped.
            if (ActionUpdateItem != null)
            {
                ActionUpdateItem(itemCount, obj);
            }
        }

        public void OnInitializeAttachObject(UnityEngine.GameObject obj)
        {
        }
    }
}
