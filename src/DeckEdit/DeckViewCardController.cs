/*
 * Controls one card cell in a deck view: it loads the card image, keeps the image status up to
 * date and reports taps with the card's art id. Initialize must run before Setup, because it
 * fetches the image loader and stores the tap callback. Setup may be called again to reuse the
 * cell for another card. Setup watches the owned count and the gold setting for that card, and
 * refreshes the status when either changes after setup.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

namespace DeckEdit
{
    /// <summary>
    /// デッキの中のカードのプレファブ制御
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CardAttachObjectController))]
    public class DeckViewCardController : MonoBehaviour
    {
        [SerializeField] private DeckEditCardImageStatusController CardImageStatus;

        /// <summary>
        /// カードが非表示か
        /// </summary>
        public bool IsHide
        {
            private set;
            get;
        }
        private CardAttachObjectController CardAttachObjectController
        {
            get;
            set;
        }
        /// <summary>
        /// カード画像
        /// </summary>
        private CardImageAsyncLoad CardImage { set; get; }

        /// <summary>
        /// カード情報
        /// </summary>
        private EditDeckCardInfo EditInfo { set; get; }
        protected IDisposable DiposableOnChangedUserCardCount { set; get; }
        protected IDisposable DiposableOnChangedIsGoldEnabled { set; get; }

        private System.Action<int> m_EventOnClick;
        /// <summary>
        /// True from the start of an image load in Setup until the load's completion callback runs.
        /// </summary>
        public bool IsLoadingImage { get; protected set; }

        private void Awake()
        {
            this.CardAttachObjectController = this.GetComponent<CardAttachObjectController>();
            this.GetComponent<Button>()
                .OnClickAsObservable()
                .Subscribe(_ =>
                {
                    if (this.m_EventOnClick != null)
                    {
                        // Uses the EditInfo from the latest Setup, so a tap before any Setup finds
                        // EditInfo null.
                        this.m_EventOnClick(this.EditInfo.UserCard.CardIdArt);
                    }
                }).AddTo(this);
        }

        /// <summary>
        /// 非表示にする
        /// </summary>
        /// <param name="isShow">true:表示 false:非表示</param>
        public void ShowOrHide(bool isShow)
        {
            this.IsHide = !isShow;
            // Scaling to zero keeps the GameObject active; IsHide records the state.
            this.transform.localScale = isShow ? Vector3.one : Vector3.zero;
        }

        /// <summary>
        /// 準備処理
        /// </summary>
        /// <param name="eventOnclick"></param>
        public void Initialize(System.Action<int> eventOnclick)
        {
            IsHide = false;
            this.IsLoadingImage = false;
            this.CardImage = this.GetComponent<CardImageAsyncLoad>();
            this.m_EventOnClick = eventOnclick;
        }

        public void Setup(EditDeckCardInfo editInfo, int countSameCard)
        {
            this.EditInfo = editInfo;

            // Disposing the old watch stops a reused cell from reacting to the card it showed
            // before.
            if (this.DiposableOnChangedUserCardCount != null)
            {
                this.DiposableOnChangedUserCardCount.Dispose();
            }
            var possessionCardInfo = UserPossessionCardDataManager.Instance.GetInfo(this.EditInfo.UserCard.CardIdArt);
            // Skip(1) drops the value read when the watch starts, so only later count changes
            // reach OnChangedUserCardCount.
            this.DiposableOnChangedUserCardCount = this
                .ObserveEveryValueChanged(_ => possessionCardInfo.UserCard.Count)
                .Skip(1)
                .Select(_ => possessionCardInfo)
                .Subscribe(info => 
                {
                    this.OnChangedUserCardCount(info.UserCard.CardIdArt);
                }).AddTo(this);
            
            if (this.DiposableOnChangedIsGoldEnabled != null)
            {
                this.DiposableOnChangedIsGoldEnabled.Dispose();
            }
            // Same pattern for the gold setting; the emitted value is a bool and is not used.
            this.DiposableOnChangedIsGoldEnabled = this
                .ObserveEveryValueChanged(_ => DeckEditHelper.IsGoldEnabled(possessionCardInfo.UserCard.CardIdArt))
                .Skip(1)
                .Subscribe(count => 
                {
                    this.OnChangedIsGoldEnabled();
                }).AddTo(this);

            this.IsLoadingImage = true;
            this.CardImage.Initialize(this.EditInfo.UserCard.CardIdArt, () =>
            {
                this.IsLoadingImage = false;
                // The status controller gets closures rather than values, so whenever it calls
                // them they read EditInfo and the monochrome checks as they are at that moment.
                CardImageStatus.Initialize(EditInfo.UserCard,
                    () => EditInfo.UserCard.CardIdArt, () => EditInfo.UserCard.CardIdArt,
                    () => !EditInfo.UserCard.IsFoil, () => EditInfo.UserCard.IsFoil,
                    () => this.CheckIsMonochrome(false, countSameCard),
                    () => this.CheckIsMonochrome(true, countSameCard),
                    true, false, false);
            });
            this.ShowOrHide(true);
        }

        private bool CheckIsMonochrome(bool isFoil, int countSameCard)
        {
            var card = UserPossessionCardDataManager.Instance.GetInfo(this.EditInfo.UserCard.CardIdArt);
            int eqeqal = UserDeckDataManager.Instance.GetCountInCurrentDeck(card.UserCard, true);
            int exceptMyself = eqeqal - card.UserCard.Count;
            // eqeqal minus exceptMyself equals card.UserCard.Count. The result is true when the
            // card's foil flag matches isFoil and the card is either not owned or owned no more
            // than countSameCard times; for example, owned 2 with countSameCard 2 gives true.
            return card.UserCard.IsFoil == isFoil && (!UserPossessionCardDataManager.Instance.IsHave(card.UserCard.CardIdArt) || !((eqeqal - exceptMyself) > countSameCard));
        }

        /// <summary>
        /// ユーザーカードの個数が変更したとき
        /// </summary>
        private void OnChangedUserCardCount(int cardIdArt)
        {
            // Passes false, whereas OnChangedIsGoldEnabled passes true.
            this.CardImageStatus.UpdateStatus(false);
        }

        public void UpdateMaterial(bool isMonochrome)
        {
            this.CardImage.UpdateMaterial(isMonochrome, null);
        }

        public void UpdateFoilMaterial(bool isMonochrome)
        {
            this.CardImageStatus.UpdateFoilMaterial(isMonochrome);
        }

        /// <summary>
        /// ゴールド有効設定を変更したとき
        /// </summary>
        private void OnChangedIsGoldEnabled()
        {
            this.CardImageStatus.UpdateStatus(true);
        }
    }
}
