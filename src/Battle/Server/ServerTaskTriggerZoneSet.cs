/*
 * Places one card into a player's trigger zone. The card is either looked up in the player's hand
 * by index at entry, or passed in directly, in which case the hand is not read or changed. Entry
 * runs three checks in order: the card exists, the card may be set, and the zone can take another
 * card. The first failure ends the task, recording an error for all except a full zone with a
 * direct card. Exec adds the card to the zone, takes it out of the hand on the hand path and
 * records a TriggerZoneSet action. It then chains a field ability update, the main-phase task and
 * a TriggerSetAfter event check behind itself.
 */
using System;
using UnityEngine;
using Battle.Dbg;

namespace Battle.Server{
/// <summary>
/// トリガーゾーンセットタスク
/// - 指定カードをトリガーゾーンにセット
/// - セット要求プレイヤーの手札を切り離し
/// - ゾーン情報をクライアントに返す
/// </summary>
public class ServerTaskTriggerZoneSet : ServerTaskBase
{
    //-------------------
    // private field
    //-------------------
    /// <summary>参照カード</summary>
    private int m_CardIndex = 0;
    /// <summary>カード情報</summary>
    private ServerCardInfo m_CardInfo = null;
    /// <summary>プレイヤー情報</summary>
    private ServerPlayerInfo m_PlayerInfo = null;
    /// <summary>
    /// True only when the card object came through the constructor; the card then skips the hand
    /// lookup and extraction, and a full zone ends the task without an error entry.
    /// </summary>
    private bool m_IsDirect = false;

    //-------------------
    // property
    //-------------------

    //-------------------
    // public method
    //-------------------
    /// <summary>コンストラクタ</summary>
    public ServerTaskTriggerZoneSet(int sendPlayer, int cardIndex)
    {
        // Hand path: only the index is stored here, and the card itself is resolved from HandInfo
        // at Entry.
        m_PlayerId = sendPlayer;
        m_CardIndex = cardIndex;
    }

    /// <summary>
    /// Direct path: card.Index is read here, so the card must not be null. m_CardIndex is still
    /// kept, because Exec uses it to find the card's position in the zone.
    /// </summary>
    public ServerTaskTriggerZoneSet(int sendPlayer, ServerCardInfo card)
    {
        m_PlayerId = sendPlayer;
        m_CardInfo = card;
        m_CardIndex = card.Index;
        m_IsDirect = true;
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
        m_PlayerInfo = BattleServer.Instance.BattleInfo.PlayerInfo(m_PlayerId);
        // Only the hand path fetches the card here; a null result from GetCard is caught by the
        // first check below.
        if(!m_IsDirect){
            m_CardInfo = m_PlayerInfo.HandInfo.GetCard(m_CardIndex);
        }
        // カードの存在チェック
        if( m_CardInfo == null ) {
            // Each failure switches the task to End and still returns true. The error types are
            // NonCard for a missing card, CommandReject for a card that cannot be set, and
            // Parameter for a full zone.
            Debug.Log("手札に該当カードがない:" + m_CardIndex);
            BattleServer.Instance.ActionManagerServer.AddError(ActionInfoError.EErrorType.NonCard, this);
            TaskStateChange(TaskState.End);
            return true;
        }
        // ゾーンセットチェック
        else if( !m_CardInfo.IsTriggerZoneSet ) {
            Debug.Log("何らかの理由でカードをセットできない:" + m_CardIndex);
            BattleServer.Instance.ActionManagerServer.AddError(ActionInfoError.EErrorType.CommandReject, this);
            TaskStateChange(TaskState.End);
            return true;
        }
        else if( !m_PlayerInfo.TriggerZoneInfo.CanAddTriggerCard() ) {
            Debug.Log("既に4枚セットされている:" + m_CardIndex);
            // A direct card meeting a full zone ends the task silently, with no error added.
            if(!m_IsDirect){
                BattleServer.Instance.ActionManagerServer.AddError(ActionInfoError.EErrorType.Parameter, this);
            }
            TaskStateChange(TaskState.End);
            return true;
        }

        return true;
    }

    /// <summary>実行処理</summary>
    protected override bool Exec()
    {
        // The card is added to the zone before the action is built, because the action asks the
        // zone for the card's list index by m_CardIndex.
        SingletonMonoBehaviour<BattleDebug>.Instance.AddLog("トリガーゾーンにセット:" + m_CardInfo.BaseCardInfo.Name);
        // トリガーゾーンにセット
        m_PlayerInfo.TriggerZoneInfo.AddTriggerCard(m_CardInfo);
        // 手札から削除
        if(!m_IsDirect){
            // Extraction uses the same index that Entry used to fetch the card.
            m_PlayerInfo.HandInfo.ExtractCard(m_CardIndex);
        }
        // Runs after the card leaves the hand, so the action below is built from the refreshed
        // hand.
        m_PlayerInfo.HandsAndUnitsStateUpdate();
        // アクション情報追加
        BattleServer.Instance.ActionManagerServer.AddAction(
            new ActionInfoTriggerZoneSet(m_PlayerId, m_CardInfo, m_PlayerInfo.TriggerZoneInfo.GetListIndex(m_CardIndex), m_PlayerInfo.HandInfo));

        // 以下のタスクを後ろから順に積んでいく
        ServerTaskBase task = null;
        // Chain start. Each new task goes behind the one added before it, so the ability update
        // runs first, then the main-phase task, then the TriggerSetAfter event check.
        ServerTaskBase lastTask = this;

        // フィールドのカード(イベントカード、スキルカード、ユニットカードの一部)能力更新
        task = new ServerTaskFieldAbilityUpdate();
        BattleServer.Instance.TaskManager.AddTaskInterruptBehind(lastTask, task);
        lastTask = task;

        // メインフェイズ行動タスク
        task = new ServerTaskToBattleMain();
        BattleServer.Instance.TaskManager.AddTaskInterruptBehind(lastTask, task);
        lastTask = task;
        // イベントチェック
        task = new ServerTaskEventCheck(EventDefine.Timing.TriggerSetAfter);
        BattleServer.Instance.TaskManager.AddTaskInterruptBehind(lastTask, task);
        lastTask = task;

        return true;
    }

    /// <summary>終了処理</summary>
    protected override bool Leave()
    {
        return true;
    }
}
}
