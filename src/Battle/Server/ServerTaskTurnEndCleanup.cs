/*
 * Cleans up after a turn ends for the player given to the constructor. Exec resets both players'
 * units with AllUnitBpRecovery(false), ends effects whose span is TurnEnd and sends a player
 * update. It then queues a death-ability task for each dead unit not yet marked status-fixed,
 * first the ending player's and then the rival's. Finally it appends a ServerTaskUnitAbilityDeath
 * covering both sides and a DamageRefreshTiming span check, each task behind the previous one.
 */
using System.Collections.Generic;
using UnityEngine;
using Battle.Dbg;

namespace Battle.Server{
/// <summary>
/// ターンエンドクリーンアップタスク
/// - 各カード行動領域を行動可能状態に更新
/// </summary>
public class ServerTaskTurnEndCleanup : ServerTaskBase
{
    //-------------------
    // private field
    //-------------------
    /// <summary>最終タスク**</summary>
    private ServerTaskBase m_LastTask = null;

    //-------------------
    // property
    //-------------------

    //-------------------
    // public method
    //-------------------
    /// <summary>コンストラクタ</summary>
    /// <param name="player">ターン終了したプレイヤー</param>
    public ServerTaskTurnEndCleanup(int player) : base()
    {
        m_PlayerId = player;
    }

    //-------------------
    // private method
    //-------------------
    //-------------------
    // protected method
    //-------------------
    /// <summary>開始処理</summary>
    protected override bool Entry()
    {
        return true;
    }

    /// <summary>実行処理</summary>
    protected override bool Exec()
    {
        // 初期化
        m_LastTask = this;
        ServerTaskBase task = null;

        // バトル行動カウントリセット
        BattleServer.Instance.BattleInfo.FirstPlayerInfo.FieldInfo.AllUnitBpRecovery(false);
        // Both fields are reset, not only the field of the player whose turn ended.
        BattleServer.Instance.BattleInfo.SecondPlayerInfo.FieldInfo.AllUnitBpRecovery(false);

        // 能力の効果終了
        int oppoPlayer = BattleServer.Instance.BattleInfo.GetOpponentPlayerId(m_PlayerId); //相手を求める
        // The rival id comes from GetOpponentPlayerId. TurnEnd-span effects are ended before the
        // player update action below is built.
        BattleServer.Instance.AbilityManager.CheckAbilitySpan(Battle.Server.Ability.Ability_EffectSpan.TurnEnd);
        // 送信データ生成
        BattleServer.Instance.ActionManagerServer.AddAction(
            new ActionInfoPlayerUpdate(
                BattleServer.Instance.BattleInfo.MyPlayer,
                BattleServer.Instance.BattleInfo.OpponentPlayer
            )
        );

        // ターンプレイヤーのフィールド上のユニットで死亡したカードを行動領域に送る
        ServerPlayerInfo player = BattleServer.Instance.BattleInfo.PlayerInfo(m_PlayerId);
        ServerPlayerInfo rival = BattleServer.Instance.BattleInfo.PlayerInfo(oppoPlayer);

        // Both dead lists are read once, before any task is queued.
        List<ServerUnitInfo> deadList = player.FieldInfo.GetDeadUnits();
        List<ServerUnitInfo> rivalDeadList = rival.FieldInfo.GetDeadUnits();
        for (int i = 0; i < deadList.Count; i++) {
            ServerUnitInfo myDeadUnit = deadList[i];
            // IsStatusFixed marks a unit that already has a death task. Setting it right after
            // queuing keeps a unit that is still dead in a later pass from getting a second task.
            if (!myDeadUnit.IsStatusFixed) {
                task = new ServerTaskAbilityAbilityDeath(m_PlayerId, myDeadUnit.CardHandle);
                BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, task);
                m_LastTask = task;
                myDeadUnit.SetIsStatusFixed(true);
            }
        }
        // The rival's units are handled after the ending player's, so their death tasks sit later
        // in the chain.
        for (int i = 0; i < rivalDeadList.Count; i++) {
            ServerUnitInfo rivalDeadUnit = rivalDeadList[i];
            if (!rivalDeadUnit.IsStatusFixed) {
                task = new ServerTaskAbilityAbilityDeath(oppoPlayer, rivalDeadUnit.CardHandle);
                BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, task);
                m_LastTask = task;
                rivalDeadUnit.SetIsStatusFixed(true);
            }
        }

        // ※ROOT_CLEANUPの時点で壊れて、もしくはBattleAbilityの終了で破壊されていたユニットもアビリティタスクが必要な場合はここで管理リストから降ろす
        task = new ServerTaskUnitAbilityDeath(m_PlayerId, oppoPlayer);
        BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, task);
        m_LastTask = task;

        // Last in the chain; the span check is given the ending player's turn side.
        task = new ServerTaskCheckAbilitySpan(player.Turn, Battle.Server.Ability.Ability_EffectSpan.DamageRefreshTiming);
        BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, task);
        m_LastTask = task;

        return true;
    }

    /// <summary>終了処理</summary>
    protected override bool Leave()
    {
        return true;
    }

    //-------------------
    // private method
    //-------------------
}
}
