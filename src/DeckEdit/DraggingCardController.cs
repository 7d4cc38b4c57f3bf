/*
 * Drives the card image that follows the pointer while a possessed card is dragged. Init places it
 * at the input position, hides it from raycasts and wires the possession drag manager's
 * OnEndCardDrag to its release event. Until release, each frame it follows input and swaps between
 * possession-style and deck-style looks by which panel is under the pointer. On touch release it
 * reports the release, then shrinks over the drop target or slides back; immediate mode slides and
 * fades instead. It destroys itself when its tween completes.
 */
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace DeckEdit
{
	public class DraggingCardController : MonoBehaviour
	{
		private class Vector2Event : UnityEvent<PosessionCardInfo, Vector2> { }
        private static readonly float ANIMATION_TIME = 0.4f;
        /// <summary>
        /// The anchored destination for the immediate-drop slide; the next field is the destination
        /// for a release off the drop target.
        /// </summary>
        private static readonly Vector2 TARGET_POSITION = new Vector2(400, 0);
        private static readonly Vector2 TARGET_POSITION_OWN = new Vector2(-369, 0);
		public PosessionCardInfo CardInfo { get; private set; }

		/// <summary>可能かどうか</summary>
		public bool IsDropEnabled { get; set; }
		public bool IsImmediateDrop { get; set; }

		public GameObject PossessionCard;
		public GameObject DeckCard;

		RectTransform Rect;
		Vector2 ResizeCell { get; set; }

		/// <summary>
		/// Invoked with the card info and position on both kinds of touch release, but not on
		/// immediate drop.
		/// </summary>
		Vector2Event onReleasedCard = new Vector2Event();

		/// <summary>
		/// Once true, Update stops moving the image and CheckStatus returns early, so the release
		/// branch runs only once.
		/// </summary>
		bool isReleased;

		/// <summary>
		/// True while the possession-card look is shown and false while the deck-card look is
		/// shown.
		/// </summary>
		bool IsBaseState = true;
		DraggingObjectSwapController SwapObjPossessionCard { get; set; }
		DraggingObjectSwapController SwapObjDeckCard { get; set; }

		bool IsImmediate { get; set; }

		public void Init(PosessionCardInfo cardInfo, Vector2 resizeCell, bool isImmediate = false)
		{
			var canvasGroup = GetComponent<CanvasGroup>();
			if(canvasGroup != null)
			{
				// Keeps the carried image out of UI raycasts, so it neither shows up in the panel
				// hit tests nor swallows pointer events.
				canvasGroup.blocksRaycasts = false;
			}

			CardInfo = cardInfo;
			Rect = GetComponent<RectTransform>();
			SwapObjPossessionCard = PossessionCard.GetComponent<DraggingObjectSwapController>();
			SwapObjDeckCard = DeckCard.GetComponent<DraggingObjectSwapController>();
            ResizeCell = resizeCell;
			IsImmediate = isImmediate;
			IsDropEnabled = true;

			var manager = FindObjectOfType<PossesionCardDragManager>();
			onReleasedCard.AddListener(manager.OnEndCardDrag);

			Rect.position = InputUtility.GetInputPosOnMainCamera();
			transform.SetAsLastSibling();

			SetupImage();
		}

		void Update()
		{
			// Checked first, so an immediate drop never waits for the touch to end.
			if (!isReleased && IsImmediateDrop)
			{
				Rect.DOAnchorPos(TARGET_POSITION, ANIMATION_TIME)
						.SetEase(Ease.OutQuart)
						.OnComplete(() =>
						{
							Destroy(gameObject);
						});
				var canvasGroup = GetComponent<CanvasGroup>();
				// Fades over the same 0.4 s as the slide.
				canvasGroup.DOFade(0, ANIMATION_TIME);
				isReleased = true;
			}
			else if (!isReleased && !InputUtility.IsTouch())
			{
				var manager = FindObjectOfType<PossesionCardDragManager>();
				// The hit test uses the manager's own check.
				var projector = manager.IsDropTarget(Rect.position);
				if (projector && IsDropEnabled)
				{
					onReleasedCard.Invoke(CardInfo, Rect.position);

					Rect.DOScale(0, ANIMATION_TIME)
							.SetEase(Ease.OutQuart)
							.OnComplete(() =>
							{
								Destroy(gameObject);
							});

					// Close also shrinks both swap objects over the same time as the scale tween.
					Close(ANIMATION_TIME);

				}
				else
				{
					onReleasedCard.Invoke(CardInfo, Rect.position);
					Rect.DOAnchorPos(TARGET_POSITION_OWN, ANIMATION_TIME)
							.SetEase(Ease.OutQuart)
							.OnComplete(() =>
							{
								Destroy(gameObject);
							});
					Close(ANIMATION_TIME);
				}

				isReleased = true;
			}
			else if(!isReleased)
			{
				// Until release, the image tracks the input position every frame.
				Rect.position = InputUtility.GetInputPosOnMainCamera();
			}

			CheckStatus();
		}

		void ChangeItem()
		{
			SwapObjPossessionCard.ChangeState(IsBaseState);
			SwapObjDeckCard.ChangeState(!IsBaseState);
		}

		void SetupImage()
		{
			PossessionCard.GetComponent<DraggingPossessionCardItem>().Initialize (CardInfo.UserCard.CardIdArt);
			var rectTransform = this.PossessionCard.GetComponent<RectTransform>();
			rectTransform.sizeDelta = ResizeCell;
			// Both looks get the same drag scale, so swapping does not jump in size.
			rectTransform.localScale = DeckEditDefine.DRAGGING_OBJECT_SCALE;

			SwapObjPossessionCard.ChangeState(true);

			var editDeckCardInfo = new EditDeckCardInfo(CardInfo.UserCard.CardIdArt);
			editDeckCardInfo.DefaultUserSetting();
			DeckCard.GetComponentInChildren<DraggingDeckCardItem>().Initialize(editDeckCardInfo, null, null);

			DeckCard.GetComponent<RectTransform>().localScale = DeckEditDefine.DRAGGING_OBJECT_SCALE;
			SwapObjDeckCard.ChangeState(false);
		}

		bool IsNotEnoughInDeck()
		{
			// Asks whether the deck is short for the count after one more copy; the true argument
			// is passed to the count lookup.
			return UserDeckDataManager.Instance.IsNotEnoughCurrentInDeck(CardInfo.UserCard, UserDeckDataManager.Instance.GetCountInCurrentDeck(CardInfo.UserCard, true) + 1);
		}

		void CheckStatus()
		{
			if (isReleased)
			{
				return;
			}

			// Switches to the deck look over "SelectedCardListPanel" and back over
			// "PossessionCardListPanel". Anywhere else, the current look is kept.
			if (IsBaseState)
			{
				if (IsDropEnabled || IsImmediateDrop)
				{
					if (IsStateChange(InputUtility.GetInputPos(), "SelectedCardListPanel"))
					{
						IsBaseState = false;

						ChangeItem();
					}
				}
			}
			else
			{
				if (IsStateChange(InputUtility.GetInputPos(), "PossessionCardListPanel"))
				{
					IsBaseState = true;

					ChangeItem();
				}
			}
		}

		bool IsStateChange(Vector2 position, string name)
		{
			var pointer = new PointerEventData(EventSystem.current);
			pointer.position = position;

			var results = new List<RaycastResult>();
			EventSystem.current.RaycastAll(pointer, results);

			// Matches by object name, so any hit object with that name triggers the swap.
			return results.Any(res => res.gameObject.name == name);
		}

		private void Close(float time, System.Action callback = null)
		{
			SwapObjPossessionCard.Close(time);
			SwapObjDeckCard.Close(time);

			// AddTo disposes the timer when this object is destroyed, so the callback runs only if
			// the object is still alive after the given time.
			Observable.Timer(System.TimeSpan.FromSeconds(time)).Subscribe(_ =>
			{
				if (callback != null)
				{
					callback();
				}
			}).AddTo(this);
		}
	}
}
