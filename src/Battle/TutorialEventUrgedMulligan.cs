/*
 * Shows the event's tutorial text and, once that text ends, puts the mulligan window into its
 * Urged tutorial mode and enables its buttons. Direction moves one state per Exec call through
 * Start, Actis, Emphasis and End, and returns true only at End. Exec returns true sooner if the
 * game phase is End. Leave does no work here, so this event never clears the cursor.
 */
using UnityEngine;
using Battle.Server;

namespace Battle
{
	/// <summary>
	/// 促し・マリガンウインドウ表示
	/// </summary>
	public class TutorialEventUrgedMulligan : BaseBattleAction
	{
		private enum EDirectionState
		{
			Start,

			Actis,

			Emphasis,

			End,
		}

		/// <summary>
		/// 演出状態
		/// </summary>
		private EDirectionState		m_DirectionState;

		private TutorialDefine.BaseEventInfo m_Event;

		public TutorialEventUrgedMulligan(TutorialDefine.BaseEventInfo e)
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
				TutorialController.Instance.SetActis(m_Event.Text, m_Event.PrevTextClear, true);
				m_DirectionState = EDirectionState.Actis;
				break;

			//!< セリフ送り
			case EDirectionState.Actis:
				if(TutorialController.Instance.IsEnd())
				{
					// Emphasis is entered only on the call after the text ends, so the window
					// changes happen one call later, and End returns true one call after that.
					m_DirectionState = EDirectionState.Emphasis;
				}
				break;

			case EDirectionState.Emphasis:
				// The tutorial mode is set before the buttons are enabled, and both happen in the
				// same call.
				BattleObjects.Get<MulliganViewController>(EObject.MulliganWindow).SetTutorialMode(MulliganViewController.TutorialState.Urged);
				BattleObjects.Get<MulliganViewController>(EObject.MulliganWindow).SetButtonActive(true, false);
				m_DirectionState = EDirectionState.End;
				break;

			//!< 終了
			case EDirectionState.End:
				return true;
			}
			return false;
		}
	}
}
