/*
 * Guides the player to set the hand card at Param1 into the trigger zone. Entry caches the card.
 * Start shows the text, locks the hand in large view, permits only that card, enables the
 * TriggerZone flag and turns off HandSummons. After the text ends, Actis places a Trigger cursor
 * on the large trigger zone, a cursor on the card and an arrow from the card to the trigger-zone
 * handler object. Urged waits for the card's IsUse, and End undoes every lock Start set.
 */
using UnityEngine;
using Battle.Server;

namespace Battle
{
	/// <summary>
	/// 促し・トリガーセット
	/// </summary>
	public class TutorialEventUrgedTriggerSet : BaseBattleAction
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

		public TutorialEventUrgedTriggerSet(TutorialDefine.BaseEventInfo e)
		{
			m_Event = e;
		}

		//=========================================================================
		/// <summary>
		/// 初期化
		/// </summary>
		protected override bool Entry()
		{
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
				FunctionLockController.Instance.HandPermit = m_Event.Param1;
				// TriggerZone and HandSummons are set before any cursor appears and are reversed
				// together at End, so both hold for the whole prompt.
				FunctionLockController.Instance.TriggerZone = true;
				FunctionLockController.Instance.HandSummons = false;
				m_DirectionState = EDirectionState.Actis;
				break;

			//!< セリフ送り
			case EDirectionState.Actis:
				if(TutorialController.Instance.IsEnd())
				{
					TutorialController.Instance.SetCursorTracking(TutorialResource.ERes.Trigger, BattleObjects.Get(EObject.PlayersSelfTriggerZoneLarge), true);
					// This one handler object is both the arrow's end point and, through its
					// RectTransform, the range target, so it needs a RectTransform component.
					GameObject to = BattleObjects.Get(EObject.TriggerZoneHandler);
					TutorialController.Instance.SetCursorTracking(TutorialResource.ERes.CardLarge, m_Card.gameObject, false);
					TutorialController.Instance.SetCursorTrackingArrow(TutorialResource.ERes.Trigger_Arrow, m_Card.gameObject, to, false);
					TutorialController.Instance.SetRangeTarget(TutorialResource.ERes.CardLarge, to.GetComponent<RectTransform>(), TutorialResource.ERes.Trigger_Arrow);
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
				FunctionLockController.Instance.HandPermit = -1;
				// End writes fixed values (-1, false, true) rather than restoring whatever was in
				// place before Start.
				FunctionLockController.Instance.TriggerZone = false;
				FunctionLockController.Instance.HandSummons = true;
				return true;
			}
			return false;
		}
	}
}
