/*
 * Urges the player to pay CP and summon the hand card at Param1 onto the drive field. Entry caches
 * that card, and Start shows the text and locks the hand in large view. After the text ends, Actis
 * permits only that card, adds a CP_Self_Large cursor on the large hand window plus two card
 * cursors, and sets the drive field as the range target. Urged waits for IsMove to be false and
 * always hides the cursor. End releases the lock and resets HandPermit to -1.
 */
using UnityEngine;
using Battle.Server;

namespace Battle
{
	/// <summary>
	/// 促し・CP払って召喚
	/// </summary>
	public class TutorialEventUrgedSummonsCp : BaseBattleAction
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

		private HandCardController m_Card;

		public TutorialEventUrgedSummonsCp(TutorialDefine.BaseEventInfo e)
		{
			m_Event = e;
		}

		//=========================================================================
		/// <summary>
		/// 初期化
		/// </summary>
		protected override bool Entry()
		{
			// Param1 must be a valid index into the player's own hand when Entry runs; the same
			// value is written to HandPermit in Actis.
			m_Card = BattleContext.Instance.PlayerSelf.Hands.Hands[m_Event.Param1];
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
				m_DirectionState = EDirectionState.Actis;
				break;

			//!< セリフ送り
			case EDirectionState.Actis:
				if(TutorialController.Instance.IsEnd())
				{
					FunctionLockController.Instance.HandPermit = m_Event.Param1;
					// Only this cursor passes true as its last argument, while the two cursors on
					// the card pass false.
					TutorialController.Instance.SetCursorTracking(TutorialResource.ERes.CP_Self_Large, BattleObjects.Get(EObject.PlayersSelfLargeHandWindow), true);
					TutorialController.Instance.SetCursorTracking(TutorialResource.ERes.CardLarge_Drive, m_Card.gameObject, false);
					TutorialController.Instance.SetCursorTracking(TutorialResource.ERes.CardLarge, m_Card.gameObject, false);
					TutorialController.Instance.SetRangeTarget(TutorialResource.ERes.CardLarge, BattleObjects.Get<RectTransform>(EObject.DriveField), TutorialResource.ERes.CardLarge_Drive);
					m_DirectionState = EDirectionState.Urged;
				}
				break;

			case EDirectionState.Urged:
				if(!m_Card.IsMove)
				{
					// Hidden here regardless of CursorClear, so even with that flag unset the
					// cursor is gone before End.
					TutorialController.Instance.HideCursor();
					m_DirectionState = EDirectionState.End;
				}
				break;

			//!< 終了
			case EDirectionState.End:
				OperationControllerBase.Instance.HandLockRelease();
				FunctionLockController.Instance.HandPermit = -1;
				return true;
			}
			return false;
		}
	}
}
