/*
 * Refreshes hand and unit state for the whole battle and sends it in a TurnStartUpdate action
 * built from MyPlayer and OpponentPlayer. Entry and Leave do nothing.
 */
using UnityEngine;
using Battle.Dbg;

namespace Battle.Server{
/// <summary>
/// ターン開始時更新タスク
/// - 各プレイヤーのカード更新
/// </summary>
public class ServerTaskTurnStartUpdate : ServerTaskBase
{
    //-------------------
    // private field
    //-------------------
    //-------------------
    // property
    //-------------------

    //-------------------
    // public method
    //-------------------
    /// <summary>コンストラクタ</summary>
    public ServerTaskTurnStartUpdate() : base(){}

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
        // ●カード情報状態更新をアクションで送る
        BattleServer.Instance.BattleInfo.HandsAndUnitsStateUpdate();
        // The refresh runs first so the action is built from the updated states. In the turn-start
        // chain this task follows unit death handling.
        BattleServer.Instance.ActionManagerServer.AddAction(
            new ActionInfoTurnStartUpdate(
            BattleServer.Instance.BattleInfo.MyPlayer,
            BattleServer.Instance.BattleInfo.OpponentPlayer
            )
        );

        return true;
    }

    /// <summary>終了処理</summary>
    protected override bool Leave()
    {
        return true;
    }
}
}
