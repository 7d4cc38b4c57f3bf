/*
 * Drives the deck edit screen. Initialize must run first, as a coroutine. It wires the item
 * controller's drag managers, card pool, editing deck, buttons and save controller to handlers
 * here. It then initializes cached objects, filter data, the filter controller and the two simple
 * windows, and ends with Setup. User actions such as dragging, filtering, sorting, resizing and
 * pasting go through handlers that update the card pool, recompute the page count and jump to page
 * 1. Filter, sort and resize buttons stay disabled until the card pool reports that its card move
 * has ended.
 */
using UnityEngine;
using System.Collections;
using UniRx;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Alralin.Modules.StaticData.Types;

namespace DeckEdit
{
	/// <summary>
	/// RegisterRelation and Initialize fetch both required components with GetComponent.
	/// </summary>
	[RequireComponent(typeof(DeckSaveProcessController), typeof(DeckEditInitializer))]
	public class DeckEditManager : SingletonMonoBehaviour<DeckEditManager>
	{
		/// <summary>
		/// RegisterRelation reads every controller and button from this, so it must be assigned
		/// before Initialize runs.
		/// </summary>
		public DeckEditItemController m_ItemController = null;

		[SerializeField]
		private DeckFilterColorWindowController m_SimpleColorFilterWindow = null;

		[SerializeField]
		private DeckFilterSortWindowController m_SimpleSortWindow = null;

		/// <summary>
		/// ChangeView invokes this with true when the deck was edited or a card image was changed
		/// in the detail window.
		/// </summary>
		public System.Action<bool> OnEventChangeView { get; set; }

		#region CommonUI

		private DeckEditCommonUIController m_CommonUIController = null;

		public System.Action OnEventAddedCardToDeck { get; set; }

		public System.Action OnEventReducedCardFromDeck { get; set; }

		/// <summary>
		/// FindObjectOfType returns null when no such object exists, so the scene-wide search
		/// repeats on each access until one is found and cached.
		/// </summary>
		private DeckEditCommonUIController CommonUIController
		{
			get
			{
				if(m_CommonUIController == null)
				{
					m_CommonUIController = UnityEngine.Object.FindObjectOfType<DeckEditCommonUIController>();
				}
				return m_CommonUIController;
			}
		}

		#endregion

		#region DeckEdit

		/// <summary>
		/// ChangedIsDeckEditing sets this, and Open resets it to false.
		/// </summary>
		public bool IsDeckEditing { get; set; }

		/// <summary>
		/// エディット中のコントローラ
		/// </summary>
		public EditingDeckController EditingDeckController { get; private set; }

		#endregion

		private CardPoolController CardPoolController { get; set; }

		private DeckEditPageChangeController DeckEditPageChangeController { get; set; }

		private DeckSaveProcessController DeckSaveProcessController { get; set; }
		private DeckFilterProcessController DeckFilterController { get; set; }

		#region Controller Utility
		private CanvasGroup m_CanvasGroup = null;
		/// <summary>
		/// GetComponentInParent also checks this object itself. SetCanvasEnabled toggles input on
		/// this group, and the agent and filter windows are loaded under its GameObject.
		/// </summary>
		public CanvasGroup CanvasGroup
		{
			get
			{
				if(m_CanvasGroup == null)
				{
					m_CanvasGroup = this.transform.GetComponentInParent<CanvasGroup>();
				}
				return m_CanvasGroup;
			}
		}

		private DeckFilter.DeckFilterWindowController FilterWindow { get; set; }
		#endregion

		/// <summary>
		/// RegisterRelation must come first because it assigns the controller properties that every
		/// later step uses. In the tutorial, all possessed cards are pre-sorted ascending by the
		/// ALL command. Each FromCoroutine(...).StartAsCoroutine waits until its inner coroutine
		/// finishes before the next step starts.
		/// </summary>
		public System.Collections.IEnumerator Initialize()
		{
			// Prefab間の成果物の依存関係の解消
			RegisterRelation();

			// チュートリアル時にはフラグを立てる
			if (SingletonMonoBehaviour<DeckEditTutorialManager>.Instance.IsHaveTutorial())
			{
				//今持ってるカードを全て所持していることを前提とし、設定は全て行う
				//追加基準はCardIdの昇順
				DeckFilter.DeckFilterProcess.Instance.ProcessSimpleSort(
					UserPossessionCardDataManager.Instance.GetInfos(),
					DeckFilter.SIMPLE_SORT_COMMAND_ALL.ID,
					true,
					null);
			}

			yield return Observable.FromCoroutine(() => DeckEditCachedObjectManager.Instance.Initialize()).StartAsCoroutine();
            // 先にイニシャライズ
			var initializer = this.GetComponent<DeckEditInitializer>();
			initializer.Initialize();

			// The subscriptions are attached in the completion callback, so they exist only once
			// the filter controller has initialized. AddTo(this) disposes them with this
			// component's GameObject.
			yield return Observable.FromCoroutine(() => DeckFilter.DeckFilterInfo.Instance.LoadDataList()).StartAsCoroutine();
			yield return Observable.FromCoroutine(() => DeckFilterController.Initialize())
				.StartAsCoroutine((Unit _) =>
				{
					DeckFilterController.OnClickDetailFilterAsObservable.Subscribe(
						tmp =>
						{
							CallDetailFilter();
						}).AddTo(this);


					DeckFilterController.OnClickColorFilterAsObservable.Subscribe(
						tmp =>
						{
							EventOnClickColorFilter();
						}).AddTo(this);


					DeckFilterController.OnClickSortAsObservable.Subscribe(
						tmp =>
						{
							EventOnClickSimpleSort();
						}).AddTo(this);
				});

			//ColorFilterWindowのイニシャライズ
			yield return Observable.FromCoroutine(() => m_SimpleColorFilterWindow.Initialize(null, null, (CardColor color) =>
			   {
				   EventOnClickColorFilterButton(color);
			   })).StartAsCoroutine();

			//シンプルソートフィルターのイニシャライズ
			yield return Observable.FromCoroutine(() => m_SimpleSortWindow.Initialize(null, null, (DeckFilter.SIMPLE_SORT_COMMAND_ALL sort, bool isAscending) =>
			  {
				  EventOnClickSimpleSortButton(sort, isAscending);
			  })).StartAsCoroutine();

			// Setup runs last because it relies on every controller wired above.
			yield return Setup();
		}

		/// <summary>
		/// This is valid only after RegisterRelation has assigned CardPoolController.
		/// </summary>
		public bool IsInitialized()
		{
			return this.CardPoolController.m_IsInitialized;
		}

		/// <summary>
		/// Releases what the cached-object manager set up at the start of Initialize.
		/// </summary>
		protected override void Final()
		{
			DeckEditCachedObjectManager.Instance.ClearAll();
		}
        

		/// <summary>
		/// Any change to the editing deck marks it as edited through ChangedIsDeckEditing. The page
		/// controller gets the scroll object and the total possessed card count, for example 25
		/// cards at 10 per page giving 3 pages.
		/// </summary>
		private System.Collections.IEnumerator Setup()
		{
			// 手札枚数変更の際のイベント
			this.EditingDeckController.EditDeck.EventIsChange += ChangedIsDeckEditing;

			var Cards = UserPossessionCardDataManager.Instance.GetInfos();

			this.DeckEditPageChangeController.Initialize(this.CardPoolController.m_ScrollObj, Cards.Count, this.CardPoolController.GetCellCountInPage());



			#region Controller初期化

			// イベント登録と初期化処理

			m_ItemController.DeckCardInfoPanel.Setup();

			//フィルターを潰す
			DeckFilter.DeckFilterInfo.Instance.SetDefaultFilter();
			// This calls SetEnabledSortAction(false), so the wait below blocks until the card pool
			// raises EventPossessionCardMoveEnd. Input is re-enabled only after that: immediately
			// outside the tutorial, or from the tutorial's callback.
			EventFilterSaveEnd();

            //ソート中なら処理をインターバル
			yield return Observable.FromCoroutine(() => WaitSortDirection()).StartAsCoroutine();

			#endregion

			if (SingletonMonoBehaviour<DeckEditTutorialManager>.Instance.IsHaveTutorial())
			{
				SingletonMonoBehaviour<DeckEditTutorialManager>.Instance.Initialize(() =>
				{
					SetCanvasEnabled(true);
				});
			}
			else
			{
				SetCanvasEnabled(true);
			}

			// SetActis can replace this reference later.
			actis = GameObject.FindObjectOfType<General.MascotActis.MascotActisCreator>();
		}

		/// <summary>
		/// The filter is re-applied only when a rebuild is requested, and even then only if the
		/// Favorite filter is active.
		/// </summary>
		public void PreOpen(bool m_IsNeedRebuild = false)
		{
			// 編集で初期化してほしいとき
			if (m_IsNeedRebuild)
			{
				EventCardDetailEndNeedFilter();
			}
		}

		public void BackButtonProcess()
		{
			this.DeckSaveProcessController.BackButtonProcess();
		}

		/// <summary>
		/// デッキのクリア
		/// </summary>
		public void ClearDeck()
		{
			// The deck is marked as edited after clearing, so the save controller treats it as
			// changed.
			this.CardPoolController.ClearDeck();
			ChangedIsDeckEditing(true);
		}

		/// <summary>
		/// デッキコピー
		/// </summary>
		public void CopyDeck()
		{
			// This only logs each copied card's art id and count; the editing deck is left
			// unchanged.
			UserDeckData copyDeckData = DeckCopyController.Instance.GetCopyDeckInfo();
			for (int ii = 0; ii < copyDeckData.DeckCardInfos.Count; ii++)
			{
				var deckCardInfo = copyDeckData.DeckCardInfos[ii];
				Debug.Log("cardID:" + deckCardInfo.CardID.ValForArt + " * " + deckCardInfo.PossesionCount);
			}
		}

		/// <summary>
		/// デッキペースト
		/// </summary>
		public void PasteDeck()
		{
			// When no copy is available, the copy buffer is cleared and nothing is loaded. On
			// success the buffer is also cleared afterwards, so a copied deck can be pasted once.
			if (!DeckCopyController.Instance.IsEnabledCopy())
			{
				Debug.Log("faild to PasteDeck. Copy Deck is None");
				DeckCopyController.Instance.Clear();
				return;
			}
			UserDeckData copyDeckData = DeckCopyController.Instance.GetCopyDeckInfo();
			//デッキにあるカードを消して
			this.CardPoolController.ClearDeck();
			//指定されたデッキをロードする
			this.CardPoolController.LoadDeck(copyDeckData.DeckCardInfos, false, false);
			// The literal 0 binds to the int overload, so this moves the deck list to its first
			// element rather than looking up a card.
			ScrollToTargetInDeck(0);
			UserDeckDataManager.Instance.ChangeAgent(copyDeckData.agentID, copyDeckData.customID);
			DeckCopyController.Instance.Clear();
			ChangedIsDeckEditing(true);
		}

		//カードのサイズ変更
		private DeckCardResizeInfo.TYPE m_ResizeType = DeckCardResizeInfo.TYPE.NORMAL;

		//カードのサイズ変更
		public void ResizeLoop()
		{
			// Sorting stays disabled while the cards are re-laid out. The size alternates NORMAL →
			// LARGE → NORMAL.
			SetEnabledSortAction(false);
			m_ResizeType = m_ResizeType == DeckCardResizeInfo.TYPE.NORMAL ? DeckCardResizeInfo.TYPE.LARGE : DeckCardResizeInfo.TYPE.NORMAL;
			Resize(m_ResizeType);
		}

		/// <summary>
		/// Resizing changes how many cells fit on a page, so the page count is recomputed.
		/// UpdateElement also resets the current page to 1.
		/// </summary>
		public void Resize(DeckCardResizeInfo.TYPE resizeType)
		{
			this.CardPoolController.Resize(resizeType);
			this.DeckEditPageChangeController.UpdateElement(this.CardPoolController.GetValidCardNum(), this.CardPoolController.GetCellCountInPage());
		}

		/// <summary>
		/// 所持しているカード一覧のカードを選択したら、指定したカードがいるページまで飛ぶ
		/// </summary>
		public void ScrollToTargetInPossession(CardID cardID)
		{
            // スクロロール中の場合にはソートをかけない
			if (SingletonMonoBehaviour<CardPoolController>.Instance.IsPlayingScroll || IsPlayingSortDirection)
			{
				return;
			}
			// The request is ignored while the pool is scrolling or a sort is in progress
			// (IsPlayingSortDirection).
			int pageNo = this.CardPoolController.GetPageNoByCardID(cardID);
			this.DeckEditPageChangeController.MovePage(pageNo);
		}
		/// <summary>
		/// デッキのカードを選択したら、手前のページに戻る
		/// </summary>
		public void ScrollToTargetInDeck(CardID cardID)
		{
			// Maps the card to its list index in the editing deck, then moves there through the
			// int overload.
			int elementNo = this.EditingDeckController.GetListNoByCardID(cardID);
			ScrollToTargetInDeck(elementNo);
		}
		protected void ScrollToTargetInDeck(int elementNo)
		{
			this.EditingDeckController.MovePage(elementNo);
		}

		public void ChangeView()
		{
			if (this.OnEventChangeView != null)
			{
				this.OnEventChangeView(this.IsDeckEditing || IsChangeCardImage);
			}
		}

		#region 管理用

		/// <summary>
		/// Opening clears both flags that ChangeView reports.
		/// </summary>
		public void Open()
		{
			this.CardPoolController.Open();
			IsDeckEditing = false;
			IsChangeCardImage = false;
		}

		public void Close()
		{
			this.CardPoolController.Close();
		}

		public void BackScene()
		{
			BackSceneProcess();
		}

		/// <summary>
		/// Asks the editing deck whether one more copy of cardID can be added.
		/// </summary>
		public bool IsAdditionEnabled(CardID cardID, int num)
		{
			return this.EditingDeckController.IsAdditionEnabled(cardID, 1);
		}

		#endregion
		#region Prefabの依存関係を解消

		/// <summary>
		/// CallCardDetail resets this each time a detail window loads, so a favorite change in one
		/// window does not carry over to the next.
		/// </summary>
		private bool IsChangeFavorite { get; set; }

		private bool IsChangeCardImage { get; set; }

		/// <summary>
		/// This is true between SetEnabledSortAction(false) and SetEnabledSortAction(true).
		/// </summary>
		private bool IsPlayingSortDirection { get; set; }

		#region MascotActis

		General.MascotActis.MascotActisCreator actis = null;

		public void SetActis(General.MascotActis.MascotActisCreator refFrom)
		{
			this.actis = refFrom;
		}

		#endregion

		/// <summary>
		/// Polls once per frame until EventPossessionCardMoveEnd clears the flag.
		/// </summary>
		private IEnumerator WaitSortDirection()
		{
			while (IsPlayingSortDirection)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Both drag managers are components on the same DragManager object. This method assigns
		/// CardPoolController, EditingDeckController, DeckEditPageChangeController,
		/// DeckFilterController and DeckSaveProcessController.
		/// </summary>
		private void RegisterRelation()
		{
			//ドラッグ管理
			var possessionCardDragManager = m_ItemController.DragManager.GetComponent<PossesionCardDragManager>();
			possessionCardDragManager.EventDragStart += EventDragStartPossession;
			possessionCardDragManager.EventDragEnd += this.EventDragEndPossession;

			var deckCardDragManager = m_ItemController.DragManager.GetComponent<DeckCardDragManager>();
			deckCardDragManager.EventDragStart += EventDragStartDeck;
			deckCardDragManager.EventDragEnd += this.EventDragEndDeck;

			// PossessionScrollController 
			this.CardPoolController = m_ItemController.CardPoolController;
			// Scroll end syncs the page display, card-move end re-enables sorting, and a card
			// click opens the detail window.
			this.CardPoolController.EventPossessionScrollEnd += EventPossessionScrollEnd;
			this.CardPoolController.EventPossessionCardMoveEnd += EventPossessionCardMoveEnd;
			this.CardPoolController.EventOnClickCard += CallCardDetailInPossession;

			this.CardPoolController.OnAddedCardToDeck.AddListener(EventAddedCardToDeck);
			this.CardPoolController.OnReducedCardFromDeck.AddListener(EventReducedCardFromDeck);

			// EditingDeckController
			this.EditingDeckController = m_ItemController.EditingDeckController;
			this.EditingDeckController.EventOnClickCard += CallCardDetailInDeck;

			// エレメント関連
			m_ItemController.BtnToDeckViewer.OnClickAsObservable().Subscribe(_ => { ChangeView(); }).AddTo(this);

			m_ItemController.BtnResize.OnClickAsObservable().Subscribe(_ =>
			{
				ResizeLoop();
			}).AddTo(this);

			this.DeckEditPageChangeController = m_ItemController.PageChangeController;

			// フィルタコントローラ初期化
			DeckFilterController = this.GetComponent<DeckFilterProcessController>();

			// デッキセーブ管理コントローラ
			this.DeckSaveProcessController = this.GetComponent<DeckSaveProcessController>();
			// The first and third callbacks leave the scene unconditionally; the second leaves
			// only when isSuccess is true.
			this.DeckSaveProcessController.Initialize(this.m_ItemController.BtnSaveDeck, () =>
			{
				BackSceneProcess();
			}, (bool isSuccess) =>
			{
				if (isSuccess)
				{
					BackSceneProcess();
				}
			}, () =>
			{
				BackSceneProcess();
			});
		}

		/// <summary>
		/// The tutorial path skips both the possession status reset and the filter clear. Otherwise
		/// a connecting window is shown and ClearStatus is called. On an exception the window
		/// closes and the scene stays; on success filters are cleared before the fade and the deck
		/// list load.
		/// </summary>
		private void BackSceneProcess()
		{
			if (actis != null)
			{
				actis.HideActis();
			}
			//チュートリアルの時はフィルターのクリアを行わない
			if (SingletonMonoBehaviour<DeckEditTutorialManager>.Instance.IsHaveTutorial())
			{
				FadeOutToNextScene(() =>
				{
					SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene(DeckEditDefine.SCENE_NAME_DECK_LIST, false).Subscribe().AddTo(this);
				});
			}
			else
			{
				// 通信開始
				SingletonMonoBehaviour<General.LoadingWindowManager>.Instance.Open(General.LoadingWindowManager.OpenType.CONNECTING);
				UserPossessionCardDataManager.Instance.ClearStatus((System.Exception Exception) =>
				{
					if (Exception != null)
					{
						SingletonMonoBehaviour<General.LoadingWindowManager>.Instance.Close();
						return;
					}

					// フィルタのクリア
					DeckFilter.DeckFilterProcess.Instance.AllClear();

					// 退避。ロード中には数十秒かかるのでフェードする
					FadeOutToNextScene(() =>
					{
						SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene(DeckEditDefine.SCENE_NAME_DECK_LIST, false).Subscribe().AddTo(this);
					});
				});
			}
		}

		/// <summary>
		/// The loading window is closed before the 0.2 second fade, and the callback runs when the
		/// fade finishes.
		/// </summary>
		private void FadeOutToNextScene(System.Action callback)
		{
			SingletonMonoBehaviour<General.LoadingWindowManager>.Instance.Close();
			SingletonMonoBehaviour<General.FadeManager>.Instance.SetColor(new Color(255, 255, 255, 0));
			SingletonMonoBehaviour<General.FadeManager>.Instance.FadeOut(0.2f, () => { callback(); });
		}

		private void EventDragStartPossession(CardID cardID)
		{
			Debug.Log("EventDragStartPossession");
			this.CardPoolController.EventDraggingDirection(true);
            
			if (actis != null)
			{
				actis.ChangeActive(false);
			}

			// When the card cannot be added, the deck side is flagged for dragging and dropping is
			// disabled before the drag completes.
			if (!this.IsAdditionEnabled(cardID, 1))
			{
				this.EditingDeckController.EventDraggingDirection(true);
				// Drag中のドロップを送信させないために、ここでドロップ可能かを調べて(事前チェックしてしまう)送信できなくしている
				var possessionCardDragManager = m_ItemController.DragManager.GetComponent<PossesionCardDragManager>();
				possessionCardDragManager.SetIsDropEnabled(false);
			}
		}

		/// <summary>
		/// Both sides' drag flags are cleared, whichever of them were set at drag start.
		/// </summary>
		private void EventDragEndPossession()
		{
			if (actis != null)
			{
				actis.ChangeActive(true);
			}
			this.CardPoolController.EventDraggingDirection(false);
			this.EditingDeckController.EventDraggingDirection(false);
		}

		private void EventDragStartDeck(CardID cardID)
		{
			if (actis != null)
			{
				actis.ChangeActive(false);
			}
			this.EditingDeckController.EventDraggingDirection(true);
		}

		private void EventDragEndDeck()
		{
			if (actis != null)
			{
				actis.ChangeActive(true);
			}
			this.CardPoolController.EventDraggingDirection(false);
			this.EditingDeckController.EventDraggingDirection(false);
		}

		/// <summary>
		/// The deck scrolls to the added card only when isInitialized is false; the external
		/// listener is notified either way.
		/// </summary>
		private void EventAddedCardToDeck(EditingDeckController controller, CardID cardID, bool isInitialized)
		{
			if (!isInitialized)
			{
				this.ScrollToTargetInDeck(cardID);
			}

			if (this.OnEventAddedCardToDeck != null)
			{
				this.OnEventAddedCardToDeck();
			}
		}

		private void EventReducedCardFromDeck(EditingDeckController controller, CardID cardID, bool isInitialized)
		{
			if (this.OnEventReducedCardFromDeck != null)
			{
				this.OnEventReducedCardFromDeck();
			}
		}

		/// <summary>
		/// Keeps the local flag and the save controller's state in step.
		/// </summary>
		private void ChangedIsDeckEditing(bool isEditing)
		{
			this.IsDeckEditing = isEditing;
			this.DeckSaveProcessController.ChangedIsDeckEditing(isEditing);
		}

		/// <summary>
		/// This is the completion callback for every filter and sort call here.
		/// </summary>
		private void UpdateSort(bool isSwapPosition = false)
		{
			this.CardPoolController.UpdateFilterProcess();
		}

		/// <summary>
		/// フィルタ選択を終了したとき
		/// </summary>
		private void EventFilterSaveEnd()
		{

			// The page count comes from the card pool's valid card number, for example 23 cards at
			// 10 per page giving (23−1)/10+1 = 3 pages. The view then returns to page 1.
			SetEnabledSortAction(false);
			DeckFilter.DeckFilterProcess.Instance.ProcessDetailFilter(UserPossessionCardDataManager.Instance.GetInfos(), () => { UpdateSort(); });
			this.DeckEditPageChangeController.UpdateElement(this.CardPoolController.GetValidCardNum(), this.CardPoolController.GetCellCountInPage());
			this.DeckEditPageChangeController.MovePage(1);
		}

		/// <summary>
		/// シンプルカラーフィルターのボタンを押したとき
		/// </summary>
		private void EventOnClickColorFilter()
		{
			// The window's button callback, registered in Initialize, is
			// EventOnClickColorFilterButton.
			m_SimpleColorFilterWindow.Open(0.3f);
		}


		/// <summary>
		/// シンプルソートフィルターのボタンを押したとき
		/// </summary>
		private void EventOnClickSimpleSort()
		{
			m_SimpleSortWindow.Open(0.3f);
		}

		/// <summary>
		/// カラーフィルターのボタンを押したとき
		/// </summary>
		private void EventOnClickColorFilterButton(CardColor color)
		{
			Debug.Log(color);

			// Same sequence as EventFilterSaveEnd, but with a simple filter by a single color over
			// all possessed cards.
			SetEnabledSortAction(false);
			DeckFilter.DeckFilterProcess.Instance.ProcessSimpleFilter(UserPossessionCardDataManager.Instance.GetInfos(), color, () => { UpdateSort(); });
			this.DeckEditPageChangeController.UpdateElement(this.CardPoolController.GetValidCardNum(), this.CardPoolController.GetCellCountInPage());
			this.DeckEditPageChangeController.MovePage(1);
		}

		/// <summary>
		/// シンプルソートフィルターのボタンを押したとき
		/// </summary>
		private void EventOnClickSimpleSortButton(DeckFilter.SIMPLE_SORT_COMMAND_ALL command, bool isAscending)
		{
			// Unlike the filter handlers, this does not recompute the page count before moving to
			// page 1.
			SetEnabledSortAction(false);
			DeckFilter.DeckFilterProcess.Instance.ProcessSimpleSort(UserPossessionCardDataManager.Instance.GetInfos(), command, isAscending, () => { UpdateSort(true); });
			this.DeckEditPageChangeController.MovePage(1);
		}



		/// <summary>
		/// カード詳細が終了し、再度のフィルタ、ソートが必要な場合
		/// </summary>
		private void EventCardDetailEndNeedFilter()
		{
			// UpdatePage recomputes the page count and moves to page 1.
			if(DeckFilter.DeckFilterProcess.Instance.IsFiltered(DeckFilter.FILTER_TYPE.Favorite))
			{
				DeckFilter.DeckFilterProcess.Instance.ProcessDetailFilter(UserPossessionCardDataManager.Instance.GetInfos(), () => { UpdateSort(); });
				this.DeckEditPageChangeController.UpdatePage(this.CardPoolController.GetValidCardNum(), this.CardPoolController.GetCellCountInPage());
			}
		}

		/// <param name="pageNo"></param>
		private void EventPossessionScrollEnd(int pageNo)
		{
			// Recording the page reached by scrolling makes PageUp and PageDown step from where
			// the user actually is.
			this.DeckEditPageChangeController.UpdateDisplay(pageNo);
		}

		/// <summary>
		/// カードの移動が終わったら終わったら、ちゃんりソートキーを有効にする
		/// </summary>
		private void EventPossessionCardMoveEnd()
		{
			SetEnabledSortAction(true);
		}

		/// <summary>
		/// 所持しているカード一覧のカードを選択したら、カード詳細を開く
		/// </summary>
		/// <param name="cardIdArt"></param>
		private void CallCardDetailInPossession(int cardIdArt)
		{
			// Only the art ids of cards active in the hierarchy are passed, in possession order,
			// so the detail window pages through the visible cards.
			var Infos = UserPossessionCardDataManager.Instance.GetInfos();
			var ids = Infos.Where(info => info.ActiveInHierarchy == true).Select(info => info.UserCard.CardIdArt).ToList().AsReadOnly();

			this.CallCardDetail(cardIdArt, ids);
		}

		/// <param name="cardIdArt"></param>
		private void CallCardDetailInDeck(int cardIdArt)
		{
			// The ids are read from the same list that ProcessSimpleSortEditDeck received, so
			// their order follows that call.
			var cardInfos = UserDeckDataManager.Instance.GetCurrentDeckCardInfos().ToList();
			DeckFilter.DeckFilterProcess.Instance.ProcessSimpleSortEditDeck(cardInfos, DeckFilter.SIMPLE_SORT_COMMAND_ALL.IN_DECK, true, null);
			var ids = cardInfos.Select(info => info.UserCard.CardIdArt).ToList().AsReadOnly();
			this.CallCardDetail(cardIdArt, ids);
		}

		#region CardDetail

		[SerializeField]
		private GameObject m_PrefabDeckCardDetailWindow = null;

		private ADeckCardDetailWindowController m_DeckCardDetailWindow = null;

		#endregion

		/// <summary>
		/// The first callback blocks input. The second stores the window controller, hooks the
		/// image and favorite flags, and unblocks input. The third re-applies filtering only if a
		/// favorite changed.
		/// </summary>
		private void CallCardDetail(int cardIdArt, ReadOnlyCollection<int> ids)
		{
			WindowInfo detailWindowInfo = new WindowInfo(WindowType.CARD_DETAIL, this.gameObject, m_PrefabDeckCardDetailWindow,
				() =>
				{
					SetCanvasEnabled(false);
				},
				(AWindowController controller) =>
				{
					m_DeckCardDetailWindow = controller as ADeckCardDetailWindowController;
					m_DeckCardDetailWindow.SetActionIsChangeCardImage(() =>
					{
						this.IsChangeCardImage = true;
					});

					IsChangeFavorite = false;
					m_DeckCardDetailWindow.SetActionChangeIsFavorite(() =>
					{
						this.IsChangeFavorite = true;
					});

					SetCanvasEnabled(true);
				},
				() =>
				{
					Debug.Log("CardDetail End");
					//お気に入りが変更されたときだけフィルタを取得する
					if (IsChangeFavorite)
					{
						this.EventCardDetailEndNeedFilter();
					}
				},
				false,
				null
			);

			WindowParamInfo detailWindowParamInfo = new WindowParamInfo(ids, cardIdArt);

			LoadWindowManager.Instance.Load(detailWindowInfo, detailWindowParamInfo);
		}

		#region Agent

		[SerializeField]
		private GameObject m_PrefabAgentCustomize = null;

		DeckAgentCustomizeController AgentCustomizeController = null;
		/// <summary>
		/// On end, the controller's outside-click event is reset and the reference is dropped, so
		/// each call starts with a fresh controller.
		/// </summary>
		public void CallAgentCustomize()
		{
			WindowInfo windowInfo = new WindowInfo(
				WindowType.AGENT,
				this.CanvasGroup.gameObject,
				m_PrefabAgentCustomize,
				() =>
				{
					SetCanvasEnabled(false);
				},
				(AWindowController controller) =>
				{
					Debug.Log("Call AgentCustomize");
					SetCanvasEnabled(true);
					AgentCustomizeController = controller as DeckAgentCustomizeController;
					AgentCustomizeController.Open(null);
				},
				() =>
				{
					if (AgentCustomizeController != null)
					{
						AgentCustomizeController.ResetEventOnClickOutsideWindow();
						AgentCustomizeController = null;
					}
					Debug.Log("AgentCustomize end");
				},
				false,
				null
			);
			LoadWindowManager.Instance.Load(windowInfo, null);
		}
		#endregion

		#region Filter

		[SerializeField]
		private GameObject m_PrefabFilterWindow = null;

		/// <summary>
		/// Filterウィンドウを呼び出す
		/// </summary>
		public void CallDetailFilter()
		{
			// The end callback closes the window and re-runs filtering only when the window
			// reports a saved filter. The last callback repeats the open sequence with the
			// supplied controller.
			WindowInfo windowInfo = new WindowInfo(
				WindowType.FILTER,
				this.CanvasGroup.gameObject,
				m_PrefabFilterWindow,
				() =>
				{
					SetCanvasEnabled(false);
				},
				(AWindowController controller) =>
				{
					SetCanvasEnabled(true);//フィルタ中はCanvasを無効にしない
					FilterWindow = controller as DeckFilter.DeckFilterWindowController;
					FilterWindow.Open(null);
				},
				() =>
				{
					Debug.Log("Filter End");
					FilterWindow.Close(null, false);
					if (FilterWindow.IsFilterSaved())
					{
						Debug.Log("Filter Saved");
						EventFilterSaveEnd();
					}
				},
				true,
				(AWindowController controller) =>
				{
					FilterWindow = controller as DeckFilter.DeckFilterWindowController;
					SetCanvasEnabled(true);
					FilterWindow.Open(null);
				}
			);
			LoadWindowManager.Instance.Load(windowInfo, null);																			//Trueは特殊処理でフィルタウィンドウ専用。
		}

		#endregion


		/// <summary>
		/// Only raycast blocking is toggled: the canvas stays visible but ignores input when false.
		/// </summary>
		private void SetCanvasEnabled(bool isEnabled)
		{
			this.CanvasGroup.blocksRaycasts = isEnabled;
		}

		/// <summary>
		/// A single switch covers the filter buttons, the resize button and IsPlayingSortDirection,
		/// which is the inverse of isEnabled. WaitSortDirection and ScrollToTargetInPossession read
		/// that flag.
		/// </summary>
		private void SetEnabledSortAction(bool isEnabled)
		{
			DeckFilterController.SetInteractable(isEnabled);
			m_ItemController.BtnResize.interactable = isEnabled;
			IsPlayingSortDirection = !isEnabled;
		}
		#endregion
	}
}
