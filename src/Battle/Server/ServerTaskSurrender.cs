/*
 * Ends the game on one player's behalf. Exec sets that player's LP to 0. Leave then switches the
 * game state to Result and inserts a result task directly behind this one. The result type is
 * DisConnection when the task was built for a disconnection and KO otherwise, so the default
 * constructor argument gives a KO.
 */
namespace Battle.Server
{
///-----------------------------------------------------------------
/// サレンダータスク
///-----------------------------------------------------------------
public class ServerTaskSurrender : ServerTaskBase
{
    bool m_IsDisconnection;

    ///-----------------------------------------------
    public ServerTaskSurrender( int sendPlayer, bool isDisconnection = false )
    {
        m_PlayerId = sendPlayer;

        m_IsDisconnection = isDisconnection;
    }

    ///-----------------------------------------------
    protected override bool Entry()
    {
        return( true );
    }

    ///-----------------------------------------------
    protected override bool Exec()
    {
        Battle.Dbg.BattleDebug.Instance.AddLog( "サレンダー:Player " + m_PlayerId );

        ServerPlayerInfo player = BattleServer.Instance.BattleInfo.PlayerInfo( m_PlayerId );

        // ライフを0にする
        player.SetLp(0);

        return( true );
    }

    ///-----------------------------------------------
    protected override bool Leave()
    {
        BattleServer.Instance.BattleInfo.ProgressInfo.SetGameState( EGamePhase.Result );

        // The result task goes directly behind this task, after the game state has already been
        // set to Result.
        BattleServer.Instance.TaskManager.AddTaskInterruptBehind( this, new ServerTaskResult( m_IsDisconnection ? ResultType.DisConnection : ResultType.KO ) );

        return( true );
    }
};
}
