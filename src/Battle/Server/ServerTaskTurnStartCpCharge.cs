/*
 * Gives the turn player their start-of-turn CP through TurnStartCpSet, passing a flag computed
 * from the round and the player's turn side.
 */
using System;
using UnityEngine;
using Battle.Dbg;

namespace Battle.Server{
/// <summary>
/// ターン開始CP回復タスク
/// </summary>
public class ServerTaskTurnStartCpCharge : ServerTaskBase
{
    //-------------------
    // private field
    //-------------------
    /// <summary>進行状況情報</summary>
    private ServerProgressInfo m_Progress = null;
    /// <summary>ターンプレイヤー情報</summary>
    private ServerPlayerInfo m_TurnPlayer = null;

    //-------------------
    // property
    //-------------------

    //-------------------
    // public method
    //-------------------
    /// <summary>コンストラクタ</summary>
    public ServerTaskTurnStartCpCharge() : base(){}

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
        m_TurnPlayer = BattleServer.Instance.BattleInfo.GetTurnPlayer();
        return true;
    }

    /// <summary>実行処理</summary>
    protected override bool Exec()
    {
        // The flag is false for both turns of round 1 and for Turn.Second in round 2. It is true
        // for Turn.First in round 2 and for every turn from round 3. For example, round 2 with
        // Turn.First gives true and round 2 with Turn.Second gives false.
        SingletonMonoBehaviour<BattleDebug>.Instance.AddLog("CPチャージ:Player " + m_TurnPlayer.Index);
        // ターンに追加分のCPをセット
        m_TurnPlayer.TurnStartCpSet(m_Progress.Round > 2 || ( m_Progress.Round == 2 && m_TurnPlayer.Turn == Turn.First));

        return true;
    }

    /// <summary>終了処理</summary>
    protected override bool Leave()
    {
        return true;
    }
}
}
