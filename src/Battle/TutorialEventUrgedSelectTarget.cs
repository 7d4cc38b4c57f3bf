/*
 * Points a Block cursor at the opponent field unit chosen by Param1, shows the tutorial text and
 * prepares the target-select window's button for that unit, then ends once the text finishes.
 * Entry caches the window and the unit. Start does all the setup in one call, and Actis waits on
 * TutorialController.IsEnd. End makes one more TutorialButtonRaycast call before returning true.
 * If the game phase is End, Exec returns true early and that final call is skipped.
 */
using UnityEngine;
using Battle.Server;

namespace Battle
{
	/// <summary>
	/// 促し・ターゲット選択ウインドウ表示
	/// </summary>
	public class TutorialEventUrgedSelectTarget : BaseBattleAction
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

		private SelectTargetController	m_SelectWindow;
		private Unit					m_Unit;

		public TutorialEventUrgedSelectTarget(TutorialDefine.BaseEventInfo e)
		{
			m_Event = e;
		}

		//=========================================================================
		/// <summary>
		/// 初期化
		/// </summary>
		protected override bool Entry()
		{
			m_SelectWindow		= BattleObjects.Get<SelectTargetController>(EObject.TargetSelectWindow);
			// Param1 indexes the opponent's field units here and is also passed to the window
			// calls, so it must be valid for both.
			m_Unit				= BattleContext.Instance.PlayerOpponent.Field.Units[m_Event.Param1];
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
				TutorialController.Instance.SetCursorTracking(TutorialResource.ERes.Block, m_Unit.UI.gameObject, false);
				// The unit and Param1 are both passed to the window. The raycast call here passes
				// false, and End repeats it with an added third argument of true.
				m_SelectWindow.TutorialButtonEnable(m_Unit, m_Event.Param1);
				m_SelectWindow.TutorialButtonRaycast(false, m_Event.Param1);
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
				m_SelectWindow.TutorialButtonRaycast(false, m_Event.Param1, true);
				return true;
			}
			return false;
		}
	}
}
