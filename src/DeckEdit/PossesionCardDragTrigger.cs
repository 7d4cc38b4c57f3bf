/*
 * Handles input on a possessed card in the deck edit list, built on LongPressButton. A click goes
 * to the card's controller. A double click adds the card to the deck at once when DeckEditManager
 * allows one more copy, and otherwise plays the rejection sound. A long press scrolls the deck to
 * the card and starts a drag, and a horizontal move past dragBeginLength also starts one. The card
 * info is looked up again from UserPossessionCardDataManager on each access, using the
 * controller's current CardId.
 */
using Alralin.Modules.StaticData;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DeckEdit
{
    [RequireComponent(typeof(PossesionCardController))]
    public class PossesionCardDragTrigger : LongPressButton
    {
        PossesionCardController PossessionCardController { get; set; }

        [SerializeField]
        [Tooltip("ドラッグを開始するまでの遊びのX軸の距離。")]
        int dragBeginLength = 50; // ドラッグを開始するまでの遊びのX軸の距離。
        private CardID CardId { get { return PossessionCardController.CardId; } }
        private PosessionCardInfo CardInfo { get { return UserPossessionCardDataManager.Instance.GetInfo(CardId); } }

        void Awake()
        {
            PossessionCardController = GetComponent<PossesionCardController>();
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
        }

        void Start()
        {
            EventOnClick.AddListener(_OnClick);
        }

        private void _OnClick()
        {
            GetComponent<PossesionCardController>().OnClick();
        }

        public override void OnDoubleClick()
        {
            if (DeckEdit.DeckEditManager.Instance.IsAdditionEnabled(CardInfo.CardID, 1))
            {
                var dragManager = FindObjectOfType<PossesionCardDragManager>();
                dragManager.DropTargetImmediate(CardInfo);
            }
            else
            {
                SEManager<DeckEditSEManager.CueId>.Instance.Play(DeckEditSEManager.CueId.kSetCardNG);
            }
        }

        public override void OnLongClick()
        {
            DeckEditManager.Instance.ScrollToTargetInDeck(CardId);
            DragStart();
        }

        /// <summary>
        /// Only the horizontal distance from where the press began is compared with the threshold.
        /// </summary>
        public override void OnDrag(Vector2 position)
        {
            if (Math.Abs(beginPointerDownPos.x - position.x) > dragBeginLength)
                DragStart();
        }

        /// <summary>
        /// ドラッグのスタート
        /// </summary>
        private void DragStart()
        {
            // While input is blocked, the drag is refused with a warning.
            if (DeckEditInputBlock.IsBlocking)
            {
                Debug.LogWarning("PossesionCardDragTrigger  (!DeckEditInputController.Instance.IsBlocksRayCasts())");
                return;
            }

            // Clears the base class's pressed flag before PossesionCardDragManager takes over the
            // card.
            isPressed = false;
            var dragManager = FindObjectOfType<PossesionCardDragManager>();
            dragManager.TryBeginPossesionCardDrag(CardInfo);
        }

        /// <summary>
        /// Holds a double-click interval and a click location.
        /// </summary>
        public class ClickInterval
        {
            /// <summary>
            /// ダブルクリック判定のインターバル
            /// </summary>
            public TimeSpan Interval { get; set; }

            /// <summary>
            /// クリック位置
            /// </summary>
            public Vector3 Location { get; set; }
        }
    }
}
