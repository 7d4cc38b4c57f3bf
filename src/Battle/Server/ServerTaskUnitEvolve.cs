/*
 * Evolves a unit on the field using a card from the sending player's hand. Entry checks six
 * conditions in order: the player's turn, the card, the unit, a non-empty evolution list, no
 * NotEvolve effect, and a non-Virus card. The first condition that fails logs a message, ends the
 * task and queues an error. Exec takes the card from the hand, evolves the unit, pays the card's
 * cost, may use up a trigger-zone cost-down card, and sends the old unit's card to the cemetery.
 * It then queues the evolve action and a player update. Leave records missions for the local
 * player and chains the follow-up evolve tasks.
 */
using System;

namespace Battle.Server
{
    /// <summary>
    /// ユニット進化.
    /// </summary>
    public class ServerTaskUnitEvolve : ServerTaskBase
    {
        /// <summary>
        /// プレイヤー情報.
        /// </summary>
        private ServerPlayerInfo m_Player;
        /// <summary>
        /// 進化させる手札のIndex.
        /// </summary>
        private int m_CardIndex;
        /// <summary>
        /// 進化させるユニットのIndex.
        /// </summary>
        private int m_UnitIndex;
        /// <summary>
        /// 進化したユニット情報.
        /// </summary>
        private ServerUnitInfo m_EvolveUnit;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="sendPlayer">アクションを送ってきたプレイヤー</param>
        /// <param name="cardIndex">進化に使うカードのIndex</param>
        /// <param name="unitIndex">進化させるユニットのIndex</param>
        public ServerTaskUnitEvolve(int sendPlayer, int cardIndex, int unitIndex)
        {
            m_PlayerId = sendPlayer;
            m_CardIndex = cardIndex;
            m_UnitIndex = unitIndex;
        }

        /// <summary>
        /// 準備処理.
        /// </summary>
        protected override bool Entry()
        {
            m_Player = BattleServer.Instance.BattleInfo.PlayerInfo(m_PlayerId);
            ServerCardInfo card = m_Player.GetHandCard(m_CardIndex);
            ServerUnitInfo unit = m_Player.FieldInfo.GetUnit(m_UnitIndex);

            // Only the first failing check is reported. For example, on the opponent's turn with a
            // bad card index the error is Parameter, not NonCard.
            if (m_Player.Turn != BattleServer.Instance.BattleInfo.ProgressInfo.Turn)
            {
                UnityEngine.Debug.Log("相手のターンなので進化できない:CardIndex " + m_CardIndex);
                TaskStateChange(TaskState.End);
                BattleServer.Instance.ActionManagerServer.AddError(ActionInfoError.EErrorType.Parameter, this);
            }
            else if (card == null)
            {
                UnityEngine.Debug.Log("手札に該当カードがない:CardIndex " + m_CardIndex);
                TaskStateChange(TaskState.End);
                BattleServer.Instance.ActionManagerServer.AddError(ActionInfoError.EErrorType.NonCard, this);
            }
            else if (unit == null)
            {
                UnityEngine.Debug.Log("フィールドに該当ユニットがいない:UnitIndex " + m_UnitIndex);
                TaskStateChange(TaskState.End);
                BattleServer.Instance.ActionManagerServer.AddError(ActionInfoError.EErrorType.NonUnit, this);
            }
            else if (card.EvolutionList.Count == 0)
            {
                UnityEngine.Debug.Log("進化条件を満たしていない:CardIndex " + m_CardIndex);
                TaskStateChange(TaskState.End);
                BattleServer.Instance.ActionManagerServer.AddError(ActionInfoError.EErrorType.Parameter, this);
            }
            else if (unit.FindSpEffect(ServerUnitLabelDefine.SpEffectLabel.NotEvolve) != null)
            {
                UnityEngine.Debug.Log("進化不能を持っている:UnitIndex " + m_UnitIndex);
                TaskStateChange(TaskState.End);
                BattleServer.Instance.ActionManagerServer.AddError(ActionInfoError.EErrorType.Parameter, this);
            }
            else if (card.BaseCardInfo.Category == Alralin.Modules.StaticData.Types.CardCategory.Virus)
            {
                UnityEngine.Debug.Log("ウィルスは進化出来ない:UnitIndex " + m_UnitIndex);
                TaskStateChange(TaskState.End);
                BattleServer.Instance.ActionManagerServer.AddError(ActionInfoError.EErrorType.Parameter, this);
            }
            return (true);
        }

        /// <summary>
        /// アクション実行.
        /// </summary>
        protected override bool Exec()
        {
            // The card leaves the hand here. m_CardIndex is still passed to the evolve action
            // below as the card's former hand position.
            ServerCardInfo card = m_Player.HandInfo.ExtractCard(m_CardIndex);
            Battle.Dbg.BattleDebug.Instance.AddLog("ユニット進化:Player " + m_PlayerId + " : " + card.BaseCardInfo.Name);
            // The old unit is captured before UnitEvolve replaces it at this index, so its card
            // can be put in the cemetery afterwards.
            ServerUnitInfo evolveFormer = m_Player.FieldInfo.GetUnit(m_UnitIndex);
            m_EvolveUnit = m_Player.FieldInfo.UnitEvolve(m_Player.Turn, m_UnitIndex, card);
            // CP is paid with the hand card's Cost, while the trigger check below uses the evolved
            // unit's base cost.
            m_Player.UseCP(card.Cost);

            // -1 tells the action that no trigger card was used. It stays -1 when the base cost is
            // 0 or no matching card is found.
            int triggerCardIndex = -1;
            if (m_EvolveUnit.CardInfo.BaseCardInfo.Cost > 0)
            {
                // Only the first cost-down card matching the evolved unit's element is looked up,
                // so at most one trigger card is used per evolve.
                ServerCardInfo trigger = m_Player.TriggerZoneInfo.FirstCostDownCard(m_EvolveUnit.CardInfo.BaseCardInfo.Element);
                if (trigger != null)
                {
                    // The card is extracted by the index of the card that was found, and the
                    // action reports the index of the extracted card.
                    trigger = m_Player.TriggerZoneInfo.ExtractCard(trigger.Index);
                    triggerCardIndex = trigger.Index;
                    m_Player.CemeteryAddCard(trigger, false);
                }
            }
            m_Player.CemeteryAddCard(evolveFormer.CardInfo, false);
            m_Player.HandsAndUnitsStateUpdate();

            BattleServer.Instance.ActionManagerServer.AddAction(new ActionInfoUnitEvolve(m_PlayerId, m_UnitIndex, triggerCardIndex, m_EvolveUnit, m_CardIndex, m_Player));

            ServerBattleInfo battleInfo = BattleServer.Instance.BattleInfo;
            // Both players are sent in full after the evolve, so CP, hand and cemetery changes on
            // either side reach the client.
            BattleServer.Instance.ActionManagerServer.AddAction(new ActionInfoPlayerUpdate(battleInfo.MyPlayer, battleInfo.OpponentPlayer));
            return (true);
        }

        /// <summary>
        /// 終了処理.
        /// </summary>
        protected override bool Leave()
        {
            // Missions are counted only when the evolving player is the local player.
            if (m_Player.Index == BattleServer.Instance.BattleInfo.MyPlayer.Index)
            {
                BattleServer.Instance.Mission.SummonUnitWithColor(m_EvolveUnit.CardInfo.BaseCardInfo.Element);
                BattleServer.Instance.Mission.UseCardWithCategory(m_EvolveUnit.CardInfo.BaseCardInfo.Category);
            }
            // Each new task is inserted behind the previous one, so they run right after this task
            // in this order: evolve event check, evolve ability, field ability update, overclock
            // check, after-evolve ability.
            ServerTaskBase task = this;
            ServerTaskBase next;
            // 進化時効果が持つタイミングのチェック
            next = new ServerTaskEventCheck(EventDefine.Timing.UnitEvolveAfter);
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind(task, next);
            task = next;

            // 進化時SP
            next = new ServerTaskAbilityEvolve(m_PlayerId, m_EvolveUnit.CardHandle);
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind(task, next);
            task = next;
            // 再起確認
            next = new ServerTaskFieldAbilityUpdate();
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind(task, next);
            task = next;

            // オーバークロックチェック
            next = new ServerTaskUnitOverclock(m_PlayerId, m_EvolveUnit.Index);
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind(task, next);
            task = next;

            // 進化後SP待機
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind(task, new ServerTaskAbilityEvolveAfter(m_PlayerId));
            return (true);
        }
    }
}
