/*
 * Keeps the deck being edited in two layers: an EditDeckInfo model holding per-card counts, and a
 * list of pooled DeckCardController rows shown in a scroll view. AddCardToDeck and
 * ReduceCardToDeck change the model first and then mirror the result in the rows. A row is taken
 * from the pool when a card first enters and returned when its count reaches zero. Rows follow the
 * shared in-deck sort, and their hierarchy order is rebuilt to match. Awake creates the model and
 * fills the pool, so it must run before any add; Initialize then sets the change observable and
 * the cell size.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UniRx;

namespace DeckEdit
{
	public class EditingDeckController : MonoBehaviour
	{
		/// <summary>
		/// Rows created up front in Awake; PopDeckCard takes rows only from this pool, so it bounds
		/// how many distinct cards can be shown at once.
		/// </summary>
		private static readonly int DECK_CARD_POOL_SIZE = 50;
		public EditDeckInfo EditDeck { get; private set; }
		public Action<int> EventOnClickCard { get; set; }

		public DeckCardScrollSnapController m_ScrollObj;
		public UnityEngine.UI.VerticalLayoutGroup m_LayoutGroup;
		public GameObject MaskPanel;
		[SerializeField]
		private GameObject				m_CardRootObject;
		[SerializeField]
		private GameObject				m_CardPoolObject;
		[SerializeField]
		private RectTransform			m_TextPrefab;

		public DeckEditSEManager.CueId m_SEAddInDeck = DeckEditSEManager.CueId.kSetCard;
		public DeckEditSEManager.CueId m_SERemoveInDeck = DeckEditSEManager.CueId.kRemoveCard;
		public DeckEditSEManager.CueId m_SEActionFailure = DeckEditSEManager.CueId.kSetCardNG;

		// デッキ内カードのエフェクトアニメーション
		[SerializeField]
		private Animator				m_EffectAddCardToDeck;

		private GameObject				m_TextRootObject;

		// テスト用
		[SerializeField]
		private List<Vector2> m_ResizeCells = new List<Vector2> { new Vector2(550, 104), new Vector2(550, 104), new Vector2(550, 104)};
		[SerializeField]
		private List<Vector2> m_ResizeSpacings = new List<Vector2> { new Vector2(0, -13), new Vector2(0, -13), new Vector2(0, -13)};

		// リストアイテム
		private List<DeckCardController> m_DeckCards = new List<DeckCardController>();
		/// <summary>
		/// Holds inactive rows parented under m_CardPoolObject; the initial capacity matches the
		/// pool size.
		/// </summary>
		private Stack<DeckCardController> m_DeckCardsPool = new Stack<DeckCardController>(DECK_CARD_POOL_SIZE);


		/// <summary>
		/// Set in Initialize; it polls EditDeck.IsChange and emits the current value and then each
		/// change.
		/// </summary>
		public System.IObservable<bool> IsChangeDeckAsObservable { get; private set; }

		private DeckCardResizeInfo.TYPE ResizeType { get; set; }

		void Awake()
		{
			this.EditDeck = new EditDeckInfo();
			m_EffectAddCardToDeck.enabled = false;

			// The animator is disabled here and is enabled only by the first add that is not part
			// of initial loading.
			CreateDeckCard();
		}

		public IEnumerator Initialize(DeckCardResizeInfo.TYPE resizeType)
		{
			// The observable is created here and not in Awake, so subscribers must wait until
			// Initialize has run.
			this.IsChangeDeckAsObservable = this.ObserveEveryValueChanged(x => x.EditDeck.IsChange, 0);

			Resize(resizeType);

			yield break;
		}

		public void EventDraggingDirection(bool isActive)
		{
			// Scaling to zero hides the mask panel without deactivating it; scale one shows it
			// while dragging is active.
			this.MaskPanel.transform.localScale = isActive ? Vector2.one : Vector2.zero;
		}

		public Vector2 GetResizeCell()
		{
			// テスト用
			return this.m_ResizeCells[0];
		}

		/// <summary>
		/// ResizeType indexes both lists, so its integer value must be below their count (three
		/// entries each by default). With the defaults the cell step is 550+0 by 104−13 = 550×91.
		/// </summary>
		public void Resize(DeckCardResizeInfo.TYPE type)
		{
			this.ResizeType = type;

			Vector2 cellSize;

			// テスト用
			cellSize = new Vector2(
				m_ResizeCells[(int)this.ResizeType].x + m_ResizeSpacings[(int)this.ResizeType].x, 
				m_ResizeCells[(int)this.ResizeType].y + m_ResizeSpacings[(int)this.ResizeType].y
			);

			// リサイズ処理
			m_ScrollObj.Resize(cellSize);
		}

		/// <summary>
		/// Cells per page = floor(width / step x) × floor(height / step y); for example, a 550×910
		/// scroll rect with the default 550×91 step gives 1 × 10 = 10.
		/// </summary>
		public int GetCellNumInPage()
		{
			var rect = m_ScrollObj.GetComponent<RectTransform>();
			// テスト用
			return ((int)(rect.sizeDelta.x / (this.m_ResizeCells[(int)this.ResizeType].x + this.m_ResizeSpacings[(int)this.ResizeType].x)))
					* ((int)(rect.sizeDelta.y / (this.m_ResizeCells[(int)this.ResizeType].y + this.m_ResizeSpacings[(int)this.ResizeType].y)));
		}

		/// <summary>
		/// Returns the 1-based page of the first row whose art id matches, or -1. For example, with
		/// 10 cells per page, row index 12 gives 12 / 10 + 1 = 2.
		/// </summary>
		public int GetPageNoByCardID(CardID cardID)
		{
			int listNum = GetCellNumInPage();
			int result = -1;

			for (int i = 0; i < m_DeckCards.Count; i++)
			{
				DeckCardController item = m_DeckCards[i];
				if (item.GetCardIdAny().ValForArt == cardID.ValForArt)
				{
					result = i;
					return (result / listNum) + 1;
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns the row index matched through IsEqualId on the art id, or -1 when no row
		/// matches.
		/// </summary>
		public int GetListNoByCardID(CardID cardID)
		{
			for (int i = 0; i < m_DeckCards.Count; i++)
			{
				DeckCardController controller = m_DeckCards[i];
				if (controller.IsEqualId((int)cardID.ValForArt))
				{
					return i;
				}
			}

			return -1;
		}

		public void MovePage(int pageNo) {
			// A negative page such as the -1 from the lookups above is ignored.
			if (0 <= pageNo) {
				m_ScrollObj.MovePage(pageNo);
			}
		}

		/// <summary>
		/// カードが追加可能かチェックする.
		/// </summary>
		/// <returns>カードが追加可能であった場合はtrue.</returns>
		public bool IsAdditionEnabled(CardID cardID, int num)
		{
			return this.EditDeck.IsAdditionEnabled(cardID, num);
		}

		/// <summary>
		/// The model decides first; when it refuses, only the failure sound plays and no row
		/// changes. isInitialize suppresses the sound, effect and row animation, and is passed to
		/// the model so that the change flag and saved counts are left alone.
		/// </summary>
		public bool AddCardToDeck(CardID cardId, bool isInitialize = false, bool isPlaySE = true) {
			if (!this.EditDeck.AddCardInfo(cardId, 1, isInitialize)) {
				Debug.Log("カード追加失敗:" + cardId.Val);
				if (isPlaySE) {
					SingletonMonoBehaviour<SEManager<DeckEditSEManager.CueId>>.Instance.Play(m_SEActionFailure);
				}
				return false;
			}

			DeckCardController deckCard = FindDeckCard(cardId);
			if (deckCard == null) {
				deckCard = PopDeckCard();
				m_DeckCards.Add(deckCard);
				// The new row is built from the model's entry for this card, which was just
				// created or increased above.
				deckCard.Initialize(this.EditDeck.GetEditDeckCardInfo(cardId), null, EventOnClickCard);

				// Sorting runs only when a row is added; existing rows keep their place when only
				// their count changes.
				Sort();
			}
			else {
				deckCard.AddCardInfo(this.EditDeck.GetEditDeckCardInfo(cardId), isInitialize);
				deckCard.UpdateCardInfoObjects();
			}

			// 初期化の時はエフェクトを出さない
			if (!isInitialize) {
				if (isPlaySE) {
					SingletonMonoBehaviour<SEManager<DeckEditSEManager.CueId>>.Instance.Play(m_SEAddInDeck);	// SE
				}
				m_EffectAddCardToDeck.enabled = true;
				// Restarts the effect from time 0 on every add, even if the previous play has not
				// finished.
				m_EffectAddCardToDeck.Play("deck_add_eff", 0, 0f);	// アニメーション
				deckCard.PlayDirectionAddInDeck();
			}
			return true;
		}

		/// <summary>
		/// Plays the removal sound before any change, removes one copy from the model and then from
		/// the row. The card must already have a row. A row whose total drops to zero is finalized
		/// and returned to the pool.
		/// </summary>
		public void ReduceCardToDeck(CardID cardId, bool isInitialize = false, bool isPlaySE = true) {
			if (isPlaySE) {
				SingletonMonoBehaviour<SEManager<DeckEditSEManager.CueId>>.Instance.Play(m_SERemoveInDeck);	// SE
			}
			EditDeck.RemoveCard(cardId, 1);

			DeckCardController deckCard = FindDeckCard(cardId);
			deckCard.RemoveCardInfo(cardId);

			if (deckCard.GetNumAll() <= 0) {
				deckCard.FinalizeProcess();
				m_DeckCards.Remove(deckCard);
				PushDeckCard(deckCard);
			}
			else {
				deckCard.UpdateCardInfoObjects();
			}
		}

		public int GetCardCount(CardID cardId, bool isCheckFoil = false) {
			return this.EditDeck.GetCardCount (cardId, isCheckFoil);
		}

		/// <summary>
		/// デッキをクリアする.
		/// </summary>
		public void ClearDeck() {
			// One removal sound covers the whole clear; each ReduceCardToDeck below is called with
			// isPlaySE false.
			SingletonMonoBehaviour<SEManager<DeckEditSEManager.CueId>>.Instance.Play(m_SERemoveInDeck);	// SE

			// Rows and infos are walked from the end because ReduceCardToDeck removes emptied rows
			// from m_DeckCards. num is read before the inner loop, so the number of removals is
			// fixed even as the count drops.
			for (int cell = m_DeckCards.Count-1; cell >= 0; cell--) {
				var deckCard = m_DeckCards[cell];
				for (int i = 0; i < deckCard.Infos.Count; i++) {
					for (int cardId = deckCard.Infos.Count-1; cardId >= 0; cardId--) {
						int num = deckCard.Infos[cardId].PossesionCount;
						for (int j = 0; j < num; j++) {
							ReduceCardToDeck(deckCard.Infos[cardId].CardID, false, false);
						}
					}
				}
			}
		}

		/// <summary>
		/// Sorts the first info of every row with the in-deck command, then rebuilds the row list
		/// and sibling order from the sorted result.
		/// </summary>
		private void Sort()
		{
			List<PosessionCardInfo> infos = GetInfos(m_DeckCards);
			DeckFilter.DeckFilterProcess.Instance.ProcessSimpleSort(infos, DeckFilter.SIMPLE_SORT_COMMAND_ALL.IN_DECK, true);

			this.m_DeckCards = ChangeSibiling(this.m_DeckCards, infos);
		}

		private List<PosessionCardInfo> GetInfos(List<DeckCardController> deckCards)
		{
			List<PosessionCardInfo> result = new List<PosessionCardInfo>();
			for (int i = 0; i < deckCards.Count; i++)
			{
				// Each row is represented by its first info only, cast to PosessionCardInfo for
				// the sort.
				result.Add((PosessionCardInfo)deckCards[i].Infos[0]);
			}
			return result;
		}

		/// <summary>
		/// Each matched row is moved to the last sibling in sorted order, so the hierarchy ends up
		/// in sorted order. Rows with no matching info are left out of the returned list.
		/// </summary>
		private List<DeckCardController> ChangeSibiling(List<DeckCardController> deckCards, List<PosessionCardInfo> sortedInfos)
		{
			List<DeckCardController> result = new List<DeckCardController>();
			foreach (var sortInfo in sortedInfos)
			{
				var deckCard = deckCards.Where(card => card.Infos[0].UserCard.CardId == sortInfo.UserCard.CardId).FirstOrDefault();
				if (deckCard != null)
				{
					deckCard.transform.SetAsLastSibling();
					result.Add(deckCard);
				}
			}
			return result;
		}

		/// <summary>
		/// Compares whole CardID values with ==, not art ids as GetPageNoByCardID does; returns
		/// null when no row matches.
		/// </summary>
		private DeckCardController FindDeckCard(CardID cardId)
		{
			DeckCardController retCardController = null;
			foreach (var card in m_DeckCards) {
				if (card.GetCardIdAny() == cardId) {
					retCardController = card;
					break;
				}
			}
			return retCardController;
		}

		//! Deckに表示するカードのプールを生成
		private void CreateDeckCard()
		{
			for (int i = 0; i < DECK_CARD_POOL_SIZE; i++)
			{
				// Each instance of m_TextPrefab must carry a DeckCardController, since that
				// component is what gets pooled.
				RectTransform item = Instantiate(m_TextPrefab);
				PushDeckCard(item.GetComponent<DeckCardController>());
			}
		}
		private void PushDeckCard(DeckCardController card)
		{
			// Passing false to SetParent keeps the local layout values; the row is deactivated
			// before it goes back on the stack.
			card.transform.SetParent(m_CardPoolObject.transform, false);
			card.gameObject.SetActive(false);
			m_DeckCardsPool.Push(card);
		}
		private DeckCardController PopDeckCard()
		{
			DeckCardController card = m_DeckCardsPool.Pop();
			card.gameObject.SetActive(true);
			card.transform.SetParent(m_CardRootObject.transform, false);
			// The row takes the root's layer, so it is treated like the other rows under that
			// root.
			card.gameObject.layer = m_CardRootObject.layer;
			return card;
		}
	}

	/// <summary>
	/// The model entries stay sorted by CompareID after every insert and removal. Adds and removes
	/// that are not part of initial loading set IsChange and raise EventIsChange.
	/// </summary>
	public class EditDeckInfo
	{
		public Action<bool> EventIsChange;

		private bool m_IsChange;
		public bool IsChange { get { return this.m_IsChange; } }

		private List<EditDeckCardInfo> m_EditDeckCardInfos = new List<EditDeckCardInfo>();
		public List<EditDeckCardInfo> Cards { get { return this.m_EditDeckCardInfos; } set { this.m_EditDeckCardInfos = value; } }

		public EditDeckInfo()
		{
			Init();
		}

		/// <summary>
		/// Makes a deep copy through EditDeckCardInfo.Clone; with isInit true the copy starts
		/// unchanged.
		/// </summary>
		public EditDeckInfo Clone(bool isInit = true)
		{
			var ret = new EditDeckInfo();

			ret.m_IsChange = isInit ? false : this.m_IsChange;
			ret.m_EditDeckCardInfos = new List<EditDeckCardInfo>();

			foreach (var card in this.m_EditDeckCardInfos)
			{
				ret.m_EditDeckCardInfos.Add(card.Clone());
			}
			return ret;
		}

		private void Init()
		{
			this.m_IsChange = false;
			this.m_EditDeckCardInfos.Clear();
		}

		public void DeckClear()
		{
			Init();
		}

		/// <summary>
		/// The checks run in order: num must be positive, the card's LimitNum must hold, then the
		/// deck total must stay within VALID_CARD_COUNT_IN_DECK. For example, with LimitNum 3 and 2
		/// copies, num 1 passes (3 &lt; 3 is false) and num 2 fails.
		/// </summary>
		public bool IsAdditionEnabled(CardID cardID, int num)
		{
			if (num <= 0) {
				Debug.Log(string.Format("0枚以下の追加はおかしい:cardID = {0} / num = {1}",cardID.ValForArt, num));
				return false;
			}

			Alralin.Modules.Data.interfaces.ICard data = Alralin.Modules.Managers.StaticDataManager.Instance.GetCard((int)cardID.Val);
			// Without the foil flag, GetCardCount sums every entry that shares Val, so entries
			// with different ValForArt count together toward LimitNum.
			int cardCount = GetCardCount(cardID);

			if (data.LimitNum < cardCount + num) {
				Debug.Log(string.Format("制限枚数を超える:cardID = {0} / num = {1} / LimitNum = {2}",cardID.Val , num, data.LimitNum));
				return false;
			}

			if (DeckEditDefine.VALID_CARD_COUNT_IN_DECK < GetTotalCardNum() + num) {
				Debug.Log("デッキ枚数が40を越える:cardID = " + cardID.Val);
				Debug.Log(string.Format("デッキ枚数が40を越える:cardID = {0}", cardID.Val));
				return false;
			}
			return true;
		}
		public bool AddCardInfo(CardID cardID, int num, bool isInitialize = false)
		{
			if(IsAdditionEnabled(cardID, num))
			{
				return addCardInfo(cardID, num,isInitialize);
			}
			return false;
		}

		/// <summary>
		/// カードを数枚減らす.
		/// </summary>
		public void RemoveCard(CardID _id, int _num, bool isInitialize = false) {
			// Decreases the first entry whose art id matches. That entry is dropped only when the
			// total across all entries sharing its Val reaches zero. The change flag is set even
			// when no entry matched, unless isInitialize is set.
			if (_num <= 0) {
				Debug.Log("0枚以下の削除:num = " + _num);
				return;
			}

			EditDeckCardInfo removeDeckCardInfo = null;
			foreach (var deckCardInfo in this.m_EditDeckCardInfos) {
				if (deckCardInfo.CardID.ValForArt == _id.ValForArt) {
					deckCardInfo.Decrease(_num, isInitialize);

					removeDeckCardInfo = deckCardInfo;
					break;
				}
			}

			if (removeDeckCardInfo != null && GetCardCount(removeDeckCardInfo.CardID) <= 0) {
				this.m_EditDeckCardInfos.Remove(removeDeckCardInfo);
				this.m_EditDeckCardInfos.Sort(CompareID);
			}

			// 初期化時はisChangeを起動させない
			if (!isInitialize) {
				UpdateIsChange(true);
			}
		}

		public bool IsCardExist(CardID _id) {
			return this.m_EditDeckCardInfos.Exists(info => info.CardID.Val == _id.Val);
		}

		public EditDeckCardInfo GetEditDeckCardInfo(CardID id)
		{
			return this.m_EditDeckCardInfos.Where(info => info.CardID.ValForArt == id.ValForArt).FirstOrDefault();
		}

		/// <summary>
		/// With isCheckFoil the match is on the exact ValForArt; otherwise every entry sharing Val
		/// is summed.
		/// </summary>
		public int GetCardCount(CardID _id, bool isCheckFoil = false) {
			if (isCheckFoil) {
				return this.m_EditDeckCardInfos.Where(info => info.CardID.ValForArt == _id.ValForArt).Sum(info => info.PossesionCount);
			}
			return this.m_EditDeckCardInfos.Where(info => info.CardID.Val == _id.Val).Sum(info => info.PossesionCount);
		}

		public int GetTotalCardNum() {
			return this.m_EditDeckCardInfos.Sum(info => info.PossesionCount);
		}

		/// <summary>
		/// Stores the flag and notifies EventIsChange when a handler is attached.
		/// </summary>
		private void UpdateIsChange(bool value)
		{
			m_IsChange = value;
			if (EventIsChange != null)
				EventIsChange(true);
		}
		
		/// <summary>
		/// Increases an existing entry with the same art id or creates a new one; either way the
		/// result is true, since the limits were already checked in AddCardInfo.
		/// </summary>
		private bool addCardInfo(CardID cardID, int num, bool isInitialize = false)
		{
			var card = GetEditDeckCardInfo(cardID);
			if (card != null)
			{
				card.Increase(num,isInitialize);
				if(!isInitialize)UpdateIsChange(true);
				return true;
			}

			addEditDeckCardInfo(cardID, num, isInitialize);
			if(!isInitialize)UpdateIsChange(true);
			return true;
		}

		/// <summary>
		/// New entries are saved with UserDeckDataManager.Add, while existing entries save through
		/// Increase; both are skipped during initialization.
		/// </summary>
		private void addEditDeckCardInfo(CardID cardID, int num, bool isInitialize = false)
		{
			var editDeckCardInfo = new EditDeckCardInfo((int)cardID.ValForArt);
			editDeckCardInfo.PossesionCount = num;
			this.m_EditDeckCardInfos.Add(editDeckCardInfo);
			this.m_EditDeckCardInfos.Sort(CompareID);

			// 保存中のデータを更新する
			if (!isInitialize)
				UserDeckDataManager.Instance.Add((int)cardID.ValForArt, num);
		}

		/// <summary>
		/// Orders by the static-data CardId looked up from each Val; the sign of the difference
		/// gives the order.
		/// </summary>
		private int CompareID(EditDeckCardInfo a, EditDeckCardInfo b)
		{
			Alralin.Modules.Data.interfaces.ICard cardA = Alralin.Modules.Managers.StaticDataManager.Instance.GetCard((int)a.CardID.Val);
			Alralin.Modules.Data.interfaces.ICard cardB = Alralin.Modules.Managers.StaticDataManager.Instance.GetCard((int)b.CardID.Val);
			return cardA.CardId - cardB.CardId;
		}
	}

	// シリアライズして簡単にユーザーデータを保存できるように設定
	[System.Serializable]
	public class EditDeckCardInfo : PosessionCardInfo
	{
		/// <summary>
		/// Loads the UserCard for the art id. If the possession info is a dummy, the entry
		/// subscribes to its OnChanged so that the real UserCard can replace it later. The count
		/// starts at 0 and is set by the caller.
		/// </summary>
		public EditDeckCardInfo(int cardIdArt) : base(cardIdArt)
		{
			UserCard = UserPossessionCardDataManager.Instance.LoadCard(cardIdArt);
			PossesionCount = 0;
			ActiveInHierarchy = true;
			Sibiling = 0;

			var info = UserPossessionCardDataManager.Instance.GetInfo(cardIdArt);
			if (info.IsDummyUserCard())
			{
				// ダミー情報であればデータが更新された際に本情報を更新する
				info.OnChanged += UpdateDummyCardToRegularUserCard;
			}
		}

		public int PossesionCount { get; set; }

		public int Num { get { return this.PossesionCount; } }

		/// <summary>
		/// Unsubscribes once the real UserCard is stored, so the swap happens only once per entry.
		/// </summary>
		private void UpdateDummyCardToRegularUserCard(int cardIdArt)
		{
			var info = UserPossessionCardDataManager.Instance.GetInfo(cardIdArt);
			if (info != null)
			{
				this.UserCard = info.UserCard;
				info.OnChanged -= UpdateDummyCardToRegularUserCard;
			}
		}

		public override void DefaultUserSetting()
		{
			this.PossesionCount = 1;
			this.ActiveInHierarchy = true;
			this.Sibiling = 0;
		}

		public EditDeckCardInfo Clone()
		{
			// Goes through the constructor, so UserCard is loaded again and any dummy subscription
			// is repeated before the count, visibility and sibling values are copied.
			return new EditDeckCardInfo((int)this.CardID.ValForArt) {
				PossesionCount = this.PossesionCount,
				ActiveInHierarchy = this.ActiveInHierarchy,
				Sibiling = this.Sibiling
			};
		}

		/// <summary>
		/// The new total is written to UserDeckDataManager unless isInitialize is set; Decrease
		/// works the same way.
		/// </summary>
		public void Increase(int value, bool isInitialize)
		{
			PossesionCount += value;
			if(!isInitialize)
				UserDeckDataManager.Instance.SetPossesionCount((int)this.CardID.ValForArt, PossesionCount);
		}

		public void Decrease(int value, bool isInitialize)
		{
			PossesionCount -= value;
			if(!isInitialize)
				UserDeckDataManager.Instance.SetPossesionCount((int)this.CardID.ValForArt, PossesionCount);
		}

		public override string ToString()
		{
			if (UserCard == null)
			{
				return string.Format("EditDeckInfo dont have UserCard");
			}
			return string.Format("Id {0} / Name {1} / Count {2}", this.UserCard.CardIdArt, this.UserCard.CardData.Name, this.UserCard.Count);
		}
	}
}
