/*
 * Reactivates units at the start of a turn. Summon recovery runs on both players' fields, activate
 * recovery only on the turn player's field. It then refreshes the turn player's hand and unit
 * state and sends a player update action.
 */
using System;
using UnityEngine;
using Battle.Dbg;

namespace Battle.Server{
/// <summary>
/// ターン開始リアクティブ処理
/// </summary>
public class ServerTaskTurnStartReActive : ServerTaskBase
{
    //-------------------
    // private field
    //-------------------
    /// <summary>ターンプレイヤー情報</summary>
    private ServerPlayerInfo m_TurnPlayer = null;

    //-------------------
    // property
    //-------------------

    //-------------------
    // public method
    //-------------------
    /// <summary>コンストラクタ</summary>
    public ServerTaskTurnStartReActive() : base(){}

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
        m_TurnPlayer = BattleServer.Instance.BattleInfo.GetTurnPlayer();
        return true;
    }

    /// <summary>実行処理</summary>
    protected override bool Exec()
    {
        SingletonMonoBehaviour<BattleDebug>.Instance.AddLog("リアクティブ:Player " + m_TurnPlayer.Index);
        // ターンプレイヤーのユニットの待機再開
        BattleServer.Instance.BattleInfo.FirstPlayerInfo.FieldInfo.AllUnitSummonsBuzzRecovery();
        // AllUnitSummonsBuzzRecovery runs on both fields, while AllUnitActivateRecovery below
        // touches only the turn player's units.
        BattleServer.Instance.BattleInfo.SecondPlayerInfo.FieldInfo.AllUnitSummonsBuzzRecovery();
        m_TurnPlayer.FieldInfo.AllUnitActivateRecovery();

        // The refresh follows the recoveries, so the update action below is built after the new
        // unit state.
        this.m_TurnPlayer.HandsAndUnitsStateUpdate();

        // 送信データ生成
        BattleServer.Instance.ActionManagerServer.AddAction(
            new ActionInfoPlayerUpdate(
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
