/*
 * Applies a hand discard reported by the server. Entry works out which side's PlayerController the
 * action belongs to. Exec then overwrites that player's graveyard and hand display data with the
 * server's snapshots. When a replay shows the local player's own discard, Entry takes the large
 * hand lock, and Exec returns false until the hand window animation has settled before it releases
 * that lock. The discard sound plays only when it is the local player's turn.
 */
using UnityEngine;
using Battle;
using Battle.Server;

namespace Battle
{
	public class BattleActionHandDiscard : BaseBattleAction
	{
		//----------------------------------------------------------
		//メンバー変数
		//----------------------------------------------------------
		private ActionInfoHandDiscard m_Info;
		private PlayerController m_Player;

		// 手札ビュー制御クラス
		private SelfHandWindowSwitchController m_HandWindow;

		//----------------------------------------------------------
		//生成
		//----------------------------------------------------------
		public BattleActionHandDiscard(ActionInfoHandDiscard info)
		{
			this.m_Info = info;
		}

		//----------------------------------------------------------
		//Entry
		//----------------------------------------------------------
		protected override bool Entry()
		{
			// Compares the server's player index with the local player's index; GetPlayer takes
			// the resulting bool rather than the index itself.
			var isSelfPlayer = BattleContext.Instance.PlayerSelf.PlayerInfo.Index == m_Info.PlayerIndex;
			m_Player = BattleContext.Instance.GetPlayer(isSelfPlayer);

			m_HandWindow = BattleObjects.Get<SelfHandWindowSwitchController>(EObject.SelfHandWindowSwitchController);

			//リプレイ
			if (General.GameDataManager.Instance.BattleData.BattlePlayerMode == General.BattleData.eBattlePlayerMode.REPLAY &&
				m_Player.PlayerInfo.Index == BattleContext.Instance.PlayerSelf.PlayerInfo.Index)
			{
				SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockLarge();
			}
			return true;
		}

		//----------------------------------------------------------
		//Exec
		//----------------------------------------------------------
		protected override bool Exec()
		{

			//リプレイ
			if (General.GameDataManager.Instance.BattleData.BattlePlayerMode == General.BattleData.eBattlePlayerMode.REPLAY &&
				m_Player.PlayerInfo.Index == BattleContext.Instance.PlayerSelf.PlayerInfo.Index)
			{
				// Returning false keeps Exec pending, so the graveyard and hand updates below wait
				// until the window animation started by HandLockLarge has finished.
				if (m_HandWindow.IsWindowAnimation() == true)
				{
					return false;
				}
				SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockRelease();
			}
			// This checks whose turn it is, not which player discarded, so an opponent's discard
			// during the local turn also plays the sound.
			if (BattleContext.Instance.IsSelfTurn() == true)
			{
				// ハンド捨てSE
				SEManager<BattleSEManager.CueId>.Instance.Play(BattleSEManager.CueId.kHandDiscard);
			}


			//墓地更新
			m_Player.Cemetery.ParameterUpdate(m_Info.CemeteryInfo);
			//手札情報更新
			m_Player.Hands.ParameterUpdate(m_Info.HandInfo);

			return true;
		}

		//----------------------------------------------------------
		//Leave
		//----------------------------------------------------------
		protected override bool Leave()
		{
			return true;
		}
	}
}
