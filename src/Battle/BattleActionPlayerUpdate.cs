/*
 * Applies a server player snapshot to the local player, the opponent or both, all within Entry. A
 * null snapshot leaves that side unchanged, and Exec and Leave have nothing more to do.
 */
using UnityEngine;
using Battle;
using Battle.Server;


namespace Battle
{
	public class BattleActionPlayerUpdate : BaseBattleAction
	{
		//----------------------------------------------------------
		//メンバー変数
		//----------------------------------------------------------
		private Battle.Server.ActionInfoPlayerUpdate m_Info;

		//----------------------------------------------------------
		//生成
		//----------------------------------------------------------
		public BattleActionPlayerUpdate(Battle.Server.ActionInfoPlayerUpdate info)
		{
			m_Info = info;
		}

		//----------------------------------------------------------
		//Entry
		//----------------------------------------------------------
		protected override bool Entry()
		{
			//自分プレイヤーの更新
			if(m_Info.SelfPlayer != null)
			{
				BattleContext.Instance.PlayerSelf.ParameterUpdate(m_Info.SelfPlayer);
			}
			//相手プレイヤーの更新
			if(m_Info.OpponentPlayer != null)
			{
				BattleContext.Instance.PlayerOpponent.ParameterUpdate(m_Info.OpponentPlayer);
			}
			return true;
		}

		//----------------------------------------------------------
		//Exec
		//----------------------------------------------------------
		protected override bool Exec()
		{
			// There is nothing to wait for, so completion is reported on the first call.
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
