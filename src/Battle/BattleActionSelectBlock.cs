/*
 * Shows the block command window to the local player as defender and reports the chosen blocking
 * unit to the server. Entry opens the window with the units allowed to block and EndCallBack as
 * its result handler. Exec stays false until EndCallBack has sent the choice, and Leave releases
 * the hand lock and unlocks the graveyard button. In replay mode the recorded command schedules
 * the block, or no block, on the window timer.
 */
using UnityEngine;
using Battle;
using Battle.Server;

namespace Battle
{
	public class BattleActionSelectBlock : BaseBattleAction
	{
		//----------------------------------------------------------
		//メンバー変数
		//----------------------------------------------------------
		private ActionInfoSelectBlock m_Info;

		/// <summary>
		/// Always the local player; the replay lookup uses its index.
		/// </summary>
		private PlayerController m_DefPlayer;

		private BlockCommandController m_BlockWindow;
		private bool m_IsEnd;

		//----------------------------------------------------------
		//生成
		//----------------------------------------------------------
		public BattleActionSelectBlock(Battle.Server.ActionInfoSelectBlock info)
		{
			m_Info = info;
		}

		//----------------------------------------------------------
		//Entry
		//----------------------------------------------------------
		protected override bool Entry()
		{
			m_DefPlayer = BattleContext.Instance.PlayerSelf;
			m_BlockWindow = BattleObjects.Get<BlockCommandController>(EObject.BlockCommandWindow);
			m_IsEnd = false;

			SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockNormal();
			SingletonMonoBehaviour<OperationControllerBase>.Instance.CemeteryButtonLock();

			// IsForceBlock is passed through to the window together with the allowed units;
			// EndCallBack receives the result whether it came from touch or from replay.
			m_BlockWindow.OnEntry(m_Info.CanBlockUnitList, EndCallBack, m_Info.IsForceBlock);

			if (General.GameDataManager.Instance.BattleData.BattlePlayerMode == General.BattleData.eBattlePlayerMode.REPLAY)
			{
				var opBase = SingletonMonoBehaviour<OperationControllerBase>.Instance as OperationControllerReplay;
				var command = opBase.GetCommnad(Battle.Replay.CommandData.Timing.Block, m_DefPlayer.PlayerInfo.Index);
				if (command != null)
				{
					// A recorded index other than -1 is replayed as a block with that unit when
					// the timer reaches the recorded time; -1 is replayed as no block.
					if (command.Parameters[0] != -1)
					{
						m_BlockWindow.Timer.SetWatcher(command.Time, false, () =>
						{
							m_BlockWindow.OnSelected(command.Parameters[0]);
						});
					}
					else if (command.Time == 0)
					{
						m_BlockWindow.Timer.SetWatcher(command.Time, true, m_BlockWindow.OnNonBlock);
					}
					else
					{
						m_BlockWindow.Timer.SetWatcher(command.Time, true, m_BlockWindow.OnNonBlock);
					}
				}
				else
				{
					// Without a recorded command, DisConnectionCommand is called and no block is
					// chosen at once.
					opBase.DisConnectionCommand();
					m_BlockWindow.OnNonBlock();
				}
			}
			return true;
		}

		//----------------------------------------------------------
		//Exec
		//----------------------------------------------------------
		protected override bool Exec()
		{
			if (m_IsEnd == false)
			{
				return false;
			}
			return true;
		}

		//----------------------------------------------------------
		//Leave
		//----------------------------------------------------------
		protected override bool Leave()
		{
			SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockRelease();
			SingletonMonoBehaviour<OperationControllerBase>.Instance.CemeteryButtonUnLock();
			return true;
		}

		//----------------------------------------------------------
		//オペレーターへ委任したあとのコールバックメソッド
		//----------------------------------------------------------
		private void EndCallBack(int unitIndex)
		{
			//ユニットインデックスを通達する
			BattleServer.Instance.Sender.SendUnitBlock(unitIndex, (int)(BattleObjects.Get<BlockCommandController>(EObject.BlockCommandWindow).Timer.RemainingSecond * 100));
			// Set after the send, so Exec finishes only once the unit index and remaining time
			// have gone out. The time is sent as seconds times 100, truncated, so 4.257 s becomes
			// 425.
			m_IsEnd = true;
		}
	}
}
