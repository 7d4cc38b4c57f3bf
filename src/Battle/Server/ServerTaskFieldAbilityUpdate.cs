/*
 * Refreshes field ability effects. Only when something changed does it send both players' updated
 * state and queue a dead-unit check for the turn player behind this task.
 */
using Battle.Server.Ability;

namespace Battle.Server
{
	public class ServerTaskFieldAbilityUpdate : ServerTaskBase
	{
		public ServerTaskFieldAbilityUpdate()
		{
		}

		protected override bool Entry()
		{
			return true;
		}

		protected override bool Exec()
		{
			BattleServerAbilityManager abilityMng = BattleServer.Instance.AbilityManager;
			if (abilityMng.FieldAbilityEffectManager.UpdateEffects())
			{
				ServerBattleInfo data = BattleServer.Instance.BattleInfo;
				BattleServer.Instance.ActionManagerServer.AddAction(new ActionInfoPlayerUpdate(data.MyPlayer, data.OpponentPlayer));
				abilityMng.AddCheckDeadTask(data.GetTurnPlayer(data.ProgressInfo.Turn).Index, this, true);
			}
			return true;
		}

		protected override bool Leave()
		{
			return true;
		}
	}
}
