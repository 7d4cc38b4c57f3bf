/*
 * Merges one hand card into another for a player. Entry looks up both cards by hand index. If
 * either card is missing, or the moving card cannot override the base card, Entry sets the task to
 * End and queues an error. Exec raises the base card's level by one, moves the other card from
 * hand to cemetery, refreshes status, draws one card and queues an action describing the result.
 * Leave records mission progress for the local player, then chains an after-override event check
 * and a main-phase transition behind this task. Exec, Leave and CreateAction all use the player
 * and card fields that Entry fills in.
 */
namespace Battle.Server
{
///-----------------------------------------------------------------
/// 手札オーバーライドタスク
///-----------------------------------------------------------------
public class ServerTaskHandOverride : ServerTaskBase
{
    int m_BaseIndex; // 残るほう
    int m_MoveIndex; // 送られるほう
    /// <summary>
    /// Resolved once in Entry and reused by Exec, Leave and CreateAction, so Entry has to run
    /// before them.
    /// </summary>
    ServerPlayerInfo m_PlayerInfo;
    ServerCardInfo m_BaseCardInfo;
    ServerCardInfo m_MoveCardInfo;

    ///-----------------------------------------------
    public ServerTaskHandOverride( int sendPlayer, int baseIndex, int moveIndex )
    {
        // m_PlayerId is inherited from ServerTaskBase, since it is not declared here; Leave and
        // CreateAction rely on it.
        m_PlayerId = sendPlayer;
        m_BaseIndex = baseIndex;
        m_MoveIndex = moveIndex;
    }

    ///-----------------------------------------------
    protected override bool Entry()
    {
        m_PlayerInfo = BattleServer.Instance.BattleInfo.PlayerInfo( m_PlayerId );
        m_BaseCardInfo = m_PlayerInfo.HandInfo.GetCard( m_BaseIndex );	// 残る
        m_MoveCardInfo = m_PlayerInfo.HandInfo.GetCard( m_MoveIndex );	// 消える

        // The checks run in order and stop at the first failure. A missing base or moving card
        // gives NonCard; an empty OverrideList, or one without the base card's Index, gives
        // Parameter. Example: OverrideList {3, 5} with a base card Index of 4 reaches the last
        // branch.
        if( m_BaseCardInfo == null )
        {
            UnityEngine.Debug.Log( "手札に該当カードがない:CardIndex " + m_BaseIndex );
            TaskStateChange( TaskState.End );
            BattleServer.Instance.ActionManagerServer.AddError( ActionInfoError.EErrorType.NonCard, this );
        }
        else if( m_MoveCardInfo == null )
        {
            UnityEngine.Debug.Log( "手札に該当カードがない:CardIndex " + m_MoveIndex );
            TaskStateChange( TaskState.End );
            BattleServer.Instance.ActionManagerServer.AddError( ActionInfoError.EErrorType.NonCard, this );
        }
        else if( m_MoveCardInfo.OverrideList.Count == 0 )
        {
            UnityEngine.Debug.Log( "オーバーライド先がない:CardIndex " + m_MoveIndex );
            TaskStateChange( TaskState.End );
            BattleServer.Instance.ActionManagerServer.AddError( ActionInfoError.EErrorType.Parameter, this );
        }
        else if( !m_MoveCardInfo.OverrideList.Contains( m_BaseCardInfo.Index ) )
        {
            UnityEngine.Debug.Log( "オーバーライドできない:CardIndex " + m_BaseIndex );
            TaskStateChange( TaskState.End );
            BattleServer.Instance.ActionManagerServer.AddError( ActionInfoError.EErrorType.Parameter, this );
        }

        // true is returned on every path, including the failure paths; those report through the
        // End state and the queued error instead.
        return( true );
    }

    ///-----------------------------------------------
    protected override bool Exec()
    {
        // ログ
        Battle.Dbg.BattleDebug.Instance.AddLog( "オーバーライド:Player " + m_PlayerId
                                        + " / CardIndex " + m_MoveCardInfo.Index + "(Lv" + m_MoveCardInfo.Lv + ")"
                                        + " → " + m_BaseCardInfo.Index + "(Lv" + m_BaseCardInfo.Lv + ")" );

        // オーバーライド
        m_BaseCardInfo.LvUp( 1 );

        // The level-up and the removal both happen before the status refresh below, so the refresh
        // sees the merged hand.
        m_PlayerInfo.HandInfo.RemoveCard( m_MoveCardInfo );
        m_PlayerInfo.CemeteryAddCard( m_MoveCardInfo );

        BattleServer.Instance.BattleInfo.HandsAndUnitsStateUpdate();	// ステータス更新

        // ドロー判定
        System.Collections.Generic.List<ServerCardInfo> drawCard = m_PlayerInfo.DrawCard(1);

        // A second refresh after the draw, so the newly drawn card's status is included in what
        // the action reports.
        BattleServer.Instance.BattleInfo.HandsAndUnitsStateUpdate();	// ステータス更新

        // アクション登録
        BattleServer.Instance.ActionManagerServer.AddAction( CreateAction( drawCard ), false );

        return( true );
    }

    ///-----------------------------------------------
    protected override bool Leave()
    {
        // Mission progress is counted only when the acting player is the local player.
        if( m_PlayerInfo.Index == BattleServer.Instance.BattleInfo.MyPlayer.Index )
        {
            BattleServer.Instance.Mission.Override();
        }
		// イベントチェック
		ServerTaskEventCheck eventTask = new ServerTaskEventCheck( EventDefine.Timing.HandOverrideAfter );
		// The event check is inserted behind this task, and the main-phase transition behind the
		// event check, giving the order override → HandOverrideAfter event check →
		// ServerTaskToBattleMain.
		BattleServer.Instance.TaskManager.AddTaskInterruptBehind( this, eventTask );
        BattleServer.Instance.TaskManager.AddTaskInterruptBehind( eventTask, new ServerTaskToBattleMain() );
        // 空パック
        BattleServer.Instance.AbilityManager.ActionPackTarget( m_PlayerInfo.Turn, CardHandle.None );

        return( true );
    }

    ///-----------------------------------------------
    ActionInfoHandOverride CreateAction( System.Collections.Generic.List<ServerCardInfo> drawCard )
    {
        // The action carries both indices as they were passed to the constructor, the drawn cards,
        // and the player's hand, library and cemetery after the merge and the draw.
        return new ActionInfoHandOverride( m_PlayerId
                                            , m_BaseIndex
                                            , m_MoveIndex
                                            , drawCard
                                            , m_PlayerInfo.HandInfo
                                            , m_PlayerInfo.LibraryInfo
                                            , m_PlayerInfo.CemeteryInfo
                                        );
    }
};
}
