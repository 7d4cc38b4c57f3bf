/*
 * Applies pending life changes to players 0 and 1 through LifeReflect. When either player's life
 * changed and the task was built for an ability, it queues a unit-ability action with PlayerDamage
 * efficacy, made from the local player and the opponent. Without the ability flag the life changes
 * are still applied, but no action is queued.
 */
namespace Battle.Server
{
///-----------------------------------------------------------------
/// プレイヤーライフアップデートタスク
///-----------------------------------------------------------------
public class ServerTaskPlayerLifeUpdate : ServerTaskBase
{
	///-----------------------------------------------
    public ServerTaskPlayerLifeUpdate(bool isAbility = false)
    {
        this.IsAbility = isAbility;
    }
    private bool IsAbility { get; set; }

	///-----------------------------------------------
	protected override bool Entry()
	{
		return( true );
	}

	///-----------------------------------------------
	protected override bool Exec()
	{
		ServerBattleInfo battleInfo = BattleServer.Instance.BattleInfo;
        // Both LifeReflect calls run before the test, so the `||` cannot skip the second player's
        // update.
        bool changeLp1 = battleInfo.PlayerInfo(0).LifeReflect();
        bool changeLp2 = battleInfo.PlayerInfo(1).LifeReflect();
        if (changeLp1 || changeLp2)
        {
            BaseActionInfo action = null;
            if (IsAbility)
            {
                action = new ActionInfoUnitAbility(0, 0, Battle.Server.Ability.Ability_Efficacy.PlayerDamage, BattleServer.Instance.BattleInfo.MyPlayer, BattleServer.Instance.BattleInfo.OpponentPlayer, -1, -1, null, null, Battle.Server.Ability.Ability_ActionType.None, ServerUnitLabelDefine.SpEffectLabel.Dummy, false);
            }

            // action stays null when IsAbility is false, so nothing is queued in that case.
            if (action != null)
            {
                BattleServer.Instance.ActionManagerServer.AddAction(action, false);
            }
        }

		return( true );
	}

	///-----------------------------------------------
	protected override bool Leave()
	{
		return( true );
	}
};
}
