/*
 * Manages the pool of owned cards shown beside a deck being edited. On Start it wires the snap
 * scroller and object pool callbacks and finds the EditingDeckController. It then starts that
 * controller's initialization as a coroutine and, when it finishes, copies its change stream into
 * IsEditing. Deck additions and removals go through EditingDeckController and are then announced
 * through two UnityEvents, whose shared listener refreshes the in-deck count on each pooled card
 * view. The filtered list of active owned cards lives in DisplayCardInfos, which feeds the pool
 * setup and the page lookup.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

namespace DeckEdit
{
	/// <summary>
	/// カードプール処理のコントローラー
	/// </summary>
	public class CardPoolController : SingletonMonoBehaviour<CardPoolController>
	{
		protected override void Init()
		{
		}

		/// <summary>
		/// Arguments are the deck controller, the card, and the isInitialize flag passed in by the
		/// caller.
		/// </summary>
		public class AddedCardToDeckEvent : UnityEvent<EditingDeckController, CardID, bool> { }

		public class ReducedCardFromDeckEvent : UnityEvent<EditingDeckController, CardID, bool> { }

		#region UI

		public GameObject m_ParentOfCardObj = null;

		public RectTransform m_CardPrefab = null;

		public CardPoolScrollSnapController m_ScrollObj = null;

		public CardPool.ScrollObjectPoolControllerSetupLimited ScrollObjectPoolSetup;

		public CardPool.ScrollObjectPoolController ScrollObjectPool;

		/// <summary>
		/// カードを動かしている間、操作できなくさせる
		/// </summary>
		public GameObject MaskPanel;
		#endregion

		/// <summary>
		/// Found at runtime in RegisterRelation, not set in the Inspector, so it is null until
		/// Initialize runs and no deck method may be called before then.
		/// </summary>
		private EditingDeckController EditingDeckController;

		/// <summary>
		/// Set in Initialize before the deck controller's coroutine finishes, so it means the
		/// wiring is done, not that deck data is loaded.
		/// </summary>
		public bool m_IsInitialized { get; set; }

		/// <summary>
		/// 編集中かどうかを返す
		/// </summary>
		public bool IsEditing { get; private set; }

		/// <summary>
		/// 所持カードスクロールが終了したときのイベント
		/// </summary>
		public System.Action<int> EventPossessionScrollEnd { get; set; }

		/// <summary>
		/// カードの並びが変化したイベント
		/// </summary>
		public System.Action EventPossessionCardMoveEnd { get; set; }

		/// <summary>
		/// カードクリック通知
		/// </summary>
		public System.Action<int> EventOnClickCard { get; set; }

		/// <summary>
		/// リサイズ時のタイプ
		/// </summary>
		private DeckCardResizeInfo.TYPE ResizeType { get; set; }

		public AddedCardToDeckEvent OnAddedCardToDeck = new AddedCardToDeckEvent();

		public ReducedCardFromDeckEvent OnReducedCardFromDeck = new ReducedCardFromDeckEvent();

		public Vector2 m_Offset = new Vector2(13, 18);

		/// <summary>
		/// Resize and GetCellCountInPage index both lists by (int)DeckCardResizeInfo.TYPE, so each
		/// type needs an entry at its own position in both lists; GetResizeCell instead searches by
		/// type.
		/// </summary>
		public List<DeckCardResizeInfo> m_ResizeCellInfos = new List<DeckCardResizeInfo>();
		public List<DeckCardResizeInfo> m_ResizeSpacingInfos = new List<DeckCardResizeInfo>();

		/// <summary>
		/// スクロール中であるかどうか
		/// </summary>
		public bool IsPlayingScroll { get; set; }

		/// <summary>
		/// Rebuilt by UpdateDisplayCardInfos in the manager's order, so an index here is a position
		/// in the scroll grid, which GetPageNoByCardID relies on.
		/// </summary>
		private List<PosessionCardInfo> DisplayCardInfos = new List<PosessionCardInfo>();

		private void Start()
		{
			Initialize();
		}

		public void Initialize()
		{
			// ゲームオブジェクト同士の関連付け
			RegisterRelation();

			m_IsInitialized = true;

			// カード情報の初期化
			Observable.FromCoroutine(
				() => EditingDeckController.Initialize(DeckCardResizeInfo.TYPE.NORMAL)
				).Subscribe(_ =>
				{
					// カードが変更された時のバトルボタン制御
					this.EditingDeckController.IsChangeDeckAsObservable.Subscribe(_isEditing =>
					{
						// Runs only after the coroutine completes, so IsEditing stays false until
						// then; AddTo ends both subscriptions with this component.
						this.IsEditing = _isEditing;
					}).AddTo(this);
				}).AddTo(this);
		}

		/// <summary>
		/// カードプールを開く
		/// </summary>
		public void Open()
		{

		}

		/// <summary>
		/// カードプールを閉じる
		/// </summary>
		public void Close()
		{

		}

		/// <summary>
		/// デッキのカード情報を削除
		/// </summary>
		public void ClearDeck()
		{
			EditingDeckController.ClearDeck();

			// After the deck is emptied, each pooled card view for which IsValid returns true has
			// its status cleared.
			ClearPossessionCardStatus();
		}

		/// <summary>
		/// 所持カード情報を作成
		/// </summary>
		public void LoadPossesionCard()
		{
			// With either reference unset, nothing is destroyed, built or resized.
			if (m_ParentOfCardObj == null || m_CardPrefab == null)
			{
				return;
			}

			// カードの削除
			foreach (Transform obj in m_ParentOfCardObj.transform)
			{
				// Clears every existing child of the parent before the pool is set up; Unity's
				// Destroy takes effect at the end of the frame, not immediately.
				Destroy(obj.gameObject);
			}

			//プーリング保管に変更
			InitPossesionCard();

			// リサイズに必要な情報の通知
			Resize(DeckCardResizeInfo.TYPE.NORMAL);
		}

		/// <summary>
		/// セーブされている情報からデッキを作成する
		/// </summary>
		public void LoadDeck()
		{
			var deckCardInfos = UserDeckDataManager.Instance.GetCurrentDeckCardInfos();
			foreach (var deckCardInfo in deckCardInfos)
			{
				for (int i = 0; i < deckCardInfo.PossesionCount; i++)
				{
					// Each saved card is added PossesionCount times, as an initial load with no
					// sound; a count of 3 makes three calls, and each successful call raises
					// OnAddedCardToDeck.
					AddCardToDeck(deckCardInfo.CardID, true, false);
				}
			}
		}

		/// <summary>
		/// 引数の情報からデッキを作成する
		/// </summary>
		/// <param name="Cards"></param>
		public void LoadDeck(List<EditDeckCardInfo> Cards, bool isInitialize = false, bool isPlaySE = true)
		{
			// A null list does nothing, and an entry with a count of zero adds no copies.
			if (Cards == null)
			{
				return;
			}

			for (int k = 0; k < Cards.Count; k++)
			{
				for (int i = 0; i < Cards[k].PossesionCount; i++)
				{
					AddCardToDeck(Cards[k].CardID, isInitialize, isPlaySE);
				}
			}
		}

		/// <summary>
		/// 現在のカード一覧を返す
		/// </summary>
		/// <returns></returns>
		public List<RectTransform> GetItemList()
		{
			return ScrollObjectPool.GetItemList();
		}

		/// <summary>
		/// カードをデッキに追加する
		/// </summary>
		/// <param name="cardId"></param>
		/// <returns></returns>
		public void AddCardToDeck(CardID cardId, bool isInitialize = false, bool isPlaySE = true)
		{
			var result = EditingDeckController.AddCardToDeck(cardId, isInitialize, isPlaySE);

			// アクションの発行
			if (result == false)
			{
				// A rejected addition raises no event, so listeners see only successful additions.
				return;
			}

			OnAddedCardToDeck.Invoke(EditingDeckController, cardId, isInitialize);
		}

		/// <summary>
		/// カードをデッキから削除する
		/// </summary>
		/// <param name="cardId"></param>
		/// <returns></returns>
		public void ReduceCardFromDeck(CardID cardId, bool isInitialize = false)
		{
			// Unlike AddCardToDeck, the result is not checked and the event always fires;
			// isInitialize reaches only the event, while the deck controller always gets false and
			// true.
			EditingDeckController.ReduceCardToDeck(cardId, false, true);

			// アクションの発行
			OnReducedCardFromDeck.Invoke(EditingDeckController, cardId, isInitialize);
		}

		/// <summary>
		/// 所持カードエリアのリサイズ
		/// </summary>
		/// <param name="type"></param>
		public void Resize(DeckCardResizeInfo.TYPE type)
		{
			// Stored first because GetCellCountInPage reads it later.
			ResizeType = type;
			ScrollObjectPoolSetup.Resize(type);

			// The snap step is cell plus spacing: a 150×200 cell with 10×12 spacing gives 160×212.
			var cell = new Vector2(
				m_ResizeCellInfos[(int)type].GetSizeDelta.x + m_ResizeSpacingInfos[(int)type].GetSizeDelta.x,
				m_ResizeCellInfos[(int)type].GetSizeDelta.y + m_ResizeSpacingInfos[(int)type].GetSizeDelta.y
			);
			m_ScrollObj.Resize(cell);
		}

		/// <summary>
		/// フィルタ等の更新後に、表示する情報を再表示する
		/// </summary>
		public void UpdateFilterProcess()
		{
			// DisplayCardInfos must be rebuilt before it is handed to the pool setup.
			UpdateDisplayCardInfos();
			ScrollObjectPoolSetup.UpdateFilterProcess(DisplayCardInfos);
		}

		/// <summary>
		/// カードが所持カードエリアの上を移動しているときのハンドリング
		/// </summary>
		/// <param name="isActive"></param>
		public void EventDraggingDirection(bool isActive)
		{
			// The mask is shown or hidden by scaling it to one or zero; its active state is not
			// changed.
			MaskPanel.transform.localScale = isActive ? Vector2.one : Vector2.zero;
		}

		public Vector2 GetResizeCell(DeckCardResizeInfo.TYPE type)
		{
			// Matched by GetResizeType rather than by list index; if there is no entry for the
			// type, the result is Vector2.zero.
			var result = m_ResizeCellInfos.Where(info => info.GetResizeType == type).FirstOrDefault();
			if (result == null)
			{
				return Vector2.zero;
			}
			return result.GetSizeDelta;
		}

		/// <summary>
		/// 現在表示中のサイズに1ページ格納できるカードサイズ
		/// </summary>
		public int GetCellCountInPage()
		{
			var rect = m_ScrollObj.GetComponent<RectTransform>();
			var cell = m_ResizeCellInfos[(int)ResizeType].GetSizeDelta;
			var spacing = m_ResizeSpacingInfos[(int)ResizeType].GetSizeDelta;

			// Counts the cell-plus-spacing steps that fit, then adds one more if a last cell fits
			// without trailing spacing: width 470, cell 150, spacing 10 gives 2, then
			// 2×160+150=470 ≤ 470, so 3. The vertical count below works the same way.
			int horizontalNum = (int)(rect.sizeDelta.x / (cell.x + spacing.x));
			horizontalNum = horizontalNum * (cell.x + spacing.x) + cell.x <= rect.sizeDelta.x ? horizontalNum + 1 : horizontalNum;
			int verticalNum = (int)(rect.sizeDelta.y / (cell.y + spacing.y));
			verticalNum = verticalNum * (cell.y + spacing.y) + cell.y <= rect.sizeDelta.y ? verticalNum + 1 : verticalNum;

			var countInPage = horizontalNum * verticalNum;

			return countInPage;
		}

		/// <summary>
		/// 所持カード枚数を返す
		/// </summary>
		/// <returns></returns>
		public int GetValidCardNum()
		{
			var infos = UserPossessionCardDataManager.Instance.GetInfos();
			// Uses the same ActiveInHierarchy test as UpdateDisplayCardInfos, but reads the
			// manager directly.
			return infos.Count(info => info.ActiveInHierarchy);
		}

		/// <summary>
		/// 指定されたカードIDの、所持カードにおけるページ番号を返す
		/// </summary>
		/// <param name="cardID"></param>
		/// <returns></returns>
		public int GetPageNoByCardID(CardID cardID)
		{
			int countInPage = GetCellCountInPage();
			// Cards are matched by ValForArt and pages start at 1: index 25 with 12 per page gives
			// 25/12=2, so page 3. The result is -1 when the card is not in the displayed list.
			int no = -1;
			// デッキ番号順に表示しているので、インデックス探索でも良い

			var infos = this.DisplayCardInfos;
			for(var i = 0; i < infos.Count; i++)
			{
				if (infos[i].CardID.ValForArt == cardID.ValForArt)
				{
					no = i;
					var page = (no / countInPage) + 1;
					Debug.Log("no:" + no + " / countInPage:" + countInPage + " +1");
					return page;
				}
			}
			return -1;
		}


		#region Private
		/// <summary>
		/// ゲームオブジェクト同士の初期化時 事前の関連付け
		/// Inspector上に公開する必要は無いももの
		/// </summary>
		private void RegisterRelation()
		{
			// FindObjectOfType returns the first active EditingDeckController in the scene.
			EditingDeckController = GameObject.FindObjectOfType<EditingDeckController>();
			// スクロール実行開始
			m_ScrollObj.EventScrollStart += () =>
			{
				// IsPlayingScroll stays true from drag start until the scroller reports the end.
				this.IsPlayingScroll = true;
			};
			// スクロールの終了時の処理
			m_ScrollObj.EventScrollEnd += (int pageNo) =>
			{
				this.IsPlayingScroll = false;
				EventPossessionScrollEnd?.Invoke(pageNo);
			};
			// カード並び替え中の処理
			this.ScrollObjectPool.EventStartSort = () =>
			{
				// Scrolling is locked while the pool sorts; listeners are notified before it is
				// unlocked.
				m_ScrollObj.Scroll.LockScroll();
			};
			this.ScrollObjectPool.EventEndtSort = () =>
			{
				EventPossessionCardMoveEnd?.Invoke();
				m_ScrollObj.Scroll.UnlockScroll();
			};
			// Both deck events go to the same refresh handler.
			this.OnAddedCardToDeck.AddListener(EventUpdateDeckCount);
			this.OnReducedCardFromDeck.AddListener(EventUpdateDeckCount);
		}

		/// <summary>
		/// 所持カード情報を作成
		/// </summary>
		private void InitPossesionCard()
		{
			UpdateDisplayCardInfos();
			// Clicks forward the card's art value to EventOnClickCard; setup uses the scroll
			// rect's current size and the NORMAL type.
			ScrollObjectPoolSetup.Initialize(this.DisplayCardInfos, m_ResizeCellInfos, m_ResizeSpacingInfos, (int cardIdArt) =>
			{
				EventOnClickCard?.Invoke(cardIdArt);
			});

			var scrollRect = m_ScrollObj.GetComponent<RectTransform>();
			ScrollObjectPoolSetup.Setup(scrollRect.sizeDelta, DeckCardResizeInfo.TYPE.NORMAL);
		}

		/// <summary>
		/// 所持カードの状態をクリアする
		/// </summary>
		private void ClearPossessionCardStatus()
		{
			// プールしてるゲームオブジェクトを線対象データとして変換
			var list = ScrollObjectPool.GetItemList();
			list.ForEach(
				rect =>
				{
					var controller = rect.GetComponent<PossesionCardController>();
					if (controller.IsValid())
					{
						controller.ClearStatus();
					}
				});
		}

		/// <summary>
		/// ActiveInHierarchyがtrueのものだけを表示用の配列に持つ
		/// </summary>
		private void UpdateDisplayCardInfos()
		{
			DisplayCardInfos.Clear();

			var infos = UserPossessionCardDataManager.Instance.GetInfos();
			for(var i = 0; i < infos.Count; i++)
			{
				var tempInfo = infos[i];
				if (tempInfo.ActiveInHierarchy == false)
				{
					// Inactive entries are left out of the display list and get Sibiling set to
					// 10000 plus their index, e.g. index 4 becomes 10004.
					tempInfo.Sibiling = 10000 + i;
				}
				else
				{
					DisplayCardInfos.Add(tempInfo);
				}
			}
		}

		/// <summary>
		/// 所持カードの表示部分を更新する（デッキへ追加・削除）
		/// </summary>
		/// <param name="cardID"></param>
		private void EventUpdateDeckCount(EditingDeckController controller, CardID cardID, bool isInitialized)
		{
			// プールしてるゲームオブジェクトを線対象データとして変換
			var list = ScrollObjectPool.GetItemList();
			// All three arguments are ignored; each valid pooled view recomputes its own count.
			list.ForEach(
				rect =>
				{
					var cardController = rect.GetComponent<PossesionCardController>();
					if (cardController.IsValid())
					{
						cardController.UpdateCountInDeck();
					}
				});
		}

		/// <summary>
		/// 所持カードからゲームオブジェクトを取得する
		/// </summary>
		/// <param name="carId"></param>
		/// <returns></returns>
		private PossesionCardController FindPossesionObject(CardID cardId)
		{
			// Searches the direct children of m_ParentOfCardObj, not the pool, and returns the
			// first ValForArt match, or null if none matches.
			foreach (Transform obj in m_ParentOfCardObj.transform)
			{
				var vPossesionCardController = obj.GetComponent<PossesionCardController>();

				var possesionCardInfo = vPossesionCardController.CardId;
				if (possesionCardInfo.ValForArt == cardId.ValForArt)
				{
					return vPossesionCardController;
				}
				else
				{
					continue;
				}
			}

			return null;
		}

		/// <summary>
		/// 所持カードからゲームオブジェクトを取得する
		/// </summary>
		/// <param name="carId"></param>
		/// <returns></returns>
		private PosessionCardInfo FindPossesionInfo(CardID cardId)
		{
			// Searches all owned infos, including inactive ones.
			var infos = UserPossessionCardDataManager.Instance.GetInfos();
			for(var i = 0; i < infos.Count; i++)
			{
				if (infos[i].CardID.ValForArt == cardId.ValForArt)
				{
					return infos[i];
				}
			}
			return null;
		}
		#endregion
	}
}
