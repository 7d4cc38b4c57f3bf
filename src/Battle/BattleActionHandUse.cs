/*
 * Applies a hand card use reported by the server. Entry locks operation input and resolves the
 * acting player. Direction's Start step refreshes the hand from the server snapshot, End reports
 * completion on the following Exec, and Leave applies the full player snapshot. When a replay
 * shows the local player's own card use, Start holds the hand update until the hand window
 * animation finishes, then releases the large hand lock taken in Entry.
 */
using UnityEngine;
using Battle;
using Battle.Server;


namespace Battle
{
	public class BattleActionHandUse : BaseBattleAction
	{
		//----------------------------------------------------------
		//列挙
		//----------------------------------------------------------
		private enum EDirectionState
		{
			Start,
			End,
		}


		//----------------------------------------------------------
		//メンバー変数
		//----------------------------------------------------------
		private EDirectionState m_DirectionState;
		private ActionInfoHandUse m_Info;
		private PlayerController m_Player;

		// 手札ビュー制御クラス
		private SelfHandWindowSwitchController m_HandWindow;

		//----------------------------------------------------------
		//生成
		//----------------------------------------------------------
		public BattleActionHandUse(Server.ActionInfoHandUse info)
		{
			m_Info = info;
		}

		//----------------------------------------------------------
		//Entry
		//----------------------------------------------------------
		protected override bool Entry()
		{
			// The lock is taken whatever the mode and whichever player used the card.
			SingletonMonoBehaviour<OperationControllerBase>.Instance.Lock();

			var isSelfPlayer = BattleContext.Instance.PlayerSelf.PlayerInfo.Index == m_Info.PlayerIndex;
			m_Player = BattleContext.Instance.GetPlayer(isSelfPlayer);

			m_HandWindow = BattleObjects.Get<SelfHandWindowSwitchController>(EObject.SelfHandWindowSwitchController);

			//リプレイ
			if (General.GameDataManager.Instance.BattleData.BattlePlayerMode == General.BattleData.eBattlePlayerMode.REPLAY &&
				m_Player.PlayerInfo.Index == BattleContext.Instance.PlayerSelf.PlayerInfo.Index)
			{
				SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockLarge();
			}
			m_DirectionState = EDirectionState.Start;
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
			// Applies the whole player snapshot, which includes the hand data already applied in
			// Start.
			m_Player.ParameterUpdate(m_Info.PlayerInfo);
			return true;
		}

		private bool Direction()
		{
			switch (m_DirectionState)
			{
				case EDirectionState.Start:
					//リプレイ
					if (General.GameDataManager.Instance.BattleData.BattlePlayerMode == General.BattleData.eBattlePlayerMode.REPLAY &&
						m_Player.PlayerInfo.Index == BattleContext.Instance.PlayerSelf.PlayerInfo.Index)
					{
						if (m_HandWindow.IsWindowAnimation() == true)
						{
							// Returning false leaves the state at Start, so the animation check
							// runs again on the next Exec.
							return false;
						}
						SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockRelease();
					}

					// Only the hand part of the snapshot is applied here; the rest of PlayerInfo
					// waits for Leave.
					m_Player.Hands.ParameterUpdate(m_Info.PlayerInfo.HandInfo);
					m_DirectionState = EDirectionState.End;
					break;

				case EDirectionState.End:
					return true;
			}
			return false;
		}
	}
}
