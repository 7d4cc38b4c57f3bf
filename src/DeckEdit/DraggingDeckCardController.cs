/*
 * Drives a card copy that follows the pointer while it is dragged in the deck editor, and decides
 * what happens when it is let go. Init must run first: it caches both faces and their swap
 * controllers, hooks the release event to the scene's DeckCardDragManager and builds the faces
 * through SetupImage. Each frame, Update either moves the card to the pointer or starts a one-time
 * release animation, guarded by isReleased. CheckStatus then swaps the visible face according to
 * the panel under the pointer.
 */
#region BaseSetting

using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
#endregion
namespace DeckEdit
{
    public class DraggingDeckCardController : MonoBehaviour
    {
        /// <summary>
        /// Shared length, in seconds, of the slide, fade and close steps at release, so the Close
        /// timer and the tweens end together.
        /// </summary>
        static readonly float ANIMATION_TIME         = 0.4f;
        static readonly Vector2 TARGET_POSITION      = new Vector2(-369f, 0);

        public EditDeckCardInfo CardInfo { get; private set; }
        public GameObject PossessionCard;
        public GameObject DeckCard;

        private RectTransform Rect;
        public bool IsDropEnabled     { get; set; } = false;
        public bool IsImmediateDrop   { get; set; } = false;

        private Vector2 ResizeCell    { get; set; }

        private DraggingObjectSwapController SwapObjPossessionCard { get; set; }
        private DraggingObjectSwapController SwapObjDeckCard       { get; set; }

        private bool isReleased;

        private class Vector2Event : UnityEvent<EditDeckCardInfo, Vector2>
        {
        }
        /// <summary>
        /// Raised on a pointer release with the card and its screen position, but not on an
        /// immediate drop; Init subscribes the drag manager's OnEndCardDrag.
        /// </summary>
        private Vector2Event onReleasedCard = new Vector2Event();

        public void Init(EditDeckCardInfo cardInfo, Vector2 resizeCell)
        {
            var canvasGroup = GetComponent<CanvasGroup>();
            if (canvasGroup != null)
            {
                // Keeps the dragged card itself out of UI raycasts, including those made by
                // IsStateChange.
                canvasGroup.blocksRaycasts = false;
            }

            CardInfo                   = cardInfo;

            Rect                       = this.GetComponent<RectTransform>();

            SwapObjPossessionCard      = PossessionCard.GetComponent<DraggingObjectSwapController>();
            SwapObjDeckCard            = DeckCard.GetComponent<DraggingObjectSwapController>();

            ResizeCell                 = resizeCell;

            var manager                = FindObjectOfType<DeckCardDragManager>();
            // Uses the first DeckCardDragManager found in the scene, so one must exist when Init
            // runs.
            onReleasedCard.AddListener(manager.OnEndCardDrag);

            Rect.position              = InputUtility.GetInputPosOnMainCamera();
            // Moving to the end of the sibling list draws the card above the lists it is dragged
            // over.
            transform.SetAsLastSibling();

            SetupImage();
        }

        private void Update()
        {
            if (isReleased == false && IsImmediateDrop == true)
            {
                // Immediate drop: the card slides to TARGET_POSITION while fading out and is
                // destroyed when the slide ends.
                Rect.DOAnchorPos(TARGET_POSITION, ANIMATION_TIME).SetEase(Ease.OutQuart).OnComplete(() => Destroy(gameObject));

                var group = this.GetComponent<CanvasGroup>();
                group.DOFade(0, ANIMATION_TIME);

                isReleased = true;
            }
            else
            {
                // IsTouch returning false means the pointer was released; the drop test uses the
                // card's current screen position.
                if (isReleased == false && InputUtility.IsTouch() == false)
                {
                    DeckCardDragManager manager = FindObjectOfType<DeckCardDragManager>();
                    var result                  = manager.IsDropTarget(Rect.position);

                    if (result == true)
                    {
                        // On a valid target the card slides away and is destroyed when the slide
                        // ends, while Close fades both faces over the same time.
                        onReleasedCard.Invoke(CardInfo, Rect.position);
                        Rect.DOAnchorPos(TARGET_POSITION, ANIMATION_TIME).SetEase(Ease.OutQuart).OnComplete(() => Destroy(gameObject));
                        Close(ANIMATION_TIME);
                    }
                    else
                    {
                        onReleasedCard.Invoke(CardInfo, Rect.position);

                        // Off target the card stays in place, fades both faces and is destroyed by
                        // the Close timer after ANIMATION_TIME.
                        Close(ANIMATION_TIME, onThanClose: () => Destroy(gameObject));
                    }
                    // Set in both branches so the release runs only once while its animation
                    // plays.
                    isReleased = true;
                }
                else if (isReleased == false)
                {
                   Rect.position = InputUtility.GetInputPosOnMainCamera();
                }
            }
            // CheckStatus returns at once after a release, so the faces stop swapping.
            CheckStatus();
        }

        /// <summary>
        /// True while the deck-card face is shown, as SetupImage leaves it; false while the
        /// possession-card face is shown.
        /// </summary>
        private bool IsBaseState = true;

        private void ChangeItem()
        {
            // Close defaults to 0 s, so the hidden face vanishes at once while the other fades in
            // over 0.5 s.
            SwapObjPossessionCard.ChangeState(!IsBaseState);
            SwapObjDeckCard.ChangeState(IsBaseState);
        }

        private void SetupImage()
        {
            PossesionCardController possesionCardController = PossessionCard.GetComponent<PossesionCardController>();
            possesionCardController.Initialize(CardInfo.UserCard.CardIdArt);

            RectTransform rectTransform = PossessionCard.GetComponent<RectTransform>();
            rectTransform.sizeDelta = ResizeCell;
            rectTransform.localScale = DeckEditDefine.DRAGGING_OBJECT_SCALE;

            SwapObjPossessionCard.ChangeState(false);

            // The deck face is built from a fresh info for the same art id with default user
            // settings, not from CardInfo itself.
            EditDeckCardInfo deckOfInfo = new EditDeckCardInfo(CardInfo.UserCard.CardIdArt);
            deckOfInfo.DefaultUserSetting();

            DeckCard.GetComponentInChildren<DeckCardController>().Initialize(deckOfInfo);
            DeckCard.GetComponent<RectTransform>().localScale = DeckEditDefine.DRAGGING_OBJECT_SCALE;

            SwapObjDeckCard.ChangeState(true);
        }

        #region
        private void CheckStatus()
        {
            if (isReleased == true) { return; }
            if (IsBaseState == true)
            {
                // The pointer over the possession list switches to the possession face, and over
                // the selected list switches back; anywhere else keeps the current face.
                if (IsStateChange(InputUtility.GetInputPos(), "PossessionCardListPanel"))
                {
                    IsBaseState = false;
                    ChangeItem();
                }
            }
            else
            {
                if (IsStateChange(InputUtility.GetInputPos(), "SelectedCardListPanel"))
                {
                    IsBaseState = true;
                    ChangeItem();
                }
            }
        }

        private bool IsStateChange(Vector2 position, string name)
        {
            PointerEventData data = new PointerEventData(EventSystem.current) { position = position };

            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(data, results);
            // Matches by exact GameObject name anywhere in the hit list, not only the topmost hit.
            return (results.Any(res => res.gameObject.name == name));
        }

        private void Close(float time, Action onThanClose = null)
        {
            SwapObjPossessionCard.Close(time);
            SwapObjDeckCard.Close(time);

            // AddTo(this) ties the timer to this component, so the callback is dropped if the
            // object is destroyed first.
            Observable.Timer(TimeSpan.FromSeconds(time)).Subscribe(_ =>
            {
                onThanClose?.Invoke();
            }).AddTo(this);
        }

#endregion
    }
}
