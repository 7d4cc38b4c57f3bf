/*
 * Decides what follows an action. If either player's LP is exactly 0, it switches the game state
 * to Result and queues a KO result. Otherwise it chains a joker draw check and a main check behind
 * itself.
 */
namespace Battle.Server
{
///-----------------------------------------------------------------
/// バトルメインフェイズ遷移タスク
///-----------------------------------------------------------------
public class ServerTaskToBattleMain : ServerTaskBase
{
    ServerProgressInfo m_Progress;

    ///-----------------------------------------------
    public ServerTaskToBattleMain()
    {
    }

    ///-----------------------------------------------
    protected override bool Entry()
    {
        return( true );
    }

    ///-----------------------------------------------
    protected override bool Exec()
    {
        // Only an LP of exactly 0 counts as a KO here.
        if( BattleServer.Instance.BattleInfo.FirstPlayerInfo.Lp == 0 || BattleServer.Instance.BattleInfo.SecondPlayerInfo.Lp == 0 )
        {
            BattleServer.Instance.BattleInfo.ProgressInfo.SetGameState( EGamePhase.Result );

            BattleServer.Instance.TaskManager.AddTaskInterruptBehind( this, new ServerTaskResult( ResultType.KO ) );
        }
        else
        {
            // before and now move along the chain, so each new task goes behind the previous one:
            // this task → ServerTaskJokerDrawCheck → ServerTaskToBattleMainCheck.
            ServerTaskBase before = null;
            ServerTaskBase now = this;

            before = now;
            now = new ServerTaskJokerDrawCheck();
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind( before, now );

            before = now;
            now = new ServerTaskToBattleMainCheck();
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind( before, now );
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
