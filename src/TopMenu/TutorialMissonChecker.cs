/*
 * Aligns local tutorial flags with server mission state. For each tutorial mission that
 * MissionManager reports complete, it writes the PlayerPrefs keys that screens check to skip their
 * tutorials. CheckCompleted runs all four checks, then records its own key and saves, so callers
 * can use IsChecked to run it only once until that key is deleted. Keys are only ever set to 1,
 * never cleared.
 */
using DeckEdit;
using DeckSelect;
using General;
using Mission;
using PackOpen;
using Result;
using UnityEngine;

namespace TopMenu
{
	/// <summary>
	/// チュートリアルミッション完了チェッカー
	/// 実現不可能なチュートリアルミッションを別の手段をもって完了させる。
	/// </summary>
	public class TutorialMissonChecker
	{
		static readonly string checkedKey = "CheckedTutorialMission";
		public static bool IsChecked()
		{
			return PlayerPrefs.HasKey(checkedKey);
		}

		public void CheckCompleted()
		{
			CheckCompletedGameStartTutorial();
			CheckCompletedPackOpenTutorial();
			CheckCompletedDeckEditTutorial();
			CheckCompletedRankedBattleTutorial();
			// Written last, so the check repeats on a later visit if any step before it throws.
			// Save then flushes all the keys at once.
			PlayerPrefs.SetInt(checkedKey, 1);
			PlayerPrefs.Save();
		}

		private bool IsCompletedTutorialMission(eTutorialMissionId id)
		{
			return MissionManager.Instance.IsCompletedTutorialMission(id);
		}

		private void CheckCompletedGameStartTutorial()
		{
			if (IsCompletedTutorialMission(eTutorialMissionId.GAME_START))
			{
				// This is the key TopMenuTutorialManager checks to skip the top-menu tutorial.
				PlayerPrefs.SetInt(TopMenuDefine.COMPLETE_TUTORIAL_KEY, 1);
			}
		}

		private void CheckCompletedPackOpenTutorial()
		{
			if (IsCompletedTutorialMission(eTutorialMissionId.OPEN_PACK))
			{
				// GachaResultScene.OnDestroyでは一部のイベントが送られないため、
				// パック開封系を全部更新する
				PlayerPrefs.SetInt(PackOpenDefine.KEY_IS_COMPLETE_OPEN_START, 1);
				PlayerPrefs.SetInt(PackOpenDefine.KEY_IS_COMPLETE_OPEN_AFTER, 1);
				PlayerPrefs.SetInt(PackOpenDefine.KEY_TABLE_NAME_OPEN_START, 1);
				PlayerPrefs.SetInt(PackOpenDefine.KEY_TABLE_NAME_OPEN_AFTER, 1);
			}
		}

		private void CheckCompletedDeckEditTutorial()
		{
			if (IsCompletedTutorialMission(eTutorialMissionId.SAVE_DECK))
			{
				PlayerPrefs.SetInt(DeckEditDefine.KEY_IS_COMPLETE_DECKLIST, 1);
				PlayerPrefs.SetInt(DeckEditDefine.KEY_IS_COMPLETE_DECKLIST_2, 1);
				PlayerPrefs.SetInt(DeckEditDefine.KEY_IS_COMPLETE_DECKEDIT, 1);
				PlayerPrefs.SetInt(DeckEditDefine.KEY_TABLE_NAME_DECKLIST, 1);
				PlayerPrefs.SetInt(DeckEditDefine.KEY_TABLE_NAME_DECKLIST_PLAYING_DECKEDIT, 1);
				PlayerPrefs.SetInt(DeckEditDefine.KEY_TABLE_NAME_DECKLIST_2, 1);
				PlayerPrefs.SetInt(DeckEditDefine.KEY_TABLE_NAME_DECKEDIT, 1);
			}
		}

		private void CheckCompletedRankedBattleTutorial()
		{
			// Marks both the deck-select and the result-screen tutorials, each with its completion
			// key and every sequence table key listed.
			if (IsCompletedTutorialMission(eTutorialMissionId.BATTLE_OF_RANK))
			{
				// デッキ選択画面
				PlayerPrefs.SetInt(DeckSelectDefine.KEY_COMPLETE, 1);
				PlayerPrefs.SetInt(DeckSelectDefine.KEY_TABLE_NAME, 1);
				PlayerPrefs.SetInt(DeckSelectDefine.KEY_TABLE_NAME_NO_DECK, 1);
				// リザルト画面
				PlayerPrefs.SetInt(ResultDefine.KEY_COMPLETE, 1);
				PlayerPrefs.SetInt(ResultDefine.KEY_TABLE_NAME_SCORE, 1);
				PlayerPrefs.SetInt(ResultDefine.KEY_TABLE_NAME_AGENT_RANK, 1);
				PlayerPrefs.SetInt(ResultDefine.KEY_TABLE_NAME_JOKER_GROWTH, 1);
				PlayerPrefs.SetInt(ResultDefine.KEY_TABLE_NAME_FINAL, 1);
			}
		}
	}
}
