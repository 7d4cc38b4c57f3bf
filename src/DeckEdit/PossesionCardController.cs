/*
 * Shows one owned card in the deck editor. Initialize binds it to the possession info for an art
 * id, sets the click handler, and subscribes to polled changes in the owned count and gold state.
 * It then hands the image-status controller getters and starts the async image load. When loading
 * finishes, the status is initialized, the in-deck count is refreshed and the optional callback
 * runs.
 */
using UnityEngine;
using System;
using UniRx;

namespace DeckEdit
{
	[RequireComponent(typeof(CardAttachObjectController))]
	[RequireComponent(typeof(CardImageAsyncLoad))]
	public class PossesionCardController : MonoBehaviour
	{
		[SerializeField]
		protected DeckCardInfosController		m_CardInfos;
		[SerializeField]
		protected DeckEditCardImageStatusController	CardImageStatus;

		protected CardPoolController			m_CardPoolController;
		protected CardImageAsyncLoad			m_CardImageLoader;

		public CardID							CardId { get; protected set; }
		protected UnityEngine.UI.RawImage		Image { get; set; }
		protected Action<int>					EventOnClick { get; set; }
		
		protected CardAttachObjectController CardAttachObjectController { get; set; }
		
		protected PosessionCardInfo				CardInfo { get; set; }
		
		protected IDisposable DiposableOnChangedUserCardCount { get; set; }
		protected IDisposable DiposableOnChangedIsGoldEnabled { get; set; }

		protected virtual void Awake()
		{
			this.CardId				= CardID.Empty;
			m_CardImageLoader		= GetComponent<CardImageAsyncLoad>();
			this.CardAttachObjectController = GetComponent<CardAttachObjectController>();
		}

		protected virtual void Start()
		{
			m_CardPoolController = SingletonMonoBehaviour<CardPoolController>.Instance;
		}

		public virtual void Initialize(int cardIdArt)
		{
			// The base version throws, so this overload only works where a subclass overrides it.
			throw new Exception();
		}

		public void Initialize(int cardIdArt, Action<int> eventOnclick, DeckCardResizeInfo.TYPE resizeType, Action callback = null)
		{
			this.CardInfo = UserPossessionCardDataManager.Instance.GetInfo(cardIdArt);
			this.CardId = this.CardInfo.CardID;

			// A null handler keeps the previous one on a reused card.
			if(eventOnclick != null)
				this.EventOnClick = eventOnclick;

			// Old subscriptions are disposed first so that a reused card stops following the
			// previous card; AddTo ties the new subscriptions to this object's lifetime.
			if(DiposableOnChangedUserCardCount != null)
				DiposableOnChangedUserCardCount.Dispose();

			// Skip(1) drops the value emitted at subscription, so the handler runs only on real
			// changes.
			DiposableOnChangedUserCardCount = this.ObserveEveryValueChanged(_ => CardInfo.UserCard.Count).Skip(1).Subscribe(count => OnChangedUserCardCount()).AddTo(this);

			if (DiposableOnChangedIsGoldEnabled != null)
				DiposableOnChangedIsGoldEnabled.Dispose();

			DiposableOnChangedIsGoldEnabled = this.ObserveEveryValueChanged(_ => DeckEditHelper.IsGoldEnabled(CardInfo.UserCard.CardIdArt)).Skip(1).Subscribe(count => OnChangedIsGoldEnabled()).AddTo(this);

			this.Image = GetComponent<UnityEngine.UI.RawImage>();

			// The getters are lambdas read later, so they see whatever UserCard CardInfo holds at
			// that time.
			this.CardImageStatus.SetParameter(
				CardInfo.UserCard,
				true,
				() => { return CardInfo.UserCard.CardIdArt; },
				() => { return CardInfo.UserCard.CardIdArt; },
				() => { return (CardInfo.UserCard.IsFoil == true) ? false : true; },
				() => { return CardInfo.UserCard.IsFoil; },
				() => { return CheckIsMonochrome(false); },
				() => { return CheckIsMonochrome(true); }
			);

			m_CardImageLoader.Initialize(CardInfo.UserCard.CardIdArt, () => {
				CardImageStatus.Initialize(false, false);
				UpdateCountInDeck();
				if (callback != null) callback();
			} );

			m_CardInfos.Initialize(CardInfo.UserCard.CardIdArt, resizeType);
		}

		protected virtual bool CheckIsMonochrome(bool isFoil)
		{
			// The card shows as monochrome when no copies are owned; the base version ignores
			// isFoil.
			return (CardInfo.UserCard.Count <= 0);
		}

		public void UpdateCountInDeck()
		{
			this.CardImageStatus.UpdateCountInDeck(false);
		}

		public PosessionCardInfo GetInfo()
		{
			return CardInfo;
		}

		public bool IsValid()
		{
			return (CardInfo != null);
		}

		public void OnClick()
		{
			if (this.EventOnClick != null)
				this.EventOnClick(CardInfo.UserCard.CardIdArt);
		}

		public void ClearStatus()
		{
			this.CardImageStatus.UpdateCountInDeck(true);
		}

		// カード所持数が変更された際に走る処理
		void OnChangedUserCardCount()
		{
			this.CardImageStatus.UpdateCountInDeck(false);
		}

		void OnChangedIsGoldEnabled()
		{
			this.CardImageStatus.UpdateStatus(true);
		}
	}
}
