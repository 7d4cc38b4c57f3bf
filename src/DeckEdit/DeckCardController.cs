/*
 * Shows one row of the deck list that groups the entries for one card, one per art variant (such
 * as foil and non-foil), into a single card image with a copy count and up to two stacked edge
 * images. Initialize seeds Infos with the first entry and must run before any other member, since
 * the others read Infos and m_CardNumObj. AddCardInfo and RemoveCardInfo then grow and shrink the
 * group. For each art id a pair of UniRx subscriptions in Disposables watches the possession count
 * and the gold-enabled flag, and pushes CardImageStatus updates when either changes.
 * FinalizeProcess, also run on destroy, disposes every subscription and the image status.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UniRx;
using DG.Tweening;
using System.Linq;

using Alralin.Modules.Data.interfaces;
using Alralin.Modules.StaticData.Types;
using Alralin.Modules.Managers;

namespace DeckEdit
{
	[RequireComponent (typeof(LayoutElement))]
	public class DeckCardController : MonoBehaviour
	{
		[SerializeField]
		protected Image ImgBG = null;


		[SerializeField] protected GameObject m_CardImageObj = null;
		[SerializeField] protected CardAttachObjectController CardAttachObjectController = null;
		[SerializeField] protected Text cardNameTextUI = null;
		[SerializeField] protected Text cardBpTextUI = null;
		[SerializeField] protected Image m_ImgCost = null;
		[SerializeField] protected Text m_TxtCost = null;
		[SerializeField] protected Image cardObj_Num2 = null;
		[SerializeField] protected Image cardObj_Num3 = null;
		[SerializeField] protected Image m_ImgElement = null;
		[SerializeField] protected Text m_TxtCardNum = null;
		[SerializeField] protected DeckEditCardImageStatusController CardImageStatus = null;

		protected CardImageAsyncLoad m_CardImageLoader;
		protected DeckCardCategoryParamObject m_CategoryParamObj;
		protected SelectedCardNumObject m_CardNumObj;
		protected Sequence DirectionSequence;

		public List<EditDeckCardInfo> Infos { get; protected set; }

		/// <summary>
		/// Keyed by CardIdArt: one pair of subscriptions per art variant, created in AddObservable
		/// and disposed in RemoveObservable or RemoveObservableAll.
		/// </summary>
		protected Dictionary<int,DeckCardObservableInfos> Disposables = new Dictionary<int,DeckCardObservableInfos>();

		/// <summary>
		/// Receives the CardIdArt of the entry chosen by GetTapCardInfo when the row is tapped.
		/// </summary>
		protected System.Action<int> EventOnClick { get; set; }

		/// <summary>
		/// Both extra edge images start hidden at zero scale, and SelectedCardNumObject.SetSprite
		/// sets the scale back to one when a copy needs them.
		/// </summary>
		private void Awake()
		{
			cardObj_Num2.transform.localScale = Vector2.zero;
			cardObj_Num3.transform.localScale = Vector2.zero;
		}

		private void OnDestroy() { FinalizeProcess(); }

		/// <summary>
		/// Also called from OnDestroy, so the subscriptions end with the row even when no caller
		/// runs it first.
		/// </summary>
		public void FinalizeProcess()
		{
			RemoveObservableAll();
			CardImageStatus.Dispose ();
			EventOnClick = null;
		}

		/// <summary>
		/// Initialize the specified editDeckCardInfo and callback.
		/// </summary>
		/// <param name="editDeckCardInfo">Edit deck card info.</param>
		/// <param name="callback">Callback.</param>
		public void Initialize(EditDeckCardInfo editDeckCardInfo, Action callback = null, Action<int> eventOnclick = null)
		{
			// Each call replaces Infos with a new one-element list, so entries added earlier by
			// AddCardInfo are dropped.
			EventOnClick = eventOnclick;

			Infos = new List<EditDeckCardInfo> ();
			m_CategoryParamObj = new DeckCardCategoryParamObject ();
			m_CardImageLoader = m_CardImageObj.GetComponentInChildren<CardImageAsyncLoad>();

			Infos.Add (editDeckCardInfo);

			RectTransform trans = GetComponent<RectTransform> ();
			LayoutElement element = GetComponent<LayoutElement> ();
			// Sizes the RectTransform from the LayoutElement's preferred size, which
			// PlayDirectionAddInDeck later reads through sizeDelta.x.
			trans.sizeDelta = new Vector2 (element.preferredWidth, element.preferredHeight);

			// Order matters: InitializeImage creates m_CardNumObj, which UpdateCardInfoObjects
			// uses.
			InitializeImage (editDeckCardInfo , callback);
			UpdateCardInfoObjects ();
		}

		public virtual void InitializeImage(EditDeckCardInfo editDeckCardInfo, Action callback = null)
		{
			// The card data comes from the first entry's Val. Trigger and intercept cards get a
			// different background sprite.
			ICard card = StaticDataManager.Instance.GetCard ((int)GetCardIdAny ().Val);
			LoadSprite (DeckEditDefine.PATH_TEX_DECK_EDIT_UI_00, this.IsTriggerOrIntercept (card) ? "button_inDeck_00" : "button_inDeck_01", (sprite) => {
				ImgBG.sprite = sprite;
			});

			PosessionCardInfo editCardInfo = UserPossessionCardDataManager.Instance.GetInfo (editDeckCardInfo.UserCard.CardIdArt);
			// Skip(1) drops the value ObserveEveryValueChanged emits on subscription, so the
			// callbacks run only on later changes to the count or the gold flag.
			AddObservable (
				editCardInfo.UserCard.CardIdArt,
				this.ObserveEveryValueChanged (_ => editCardInfo.UserCard.Count).Skip(1).Select(_ => editCardInfo),
				this.ObserveEveryValueChanged (_ => DeckEditHelper.IsGoldEnabled( editCardInfo.UserCard.CardIdArt)).Skip(1).Select(_ => editCardInfo),
				info => OnChangedUserCardCount(info.UserCard.CardIdArt), 
				info => OnChangedIsGoldEnabled(info.UserCard.CardIdArt)
			);

			// The delegates query Infos each time they run, so entries added or removed later are
			// seen when the status is recomputed. They are passed in pairs, non-foil then foil:
			// art id, presence, then monochrome.
			CardImageStatus.SetParameter (
				editCardInfo.UserCard, true,
				() => CheckCardId (false),
				() => CheckCardId (true),
				() => CheckHaveNormalFoil (false),
				() => CheckHaveNormalFoil (true),
				() => CheckIsMonochrome (false),
				() => CheckIsMonochrome (true));

			// The caller's callback runs only after the art image has loaded, right after
			// CardImageStatus is initialized.
			m_CardImageLoader.Initialize (editDeckCardInfo.UserCard.CardIdArt, () => { CardImageStatus.Initialize (false, false); callback ?.Invoke (); });

			// The sprite name is built from the color's integer value, e.g. a color value of 3
			// gives "cp_03".
			LoadSprite(DeckEditDefine.PATH_TEX_DECK_EDIT_COMMON_UI_02 , "cp_0"+ ((int)card.Color) , (sprite)=> { m_ImgCost.sprite = sprite; });
			LoadSprite(DeckEditDefine.PATH_TEX_DECK_EDIT_UI_00 , "deco_inDeck_0"+ ((int)card.Color) , (sprite)=> { m_ImgElement.sprite = sprite; });

			m_CategoryParamObj.Initialize (card, cardBpTextUI);
			m_CardNumObj = new SelectedCardNumObject (
				this.IsTriggerOrIntercept (card),
				cardObj_Num2,
				cardObj_Num3,
				DeckEditCachedObjectManager.Instance.GetImgItem (DeckEditCachedObjectManager.ITEM.DECK_CARD_EDGE_TRIGGER),
				DeckEditCachedObjectManager.Instance.GetImgItem (DeckEditCachedObjectManager.ITEM.DECK_CARD_EDGE),
				DeckEditCachedObjectManager.Instance.GetImgItem (DeckEditCachedObjectManager.ITEM.DECK_CARD_EDGE_GOLD)
			);

			// Trigger cards hide the cost icon and text, and the Dummy color hides the element
			// decoration. Both are hidden by scale, not deactivated.
			CheckDisplay (m_ImgCost.gameObject, card.Category != CardCategory.Trigger);
			CheckDisplay (m_TxtCost.gameObject, card.Category != CardCategory.Trigger);
			CheckDisplay (m_ImgElement.gameObject, card.Color != CardColor.Dummy);
		}

		public void UpdateCardInfoObjects()
		{

			ICard card = StaticDataManager.Instance.GetCard ((int)GetCardIdAny ().Val);
			cardNameTextUI.text = card.Name;
			m_TxtCost.text = card.Cost.ToString ();
			// The edge images are chosen from the copy list, which puts the displayed variant
			// first.
			m_CardNumObj.Initialize (GetSortedInfos ());
			// Shows the total number of possessed copies across all entries, e.g. 2 non-foil + 1
			// foil gives "x3".
			m_TxtCardNum.text = "x" + GetNumAll ();
		}

		public void PlayDirectionAddInDeck()
		{
			// Kill(false) stops a running slide without jumping it to its end before the new one
			// starts.
			DirectionSequence.Kill (false);

			RectTransform trans = GetComponent<RectTransform> ();
			// Example: a width of 200 gives a resting x of 100. The row jumps to 200 in 0.01s and
			// then slides back to 100 over 0.8s.
			float x = trans.sizeDelta.x / 2;
			Vector3 pos = trans.anchoredPosition;
			pos.x = x + 100;

			DirectionSequence = DOTween.Sequence ();
			DirectionSequence.Append (trans.DOAnchorPosX (pos.x, 0.01f)).SetEase (Ease.OutQuart);
			DirectionSequence.Append (trans.DOAnchorPosX (x, 0.8f)).SetEase (Ease.InQuad);
			DirectionSequence.Play ();

			this.CardAttachObjectController .EventUpdateAddDeck ();
		}

		/// <summary>
		/// これは保有枚数の計算
		/// </summary>
		/// <returns>The number.</returns>
		public int GetNumAll()
		{
			// Adds up PossesionCount over every grouped entry, not only the displayed one.
			return Infos.Sum (x => x.PossesionCount);
		}

		public CardID GetCardIdAny()
		{
			// Infos must not be empty. FirstOrDefault gives null on an empty list, and reading
			// CardID from it throws.
			return Infos.FirstOrDefault ().CardID;
		}

		public bool IsEqualId( int cardIdArt )
		{
			return Infos.Where (info => info.CardID.ValForArt == cardIdArt).Any ();
		}

		public void OnClick()
		{
			if (EventOnClick != null) {
				var card = GetTapCardInfo ();
				EventOnClick (card.UserCard.CardIdArt);
			}
		}

		public EditDeckCardInfo GetTapCardInfo()
		{
			// A single entry is returned whatever is displayed. Otherwise the entry returned is
			// the one whose foil flag matches the variant CardImageStatus is showing (FOIL or
			// FOIL_MONO).
			if (Infos.Count == 1) {
				return Infos [0];
			}

			DeckEditDefine.CARD_DISPLAY_STATUS status = this.CardImageStatus.GetDisplayStatus ();
			bool isFoil = status == DeckEditDefine.CARD_DISPLAY_STATUS.FOIL_MONO || status == DeckEditDefine.CARD_DISPLAY_STATUS.FOIL;
			return Infos.Where (info => info.UserCard.IsFoil == isFoil).FirstOrDefault ();
		}

		//==============================================================
		//	カードをリストに追加する
		//==============================================================
		public void AddCardInfo (EditDeckCardInfo target , bool isInitialize)
		{
			// Entries are matched by art id, so adding an art variant already in the group adds
			// nothing and subscribes nothing.
			EditDeckCardInfo editDeckInfo = GetEditDeckInfo (target.UserCard.CardIdArt);
			if (editDeckInfo == null) {
				Infos.Add (target);
				CardImageStatus.AddObservable (target.UserCard);

				PosessionCardInfo editCardInfo = UserPossessionCardDataManager.Instance.GetInfo (target.UserCard.CardIdArt);
				AddObservable (
					target.UserCard.CardIdArt,
					this.ObserveEveryValueChanged( _ => editCardInfo.UserCard.Count ).Skip(1).Select(_ => editCardInfo),
					this.ObserveEveryValueChanged( _ => DeckEditHelper.IsGoldEnabled( editCardInfo.UserCard.CardIdArt)).Skip(1).Select(_ => editCardInfo),
					info => OnChangedUserCardCount(info.UserCard.CardIdArt), 
					info => OnChangedIsGoldEnabled(info.UserCard.CardIdArt)
				);
			}

			// A caller building the group in bulk passes isInitialize true to skip the status
			// refresh for each card.
			if (!isInitialize) {
				this.CardImageStatus.UpdateStatus ( false );
			}
		}

		//======================================
		//  カードをリストから除く
		//======================================
		public void RemoveCardInfo (CardID cardID)
		{
			UnityEngine.Debug.Log( "Remove : " + cardID.ValForArt );
			// The card must already be in the group, because a null deckInfo throws on the next
			// line.
			EditDeckCardInfo deckInfo = GetEditDeckInfo ((int)cardID.ValForArt);

			int num = UserDeckDataManager.Instance.GetCountInCurrentDeck ( deckInfo.UserCard , true);
			// The entry and its subscriptions are removed only when none of that UserCard remains
			// in the current deck. Otherwise the entry stays.
			if (num == 0) {
				Infos.Remove (deckInfo);
				RemoveObservable (deckInfo.UserCard.CardIdArt);
			}

			// The status is refreshed only while entries remain.
			if (Infos.Count > 0) {
				this.CardImageStatus.UpdateStatus ( false );
			}
		}

		/// <summary>
		/// Chooses an entry in this order. First, entries with zero possessed copies. If none,
		/// entries that are not enough in the current deck. If none of those either, the single
		/// entry whose Val equals ValForArt. Within a group of two or more, the entry with Val
		/// equal to ValForArt wins. Example: a normal and a foil entry, both with Count 0, give the
		/// entry whose Val equals ValForArt.
		/// </summary>
		public EditDeckCardInfo GetCardInfoByPriority()
		{
			if (Infos.Count == 1) {
				return Infos [0];
			}

			EditDeckCardInfo info = null;
			var countZeroEnumerable = Infos.Where (info2 => info2.UserCard.Count == 0);
			int countZero = countZeroEnumerable.Count ();
			Debug.Log ( string.Format ("countZeroEnumerable.Count {0}", countZero));
			if (countZero >= 2) {
				info = countZeroEnumerable.Where (info2 => info2.CardID.Val == info2.CardID.ValForArt).FirstOrDefault ();
				Debug.Log ( string.Format ("count >= 2 : {0}" , info.ToString()));

			} else if (countZero == 1) {
				info = countZeroEnumerable.FirstOrDefault ();
				Debug.Log ( string.Format ("count == 1 : {0}" , info.ToString()));
			} else {
				Debug.Log ( string.Format ("count == 0"));
				var countNotEnoughEnumerable = Infos.Where (info2 => UserDeckDataManager.Instance.IsNotEnoughCurrentInDeck (info2.UserCard));
				int countNotEnough = countNotEnoughEnumerable.Count ();
				if (countNotEnough >= 2) {
					info = countNotEnoughEnumerable.Where (info2 => info2.CardID.Val == info2.CardID.ValForArt).FirstOrDefault ();
					Debug.Log ( string.Format ("countNotEnough >= 2 : {0}" , info.ToString()));
				} else if (countNotEnough == 1) {
					info = countNotEnoughEnumerable.FirstOrDefault ();
					Debug.Log ( string.Format ("countNotEnough == 1 : {0}" , info.ToString()));
				} else {
					// SingleOrDefault expects at most one entry whose Val equals ValForArt. The
					// log line below also expects at least one.
					info = Infos.Where (info2 => info2.CardID.Val == info2.CardID.ValForArt).SingleOrDefault ();
					Debug.Log ( string.Format ("countNotEnough == 0 : {0}" , info.ToString()));
				}
			}

			return info;
		}

		protected bool IsTriggerOrIntercept( ICard iCard )
		{
			return iCard.Category == CardCategory.Trigger || iCard.Category == CardCategory.Intercept;
		}

		/// <summary>
		/// The callback is invoked directly, so every caller must pass one despite the null
		/// default.
		/// </summary>
		protected Coroutine LoadSprite( string path , string name , Action<Sprite> callback = null )
		{
			return DeckEditHelper.LoadSpriteAsObservable ( path , name )
				.StartAsCoroutine( sprite => callback ( sprite ) );
		}

		protected virtual void AddObservable( 
			int cardIdArt,
			IObservable<PosessionCardInfo> changeCardCountAsObservable,
			IObservable<PosessionCardInfo> changeIsGoldEnabledAsObservable,
			Action<PosessionCardInfo> callbackChangeCardCount,
			Action<PosessionCardInfo> callbackChangeIsGoldEnabled
		)
		{
			// For a key already present, nothing happens: the observables passed in are not
			// subscribed.
			if (!Disposables.ContainsKey (cardIdArt)) {
				Disposables.Add (
					cardIdArt,
					new DeckCardObservableInfos (
						changeCardCountAsObservable.Subscribe (info => callbackChangeCardCount (info)) ,
						changeIsGoldEnabledAsObservable.Subscribe (info => callbackChangeIsGoldEnabled (info))
					)
				);
			}
		}

		protected virtual void RemoveObservableAll()
		{
			// Every subscription pair is disposed before the map is cleared, so no watcher
			// outlives its entry.
			Disposables.ForEach (dic =>
				{
					var info = dic.Value;
					info.Dispose();
				}
			);
			Disposables.Clear ();
		}

		protected virtual void RemoveObservable( int cardIdArt )
		{
			if (Disposables.ContainsKey (cardIdArt)) {
				var info = Disposables [cardIdArt];
				info.Dispose ();
				Disposables.Remove (cardIdArt);
			}
		}

		private void OnChangedUserCardCount(int cardIdArt)
		{
			this.CardImageStatus.UpdateStatus ( false );
		}

		/// <summary>
		/// A gold change can switch an edge image to the gold sprite, so the texts and edge images
		/// are rebuilt as well as the status.
		/// </summary>
		private void OnChangedIsGoldEnabled(int cardIdArt)
		{
			this.CardImageStatus.UpdateStatus ( true );
			this.UpdateCardInfoObjects ();
		}

		protected EditDeckCardInfo GetEditDeckInfo( int cardIdArt )
		{
			return Infos.Where (info => info.CardID.ValForArt == cardIdArt).FirstOrDefault ();
		}

		/// <summary>
		/// A zero scale hides the object but leaves it active.
		/// </summary>
		protected void CheckDisplay( GameObject obj , bool isActive )
		{
			if (isActive) {
				obj.transform.localScale = Vector2.one;
			} else {
				obj.transform.localScale = Vector2.zero;
			}
		}

		/// <summary>
		/// trueならゴールド
		/// falseなら通常
		/// </summary>
		/// <returns>The card identifier.</returns>
		/// <param name="isFoil">If set to <c>true</c> is foil.</param>
		private int CheckCardId( bool isFoil )
		{
			// Returns -1 when no entry has the requested foil flag.
			var info = Infos.Where (tmp => isFoil == tmp.UserCard.IsFoil).FirstOrDefault ();
			if (info == null) {
				return -1;
			}
			return info.UserCard.CardIdArt;
		}

		private bool CheckHaveNormalFoil( bool haveFoil )
		{
			var info = Infos.Where (tmp => haveFoil == tmp.UserCard.IsFoil).FirstOrDefault ();
			if (info == null) {
				return false;
			}
			return true;
		}

		protected virtual bool CheckIsMonochrome( bool haveFoil )
		{
			// True when an entry of the requested foil flag is not enough in the current deck.
			var info = Infos.Where (tmp => haveFoil == tmp.UserCard.IsFoil && UserDeckDataManager.Instance.IsNotEnoughCurrentInDeck( tmp.UserCard ) ).FirstOrDefault ();
			if (info == null) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Builds one list element per possessed copy, with the displayed variant first. Example:
		/// foil displayed with 1 copy and non-foil with 2 copies gives [foil, non-foil, non-foil].
		/// </summary>
		protected List<EditDeckCardInfo> GetSortedInfos()
		{
			List<EditDeckCardInfo> infos = new List<EditDeckCardInfo> ();

			if (Infos.Count == 1) {
				DeckEditDefine.CARD_DISPLAY_STATUS status = this.CardImageStatus.GetDisplayStatus ();
				bool isFoil = status == DeckEditDefine.CARD_DISPLAY_STATUS.FOIL ||
				              status == DeckEditDefine.CARD_DISPLAY_STATUS.FOIL_MONO;
				var info = Infos.Where (info2 => info2.UserCard.IsFoil == isFoil).FirstOrDefault ();
				// In the single-entry case, that entry's foil flag must match the displayed
				// variant, or info is null.
				for (int i = 0; i < info.PossesionCount; i++) {
					infos.Add (info);
				}
			} else {
				DeckEditDefine.CARD_DISPLAY_STATUS status = this.CardImageStatus.GetDisplayStatus ();
				bool isFoil = status == DeckEditDefine.CARD_DISPLAY_STATUS.FOIL ||
				              status == DeckEditDefine.CARD_DISPLAY_STATUS.FOIL_MONO;
				var supEnableInfo = Infos.Where (info => info.UserCard.IsFoil == isFoil).FirstOrDefault ();
				for (int i = 0; i < supEnableInfo.PossesionCount; i++) {
					infos.Add (supEnableInfo);
				}
				// Only the first entry of each foil flag is used. With several entries, both foil
				// flags must be present.
				supEnableInfo = Infos.Where (info => info.UserCard.IsFoil != isFoil).FirstOrDefault ();
				for (int i = 0; i < supEnableInfo.PossesionCount; i++) {
					infos.Add (supEnableInfo);
				}
			}
			return infos;
		}
	}

	/// <summary>
	/// Holds the two subscriptions for one art id. Dispose skips a null one.
	/// </summary>
	public class DeckCardObservableInfos
	{
		public DeckCardObservableInfos( IDisposable changeCardCountAsObservable , IDisposable changeIsGoldEnabledAsObservable )
		{
			this.ChangeCardCountAsObservable = changeCardCountAsObservable;
			this.ChangeIsGoldEnabledAsObservable = changeIsGoldEnabledAsObservable;
		}

		public IDisposable ChangeCardCountAsObservable { get; private set; }
		public IDisposable ChangeIsGoldEnabledAsObservable { get; private set; }

		public void Dispose()
		{
			if (ChangeCardCountAsObservable != null) {
				ChangeCardCountAsObservable.Dispose ();
			}
			if (ChangeIsGoldEnabledAsObservable != null) {
				ChangeIsGoldEnabledAsObservable.Dispose ();
			}
		}
	}

	public class DeckCardCategoryParamObject
	{
		[SerializeField]
		protected Text m_TextBp;

		/// <summary>
		/// Monster and EvoMonster show the first BattlePoint value. Intercept and Trigger hide the
		/// text. Any other category leaves the text as it was.
		/// </summary>
		public void Initialize(ICard baseCardInfo , Text textBp)
		{
			CardCategory category = baseCardInfo.Category;

			m_TextBp = textBp;

			//TextBp
			if (category == CardCategory.Monster || category == CardCategory.EvoMonster) {
				m_TextBp.text = baseCardInfo.BattlePoint[0].ToString();
				m_TextBp.enabled = true;
			} else if (category == CardCategory.Intercept || category == CardCategory.Trigger) {
				m_TextBp.enabled = false;
			}
		}
	}

	public class SelectedCardNumObject
	{
		bool IsTriggerOrIntercept { get; set; }
		List<Image> Images;
		Dictionary<DeckEditCachedObjectManager.ITEM , Sprite> Sprites;

		public SelectedCardNumObject(bool isTriggerOrIntercept , Image img , Image img2 , Sprite spriteTrigger , Sprite spriteNormal , Sprite spriteGold)
		{
			IsTriggerOrIntercept = isTriggerOrIntercept;

			Images = new List<Image> ();
			Images.Add (img);
			Images.Add (img2);

			Sprites = new Dictionary<DeckEditCachedObjectManager.ITEM, Sprite> ();
			Sprites.Add (DeckEditCachedObjectManager.ITEM.DECK_CARD_EDGE_TRIGGER, spriteTrigger);
			Sprites.Add (DeckEditCachedObjectManager.ITEM.DECK_CARD_EDGE, spriteNormal);
			Sprites.Add (DeckEditCachedObjectManager.ITEM.DECK_CARD_EDGE_GOLD, spriteGold);
		}

		/// <summary>
		/// The first copy is the card image itself. Image i is shown for copy index 1+i when there
		/// are at least 2+i copies. Example: with 3 copies both images show copies 1 and 2, with 2
		/// copies only the first shows, with 1 copy neither shows.
		/// </summary>
		public void Initialize( List<EditDeckCardInfo> infos )
		{
			int all = infos.Count;
			var goldInfos = infos.Where (info => info.UserCard.IsGoldEnabled).ToList ();

			int numMaxImg = 2;
			for (int i = 0; i < numMaxImg; i++) {
				if (all < numMaxImg + i) {
					Images [i].gameObject.SetActive (false);
				} else {
					var now = infos [numMaxImg + i - 1];
					// A copy gets the gold edge when any gold-enabled entry in the list shares its
					// art id.
					SetSprite (Images [i], IsTriggerOrIntercept, goldInfos.Any (info => info.UserCard.CardIdArt == now.UserCard.CardIdArt));
				}
			}
		}

		private void SetSprite(Image image , bool isTriggerOrIntercept , bool isGoldEnabled)
		{
			image.gameObject.SetActive (true);

			// Gold takes precedence over the trigger/intercept edge, which in turn replaces the
			// normal edge.
			var key = isGoldEnabled ? DeckEditCachedObjectManager.ITEM.DECK_CARD_EDGE_GOLD :
				isTriggerOrIntercept ? DeckEditCachedObjectManager.ITEM.DECK_CARD_EDGE_TRIGGER : DeckEditCachedObjectManager.ITEM.DECK_CARD_EDGE;
			image.sprite = Sprites [key];
			image.transform.localScale = Vector2.one;
		}
	}
}
