/*
 * Shows the player's own deck as a fixed grid of card slots and connects the copy, paste, clear,
 * back and save buttons to it. Slots built by InitializeCard are never destroyed here: loading and
 * clearing only set up, show or hide them. Setup hands the save button and back-navigation
 * callbacks to the DeckSaveProcessController on the same object, then loads the current deck. A
 * paste goes through a dialog, rebuilds the view from the copied deck, and raises EventPasteDeck
 * only once every card image has loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Alralin;
using General;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace DeckEdit
{
	/// <summary> デッキ閲覧制御クラス. </summary>
	[RequireComponent(typeof(DeckSaveProcessController))]
	public class DeckViewController : ADeckViewController
	{
		/// <summary> デッキ保存ボタン. </summary>
		[SerializeField]
		protected Button BtnSaveDeck
		{
			get;
			set;
		}

		protected DeckSaveProcessController DeckSaveProcessController;

		/// <summary> ペースト時のダイアログ. </summary>
		protected CommonDialogBase DialogBase
		{
			get;
			set;
		}

		/// <summary> 初期設定.</summary>
		public override void Setup()
		{
			m_ItemController.m_BtnCopy.OnClickAsObservable ()
				.Subscribe (_ => CopyDeck ())
				.AddTo (this);

			m_ItemController.m_BtnPaste.OnClickAsObservable ()
				.Subscribe (_ => PasteDeck ())
				.AddTo (this);

			m_ItemController.m_BtnClear.OnClickAsObservable ()
				.Subscribe (_ => ClearDeck ())
				.AddTo (this);

			// Polls the number of visible slots every frame; the clear button is enabled only
			// while at least one card is shown.
			this.ObserveEveryValueChanged(_ => Cards.Where(card => !card.IsHide).Count())
				.Subscribe(count => m_ItemController.m_BtnClear.interactable = count > 0)
				.AddTo(this);

			// シーン戻る.
			m_ItemController.m_BtnToDeckEdit.OnClickAsObservable ()
				.Subscribe (_ => ChangeView ())
				.AddTo (this);

			// デッキ保存.
			BtnSaveDeck = m_ItemController.m_BtnSaveDeck;

			DeckSaveProcessController = GetComponent<DeckSaveProcessController>();

			// All three callbacks lead to BackSceneProcess, the duplicate-dialog one only when it
			// reports success.
			DeckSaveProcessController.Initialize(
				BtnSaveDeck,
				//	被りなし → シーン戻る
				BackSceneProcess, 
				//	被りあり → 何もせず
				// ダイアログの処理によってはシーン戻る
				(isSuccess) => {
					if(isSuccess){
						BackSceneProcess();
					}
				},
				// 戻るボタン押下
				// → 強制的にシーン戻る.
				BackSceneProcess);

			LoadDeck (UserDeckDataManager.Instance.CurrentDeckData);
		}

		/* シーン戻る */
		protected void BackSceneProcess(){
			if (EventBackSceneProcess != null) {
				EventBackSceneProcess ();
			}
		}

		/* リソース開放時 */
		public override void FinalizeProcess()
		{
			// Teardown goes through the save controller, whose back-button callback was set in
			// Setup to BackSceneProcess.
			DeckSaveProcessController.BackButtonProcess();
		}

		/// <summary> デッキ情報の反映. </summary>
		/// <param name="deckData">保有デッキ情報.</param>
		public override void LoadDeck(UserDeckData deckData) {
			List<EditDeckCardInfo> deckCards = deckData.DeckCardInfos;
			// シンプルソート.
			DeckFilter.DeckFilterProcess.Instance.ProcessSimpleSortEditDeck(
				deckCards, 
				DeckFilter.SIMPLE_SORT_COMMAND_ALL.IN_DECK
			);
			// index walks card entries and i walks slots; each entry fills PossesionCount
			// consecutive slots with copy numbers from 0, and slots from GetTotalCardNum onward
			// are hidden. Example: A with 2 copies and B with 1 give slot 0 = A copy 0, slot 1 = A
			// copy 1, slot 2 = B copy 0, and slots 3 and up are hidden.
			int index = 0;
			int i = 0;
			// デッキ情報よりたくさんの枚数を表示する箇所が存在する可能性がある.
			while (i < DeckEditDefine.VALID_CARD_COUNT_IN_DECK)
			{
				// 現在のindexがデッキ配置の枚数を越えているなら非表示にして次へ.
				if(i >= deckData.GetTotalCardNum()){
					Cards[i]
						.GetComponent<DeckViewCardController>()
						.ShowOrHide(false);
					i ++;
					continue;
				}
				EditDeckCardInfo card = deckCards[index];
				int count = card.PossesionCount;
				for (int j = 0; j < count; j++)
				{
					var deckCard = Cards [i].GetComponent<DeckViewCardController> ();
					deckCard.Setup (card ,j);
					i ++;
				}
				index ++;
			}
		}

		/// <summary> 開く直前の初期化（デッキの読み込み）. </summary>
		/// <param name="deckData">表示するデッキ情報.</param>
		public override void PreOpen(UserDeckData deckData, bool isNeedRebuild, Action callback)
		{
			// Open前に呼び出す場合はこちらを使用.
			if (isNeedRebuild) {
				// 一からデッキを描画する必要がある場合の処理（画像の取得とかマテリアルの取得等がある為）
				// とりあえずクリア.
				_ClearDeck(false);
				// デッキ情報を反映.
				LoadDeck (deckData);
				// 全てのカードの初期化完了を待つ.
				Observable.FromCoroutine(() => WaitLoadImage())
					.Subscribe(_ => {
						// Runs only after WaitLoadImage ends; when isNeedRebuild is false nothing
						// is cleared or loaded and the callback is never called.
						if(callback != null){
							callback();
						}
					})
					.AddTo(this);

			}
		}

		/// <summary>
		/// Checks once per frame and finishes on the first frame in which no card reports
		/// IsLoadingImage.
		/// </summary>
		private IEnumerator WaitLoadImage(){
			while(true){
				bool isLoading = Cards.Where(controller => controller.IsLoadingImage == true).Any();
				if(!isLoading){
					yield break;
				}
				yield return null;
			}
		}

		/// <summary> 開く. </summary>
		public override void Open()
		{
			// 表示フラグをONに.
			ChangeEnabledDisplay(true);
		}

		/// <summary> 閉じる. </summary>
		public override void Close()
		{
			// 表示フラグをOFFに.
			ChangeEnabledDisplay(false);
		}

		/// <summary> 表示フラグの変更. </summary>
		public override void ChangeEnabledDisplay(bool isEnabled)
		{
			this.gameObject.SetActive(isEnabled);
		}

		/// <summary> 編集画面に変更する. </summary>
		public override void ChangeView()
		{
			if (EventChangeView != null) {
				EventChangeView ();
			}
		}

		/// <summary> 全てのデッキからカードを外す. </summary>
		public override void ClearDeck()
		{
			// On yes the slots are hidden with the clear sound and EventClearDeck is raised; on no
			// nothing changes.
			DeckEditHelper.SetupDialogSelect(DeckEditDefine.TITLE_CONFIRM_CLEAR_DECK, DeckEditDefine.MESSAGE_CONFIRM_CLEAR_DECK, (bool isYes) =>
				{
					if(isYes){
						// クリア.
						_ClearDeck(true);
						//	親の制御.
						if(EventClearDeck != null){
							EventClearDeck();
						}
					}
				});
		}

		/// <summary> コピーしたデッキをペースト. </summary>
		public override void PasteDeck()
		{
			// コピーしたデッキがない場合.
			if (!DeckCopyController.Instance.IsEnabledCopy ()) {
				// With nothing copied, the OK dialog's close passes false, so EventPasteDialogEnd
				// does nothing; DialogBase keeps the dialog so an outside tap can close it.
				DialogBase = DeckEditHelper.SetupDialogOk(DeckEditDefine.TITLE_CONFIRM_SAVE_OVERWRITE_DECK, DeckEditDefine.MESSAGE_ERROR_DECK_PASTE_NO_COPY, () => {
					EventPasteDialogEnd(false);
				});
				// 閉じるダイアログ
				DialogBase.SetActionOutsideWindowTap(OnClickOutsideDialog);
				// コピーしたデッキがある場合.
			} else {
				DeckEditHelper.SetupDialogSelect(DeckEditDefine.TITLE_CONFIRM_SAVE_OVERWRITE_DECK, DeckEditDefine.MESSAGE_CONFIRM_DECK_PASTE, 
					(bool isYes) => {
						EventPasteDialogEnd(isYes);
					}
				);
			}
		}

		/// <summary> カードの配置を初期化. </summary>
		protected override IEnumerator InitializeCard()
		{
			Cards = new List<DeckViewCardController>();
			// 配置する最大値を基準にカードを配置.
			for (int i = 0; i < DeckEditDefine.VALID_CARD_COUNT_IN_DECK; i++)
			{
				RectTransform card = UnityEx.CreateAddChildUGUI (m_ItemController.m_CardListRootObject, m_CardPrefab);
				DeckViewCardController controller = card.gameObject.GetComponent<DeckViewCardController> ();
				// 拡大縮表時の距離を動的に計算するために別のスクリプトに渡す.
				controller.Initialize(CallCardDetail);
				// 配置基準の整形.
				int _HorizontalCardNum = DeckEditDefine.DECK_VIEWER_HORIZONTAL_CARD_NUM;
				// Slots fill rows left to right, and the rows go downward. With a row length of 5,
				// slot 7 gets column 7 % 5 = 2 and row -7 / 5 = -1, because integer division
				// truncates toward zero.
				float x = (card.sizeDelta.x + m_CardOffset.x) * (i % _HorizontalCardNum);
				float y = (card.sizeDelta.y + m_CardOffset.y) * ((int)-i / _HorizontalCardNum);
				UnityEx.SetLocalPosition(card.transform, x, y, 0);
				Cards.Add(controller);
			}
			yield return null;
		}

		/* ダイアログ表示外のタップ時 */
		protected void OnClickOutsideDialog(){
			// SE
			SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play(CommonSEManager.CueId.kCancele);
			// Closes whichever dialog PasteDeck last stored in DialogBase.
			DialogBase.Close();
		}

		/// <summary> デッキを全クリア. </summary>
		protected override void _ClearDeck (bool isNeedSE)
		{
			// 全て全く表示していないならクリアをかけない.
			bool isDeckCardsExist = Cards.Any(card => !card.IsHide);

			// If every slot is already hidden, nothing is reset and no sound plays.
			if(isDeckCardsExist){
				// カードを全非表示.
				for(int i = 0; i < DeckEditDefine.VALID_CARD_COUNT_IN_DECK; i++){
					DeckViewCardController currentCard = Cards[i];
					currentCard.ShowOrHide(false);
					currentCard.UpdateMaterial(false);
					currentCard.UpdateFoilMaterial(false);
				}
				// SE再生.
				if (isNeedSE) {
					StartCoroutine (CoPlayClearCardSE());
				}
			}
		}

		private IEnumerator CoPlayClearCardSE()
		{
			var count = 0;
			// count is compared before it is incremented, so the sort sound plays five times, once
			// per frame.
			while (count++ < 5)
			{
				SingletonMonoBehaviour<SEManager<DeckEditSEManager.CueId>>.Instance.Play(DeckEditSEManager.CueId.kSortCard);
				yield return null;
			}
		}

		/// <summary> ボタン押下時のイベント（デッキ確認画面へ戻る）. </summary>
		protected void EventOnClickBtnToDeckEdit()
		{
			SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene(DeckEditDefine.SCENE_NAME_DECK_LIST, false).Subscribe().AddTo(this);
		}

		/// <summary> コピーしたデッキの貼り付け完了時の処理. </summary>
		/// <param name="isSuccess">成功判定フラグ.</param>
		protected void EventPasteDialogEnd(bool isSuccess)
		{
			if (isSuccess) {
				// The loading window stays open until PreOpen's callback runs, after every card
				// image has loaded.
				SingletonMonoBehaviour<LoadingWindowManager>.Instance.Open (LoadingWindowManager.OpenType.LOADING);
				PreOpen (DeckCopyController.Instance.GetCopyDeckInfo (), true, () => {
					SingletonMonoBehaviour<LoadingWindowManager>.Instance.Close();
					if (EventPasteDeck != null) {
						EventPasteDeck ();
					}
					// The copy buffer is cleared only after EventPasteDeck listeners have run.
					DeckCopyController.Instance.Clear ();
				} );
			}
		}

		protected override void SetCanvasEnabled(bool isEnabled){
			// Only input changes: the canvas stays visible but stops receiving raycasts when
			// disabled.
			CanvasGroup.blocksRaycasts = isEnabled;
		}
	}
}
