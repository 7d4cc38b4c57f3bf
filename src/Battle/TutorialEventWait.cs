/*
 * Shows the event's text and waits until the text has ended and at least Param1 seconds, counted
 * with Time.deltaTime, have passed. When Param2 equals 1, SetActis receives true as its third
 * argument even if Text is empty. End hides the cursor if CursorClear is set and returns true.
 */
using UnityEngine;
using Battle.Server;

namespace Battle
{
	/// <summary>
	/// 待つ
	/// </summary>
	public class TutorialEventWait : BaseBattleAction
	{
		private enum EDirectionState
		{
			Start,

			Actis,

			End,
		}

		/// <summary>
		/// 演出状態
		/// </summary>
		private EDirectionState		m_DirectionState;

		private TutorialDefine.BaseEventInfo m_Event;

		/// <summary>
		/// Seconds accumulated during Actis; Start resets it to zero.
		/// </summary>
		private float							m_Timer				= 0.0f;

		public TutorialEventWait(TutorialDefine.BaseEventInfo e)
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
				TutorialController.Instance.SetActis(m_Event.Text, m_Event.PrevTextClear, m_Event.Text != string.Empty || m_Event.Param2 == 1);
				m_Timer = 0.0f;
				m_DirectionState = EDirectionState.Actis;
				break;

			//!< セリフ送り
			case EDirectionState.Actis:
				// The timer stops growing once it reaches Param1. For example, with Param1 = 2 at
				// about 60 frames per second it takes roughly 120 Actis calls; with Param1 of zero
				// or less, only the end of the text is waited for.
				if(m_Timer < m_Event.Param1)
				{
					m_Timer += Time.deltaTime;
				}
				if(TutorialController.Instance.IsEnd() && m_Timer >= m_Event.Param1)
				{
					m_DirectionState = EDirectionState.End;
				}
				break;

			//!< 終了
			case EDirectionState.End:
				if(m_Event.CursorClear)
				{
					TutorialController.Instance.HideCursor();
				}
				return true;
			}
			return false;
		}
	}
}
