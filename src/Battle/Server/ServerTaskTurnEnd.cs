/*
 * Handles a player's turn-end declaration. Entry ends the task if the declaring player is not the
 * turn player; otherwise it sets the TurnEnd state and acknowledges the receipt. Exec adds
 * remaining-time joker gauge and sends a player update. It then chains a TurnEnd ability check,
 * the turn-end cleanup, a KO check and the Fortitude ability task. When the second player's turn
 * in round 10 or later ends, Exec also sets the Result phase. Leave appends either the round-limit
 * result task or a turn change behind the last chained task, so that task runs after all the
 * others.
 */
using System;
using UnityEngine;
using Battle.Dbg;

namespace Battle.Server{
/// <summary>
/// ターンエンドタスク
/// - 進行状況情報更新
/// </summary>
public class ServerTaskTurnEnd : ServerTaskBase
{
    //-------------------
    // private field
    //-------------------	
    /// <summary>残り時間</summary>
    private int m_RemainingTime = 0;
    /// <summary>
    /// The declaring player's info, resolved from m_PlayerId at Entry and used for the turn check,
    /// the gauge and the result time.
    /// </summary>
    private ServerPlayerInfo m_sendPlayer;
    /// <summary>進行状況**</summary>
    private ServerProgressInfo m_Progress = null;
    /// <summary>最終タスク**</summary>
    private ServerTaskBase m_LastTask = null;
    //-------------------
    // property
    //-------------------	

    //-------------------
    // public method
    //-------------------
    /// <summary>コンストラクタ</summary>
    //player:宣言したプレイヤー
    public ServerTaskTurnEnd(int player,int remainingTime) : base()
    {
        m_PlayerId = player;
        // Divided by 100 wherever it is used, so a value of 2350 counts as 23; integer division
        // drops the remainder.
        m_RemainingTime = remainingTime;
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
        // 参照先情報の取得
        m_Progress = BattleServer.Instance.BattleInfo.ProgressInfo;
        m_sendPlayer = BattleServer.Instance.BattleInfo.PlayerInfo(m_PlayerId);

        // 本来のターンプレイヤーかチェック
        if( m_Progress.Turn != m_sendPlayer.Turn ) {
            // A wrong-turn declaration ends the task and returns false, leaving the game state,
            // response, gauge and tasks untouched.
            UnityEngine.Debug.Log("現在のターンじゃないプレイヤーのターン終了宣言:" + m_PlayerId );
            TaskStateChange(TaskState.End);
            return false;
        }

        // 進行状況更新
        m_Progress.SetGameState(EGamePhase.Battle_TurnEnd);

        // 受信応答
        BattleServer.Instance.Listener.ReceiveResponse(m_PlayerId);
        return true;
    }

    /// <summary>実行処理</summary>
    protected override bool Exec()
    {
        SingletonMonoBehaviour<BattleDebug>.Instance.AddLog("ターン終了:Player " + m_PlayerId );
        // 初期化
        m_LastTask = this;

        // ジョーカーゲージ増加
        SingletonMonoBehaviour<BattleDebug>.Instance.AddLog("ターン終了ジョーカーゲージ増加");
        // Integer division: 1299 adds 12, and any remaining time below 100 adds 0.
        m_sendPlayer.JokerInfo.IncreaseJokerGaugeTime(m_RemainingTime / 100);

        // 送信データ生成
        BattleServer.Instance.ActionManagerServer.AddAction(
            new ActionInfoPlayerUpdate(
                BattleServer.Instance.BattleInfo.MyPlayer,
                BattleServer.Instance.BattleInfo.OpponentPlayer
            )
        );

        // m_LastTask was set to this task above. Each added task moves it on, so the four tasks
        // run in this order and Leave can append after the last one.
        ServerTaskBase task = null;

        // TurnEnd能力チェック
        task = new ServerTaskCheckAbilityCommon(
            Battle.Server.Ability.Ability_Timing.TurnEnd,
            Battle.Server.Ability.Ability_TriggerType.Monster,
            m_PlayerId,
            CardHandle.None,
            CardHandle.None,
            CardHandle.None,
            null
            );
        BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, task);
        m_LastTask = task;

        // ターン終了クリーンアップに移行
        task = new ServerTaskTurnEndCleanup(m_PlayerId);
        BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, task);
        m_LastTask = task;

        // KOチェック
        task = new ServerTaskCheckKO();
        BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, task);
        m_LastTask = task;

        // フォートレス無敵能力から進行する
        task = new ServerTaskAbilityFortitude();
        BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, task);
        m_LastTask = task;

        // ラウンド終了なら最終ターンに移行
        SingletonMonoBehaviour<BattleDebug>.Instance.AddLog("ラウンドチェック");
        // Checks the turn that is ending, since the flip happens later in a turn change. Ending
        // Turn.Second in round 10 or later sets Result, and Leave then queues the result task;
        // ending Turn.First in round 10 does not.
        if(m_Progress.Round >= 10 && m_Progress.Turn == Turn.Second){
            SingletonMonoBehaviour<BattleDebug>.Instance.AddLog("最終ラウンド終了");
            m_Progress.SetGameState(EGamePhase.Result);
        }

        // 余り時間をリザルト残時間に合算
        if(m_sendPlayer.Index == BattleServer.Instance.BattleInfo.MyPlayer.Index ){
            // Only time from the MyPlayer side goes into the result counter, with the same
            // divide-by-100 scaling as the gauge.
            BattleServer.Instance.BattleInfo.Counter.ResultRemainSecond += (m_RemainingTime / 100);
        }

        return true;
    }

    /// <summary>終了処理</summary>
    protected override bool Leave()
    {
        // ターン終了アクション追加
        BattleServer.Instance.BattleManager.OnTurnEnd();
        // The next phase task is added behind m_LastTask, not behind this task, so it follows the
        // Fortitude task chained in Exec. The choice between result and turn change rests on the
        // GameState set in Exec.
        BattleServer.Instance.ActionManagerServer.AddAction(new ActionInfoTurnEnd(m_Progress));

        // タスク追加
        if(m_Progress.GameState == EGamePhase.Result){
            // 最終ターンへ
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, new ServerTaskResult(ResultType.RoundLimit));
        } else {
            // ターンチェンジタスク
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, new ServerTaskTurnChange());
        }

        return true;
    }
}
}
