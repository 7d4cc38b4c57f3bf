/*
 * Drives the deck edit tutorial as a singleton. Initialize(callback) runs only while the tutorial
 * is unfinished: it loads the sequence table, creates the tutorial UI panel, and uses SetupStatus
 * to restore the screen that matches the saved sequence ID. Only then does it call the callback
 * and create the ActisWindow. Step helpers call the Setup methods as their objects activate. Most
 * steps advance the window with NextSequence directly, while the drag steps wait for
 * DeckEditManager's add and remove events. CompleteTurtorial unhooks those events, stores the
 * completion flag in PlayerPrefs and destroys both windows.
 */
namespace DeckEdit
{
	using UnityEngine;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UniRx;
	using SystemTutorial;

	[RequireComponent(typeof(DeckEditManager))]
	/// <summary>
	/// デッキ編成シーンでのチュートリアルの全体の流れを管理する.
	/// </summary>
	public class DeckEditTutorialManager : SingletonMonoBehaviour<DeckEditTutorialManager>, ITutorialManager
	{
		//-------------------------------------------------
		#region 外部参照

		[SerializeField]
		private GameObject actisWindow;

		[SerializeField]
		private GameObject tutorialUIPanel;

		[SerializeField, Tooltip("カード詳細のプレハブ")]
		private GameObject cardDetailControllerPrefab;

		#endregion 外部参照
		//-------------------------------------------------


		//-------------------------------------------------
		#region プロパティ

		private DeckEditManager DeckEditManager
		{
			// Lazily cached scene lookup; Unity's null check is also true for a destroyed object,
			// so a destroyed manager triggers a fresh search.
			get {
				if (this._DeckEditManager == null) {
					this._DeckEditManager = UnityEngine.GameObject.FindObjectOfType<DeckEditManager>();
				}
				return this._DeckEditManager;
			}
		}
		private DeckEditManager _DeckEditManager;

		private CardPoolController CardPoolController
		{
			get {
				if (this._CardPoolController == null) {
					this._CardPoolController = UnityEngine.GameObject.FindObjectOfType<CardPoolController>();
				}
				return this._CardPoolController;
			}
		}
		private CardPoolController _CardPoolController;

		private DeckCardDetailControllerTutorial CardDetailController
		{
			get {
				if (this._CardDetailController == null) {
					this._CardDetailController = UnityEngine.GameObject.FindObjectOfType<DeckCardDetailControllerTutorial>();
				}
				return this._CardDetailController;
			}
		}
		private DeckCardDetailControllerTutorial _CardDetailController;

		/// <summary>
		/// Assigned only in OpenTutorialWindow and OpenActisWindow, so any NextSequence call before
		/// OpenActisWindow has run meets a null ActisWindow.
		/// </summary>
		private TutorialUIManager UIManager { get; set; }
		private ActisWindow ActisWindow { get; set; }

		#endregion プロパティ
		//-------------------------------------------------


		//-------------------------------------------------
		#region private

		private GameObject m_CanvasObj;

		/// <summary>
		/// SetupStatus compares the saved sequence ID against these boundaries to decide which
		/// screen state to restore.
		/// </summary>
		private int m_SeqIdDraggedCardToDeck = 6;	//!< 手動テストチェック挿入用.
		private int m_SeqIdDraggedCardToCardPool = 11;	//!< 手動テストチェック挿入用.
		private int m_SeqIdInDeckViewer = 17;		//!< 手動テストチェック挿入用.
		private int m_SeqIdBackFromDeckViewer = 30;	//!< 手動テストチェック挿入用.
		private int m_SeqIdInCardDetail = 37;		//!< 手動テストチェック挿入用.
		private int m_SeqIdInCardDetailCardCreate = 999;		//!< 手動テストチェック挿入用.
		private int m_SeqIdBackFromCardDetail = 46;	//!< 手動テストチェック挿入用.

		#endregion private
		//-------------------------------------------------
		
		
		///----------------------------------------------------------
		#region ITutorialManager 実装.

		/// <summary>
		/// チュートリアルがあるのか.
		/// </summary>
		/// <returns></returns>
		public bool IsHaveTutorial()
		{
			bool isComplete = DeckEditHelper.IsDeckEditTutorialEnd();
			return (! isComplete);
		}
		
		/// <summary>
		/// 初期化.
		/// </summary>
		public void Initialize()
		{
			// Always throws; callers must use the overload that takes a completion callback.
			throw new System.Exception("Invalid Function");
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Initialize(Action callbackInitializeEnd)
		{
			// Both the tutorial panel and the ActisWindow are created under this canvas, so
			// m_CanvasObj must be set before either Open method runs.
			Canvas canvas = base.GetComponentInParent<Canvas>();
			m_CanvasObj = canvas.gameObject;
			
			// When the tutorial is already complete nothing here runs, including
			// callbackInitializeEnd.
			if (this.IsHaveTutorial()) {
				
				ActisWindowSequenceManager.Instance.Initialize(DeckEditDefine.KEY_TABLE_NAME_DECKEDIT);
				
				// UIを最前面に表示.
				this.OpenTutorialWindow();
				
				// ステータスを元に進行状況を見て、ゲーム状況を整える.
				Observable.FromCoroutine(() => this.SetupStatus(ActisWindowSequenceManager.Instance.SequenceID))
					.StartAsCoroutine(
					_ => {
						
						// 初期化完了を通知
						callbackInitializeEnd();
						
						// The window is created after the callback, once the screen state from
						// SetupStatus and its frame waits are in place.
						this.OpenActisWindow(DeckEditDefine.KEY_TABLE_NAME_DECKEDIT, this.actisWindow);
					}
				);
			}
		}
		
		/// <summary>
		/// チュートリアルウインドウを開く.
		/// </summary>
		public void OpenTutorialWindow()
		{
			// ウインドウ生成
			var obj = UnityEx.CreateAddChild( this.m_CanvasObj, this.tutorialUIPanel, true );
			// The panel may lack a TutorialUIManager; in that case UIManager stays null and no
			// sequence objects are loaded.
			this.UIManager = obj.GetComponent<TutorialUIManager>();
			if (this.UIManager != null) {
				this.UIManager.LoadSequenceUIObjectsFromChild();
			}
		}
		
		/// <summary>
		/// UIを開く.
		/// </summary>
		/// <param name="sequenceTableName">アクティスのシートのJSON名.</param>
		/// <param name="actisWindow">アクティスウインドウのプレハブ.</param>
		public void OpenActisWindow(string sequenceTableName, GameObject actisWindow)
		{
			// 新しくアクティスウインドウを生成
			GameObject obj = UnityEx.CreateAddChild( this.m_CanvasObj, actisWindow, true );
			this.ActisWindow = obj.GetComponent<ActisWindow>();
			
			// アクティスシーケンスマネージャーをセットアップしている.
			ActisWindowSequenceManager.Instance.Initialize(sequenceTableName);
			
			// アクティスウインドウを初期化し開く.
			this.ActisWindow.Initialize();
		}

		/// <summary>
		/// 見たシーケンスによって表示状態などを変える.
		/// </summary>
		private IEnumerator SetupStatus(int SequenceID)
		{
			// With the defaults, an ID of 6 or less, or above 11, removes the first card of the
			// current deck, while 7 through 11 keeps it; DeckCardInfos[0] requires that the deck
			// holds at least one card.
			if (SequenceID <= this.m_SeqIdDraggedCardToDeck || SequenceID > this.m_SeqIdDraggedCardToCardPool)
			{
				// デッキから引くのが終了したのでボトムタブに戻す
                var deckData = UserDeckDataManager.Instance.CurrentDeckData;
                CardID cardID = deckData.DeckCardInfos[0].CardID;

				// 自動削除
				this.CardPoolController.ReduceCardFromDeck( cardID, true );
			}

			// For example, ID 20 restores the deck view, ID 40 rebuilds and opens the card detail,
			// and ID 12 matches neither branch and only waits the final 30 frames.
			if (SequenceID > this.m_SeqIdInDeckViewer && SequenceID <= this.m_SeqIdBackFromDeckViewer) {
				// デッキビューアーを開くのが終了したので一覧に戻す
				var editRootMgr =  FindObjectOfType<DeckEditRootController>();
				editRootMgr.ToDeckView(false);	//初期化の際にクロスフェードなしで表示
				yield return Observable.TimerFrame(15).StartAsCoroutine();	//15フレ分後に表示開始.
			}
			else if (SequenceID > this.m_SeqIdInCardDetail && SequenceID < this.m_SeqIdBackFromCardDetail) {
				
				// カード詳細のプレハブを生成
				UnityEx.CreateAddChild(this.gameObject, this.cardDetailControllerPrefab, false );
				// Yielding here holds SetupStatus until the detail controller's Initialize
				// coroutine has finished and the window has been opened.
				yield return Observable.FromCoroutine( ()=>this.CardDetailController.Initialize(false, null) )
					.StartAsCoroutine(
						_ => {
							//カード詳細は通常画面と前後関係が逆になるので前面に表示する
							this.CardDetailController.GetComponent<RectTransform>().SetSiblingIndex(1);
							// カード詳細を開く
							this.CardDetailController.Open(false, null);
						});
			}


			// Every path ends with this wait, so the initialization callback always runs at least
			// 30 frames after SetupStatus starts.
			yield return Observable.TimerFrame(30).StartAsCoroutine();	//30フレ分後に表示開始.
		}

		public void CompleteTurtorial()
		{
			Debug.Log("Complete DeckEdit Turtorial");
			// イベント登録を解除する
			this.DeckEditManager.OnEventAddedCardToDeck -= this.EventDragEnd;
			// Both drag handlers are removed together because SetupDragToDeck and
			// SetupDragToCardPool each leave one attached.
			this.DeckEditManager.OnEventReducedCardFromDeck -= this.EventDragEnd;
			
			// チュートリアル終了時にチュートリアルフラグを保存する.
			PlayerPrefs.SetInt(DeckEditDefine.KEY_IS_COMPLETE_DECKEDIT, 1);
			// Save writes the flag to disk immediately, rather than waiting for the application to
			// quit.
			PlayerPrefs.Save();
			
			//プレハブを消す
			this.ActisWindow.DestroyThis();
			
			// Unity's implicit bool is false for both null and destroyed objects, so a missing
			// panel is skipped.
			if (this.UIManager)
			{
				GameObject.Destroy(this.UIManager.gameObject);
			}
		}

		#endregion ITutorialManager 実装.
		///----------------------------------------------------------

		
		/// <summary>
		/// カードをデッキに引っ張る準備をする.
		/// </summary>
		public void SetupDragToDeck()
		{
			// 親から空いたら次に進む
			this.DeckEditManager.OnEventAddedCardToDeck -= this.EventDragEnd; // 重複して登録しないように、物理削除もいれる。
			// Removing first and then adding leaves exactly one subscription, even if the step
			// object activates more than once.
			this.DeckEditManager.OnEventAddedCardToDeck += this.EventDragEnd;
		}

		/// <summary>
		/// デッキビューアーを開く.
		/// </summary>
		public void SetupDeckViewer()
		{
			// デッキビューアーを開くように緊急下処理.
			var editRootMgr =  FindObjectOfType<DeckEditRootController>();
			// Passes true, unlike the restore path in SetupStatus, which passes false to show the
			// view without a crossfade.
			editRootMgr.ToDeckView(true);
			
			// 次に進む
			this.ActisWindow.NextSequence();
		}

		/// <summary>
		/// デッキビューアーを閉じる.
		/// </summary>
		public void SetupDeckViewerEnd()
		{
			// デッキビューアーを閉じるように緊急下処理.
			var editRootMgr =  FindObjectOfType<DeckEditRootController>();
			editRootMgr.ToCardSelect();
			
			// 次に進む
			this.ActisWindow.NextSequence();
		}

		/// <summary>
		/// カードをカードプールへ戻す準備をする.
		/// </summary>
		public void SetupDragToCardPool()
		{
			// 親から空いたら次に進む
			this.DeckEditManager.OnEventReducedCardFromDeck -= this.EventDragEnd;// 重複して登録しないように、物理削除もいれる。
			// After this step both events stay hooked to EventDragEnd until CompleteTurtorial, so
			// any later add or removal also advances the sequence.
			this.DeckEditManager.OnEventReducedCardFromDeck += this.EventDragEnd;
		}

		/// <summary>
		/// カード詳細画面へ進む.
		/// </summary>
		public void SetupCardDetail()
		{
			// カード詳細のプレハブを生成
			UnityEx.CreateAddChild(this.gameObject, this.cardDetailControllerPrefab, false );
			
			// カード詳細を開く
			Observable
				.FromCoroutine(	()=>this.CardDetailController.Initialize(true, null)	)
				.StartAsCoroutine( _=>{
					this.ActisWindow.NextSequence();	//すぐに開かれるので先に設定する
				} );
		}

		/// <summary>
		/// カード詳細画面を閉じて次に進む.
		/// </summary>
		public void SetupCardDetailEnd()
		{
			if (this.CardDetailController)
			{
				// The controller is destroyed only in the close callback, but NextSequence below
				// runs at once without waiting for the close to finish.
				this.CardDetailController.Close(true, ()=>{
					GameObject.Destroy(this.CardDetailController.gameObject);
				});
			}

			// 次に進む
			this.ActisWindow.NextSequence();
		}

		/// <summary>
		/// カード詳細のカード制作の部分。
		/// </summary>
		public void SetupCardDetailCreate()
		{
			// ハードコード.
			this.CardDetailController.ChangeInfoMode(true);
		}

		/// <summary>
		/// チュートリアルを終了し、強制セーブを実行する.
		/// </summary>
		public void SetupSaveDeck()
		{
			// 即
			this.CompleteTurtorial();
			
			// 強制セーブ
			var saveProcess = FindObjectOfType<DeckSaveProcessController>();
			// By this point the tutorial is already marked complete, so a failed or missing save
			// does not reopen it.
			if (saveProcess) {
				saveProcess.ForceSave();
			}
		}
		
		/// <summary>
		/// ドラッグイベント終了.
		/// </summary>
		private void EventDragEnd()
		{
			// 次に進む
			this.ActisWindow.NextSequence();
		}
	}
}
