/*
 * Shows the event's tutorial text, locks the hand's trigger zone and points a large-card cursor at
 * the trigger-zone card chosen by Param1, then releases the hand lock once the text has finished.
 * Exec advances the Direction state machine one step per call, and it returns true early once the
 * battle's game phase is End. Leave hides the cursor only when the event's CursorClear flag is
 * set.
 */
using UnityEngine;
using Battle.Server;

namespace Battle
{
	/// <summary>
	/// 促し・インターセプトトリガーに置くこと
	/// </summary>
	public class TutorialEventUrgedIntercept : BaseBattleAction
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

		/// <summary>
		/// Event data passed in at construction; Text, PrevTextClear, Param1 and CursorClear are
		/// read from it.
		/// </summary>
		private TutorialDefine.BaseEventInfo m_Event;

		public TutorialEventUrgedIntercept(TutorialDefine.BaseEventInfo e)
		{
			m_Event = e;
		}

		//=========================================================================
		/// <summary>
		/// 初期化
		/// </summary>
		protected override bool Entry()
		{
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
				TutorialController.Instance.SetActis(m_Event.Text, m_Event.PrevTextClear, true);
				OperationControllerBase.Instance.HandLockTriggerZone(true);
				// Param1 indexes the player's own trigger-zone cards, so it must be a valid index
				// there when Start runs or the lookup fails.
				TutorialController.Instance.SetCursorTracking(TutorialResource.ERes.CardLarge, BattleContext.Instance.PlayerSelf.TriggerZone.Cards[m_Event.Param1].gameObject, false);
				m_DirectionState = EDirectionState.Actis;
				break;

			//!< セリフ送り
			case EDirectionState.Actis:
				if(TutorialController.Instance.IsEnd())
				{
					m_DirectionState = EDirectionState.End;
				}
				break;

			case EDirectionState.Urged:
				break;

			//!< 終了
			case EDirectionState.End:
				OperationControllerBase.Instance.HandLockRelease();
				return true;
			}
			return false;
		}
	}
}
