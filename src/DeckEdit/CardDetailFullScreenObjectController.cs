/*
 * Shows one owned card full-screen and keeps its image status in step with how many copies the
 * user holds. Initialize binds a card, hands the status controller delegates that read the card's
 * values each time they are called, loads the art and only then initializes the status, and shows
 * the object. Showing and hiding are done by scaling rather than by activating, so the object
 * stays active after Awake.
 */
using UnityEngine;
using General;
using System;
using UniRx;
using System.Linq;
using UnityEngine.UI;

namespace DeckEdit
{
    public class CardDetailFullScreenObjectController : MonoBehaviour
    {
        /// <summary>
        /// Looks the component up again on every access.
        /// </summary>
        public CardImageAsyncLoad ImgCard { get { return GetComponentInChildren<CardImageAsyncLoad>(); } }
        public PosessionCardInfo PossessionCardInfo { get; set; }

        [SerializeField]
        protected DeckEditCardImageStatusController CardImageStatus;

        DeckEditDefine.CARD_DISPLAY_STATUS DisplayStatus;

        public bool IsFirstRegister { get; set; }

        public Button m_BtnCardImage;

        protected IDisposable DiposableOnChangedUserCardCount { get; set; }

        void Awake()
        {
            gameObject.SetActive(true);
            IsFirstRegister = true;            
        }

        public void Initialize(PosessionCardInfo info)
        {
            PossessionCardInfo = info;

            // Calling Initialize again drops the watch on the previous card, so only one count
            // subscription is live.
            DiposableOnChangedUserCardCount?.Dispose();
            // Skip(1) ignores the count present at subscribe time, so only later changes refresh
            // the status.
            DiposableOnChangedUserCardCount = this.ObserveEveryValueChanged(_ => PossessionCardInfo.UserCard.Count).Skip(1).Subscribe(count =>
            {
                UpdateStatus();
            }).AddTo(this);

            CardImageStatus.SetParameter(
                PossessionCardInfo.UserCard,
                false,
                () => { return PossessionCardInfo.UserCard.CardIdArt; },
                () => { return PossessionCardInfo.UserCard.CardIdArt; },

                () => { return !PossessionCardInfo.UserCard.IsFoil; },
                () => { return PossessionCardInfo.UserCard.IsFoil; },

                () => { return CheckIsMonochrome(false); },
                () => { return CheckIsMonochrome(true); }
            );
            ImgCard.Initialize(PossessionCardInfo.UserCard.CardIdArt, () =>
            {
                CardImageStatus.Initialize(false, false);
            });

            Open();
        }

        public void InitializeAttachObject()
        {
            // Forces a status refresh even when the count has not changed.
            UpdateStatus(isForceUpdate: true);
        }

        public void Open()
        {
            transform.localScale = Vector3.one;
        }

        public void Close()
        {
            transform.localScale = Vector3.zero;
        }

        void UpdateStatus(bool isForceUpdate = false)
        {
            CardImageStatus.UpdateStatus(isForceUpdate);
        }

        bool CheckIsMonochrome(bool isFoil)
        {
            // True only for the variant asked for and only when no copies are held; e.g. a
            // non-foil card with Count 0 gives true for false and false for true.
            return PossessionCardInfo.UserCard.IsFoil == isFoil && PossessionCardInfo.UserCard.Count <= 0;
        }
    }
}
