/*
 * Guides the player to move one hand card onto another: Param1 picks the card to move and Param2
 * the card to override, and both are indexes into the player's own hand. Entry caches the two card
 * controllers and the hand window switch. Start locks the hand in large view, limits the function
 * lock to that pair and turns summoning off. Actis waits until the text has ended and the window
 * is not animating, then draws the cursors and an arrow. Urged waits for the first card's IsUse,
 * and End restores the locks.
 */
using UnityEngine;
using Battle.Server;

namespace Battle
{
	/// <summary>
	/// 促し・オーバーライド
	/// </summary>
	public class TutorialEventUrgedOverride : BaseBattleAction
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

		private TutorialDefine.BaseEventInfo	m_Event;

		/// <summary>
		/// Cached in Entry from Param1 and Param2, so both must be valid hand indexes when Entry
		/// runs.
		/// </summary>
		private HandCardController				m_Card;
		private HandCardController				m_ToCard;

		private SelfHandWindowSwitchController	m_HandWindow;

		public TutorialEventUrgedOverride(TutorialDefine.BaseEventInfo e)
		{
			m_Event = e;
		}

		//=========================================================================
		/// <summary>
		/// 初期化
		/// </summary>
		protected override bool Entry()
		{
			m_Card				= BattleContext.Instance.PlayerSelf.Hands.Hands[m_Event.Param1];
			m_ToCard			= BattleContext.Instance.PlayerSelf.Hands.Hands[m_Event.Param2];
			m_HandWindow		= BattleObjects.Get<SelfHandWindowSwitchController>(EObject.SelfHandWindowSwitchController);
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
				OperationControllerBase.Instance.HandLockLarge(true);
				FunctionLockController.Instance.HandPermit = m_Event.Param1;
				FunctionLockController.Instance.HandOverridePermit = m_Event.Param2;
				FunctionLockController.Instance.HandSummons = false;
				m_DirectionState = EDirectionState.Actis;
				break;

			//!< セリフ送り
			case EDirectionState.Actis:
				// Cursors are placed only after the text has ended and the hand window reports
				// that no animation is running.
				if(TutorialController.Instance.IsEnd() && !m_HandWindow.IsWindowAnimation())
				{
					TutorialController.Instance.SetCursorTrackingArrow(TutorialResource.ERes.CardLarge_Drive, m_Card.gameObject, m_ToCard.gameObject, false);
					TutorialController.Instance.SetCursorTracking(TutorialResource.ERes.CardLarge, m_Card.gameObject, false);
					// Ties the CardLarge cursor's range target to the target card's RectTransform,
					// paired with the CardLarge_Drive arrow set two lines above.
					TutorialController.Instance.SetRangeTarget(TutorialResource.ERes.CardLarge, m_ToCard.GetComponent<RectTransform>(), TutorialResource.ERes.CardLarge_Drive);
					m_DirectionState = EDirectionState.Urged;
				}
				break;

			case EDirectionState.Urged:
				if(m_Card.IsUse)
				{
					TutorialController.Instance.HideCursor();
					m_DirectionState = EDirectionState.End;
				}
				break;

			//!< 終了
			case EDirectionState.End:
				OperationControllerBase.Instance.HandLockRelease();
				// Resets both permits to -1 and turns HandSummons back on, undoing the values
				// Start wrote.
				FunctionLockController.Instance.HandPermit = -1;
				FunctionLockController.Instance.HandOverridePermit = -1;
				FunctionLockController.Instance.HandSummons = true;
				return true;
			}
			return false;
		}
	}
}
