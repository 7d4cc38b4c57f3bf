/*
 * Hands the turn to the other player. Entry switches the mission turn. If the ending turn was the
 * second player's, it advances the round and raises the final-round flag from round 10 on. It then
 * flips the turn and refreshes the event count. Exec only logs, and Leave records a TurnChange
 * action, notifies the battle manager and queues a turn start task.
 */
using UnityEngine;
using Battle.Dbg;

namespace Battle.Server{
/// <summary>
/// ターン交代タスク
/// - ターン情報交代
/// </summary>
public class ServerTaskTurnChange : ServerTaskBase
{
    //-------------------
    // private field
    //-------------------
    /// <summary>進行状況情報</summary>
    private ServerProgressInfo m_Progress = null;

    //-------------------
    // property
    //-------------------

    //-------------------
    // public method
    //-------------------
    /// <summary>コンストラクタ</summary>
    public ServerTaskTurnChange() : base(){}

    //-------------------
    // private method
    //-------------------

    //-------------------
    // protected method
    //-------------------
    /// <summary>開始処理</summary>
    protected override bool Entry()
    {
        // ターン入替
        BattleServer.Instance.Mission.SwitchTurn();

        // 参照先情報の取得
        m_Progress = BattleServer.Instance.BattleInfo.ProgressInfo;

        // 後攻からターン交代に入った場合はラウンド進めて、ラウンド数が10になったら、終了カウントダウンに入る
        if (m_Progress.Turn == Turn.Second) {
            // ラウンド進行
            m_Progress.SetRound(m_Progress.Round + 1);
            // 10ラウンド目なら終了カウントダウンに入る
            if (m_Progress.Round >= 10) {
                // The Turn check runs before the flip, so it sees the player whose turn is ending.
                // Because the round is advanced first, ending the second player's turn in round 9
                // makes Round 10 and sets the flag. This task never clears the flag.
                m_Progress.SetIsFinalRound(true);
            }
        }

        // ターン交代
        m_Progress.SetTurn(m_Progress.Turn==Turn.First ? Turn.Second : Turn.First);
        // イベント回数リフレッシュ
        BattleServer.Instance.BattleInfo.Counter.RefreshEventCount();

        return true;
    }

    /// <summary>実行処理</summary>
    protected override bool Exec()
    {
        // Exec runs after Entry's flip, so the logged side is the new turn player.
        SingletonMonoBehaviour<BattleDebug>.Instance.AddLog("ターン切り替え:" + (m_Progress.Turn==Turn.First ? "先攻" : "後攻"));
        return true;
    }

    /// <summary>終了処理</summary>
    protected override bool Leave()
    {
        // アクション情報追加
        BattleServer.Instance.ActionManagerServer.AddAction(new ActionInfoTurnChange(m_Progress));

        // The turn start task is queued only here at Leave, after the TurnChange action and
        // OnTurnChange, and it goes directly behind this task.
        BattleServer.Instance.BattleManager.OnTurnChange();

        // ターン開始へ
        BattleServer.Instance.TaskManager.AddTaskInterruptBehind(this, new ServerTaskTurnStart());

        return true;
    }

    //-------------------
    // private method
    //-------------------
}
}
