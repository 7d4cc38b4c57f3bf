/*
 * Runs the tutorial menu as a Start coroutine. It plays the world introduction unless in casual
 * mode or the saved introduction step shows it was seen. Then it either records the reward step
 * and leaves, once the last training battle is cleared, or shows the tips and buttons for the next
 * battle. Start stores the selected tip that OnStart turns into a battle number. Skip and escape
 * both confirm through a yes/no dialog before Skip, whose success leads to GotoNextScene.
 */
using System.Collections;
using UnityEngine;
using UniRx;
using General;
using Alralin.Modules.Managers;

namespace Tutorial
{
	/// <summary>
	/// チュートリアルシーンのコントローラー
	/// 世界観導入、Tips表示の後、訓練(チュートリアルバトル)の開始/スキップ/離脱を受け付ける
	/// </summary>
	public class TutorialMenuController : MonoBehaviour
	{
		[SerializeField]
		[Tooltip("UIマネージャー")]
		TutorialUIManager m_uiManager;

		int m_selectTipNo;

		IEnumerator Start()
		{
			var isCasual = GameDataManager.Instance.TutorialMode == GameDataManager.eTutorialMode.CASUAL;
			var completeStep = UserDataManager.Instance.Tutorial.LastCompletedStep;
			m_uiManager.MenuButton.Initialize(OnStart, OnSkip, OnEscape, OnBack);

			// 世界観導入(初回のみ)
			if (!isCasual && TutorialDefine.GetPlayerPrefsTutorialIntroductionStep() < (int)TutorialDefine.eIntroductionStep.VIEW_OF_THE_WORLD)
			{
				var intro = m_uiManager.WorldIntroduction;
				intro.SetActive(true);
				intro.SetupTouch();
				intro.TextScrollStart();
				// Polls once a frame until the introduction ends; the step is saved only
				// afterwards, so leaving mid-way shows it again.
				while (!intro.End)
				{
					yield return null;
				}
				intro.SetActive(false);
				TutorialDefine.SavePlayerPrefsTutorialIntroductionStep((int)TutorialDefine.eIntroductionStep.VIEW_OF_THE_WORLD);
			}

			// 全訓練クリア後は報酬受け取りを記録して終了
			if (!isCasual && completeStep >= (int)TutorialDefine.CompleteStep.CLEAR_BATTLE4)
			{
				// The scene changes in this callback whatever its complete and error arguments
				// hold.
				UserDataManager.Instance.Tutorial.CompleteStep((int)TutorialDefine.CompleteStep.RECIEVED_REWARD, (complete, error) =>
				{
					GameDataManager.Instance.TopMode = GameDataManager.eTopMode.TUTORIAL_CLEAR;
					GotoNextScene();
				});
				// Ends Start here, so no tips or battle buttons are set up on this path.
				yield break;
			}

			// 次の訓練のTipsを表示
			m_selectTipNo = Mathf.Min(completeStep, TutorialDefine.TIP_NUM - 2);
			var tipIcon = m_uiManager.MenuTipIcon;
			tipIcon.Open();
			tipIcon.InitTipIconList();
			if (isCasual)
			{
				// The first argument is the tip before the selected one, -1 when completeStep is
				// 0.
				tipIcon.SetupCusual(m_selectTipNo - 1, m_selectTipNo, completeStep);
				m_uiManager.MenuButton.SetupButtonBattleCasual(true);
			}
			else
			{
				tipIcon.SetupNonCasual(m_selectTipNo - 1, m_selectTipNo, completeStep);
				if (completeStep == (int)TutorialDefine.CompleteStep.NONE)
				{
					// With nothing cleared yet, the training-introduction button replaces the
					// battle button.
					m_uiManager.MenuButton.SetupButtonTrainingIntroduction(true);
				}
				else
				{
					m_uiManager.MenuButton.SetupButtonBattle(true);
				}
			}
			TutorialDefine.SavePlayerPrefsTutorialClearStep(completeStep);
			m_uiManager.SetupWindow(m_selectTipNo);
		}

		/// <summary>
		/// 訓練開始: 選択中のTipsのチュートリアルバトルへ
		/// </summary>
		void OnStart()
		{
			m_uiManager.MenuButton.HideButton();
			GameDataManager.Instance.BattleMode = GameDataManager.eBattleMode.TUTORIAL;
			// Tips count from 0 and battles from 1: tip 0 starts battle 1.
			GameDataManager.Instance.SelectTutorialBattleNo = m_selectTipNo + 1;
			// 先攻/後攻はチュートリアルデータに従い、相手は常にもう一方
			var myTurn = Battle.TutorialDataLoader.GetData(GameDataManager.Instance.SelectTutorialBattleNo).InitializeSetting.MyTurn;
			var userData = SingletonMonoBehaviour<Battle.BattleUserDataController>.Instance;
			userData.UserDataSelf.Turn = myTurn;
			// The opponent takes whichever turn the player does not.
			userData.UserDataOpponent.Turn = myTurn == Battle.Turn.First ? Battle.Turn.Second : Battle.Turn.First;
			// Subscribe starts the load; AddTo ties the subscription to this component's lifetime.
			SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene("BattleSetup").Subscribe().AddTo(this);
		}

		void OnSkip()
		{
			Confirm(TutorialDefine.TEXT_SKIP_DIALOG_TITLE, TutorialDefine.TEXT_SKIP_DIALOG_TEXT, Skip);
		}

		void OnEscape()
		{
			// Different text, but the same Skip action as OnSkip.
			Confirm(TutorialDefine.TEXT_ESCAPE_DIALOG_TITLE, TutorialDefine.TEXT_ESCAPE_DIALOG_TEXT, Skip);
		}

		/// <summary>
		/// カジュアルから来た場合はカジュアルメニューへ戻る
		/// </summary>
		void OnBack()
		{
			SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene("CasualMenu").Subscribe().AddTo(this);
		}

		void Confirm(string i_title, string i_text, UnityEngine.Events.UnityAction i_yes)
		{
			var dialog = CommonDialogManager.Instance.DialogSelect;
			// The second action checks IsYes, so answering No does nothing.
			dialog.SetAction(null, () =>
			{
				if (dialog.IsYes)
				{
					i_yes();
				}
			});
			dialog.SetInfo(i_title, i_text);
			dialog.Open(CommonDialogSelect.ButtonType.YES_NO);
		}

		/// <summary>
		/// スキップをサーバへ記録して次のシーンへ
		/// </summary>
		public void Skip()
		{
			UserDataManager.Instance.Tutorial.Skip(error =>
			{
				if (error != null)
				{
					// On error the scene stays and TopMode is left unchanged.
					ErrorLogging.Instance.OnNetworkErrorFromErrorList(error.Message);
					return;
				}
				GameDataManager.Instance.TopMode = GameDataManager.eTopMode.TUTORIAL_SKIP;
				GotoNextScene();
			});
		}

		/// <summary>
		/// ユーザー名未入力なら名前入力、入力済みならトップへ
		/// </summary>
		void GotoNextScene()
		{
			// A null or empty user name sends the player to name input first.
			var scene = string.IsNullOrEmpty(UserDataManager.Instance.User.Name) ? "UserNameInput" : "TopMenu";
			SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene(scene).Subscribe().AddTo(this);
		}
	}
}
