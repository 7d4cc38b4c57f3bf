
/*
 * Server task that, when run, updates field abilities, then calls the ability manager's
 * ActionPackTarget, and last queues a player-update action built from both the local and the
 * opposing player info. Entry and Leave only return true.
 */
namespace Battle.Server
{
    /// <summary>
    /// ユニットのBP表示を更新する.
    /// </summary>
    public class ServerTaskUnitBpDisp : ServerTaskBase
    {
        public ServerTaskUnitBpDisp()
        {
        }

        protected override bool Entry()
        {
            return true;
        }

        protected override bool Exec()
        {
            BattleServer.Instance.AbilityManager.UpdateFieldAbility();
            BattleServer.Instance.AbilityManager.ActionPackTarget();
            BattleServer.Instance.ActionManagerServer.AddAction(new ActionInfoPlayerUpdate(BattleServer.Instance.BattleInfo.MyPlayer, BattleServer.Instance.BattleInfo.OpponentPlayer));
            return true;
        }

        protected override bool Leave()
        {
            return true;
        }
    }
}
