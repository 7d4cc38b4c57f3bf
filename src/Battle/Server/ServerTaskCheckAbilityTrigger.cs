/*
 * Runs AbilityManager.CheckTrigger for the stored CheckInfo on each Exec and returns its result as
 * Exec's result.
 */
using Battle.Server.Ability;

namespace Battle.Server
{
	public class ServerTaskCheckAbilityTrigger : ServerTaskBase
	{
		private BattleServerAbilityManager.CheckInfo m_Info;

		public ServerTaskCheckAbilityTrigger(BattleServerAbilityManager.CheckInfo info)
		{
			m_Info = info;
		}

		protected override bool Entry()
		{
			return true;
		}

		protected override bool Exec()
		{
			return BattleServer.Instance.AbilityManager.CheckTrigger(this, m_Info);
		}

		protected override bool Leave()
		{
			return true;
		}
	}
}
