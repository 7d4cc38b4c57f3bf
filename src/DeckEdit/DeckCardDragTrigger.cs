/*
 * Turns press gestures on a deck card into drag-manager calls. A double click removes the card
 * immediately. A long click scrolls the possession list to the card, then starts a drag.
 * Horizontal movement past a threshold also starts a drag. Card info is re-read from the sibling
 * DeckCardController on every access.
 */
using System;
using UnityEngine;

namespace DeckEdit
{
	[RequireComponent(typeof(DeckCardController))]
	public class DeckCardDragTrigger : LongPressButton
	{
		private EditDeckCardInfo CardInfo { get { return DeckCardController.GetCardInfoByPriority(); } }

		[SerializeField]
		[Tooltip("ドラッグを開始するまでの遊びのX軸の距離。")]
		private int dragBeginLength = 50;

		private DeckCardController DeckCardController { get; set; }

		void Awake()
		{
			DeckCardController = GetComponent<DeckCardController>();
		}

		public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
		{
			base.OnPointerDown(eventData);
		}

		// Use this for initialization
		void Start()
        {
            this.EventOnClick.AddListener(_OnClick);
		}

        void _OnClick()
        {
        }

        public override void OnDoubleClick()
		{
			// 入力処理 ダブルクリック
			var dragManager = FindObjectOfType<DeckCardDragManager>();
			dragManager.DropTargetImmediate(CardInfo);
		}

		public override void OnLongClick()
		{
			// 入力処理 ロングクリック
			SingletonMonoBehaviour<DeckEditManager>.Instance.ScrollToTargetInPossession(CardInfo.CardID);
			DragStart();
		}

		public override void OnDrag(Vector2 position)
		{
			// Only horizontal travel from the press point counts. With dragBeginLength 50 and a
			// press at x=100, the drag starts once x passes 150 or drops below 50.
			if (Math.Abs(beginPointerDownPos.x - position.x) > this.dragBeginLength)
			{
				DragStart();
			}
		}

		private void DragStart()
		{
            // The base class's pressed flag is cleared before handing off to the drag manager.
            this.isPressed = false;
            var dragManager = FindObjectOfType<DeckCardDragManager>();
            dragManager.TryBeginPossesionCardDrag(this.CardInfo);
		}
	}
}
