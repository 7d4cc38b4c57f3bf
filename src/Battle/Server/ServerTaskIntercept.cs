using System.Collections.Generic;

namespace Battle.Server
{

/// <summary>
/// Takes the chosen intercept (trigger zone) card for one player and starts its ability. The
/// constructor copies the candidate list and resolves the using player from the check info's turn.
/// It also resolves the attacking player when the battle info has an attack handle. Entry starts a
/// rival connection check. Exec gets a trigger index: locally for the single-play opponent, or from
/// the received intercept list otherwise. Index -1 only sets cancel flags; any other index
/// activates the card, pays its cost, runs target choice, and queues ServerTaskResolve behind the
/// ability manager's current task. m_AbilityTaskInfo is the one object handed to both target-choice
/// calls and to the resolve task.
/// </summary>
public class ServerTaskIntercept : ServerTaskBase
{
    /// <summary>
    /// Filled by copying in the constructor, so later changes to the caller's list do not alter
    /// this task's candidates.
    /// </summary>
    private List<Battle.Server.Ability.BattleServerAbilityManager.InterceptData> m_CardList;
    bool m_IsAtkSide;
    private Battle.Server.Ability.BattleServerAbilityManager.CheckInfo m_CheckInfo;
    private CardHandle m_AtkHandle;
    private CardHandle m_BlkHandle;
    private ServerTaskCheckIntercept.CheckInterceptIsUse m_CheckInterceptIsUseInfo;
    private ServerCardInfo m_SelectCardInfo;
    private ServerPlayerInfo m_cardUserPlayer;
    private ServerPlayerInfo m_nowAttackPlayer;

    /// <summary>
    /// The same instance goes to both TargetChoice calls and to ServerTaskResolve, which links
    /// target selection to resolution.
    /// </summary>
    private Battle.Server.Ability.AbilityTaskInfo m_AbilityTaskInfo = new Battle.Server.Ability.AbilityTaskInfo();


    public ServerTaskIntercept(Battle.Server.Ability.BattleServerAbilityManager.CheckInfo checkInfo, List<Battle.Server.Ability.BattleServerAbilityManager.InterceptData> cardList, CardHandle atkHandle, CardHandle blkHandle, bool isAtkSide, ServerTaskCheckIntercept.CheckInterceptIsUse checkInterceptIsUseInfo)
    {
        this.m_CheckInfo = checkInfo;
        // m_PlayerId and m_cardUserPlayer both come from the player whose turn equals
        // checkInfo.UserPlayerTurn.
        this.m_PlayerId = BattleServer.Instance.BattleInfo.GetTurnPlayer(checkInfo.UserPlayerTurn).Index;
        this.m_CardList = new List<Battle.Server.Ability.BattleServerAbilityManager.InterceptData>();
        foreach (Battle.Server.Ability.BattleServerAbilityManager.InterceptData item in cardList)
        {
            this.m_CardList.Add(item);
        }
        this.m_AtkHandle = atkHandle;
        this.m_BlkHandle = blkHandle;
        this.m_IsAtkSide = isAtkSide;
        this.m_CheckInterceptIsUseInfo = checkInterceptIsUseInfo;
        this.m_SelectCardInfo = null;
        this.m_cardUserPlayer = BattleServer.Instance.BattleInfo.GetTurnPlayer(checkInfo.UserPlayerTurn);
        // Null when the battle info has no attacker handle; Exec then skips the auto-attack
        // switch-off.
        m_nowAttackPlayer = checkInfo.BattleInfo.AtkHandle != CardHandle.None ? BattleServer.Instance.BattleInfo.GetPlayerAtCardHandle(checkInfo.BattleInfo.AtkHandle) : null;
    }

    protected override bool Entry()
    {
        BattleServer.Instance.Listener.RivalConnectionCheck( m_PlayerId, ConnectionCheck.RivalConnection.EType.SelectIntercept, 6f );
        return( true );
    }

    protected override bool Exec()
    {
        // -1 means no intercept card was chosen.
        int triggerIndex = -1;
        
        // In single-play mode the opponent's choice is made here instead of being received: it
        // comes from the replay data in replay mode, and is otherwise the first candidate's
        // TriggerIndex.
        if (SingletonMonoBehaviour<BattleUserDataController>.Instance.IsSinglePlayMode && m_PlayerId == BattleServer.Instance.BattleInfo.OpponentPlayer.Index)
        {
            // 1人遊びで相手なら先頭を返す(リプレイならリプレイデータから返す)
            if (SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleData.BattlePlayerMode == General.BattleData.eBattlePlayerMode.REPLAY)
            {
                triggerIndex = CheckReplay(m_PlayerId);
            }
            else
            {
                triggerIndex = this.m_CardList[0].TriggerIndex;
            }

            Battle.Dbg.BattleDebug.Instance.AddCommand(Battle.Dbg.CommandDefine.ECommand.InterceptIsUse, m_PlayerId, 6, triggerIndex);
        }
        else
        {
            // Until a received choice exists, Exec returns false without choosing and without
            // acknowledging the player.
            if (BattleServer.Instance.BattleInfo.OtherInfo.IsInterceptList == false)
            {
                return false;
            }

            // Element 0 of the received list is the chosen index, and the response is acknowledged
            // after reading it.
            triggerIndex = BattleServer.Instance.BattleInfo.OtherInfo.DequeueInterceptList[0];
            BattleServer.Instance.Listener.ReceiveResponse(m_PlayerId);
        }

        Battle.Dbg.BattleDebug.Instance.AddLog("【ServerTaskIntercept】Timing:" + this.m_CheckInfo.Timing + " Trigger:" + this.m_CheckInfo.Trigger
                                        + " AtkIndex:" + this.m_AtkHandle + " BlkIndex:" + this.m_BlkHandle);

        // With no choice, PreDuel timing sets the cancel flag for this task's side (attack or
        // defense); any other timing always sets the attack-side flag. The check is then marked as
        // not in progress.
        if (triggerIndex == -1)
        {
            // 選択しない場合終了
            // でも、選択タスクは抜けるので、キャンセルフラグを立てておく
            if (this.m_CheckInfo.Timing == Battle.Server.Ability.Ability_Timing.PreDuel)
            {
                if (m_IsAtkSide)
                {
                    BattleServer.Instance.AbilityManager.SetInterceptCancelAtk(true);
                }
                else
                {
                    BattleServer.Instance.AbilityManager.SetInterceptCancelDef(true);
                }
            }
            else
            {
                BattleServer.Instance.AbilityManager.SetInterceptCancelAtk(true);
            }

            this.m_CheckInterceptIsUseInfo.SetNowCheck(false);

            return true;
        }

        // A card was chosen, so the check is marked in progress and the opposite side's cancel
        // flag is cleared. Example: an attacking-side choice clears the defense flag.
        this.m_CheckInterceptIsUseInfo.SetNowCheck(true);

        // キャンセルフラグを戻す
        if (m_IsAtkSide)
        {
            BattleServer.Instance.AbilityManager.SetInterceptCancelDef(false);
        }
        else
        {
            BattleServer.Instance.AbilityManager.SetInterceptCancelAtk(false);
        }

        // The search runs from the end of the list, so the last candidate with a matching
        // TriggerIndex wins. If none matches, id and abilityIndex stay 0.
        int id = 0;
        int abilityIndex = 0;
        for (int i = this.m_CardList.Count - 1; i >= 0; i--)
        {
            if (this.m_CardList[i].TriggerIndex == triggerIndex)
            {
                id = triggerIndex;
                abilityIndex = this.m_CardList[i].AbilityIndex;
                break;
            }
        }

        var des = BattleServer.Instance.BattleInfo.PlayerInfo(m_PlayerId);
        // The trigger index is also the card's position in the player's trigger zone card list.
        ServerCardInfo trigger = des.TriggerZoneInfo.CardList[id];

        // 選択したトリガーカードを保管しておく
        m_SelectCardInfo = trigger;

        // The chosen card's handle becomes the user handle that the target choice and the resolve
        // task work from.
        this.m_CheckInfo.UserHandle = trigger.CardHandle;

        trigger.Activation();
        // When ActivationCount is at or below zero after activating, the card is marked not
        // activatable.
        if (trigger.ActivationCount <= 0)
        {
            trigger.SetIsActivate(false);
        }

        // CP消費
        des.UseCP(trigger.Cost);
        // ミッション
        if (des.Index == BattleServer.Instance.BattleInfo.MyPlayer.Index)
        {
            // Mission progress counts only for the local player.
            BattleServer.Instance.Mission.UseCardWithCategory(Alralin.Modules.StaticData.Types.CardCategory.Intercept);
        }
        // If an attack by the other player is under way, that player's auto attack mode is
        // switched off.
        if (m_nowAttackPlayer != null && !m_nowAttackPlayer.Equals(m_cardUserPlayer))
        {
            m_nowAttackPlayer.SetAutoAttackMode(false);
        }

        // abilityIndex selects one name from the card's base ability list, and the ability is then
        // looked up by that name.
        string abilityName = trigger.BaseCardInfo.Abilities[abilityIndex];
        Battle.AbilityInfo abilityInfo = AbilityManager.Instance.GetAbilityByName(abilityName);
        m_AbilityTaskInfo.Ability = abilityInfo;
        
        // 親アビリティがあるか確認
        if (des.TriggerZoneInfo.GetCardInfo( trigger.CardHandle ) != null
            && !BattleServer.Instance.AbilityManager.IsActiveParentAbility(
            abilityInfo
            , trigger
            , des.Turn
            , trigger.CardHandle
            , this.m_CheckInfo.Timing
            , this.m_CheckInfo.TriggerInfo.CardHandle))
        {
            // The ability UI action is queued only when the card is still in the trigger zone and
            // no parent ability is active. Its action count comes from the timing's current count
            // for this player.
            int actionNum = BattleServer.Instance.AbilityManager.GetTimingActionCount(m_PlayerId, this.m_CheckInfo.Timing);

            int dataId = abilityInfo.Id;
            int cardId = trigger.CardId;
            int triggerCardIndex = trigger.Index;
            BattleServer.Instance.ActionManagerServer.AddAction(new ActionInfoAbilityUi(m_PlayerId, dataId, -1, cardId, triggerCardIndex, actionNum), false);
        }

        // The card id and the condition flag are set on the ability manager before TargetChoice
        // runs.
        BattleServer.Instance.AbilityManager.SetCardId((int)trigger.BaseCardInfo.CardId.Val);
        BattleServer.Instance.AbilityManager.SetAbilityCondition(true);

        // 効能対象選択タスク
        BattleServer.Instance.AbilityManager.TargetChoice(this, abilityInfo, this.m_PlayerId, this.m_CheckInfo.UserHandle, m_AbilityTaskInfo, m_CheckInfo.TriggerInfo, m_CheckInfo.BattleInfo, m_IsAtkSide);

        // 効能が2つ目があれば再度処理を行う
        if (BattleServer.Instance.AbilityManager.HaveEfficacy2(abilityInfo))
        {
            // A second efficacy runs another target choice, chained on the ability manager's
            // current task with an extra true argument, so it follows the first choice.
            BattleServer.Instance.AbilityManager.TargetChoice(BattleServer.Instance.AbilityManager.CurrentTask, abilityInfo, this.m_PlayerId, this.m_CheckInfo.UserHandle, m_AbilityTaskInfo, m_CheckInfo.TriggerInfo, m_CheckInfo.BattleInfo, m_IsAtkSide, true);
        }

        // 効能発動タスク
        BattleServer.Instance.TaskManager.AddTaskInterruptBehind(BattleServer.Instance.AbilityManager.CurrentTask
                                        , new ServerTaskResolve(this.m_CheckInfo, this.m_AtkHandle, this.m_BlkHandle, m_AbilityTaskInfo, m_SelectCardInfo) );

        return( true );
    }

    protected override bool Leave()
    {
        return( true );
    }

    /// <summary>
    /// Returns the first parameter of the recorded intercept command for this player. If no command
    /// is recorded, it issues the disconnection command and returns -1, which Exec treats as no
    /// choice.
    /// </summary>
    private int CheckReplay(int playerId)
    {
        // 識別したリプレイデータが存在する場合
        OperationControllerReplay controller = (OperationControllerReplay)OperationControllerBase.Instance;
        var cmd = controller.GetCommnad(Battle.Replay.CommandData.Timing.Intercept, playerId);
        if (cmd != null)
        {
            return cmd.Parameters[0];
        }

        // コマンドが存在しないなら切断
        controller.DisConnectionCommand();
        return -1;
    }
};
}
