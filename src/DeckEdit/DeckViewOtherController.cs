/*
 * Shows another player's supplied deck read-only, with copy and back-to-deck-edit actions.
 * Initialize prepares user data, loads the supplied deck into UserDeckDataManager, creates the
 * common UI once, runs the base initialization and fades in from white; Setup then uses that
 * common UI and DeckCardInfoPanel. Clearing destroys the card GameObjects, so InitializeCard
 * recreates the slots before a deck can be loaded. Leaving through the common back button fades
 * out and then raises EventCallbackEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Alralin;
using General;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace DeckEdit
{
	/// <summary> デッキ閲覧制御クラス. </summary>
	public class DeckViewOtherController : ADeckViewController
	{
		/// <summary> プレファブから生成する用の変数. </summary>
		[SerializeField]
		private GameObject m_PrefabCommonUI = null;
		/// <summary> プレファブを生成した際の親GameObject. </summary>
		[SerializeField]
		private GameObject m_CommonUIParentObj = null;   

		/// <summary> 事前にプレハブ化した画面. </summary>
		[SerializeField]
		private GameObject m_PrefabDeckCardInfoPanel = null;

		[SerializeField]
		private DeckCardInfoPanel DeckCardInfoPanel = null;

		public override IEnumerator Initialize(IPlayerDeckInfo deckInfo, Action callbackEnd)
		{
			// インスタンスの生成.
			UserDataManager.Instance.Initialize (General.GAME_TYPE.NORMAL);
			// 初期化の完了を待つ.
			yield return UserDataManager.Instance.CoWaitInitialize ();
			// デッキは用意したものを使用.
			UserDeckDataManager.Instance.LoadDeck(deckInfo.Deck);

			//共通ボタンのセットアップは一回だけ.
			if(CommonUIController == null)
			{
				// Created only while CommonUIController is null, so repeated Initialize calls
				// reuse the first instance.
				var gObj = UnityEx.CreateAddChild(this.m_CommonUIParentObj, this.m_PrefabCommonUI);
				// 初期起動時にコントローラを取得できるようにキャッシュしておく.
				this.CommonUIController = gObj.GetComponent<DeckEditCommonUIController>();
				// エージェント変更なし.
				this.CommonUIController.DisabledAgentCustomizePanel();
				// The common UI is initialized from the supplied deck just loaded into
				// UserDeckDataManager.
				yield return this.CommonUIController.Initialize( UserDeckDataManager.Instance.CurrentDeckData);
			}

			yield return base.Initialize(deckInfo, callbackEnd);

			// The fade is reset to full white, then faded in over 0.2 seconds.
			SingletonMonoBehaviour<FadeManager>.Instance.SetColor(Color.white);
			SingletonMonoBehaviour<FadeManager>.Instance.FadeReset(true);
			SingletonMonoBehaviour<FadeManager>.Instance.FadeIn(0.2f, () =>
				{
				});
		}


		/// <summary> 初期設定.</summary>
		public override void Setup()
		{
			m_ItemController.m_BtnCopy.OnClickAsObservable ()
				.Subscribe (_ => CopyDeck ())
				.AddTo (this);
			// シーン戻る.
			m_ItemController.m_BtnToDeckEdit.OnClickAsObservable ()
				.Subscribe (_ => EventOnClickBtnToDeckEdit ())
				.AddTo (this);

			// The common back button ends the view through FinalizeProcess instead of loading a
			// scene.
			this.CommonUIController.SetActionOnClickBackButton(
				() => {
					FinalizeProcess();
				});



			this.DeckCardInfoPanel.Setup();

			//Deckのカードを設定
			LoadDeck (UserDeckDataManager.Instance.CurrentDeckData);

		}

		// リソース開放時
		public override void FinalizeProcess()
		{
			// EventCallbackEnd is raised only after the 0.2-second fade-out completes, and only if
			// a listener is attached.
			SingletonMonoBehaviour<FadeManager>.Instance.SetColor(new Color(255, 255, 255, 0));
			SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(0.2f, () => 
				{
					if(EventCallbackEnd != null)
					{
						this.EventCallbackEnd();
					}
				});
		}


		/// <summary> ボタン押下時のイベント（デッキ確認画面へ戻る）. </summary>
		private void EventOnClickBtnToDeckEdit()
		{
			// Asks for confirmation first; on yes the screen fades out and the deck list scene
			// loads once the fade completes.
			DeckEditHelper.SetupDialogSelect(DeckEditDefine.TITLE_CONFIRM_JUMP_TO_DECKEDIT, DeckEditDefine.MESSAGE_CONFIRM_JUMP_TO_DECKEDIT, 
				(bool isYes) => {
					// 編集シーンに戻る.
					if(isYes){
						SingletonMonoBehaviour<FadeManager>.Instance.SetColor(new Color(255, 255, 255, 0));
						SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(0.2f, () =>
							{
								SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene(
									DeckEditDefine.SCENE_NAME_DECK_LIST, false).Subscribe().AddTo(this);
							});
					}
				});
		}

		/// <summary> デッキ情報の反映. </summary>
		/// <param name="deckData">保有デッキ情報.</param>
		public override void LoadDeck(UserDeckData deckData)
		{
			List<EditDeckCardInfo> deckCards = deckData.DeckCardInfos;
			// シンプルソート.
			DeckFilter.DeckFilterProcess.Instance.ProcessSimpleSortEditDeck(
				deckCards, 
				DeckFilter.SIMPLE_SORT_COMMAND_ALL.IN_DECK
			);
			// Each card entry fills PossesionCount consecutive slots with copy numbers from 0, and
			// slots from GetTotalCardNum onward are hidden; Cards must have been rebuilt first,
			// since _ClearDeck empties it.
			int index = 0;
			int i = 0;
			// デッキ情報よりたくさんの枚数を表示する箇所が存在する可能性がある.
			while (i < DeckEditDefine.VALID_CARD_COUNT_IN_DECK)
			{
				// 現在のindexがデッキ配置の枚数を越えているなら非表示にして次へ.
				if(i >= deckData.GetTotalCardNum()){
					Cards[i]
						.ShowOrHide(false);
					i++;
					continue;
				}
				EditDeckCardInfo card = deckCards[index];
				int count = card.PossesionCount;
				for (int j = 0; j < count; j++)
				{
					var deckCard = Cards[i];
					deckCard.Setup (card, j);
					i++;
				}
				index++;
			}
		}

		/// <summary> カードの配置を初期化. </summary>
		protected override IEnumerator InitializeCard()
		{
			// もう一度手動で反映させる必要性があるならする
			ClearDeck();

			Cards = new List<DeckViewCardController>();
			// 配置する最大値を基準にカードを配置.
			for (int i = 0; i < DeckEditDefine.VALID_CARD_COUNT_IN_DECK; i++)
			{
				RectTransform card = UnityEx.CreateAddChildUGUI (m_ItemController.m_CardListRootObject, m_CardPrefab);
				DeckViewCardController controller = card.gameObject.GetComponent<DeckViewCardController> ();
				// 拡大縮表時の距離を動的に計算するために別のスクリプトに渡す.
				controller.Initialize(CallCardDetail);
				// 配置基準を整える.
				int _HorizontalCardNum = DeckEditDefine.DECK_VIEWER_HORIZONTAL_CARD_NUM;
				float x = (card.sizeDelta.x + m_CardOffset.x) * (i % _HorizontalCardNum);
				// Integer division truncates toward zero, so the first row-length slots share row
				// 0 and later rows stack downward.
				float y = (card.sizeDelta.y + m_CardOffset.y) * ((int)-i / _HorizontalCardNum);
				UnityEx.SetLocalPosition(card.transform, x, y, 0);
				Cards.Add(controller);
			}
			yield return null;
		}

		/// <summary> デッキを全クリア. </summary>
		protected override void _ClearDeck(bool isNeedSE)
		{
			// There is nothing to destroy before InitializeCard has built the list.
			if(Cards == null){
				return;
			}
			Cards.ForEach(card =>
				Destroy(card.gameObject)
			);
			// Emptying the list after destroying the objects keeps destroyed controllers out of
			// Cards.
			Cards.Clear();
		}
	}
}
