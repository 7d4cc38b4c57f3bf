/*
 * Runs the intercept selection window, where the player either picks one of the listed cards or
 * declines, and reports the result to the server in Leave. Direction goes through opening, waiting
 * for the hand window animation, setting up the window with OnSelectedTarget as its callback,
 * waiting for a selection and closing. OnSelectedTarget records the chosen index and remaining
 * time, and it is the only thing that ends the wait; an index of -1 means nothing was chosen. In
 * replay mode the recorded command drives the choice through the window timer.
 */
using UnityEngine;
using Battle;
using Battle.Server;

namespace Battle
{
	public class BattleActionInterceptSelect : BaseBattleAction
	{
		//----------------------------------------------------------
		//列挙
		//----------------------------------------------------------
		private enum EDirectionState
		{
			OnenTriggerWindow,
			TriggerWindowAnimWait,
			CursorSet,
			SelectWait,
			CloseTriggerWindow,
		}

		//----------------------------------------------------------
		//メンバー変数
		//----------------------------------------------------------
		private EDirectionState m_DirectionState;
		private Battle.Server.ActionInfoInterceptSelect m_Info;
		/// <summary>
		/// Set only by OnSelectedTarget; SelectWait polls it on each Exec.
		/// </summary>
		private bool m_IsSelected;
		/// <summary>
		/// The chosen card index, or -1 when cancelled or declined. It is sent in Leave and decides
		/// whether the hand lock is reset on close.
		/// </summary>
		private int m_Index;
		private int m_RemainingTime;
		private InterceptSelectController m_SelectWindow; // 猶予窓ウィンドウ制御クラス
		private SelfHandWindowSwitchController m_HandWindow; // 手札ビュー制御クラス

		//----------------------------------------------------------
		//生成
		//----------------------------------------------------------
		public BattleActionInterceptSelect(Battle.Server.ActionInfoInterceptSelect info)
		{
			m_Info = info;
		}

		//----------------------------------------------------------
		//Entry
		//----------------------------------------------------------
		protected override bool Entry()
		{
			m_DirectionState = EDirectionState.OnenTriggerWindow;
			m_IsSelected = false;
			m_SelectWindow = BattleObjects.Get<InterceptSelectController>(EObject.InterceptWindow);
			m_HandWindow = BattleObjects.Get<SelfHandWindowSwitchController>(EObject.SelfHandWindowSwitchController);

			SingletonMonoBehaviour<OperationControllerBase>.Instance.CemeteryButtonLock();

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
			// Sends the index and time stored by OnSelectedTarget; -1 is sent as is when nothing
			// was chosen.
			BattleServer.Instance.Sender.SendInterceptIsUse(m_Index, m_RemainingTime);
			return true;
		}

		private bool Direction()
		{
			switch (m_DirectionState)
			{
				//オープン演出▼▼▼▼
				case EDirectionState.OnenTriggerWindow:
					SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockTriggerZone();
					m_DirectionState = EDirectionState.TriggerWindowAnimWait;
					break;
				//オープン演出▲▲▲▲

				//ウィンドウ出現アニメ待機▼▼▼▼
				case EDirectionState.TriggerWindowAnimWait:
					if (m_HandWindow.IsWindowAnimation() == true)
					{
						break;
					}

					//カーソルを設定する
					m_SelectWindow.SetWindow(OnSelectedTarget);
					m_DirectionState = EDirectionState.CursorSet;
					break;
				//ウィンドウ出現アニメ待機▲▲▲▲

				//UI設定待機▼▼▼▼
				case EDirectionState.CursorSet:
					// Waits while the window is still busy. Once it is idle, the cancel button
					// check decides whether selection starts at all.
					if (m_SelectWindow.IsIdle() == false)
					{
						break;
					}
					m_DirectionState = EDirectionState.SelectWait;
					// A cancel touch during setup records -1 with the window's current time and
					// closes the window, so SelectWait finds m_IsSelected already true and moves
					// straight on.
					if (m_SelectWindow.IsCancelButtonTouch() == true)
					{
						SEManager<BattleSEManager.CueId>.Instance.Play(BattleSEManager.CueId.kCancele);
						OnSelectedTarget(-1, m_SelectWindow.GetTime);
						m_SelectWindow.Close();
					}
					else
					{
						m_SelectWindow.SelectStart(m_Info.CardList);
						if (General.GameDataManager.Instance.BattleData.BattlePlayerMode == General.BattleData.eBattlePlayerMode.REPLAY)
						{
							// Replay is set up after SelectStart, so the timer watcher it installs
							// acts on a window that is already in selection.
							Replay();
						}
					}
					break;
				//UI設定待機▲▲▲▲

				//対象選択待機▼▼▼▼
				case EDirectionState.SelectWait:
					if (m_IsSelected == false)
					{
						break;
					}
					m_DirectionState = EDirectionState.CloseTriggerWindow;
					break;
				//対象選択待機▲▲▲▲

				//対象選択ウィンドウを閉じる▼▼▼▼
				case EDirectionState.CloseTriggerWindow:
					// Only a declined intercept (-1) returns the hand to its normal lock and then
					// releases it; after a real choice the hand lock is left as it is.
					if (m_Index == -1)
					{
						//ハンド解除
						SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockNormal();
						SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockRelease();
					}
					SingletonMonoBehaviour<OperationControllerBase>.Instance.CemeteryButtonUnLock();
					return true;
				//対象選択ウィンドウを閉じる▲▲▲▲
			}

			return false;
		}


		//----------------------------------------------------------
		//コールバック処理
		//----------------------------------------------------------
		/// <summary>
		/// 選択が行われた時のハンドラメソッド
		/// </summary>
		private void OnSelectedTarget(int index, int time)
		{
			m_IsSelected = true;
			m_Index = index;
			m_RemainingTime = time;
		}

		//----------------------------------------------------------
		//リプレイ
		//----------------------------------------------------------
		private void Replay()
		{
			// The as cast relies on replay mode having installed an OperationControllerReplay;
			// Replay is called only when the mode is REPLAY.
			var opBase = SingletonMonoBehaviour<OperationControllerBase>.Instance as OperationControllerReplay;
			var command = opBase.GetCommnad(Battle.Replay.CommandData.Timing.Intercept, m_Info.PlayerIndex);
			if (command != null)
			{
				// When the window timer reaches the recorded time, the recorded choice is applied.
				// A cursor is shown for a real index, the choice is recorded, and Close receives
				// true only for a real index.
				m_SelectWindow.Timer.SetWatcher(command.Time, false, () =>
				{
					//選択されている場合のみカーソルを表示する
					if (command.Parameters[0] != -1)
					{
						m_SelectWindow.Cursors[command.Parameters[0]].ImageEntry.gameObject.SetActive(true);
					}
					OnSelectedTarget(command.Parameters[0], command.Time);
					m_SelectWindow.Close(command.Parameters[0] != -1);
				});
			}
			else
			{
				// Without a recorded command, DisConnectionCommand is called and the intercept
				// counts as declined with 0 remaining time.
				opBase.DisConnectionCommand();
				OnSelectedTarget(-1, 0);
			}
		}
	}
}
