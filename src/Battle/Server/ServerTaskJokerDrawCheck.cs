/*
 * Runs the joker draw check for the current turn player. Entry captures that player once, so Exec
 * and Leave act on the same player even if the turn player changes. Status is refreshed before the
 * check and again afterwards. Leave also sends an empty action pack for that player's turn.
 */
namespace Battle.Server
{
///-----------------------------------------------------------------
/// ジョーカー追加チェックタスク
///-----------------------------------------------------------------
public class ServerTaskJokerDrawCheck : ServerTaskBase
{
    ServerPlayerInfo m_Player;

    ///-----------------------------------------------
    public ServerTaskJokerDrawCheck()
    {
    }

    ///-----------------------------------------------
    protected override bool Entry()
    {
        m_Player = BattleServer.Instance.BattleInfo.GetTurnPlayer();
        return( true );
    }

    ///-----------------------------------------------
    protected override bool Exec()
    {
        // ログ
        Battle.Dbg.BattleDebug.Instance.AddLog( "ジョーカー追加チェック" );

        BattleServer.Instance.BattleInfo.HandsAndUnitsStateUpdate();	// ステータス更新

        // ジョーカー追加判定
        m_Player.JokerDrawCheckAndDraw();

        return( true );
    }

    ///-----------------------------------------------
    protected override bool Leave()
    {
        // This second refresh covers any joker that JokerDrawCheckAndDraw added in Exec.
        BattleServer.Instance.BattleInfo.HandsAndUnitsStateUpdate();	// ステータス更新
        // 空パック
        BattleServer.Instance.AbilityManager.ActionPackTarget( m_Player.Turn, CardHandle.None );
        return( true );
    }
};
}
