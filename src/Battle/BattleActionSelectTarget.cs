/*
 * Lets the acting player pick target units and sends the chosen indexes and remaining time to the
 * server in Leave. Entry locks the hand and the graveyard button. Direction opens the target
 * window with OnEntry as its callback, idles until OnEntry stores a result and switches to
 * CloseWindow, then hides the window and releases both locks. In replay mode the recorded command
 * supplies the result when the window timer reaches the recorded time.
 */
using UnityEngine;
using System.Collections.Generic;
using Battle;
using Battle.Server;

namespace Battle
{
	public class BattleActionSelectTarget : BaseBattleAction
	{
		//----------------------------------------------------------
		//列挙
		//----------------------------------------------------------
		private enum EDirectionState
		{
			OpenWindow,
			SelectWait,
			CloseWindow,
		}

		//----------------------------------------------------------
		//メンバー変数
		//----------------------------------------------------------
		private EDirectionState m_DirectionState;
		private Battle.Server.ActionInfoSelectTarget m_Info;
		private SelectTargetController m_SelectWindow;
		/// <summary>
		/// The time passed to OnEntry by the window or the recorded command; it is 0 when replay
		/// finds no command.
		/// </summary>
		private int m_RemainingTime;

		//複数ターゲット選択の可能性を考えて、配列化しておく。
		private List<int> m_SelectIndexes = new List<int>();


		//----------------------------------------------------------
		//生成
		//----------------------------------------------------------
		public BattleActionSelectTarget(Battle.Server.ActionInfoSelectTarget info)
		{
			m_Info = info;
		}

		//----------------------------------------------------------
		//Entry
		//----------------------------------------------------------
		protected override bool Entry()
		{
			SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockNormal();
			SingletonMonoBehaviour<OperationControllerBase>.Instance.CemeteryButtonLock();

			m_SelectWindow = BattleObjects.Get<SelectTargetController>(EObject.TargetSelectWindow);

			m_DirectionState = EDirectionState.OpenWindow;

			return true;
		}

		//----------------------------------------------------------
		//Exec
		//----------------------------------------------------------
		protected override bool Exec()
		{
			return Direction();
		}

		//----------------------------------------------------------
		//Leave
		//----------------------------------------------------------
		protected override bool Leave()
		{
			// Converted to an array for sending; it holds only -1 when replay had no command.
			BattleServer.Instance.Sender.SendUnitTarget(m_SelectIndexes.ToArray(), m_RemainingTime);
			return true;
		}

		private bool Direction()
		{
			switch (m_DirectionState)
			{
				//オープン
				case EDirectionState.OpenWindow:
					//セレクトウィンドウの起動
					m_SelectWindow.Open(m_Info.UnitList, m_Info.SelectNum, m_Info.SelectMax, OnEntry);
					// Set before the replay setup, because the no-command fallback calls OnEntry
					// at once and its switch to CloseWindow must survive.
					m_DirectionState = EDirectionState.SelectWait;

					if (General.GameDataManager.Instance.BattleData.BattlePlayerMode == General.BattleData.eBattlePlayerMode.REPLAY)
					{
						var opBase = SingletonMonoBehaviour<OperationControllerBase>.Instance as OperationControllerReplay;
						var command = opBase.GetCommnad(Battle.Replay.CommandData.Timing.Target, m_Info.PlayerIndex);
						if (command != null)
						{
							var timer = m_SelectWindow.Timer;
							timer.SetWatcher(command.Time, true, () =>
							{
								OnEntry(command.Parameters, command.Time);
							});
						}
						else
						{
							opBase.DisConnectionCommand();
							// With no recorded command, the target list becomes a single -1, and
							// the window closes on the next Exec.
							OnEntry(new List<int> { -1 }, 0);
						}
					}
					break;

				//選択待機
				case EDirectionState.SelectWait:
					// Only OnEntry leaves this state.
					break;

				//クローズ
				case EDirectionState.CloseWindow:
					m_SelectWindow.Hide();
					SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockRelease();
					SingletonMonoBehaviour<OperationControllerBase>.Instance.CemeteryButtonUnLock();
					return true;
			}

			return false;
		}

		private void OnEntry(List<int> indexes, int time)
		{
			// Replaces rather than appends, so only the latest result is sent.
			m_SelectIndexes.Clear();
			m_SelectIndexes.AddRange(indexes);
			m_RemainingTime = time;
			m_DirectionState = EDirectionState.CloseWindow;
		}
	}
}
