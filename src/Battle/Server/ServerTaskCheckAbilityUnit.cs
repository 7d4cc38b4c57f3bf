/*
 * Hands the stored CheckInfo to AbilityManager.CheckUnitAbility on Exec, with this task as the
 * anchor for whatever that call queues, then finishes.
 */
using Battle.Dbg;
using Battle.Server.Ability;
using UnityEngine;

namespace Battle.Server
{
	public class ServerTaskCheckAbilityUnit : ServerTaskBase
	{
		private BattleServerAbilityManager.CheckInfo m_Info;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ServerTaskCheckAbilityUnit(BattleServerAbilityManager.CheckInfo info)
		{
			m_Info = info;
		}

		protected override bool Entry()
		{
			return true;
		}

		protected override bool Exec()
		{
			BattleServer.Instance.AbilityManager.CheckUnitAbility(this, m_Info);

			return true;
		}

		protected override bool Leave()
		{
			return true;
		}
	}
}
