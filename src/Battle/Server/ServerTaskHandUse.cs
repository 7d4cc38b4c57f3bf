/*
 * Uses a joker card from a player's hand. Entry fetches the card by hand index and validates it in
 * four steps: it must exist, it must be usable, it must be in the joker category, and the ability
 * named by its joker custom info must be available to the player. On the first failure Entry sets
 * the task to End and queues an error. Exec records counters and mission progress for the local
 * player, removes the card, pays its cost and refreshes status. It then queues the hand-use
 * action, chains a main-phase transition and an after-joker event check behind this task, and runs
 * the hand-card ability check.
 */
using Alralin.Modules.StaticData.Types;

namespace Battle.Server
{
///-----------------------------------------------------------------
/// 手札使用タスク
///-----------------------------------------------------------------
public class ServerTaskHandUse : ServerTaskBase
{
    int m_CardIndex;
    ServerPlayerInfo m_Player;
    ServerCardInfo m_Card;
    AbilityInfo m_Ability;
    /// <summary>
    /// Time given at construction; in this class it is only written to the debug command log in
    /// Entry.
    /// </summary>
    int m_RemainingSecond;

    ///-----------------------------------------------
    public ServerTaskHandUse( int sendPlayer, int cardIndex, int time )
    {
        m_PlayerId = sendPlayer;
        m_CardIndex = cardIndex;
        m_RemainingSecond = time;
    }

    ///-----------------------------------------------
    protected override bool Entry()
    {
        m_Player = BattleServer.Instance.BattleInfo.PlayerInfo( m_PlayerId );
        m_Card = m_Player.GetHandCard( m_CardIndex );
        // ジョーカーかチェック
        if( m_Card == null )
        {
            UnityEngine.Debug.Log( "手札に該当カードがない:" + m_CardIndex );
            TaskStateChange( TaskState.End );
            BattleServer.Instance.ActionManagerServer.AddError( ActionInfoError.EErrorType.NonCard, this );
            return( true );
        }
        // Each failing check returns at once, so the later checks never run on a null or rejected
        // card.
        if( !m_Card.IsUse )
        {
            UnityEngine.Debug.Log( "使用できない:" + m_CardIndex );
            TaskStateChange( TaskState.End );
            BattleServer.Instance.ActionManagerServer.AddError( ActionInfoError.EErrorType.Parameter, this );
            return( true );
        }
        if( m_Card.BaseCardInfo.Category != CardCategory.Joker )
        {
            UnityEngine.Debug.Log( "ジョーカーではない:" + m_CardIndex );
            TaskStateChange( TaskState.End );
            BattleServer.Instance.ActionManagerServer.AddError( ActionInfoError.EErrorType.Parameter, this );
            return( true );
        }
        // Reached only after the joker-category check. JokerID and JokerCustomID together select
        // the custom info, whose AbilityID gives the ability that the availability check and
        // Exec's log use.
        ServerJokerCardInfo joker = m_Card as ServerJokerCardInfo;
        General.JokerCustomInfo custom = General.JokerCardInfoDB.GetCustomInfo( joker.JokerID
                                                                            , joker.JokerCustomID );
        int abilityId = custom.AbilityID;
        m_Ability = AbilityManager.Instance.GetAbilityById( abilityId );
        // Availability is judged for this ability and this player; a joker that fails it is
        // rejected with a Parameter error.
        if( !BattleServer.Instance.AbilityManager.IsJokerAbilityAvailable( m_Ability, m_PlayerId ) )
        {
            UnityEngine.Debug.Log( "発動条件を満たしていない:" + m_CardIndex );
            TaskStateChange( TaskState.End );
            BattleServer.Instance.ActionManagerServer.AddError( ActionInfoError.EErrorType.Parameter, this );
            return( true );
        }

        // ログ
        Battle.Dbg.BattleDebug.Instance.AddCommand( Battle.Dbg.CommandDefine.ECommand.HandUse, m_PlayerId, m_RemainingSecond, m_CardIndex );

        return( true );
    }

    ///-----------------------------------------------
    protected override bool Exec()
    {
        // ログ
        Battle.Dbg.BattleDebug.Instance.AddLog( "ジョーカー発動:Player " + m_PlayerId
                                        + " / Ability " + m_Ability.Name );

        if( m_Player.Index == BattleServer.Instance.BattleInfo.MyPlayer.Index )
        {
            // The result counter and the mission update apply only when the local player used the
            // joker.
            BattleServer.Instance.BattleInfo.Counter.ResultUseJokerCard = true;
            BattleServer.Instance.Mission.UseCardWithCategory(CardCategory.Joker);
        }
        // The card leaves the hand before its Cost is taken as CP, and the status refresh runs
        // after both.
        m_Player.HandBreak( m_Card.Index, false );
        m_Player.UseCP( m_Card.Cost );
        m_Player.HandsAndUnitsStateUpdate();	// ステータス更新

        // 手札使用アクション登録
        BattleServer.Instance.ActionManagerServer.AddAction( new ActionInfoHandUse( m_PlayerId, m_CardIndex, m_Player ), false );

        // ジョーカー発動→メインフェイズ遷移→イベント時アビリティチェック
        ServerTaskBase task = new ServerTaskToBattleMain();
        // ServerTaskToBattleMain goes directly behind this task, and the UseJokerAfter event check
        // goes behind that transition task.
        BattleServer.Instance.TaskManager.AddTaskInterruptBehind( this, task );
        BattleServer.Instance.TaskManager.AddTaskInterruptBehind( task, new ServerTaskEventCheck( EventDefine.Timing.UseJokerAfter ) );

        // ジョーカー発動時チェック
        BattleServer.Instance.AbilityManager.CheckHandCardAbility(this, this.m_Card, this.m_Player, this.m_PlayerId, Battle.Server.Ability.Ability_Timing.Dummy, Battle.Server.Ability.Ability_TriggerType.Hand);

        return( true );
    }

    ///-----------------------------------------------
    protected override bool Leave()
    {
        return( true );
    }
};
}
