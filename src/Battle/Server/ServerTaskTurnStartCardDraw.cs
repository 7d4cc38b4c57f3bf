/*
 * Draws the turn player's start-of-turn cards, using the count from the battle settings. The first
 * player's turn of round 1 draws nothing. On every other turn the hand state is refreshed and any
 * drawn cards are reported in a HandDraw action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Battle.Dbg;

namespace Battle.Server{
/// <summary>
/// ターン開始時カードドロータスク
/// </summary>
public class ServerTaskTurnStartCardDraw : ServerTaskBase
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
    public ServerTaskTurnStartCardDraw() : base(){}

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
        // プレイヤーが先行1ターン目の場合はドロー処理を行わない
        SingletonMonoBehaviour<BattleDebug>.Instance.AddLog("ターン開始ドロー:Player " + m_TurnPlayer.Index);
        // Skipped only when both Round is 1 and Turn is First. The second player in round 1 and
        // every turn from round 2 on draw.
        if( !(m_Progress.Round == 1 && m_Progress.Turn == Turn.First) )
        {
            // ターン開始ドロー枚数分カードを引く
            List<ServerCardInfo> cardList = m_TurnPlayer.DrawCard(BattleServer.Instance.BattleInfo.Settings.TurnDrawNum);
            m_TurnPlayer.HandsAndUnitsStateUpdate();
            // アクション情報追加
            if( cardList.Count > 0 ) {
                BattleServer.Instance.ActionManagerServer.AddAction(new ActionInfoHandDraw(m_TurnPlayer.Index, cardList, m_TurnPlayer));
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
