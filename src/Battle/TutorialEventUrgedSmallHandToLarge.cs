/*
 * Waits for the player to switch their own hand from small to large view. Start shows the text and
 * locks the hand in normal view. Once the text ends, the hand lock is released and a HandSmall_Tap
 * cursor is shown. Urged then polls the cached HandsController until its WindowType is Large. End
 * locks the hand in large view and resets HandPermit to -1.
 */
using UnityEngine;
using Battle.Server;

namespace Battle
{
	/// <summary>
	/// 促し・スモール→ラージ切り替え
	/// </summary>
	public class TutorialEventUrgedSmallHandToLarge : BaseBattleAction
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

		private HandsController		m_HandWindow;

		public TutorialEventUrgedSmallHandToLarge(TutorialDefine.BaseEventInfo e)
		{
			m_Event = e;
		}

		//=========================================================================
		/// <summary>
		/// 初期化
		/// </summary>
		protected override bool Entry()
		{
			m_HandWindow		= BattleContext.Instance.PlayerSelf.Hands;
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
				m_DirectionState = EDirectionState.Actis;
				break;

			//!< セリフ送り
			case EDirectionState.Actis:
				if(TutorialController.Instance.IsEnd())
				{
					// Because the lock is released only after the text ends, the hand stays under
					// HandLockNormal while the dialogue is read.
					OperationControllerBase.Instance.HandLockRelease();
					TutorialController.Instance.SetCursor(TutorialResource.ERes.HandSmall_Tap);
					m_DirectionState = EDirectionState.Urged;
				}
				break;

			case EDirectionState.Urged:
				if(m_HandWindow.WindowType == HandWindowViewType.Large)
				{
					m_DirectionState = EDirectionState.End;
				}
				break;

			//!< 終了
			case EDirectionState.End:
				// End locks the hand in large view instead of releasing it, so the large view the
				// player switched to stays fixed after this event returns.
				OperationControllerBase.Instance.HandLockLarge(true);
				FunctionLockController.Instance.HandPermit = -1;
				return true;
			}
			return false;
		}
	}
}
