/*
 * Starts the current turn player's turn. Entry captures the progress info and the turn player.
 * Exec sets the standby state, records a TurnStart action and chains the turn-start sequence
 * behind itself: the TurnStart span check and ability check, reactivation, CP charge, card draw,
 * unit death handling, a state update, a DrawPhase ability check, the main-phase task and a
 * TurnStart event check. In play where MageNetwork is off and the mode is not REPLAY, a CPU
 * command task is added last when the turn player is the opponent.
 */
using System;
using UnityEngine;
using Battle.Dbg;

namespace Battle.Server{
/// <summary>
/// ターン開始タスク
/// - 自プレイヤーのカード更新
/// </summary>
public class ServerTaskTurnStart : ServerTaskBase
{
    //-------------------
    // private field
    //-------------------
    /// <summary>進行状況情報</summary>
    private ServerProgressInfo m_Progress = null;
    /// <summary>ターンプレイヤー情報</summary>
    private ServerPlayerInfo m_TurnPlayer = null;
    /// <summary>最終タスク</summary>
    private ServerTaskBase m_LastTask = null;

    //-------------------
    // property
    //-------------------

    //-------------------
    // public method
    //-------------------
    /// <summary>コンストラクタ</summary>
    public ServerTaskTurnStart() : base(){}

    //-------------------
    // private method
    //-------------------
    /// <summary>アクション情報生成</summary>
    private ActionInfoTurnStart CreateAction()
    {
        // Both sides are passed in MyPlayer then OpponentPlayer order, whoever holds the turn.
        ServerBattleInfo battleInfo = BattleServer.Instance.BattleInfo;
        ServerPlayerInfo myPlayer = battleInfo.MyPlayer;
        ServerPlayerInfo oppoPlayer = battleInfo.OpponentPlayer;

        return new ActionInfoTurnStart( m_Progress, myPlayer, oppoPlayer);
    }

    //-------------------
    // protected method
    //-------------------
    /// <summary>開始処理</summary>
    protected override bool Entry()
    {
        // 参照先情報の取得
        m_Progress = BattleServer.Instance.BattleInfo.ProgressInfo;
        m_TurnPlayer = BattleServer.Instance.BattleInfo.GetTurnPlayer();
        // Cleared on entry and first set in Exec.
        m_LastTask = null;
        return true;
    }

    /// <summary>実行処理</summary>
    protected override bool Exec()
    {
        // 進行状況情報、ターン開始状態をセット
        m_Progress.SetGameState(EGamePhase.Battle_Stundby);
        SingletonMonoBehaviour<BattleDebug>.Instance.AddLog("ターン開始:Player " + m_TurnPlayer.Index);

        // アクション情報追加
        BattleServer.Instance.ActionManagerServer.AddAction(CreateAction());

        ServerTaskBase task = null;

        // エフェクトスパン「ターン開始時」チェック
        task = new ServerTaskCheckAbilitySpan(m_TurnPlayer.Turn, Battle.Server.Ability.Ability_EffectSpan.TurnStart);
        // The first task goes directly behind this task, and every later one behind m_LastTask, so
        // the sequence runs in the order written.
        BattleServer.Instance.TaskManager.AddTaskInterruptBehind(this, task);
        m_LastTask = task;

        // TurnStart能力チェック フィールドカードのモンスターの能力のトリガータイミングTurnStart対応
        task = new ServerTaskCheckAbilityCommon(
            Battle.Server.Ability.Ability_Timing.TurnStart,
            Battle.Server.Ability.Ability_TriggerType.Monster,
            m_TurnPlayer.Index,
            CardHandle.None,
            CardHandle.None,
            CardHandle.None,
            null
        );
        BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, task);
        m_LastTask = task;

        // ターン開始リアクティブ処理
        task = new ServerTaskTurnStartReActive();
        BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, task);
        m_LastTask = task;

        // ターン開始CP回復処理
        task = new ServerTaskTurnStartCpCharge();
        BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, task);
        m_LastTask = task;

        // ターン開始ドロー処理
        task = new ServerTaskTurnStartCardDraw();
        BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, task);
        m_LastTask = task;

        // ユニット死亡処理
        task = new ServerTaskUnitDeath(m_PlayerId);
        BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, task);
        m_LastTask = task;

        // ターン開始状態更新
        task = new ServerTaskTurnStartUpdate();
        BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, task);
        m_LastTask = task;

        // ドロー処理チェック(怯え、盗賊用)
        task = new ServerTaskCheckAbilityCommon(
            Battle.Server.Ability.Ability_Timing.DrawPhase,
            Battle.Server.Ability.Ability_TriggerType.Monster,
            m_TurnPlayer.Index,
            CardHandle.None,
            CardHandle.None,
            CardHandle.None,
            null
        );
        BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, task);
        m_LastTask = task;

        // Called immediately while Exec runs, before any of the tasks queued above have run.
        m_TurnPlayer.TurnStart();

        // メインフェイズ行動タスク
        task = new ServerTaskToBattleMain();
        BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, task);
        m_LastTask = task;

        // イベントチェック
        task = new ServerTaskEventCheck(EventDefine.Timing.TurnStart);
        BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, task);
        m_LastTask = task;

        // The CPU task is skipped when MageNetwork is set or the battle mode is REPLAY.
        if(!Alralin.Modules.Managers.GameManager.Instance.MageNetwork && SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleData.BattlePlayerMode != General.BattleData.eBattlePlayerMode.REPLAY ) {// ネットワーク、リプレイの場合CPUモードをよばない
            // Added only on the opponent's turn, behind the event check, so it comes last in the
            // chain.
            if (m_TurnPlayer.Index == BattleServer.Instance.BattleInfo.OpponentPlayer.Index) {
                // CPUで選択を行う
                task = new ServerTaskCPUCommand();
                BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, task);
                m_LastTask = task;
            }
        }

        return true;
    }

    /// <summary>終了処理</summary>
    protected override bool Leave()
    {
        return true;
    }
}
}
