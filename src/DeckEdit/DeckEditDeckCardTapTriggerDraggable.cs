/*
 * Mirrors the possessed-card trigger for a card already in the deck, routing to
 * DeckCardDragManager. A long tap scrolls the possession list to the card and starts a drag. A
 * double tap removes the card immediately, with no allowance check. Card info is read on demand
 * from the DeckCardController cached in Awake.
 */
using UnityEngine;
using System;
using System.Linq;
using UniRx;
using UniRx.Triggers;

namespace DeckEdit
{
	[RequireComponent(typeof(DeckCardController))]
	[RequireComponent(typeof(ObservableDrag))]
	public class DeckEditDeckCardTapTriggerDraggable : ACardTapTrigger
	{
		private EditDeckCardInfo CardInfo { get { return DeckCardController.GetCardInfoByPriority(); } }

		private DeckCardController DeckCardController { get; set; }

        protected override void Awake()
        {
            // The controller must be cached before CardInfo is read by any gesture handler.
            base.Awake();
			DeckCardController = GetComponent<DeckCardController>();
		}

		protected override void RegisterRelation()
		{
			base.RegisterRelation();

			var drag = GetComponent<ObservableDrag>();
			drag.OnDragStartAsObservable.Subscribe(position => OnDragStart(position)).AddTo(this);
			drag.OnDragEndAsObservable.Subscribe(position => OnDragEnd(position)).AddTo(this);

			// Releasing the primary mouse button re-enables OnDragStart.
			this.UpdateAsObservable().Where(_ => Input.GetMouseButtonUp(0)).Subscribe(_ => IsDragging = false).AddTo(this);
		}

		protected override void OnDragStart(Vector2 position)
		{
			if (IsDragging)
			{
				Debug.Log("OnDragStart is Invalid : Dragging");
				return;
			}

			Debug.Log("OnDragStart");
			var manager = FindObjectOfType<DeckCardDragManager>();

			manager.TryBeginPossesionCardDrag(CardInfo);
			// Set even when the manager's lock made TryBeginPossesionCardDrag do nothing; it stays
			// set until the next mouse-up.
			IsDragging = true;
		}

		protected override void OnDragEnd(Vector2 position)
		{

		}

		protected override void OnLongTap()
		{
			Debug.Log("OnLongTap");
			// The zero position is unused by OnDragStart.
			SingletonMonoBehaviour<DeckEditManager>.Instance.ScrollToTargetInPossession(CardInfo.CardID);
			OnDragStart(Vector2.zero);
		}

		protected override void OnPointerDownAsObservable()
		{
			Debug.Log("OnPointerDownAsObservable");
		}

		protected override void OnPointerUpAsObservable()
		{
			Debug.Log("OnPointerUpAsObservable");
		}

		protected override void OnPointerClickAsObservable()
		{
			Debug.Log("SingleTap : " + GetComponent<DeckCardController>().GetCardIdAny());
			// Single taps go straight to the deck card's own click handling.
			GetComponent<DeckCardController>().OnClick();
		}

		protected override void OnPointerDoubleClickAsObservable()
		{
			Debug.Log("DoubleTap");
			var manager = FindObjectOfType<DeckCardDragManager>();
			// Unlike the possessed-card trigger, no count check happens before removing.
			manager.DropTargetImmediate(CardInfo);
		}
	}
}
