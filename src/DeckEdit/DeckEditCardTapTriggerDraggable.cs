/*
 * Maps gestures on a possessed card onto PossesionCardDragManager. A drag start or long tap begins
 * a drag. A single tap forwards to PossesionCardController.OnClick. A double tap adds the card
 * immediately if DeckEditManager allows one more copy, and otherwise plays the NG sound.
 * IsDragging blocks a second drag start until the primary mouse button is released.
 */
using UnityEngine;
using System;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine.UI;
using UnityEngine.Events;

namespace DeckEdit
{
	[RequireComponent(typeof(ObservableDrag))]
	public class DeckEditCardTapTriggerDraggable : ACardTapTrigger
	{
		protected override void RegisterRelation()
		{
			base.RegisterRelation();

			var drag = GetComponent<ObservableDrag>();
			drag.OnDragStartAsObservable.Subscribe(position => OnDragStart(position)).AddTo(this);
			drag.OnDragEndAsObservable.Subscribe(position => OnDragEnd(position)).AddTo(this);

			// Clears IsDragging on any frame the primary mouse button goes up, wherever the
			// pointer is.
			this.UpdateAsObservable().Where(_ => Input.GetMouseButtonUp(0)).Subscribe(_ => IsDragging = false).AddTo(this);
		}

		protected override void OnDragStart(Vector2 position)
		{
			if (IsDragging)
			{
				Debug.Log("OnDragStart is Invalid : Dragging");
				return;
			}

			var manager = FindObjectOfType<PossesionCardDragManager>();
			var info = GetComponent<PossesionCardController>();

			Debug.Log("OnDragStart : " + info.GetInfo().UserCard.CardData.Name);

			// If either object is missing, no drag starts and IsDragging stays false.
			if (manager != null && info != null)
			{
				manager.TryBeginPossesionCardDrag(info.GetInfo());
				IsDragging = true;
			}
		}

		/// <summary>
		/// The drop itself is handled by the dragging object and manager.
		/// </summary>
		protected override void OnDragEnd(Vector2 position)
		{

		}

		protected override void OnLongTap()
		{
			Debug.Log("OnLongTap : " + GetComponent<PossesionCardController>().GetInfo().UserCard.CardIdArt);
			// Scrolls the deck list to this card before starting the drag; the zero position is
			// unused by OnDragStart.
			SingletonMonoBehaviour<DeckEditManager>.Instance.ScrollToTargetInDeck(GetComponent<PossesionCardController>().GetInfo().CardID);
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
			Debug.Log("SingleTap : " + GetComponent<PossesionCardController>().GetInfo().UserCard.CardIdArt);
			GetComponent<PossesionCardController>().OnClick();
		}

		protected override void OnPointerDoubleClickAsObservable()
		{
			Debug.Log("DoubleTap : " + GetComponent<PossesionCardController>().GetInfo().UserCard.CardIdArt);
			// Checks that adding exactly one copy is allowed before the immediate drop.
			if (SingletonMonoBehaviour<DeckEditManager>.Instance.IsAdditionEnabled(GetComponent<PossesionCardController>().GetInfo().CardID, 1))
			{
				var manager = FindObjectOfType<PossesionCardDragManager>();
				manager.DropTargetImmediate(GetComponent<PossesionCardController>().GetInfo());
			}
			else
			{
				SingletonMonoBehaviour<SEManager<DeckEditSEManager.CueId>>.Instance.Play(DeckEditSEManager.CueId.kSetCardNG, null);
			}
		}
	}
}
