/*
 * Urges the player to press the turn-end button. Entry finds the scene's BattleMainPhaseTask.
 * Start shows the text, locks the hand in normal view and sets the TurnEndButton flag. Actis waits
 * for the text, then shows a TurnEnd cursor and calls UnLock, and Urged polls the task's
 * IsTurnEnd. End releases the hand lock and clears TurnEndButton.
 */
using UnityEngine;
using Battle.Server;

namespace Battle
{
	/// <summary>
	/// 促し・ターンエンド
	/// </summary>
	public class TutorialEventUrgedTurnEnd : BaseBattleAction
	{
		private enum EDirectionState
		{
			Start,

			Actis,

			Urged,

			End,
		}

		/// <summary>
		/// 演出状態
		/// </summary>
		private EDirectionState		m_DirectionState;

		private TutorialDefine.BaseEventInfo m_Event;

		private BattleMainPhaseTask			m_MainTask;

		public TutorialEventUrgedTurnEnd(TutorialDefine.BaseEventInfo e)
		{
			m_Event = e;
		}

		//=========================================================================
		/// <summary>
		/// 初期化
		/// </summary>
		protected override bool Entry()
		{
			// FindObjectOfType searches the loaded scene once, here, for an active
			// BattleMainPhaseTask; Urged then polls the result on every call.
			m_MainTask		= UnityEngine.Object.FindObjectOfType<BattleMainPhaseTask>();
			return true;
		}
		//=========================================================================
		/// <summary>
		/// 毎フレーム処理
		/// </summary>
		protected override bool Exec()
		{
			if(BattleServer.Instance.BattleInfo.ProgressInfo.GameState == EGamePhase.End)
			{
				return true;
			}
			return Direction();
		}
		//=========================================================================
		/// <summary>
		/// 終了
		/// </summary>
		protected override bool Leave()
		{
			if(m_Event.CursorClear)
			{
				TutorialController.Instance.HideCursor();
			}

			return true;
		}
		//=========================================================================
		/// <summary>
		/// 演出
		/// </summary>
		private bool Direction()
		{
			switch (m_DirectionState)
			{
			//!< 開始
			case EDirectionState.Start:
				TutorialController.Instance.SetActis(m_Event.Text, m_Event.PrevTextClear, m_Event.Text != string.Empty);
				OperationControllerBase.Instance.HandLockNormal(true);
				FunctionLockController.Instance.TurnEndButton = true;
				m_DirectionState = EDirectionState.Actis;
				break;

			//!< セリフ送り
			case EDirectionState.Actis:
				if(TutorialController.Instance.IsEnd())
				{
					TutorialController.Instance.SetCursor(TutorialResource.ERes.TurnEnd);
					// UnLock is called only after the text has ended and the cursor is shown, so
					// Start's hand lock stays in place while the text is read.
					OperationControllerBase.Instance.UnLock();
					m_DirectionState = EDirectionState.Urged;
				}
				break;

			//!< ターン終了
			case EDirectionState.Urged:
				if(m_MainTask.IsTurnEnd)
				{
					m_DirectionState = EDirectionState.End;
				}
				break;

			//!< 終了
			case EDirectionState.End:
				OperationControllerBase.Instance.HandLockRelease();
				// Resets TurnEndButton to false, matching the true set in Start.
				FunctionLockController.Instance.TurnEndButton = false;
				return true;
			}
			return false;
		}
	}
}
