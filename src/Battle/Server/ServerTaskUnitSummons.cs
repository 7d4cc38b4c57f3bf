/*
 * Summons a unit for a player, either from a hand index sent by that player or directly from a
 * given card object. Direct summons skip the turn check, the hand lookup, CP payment, trigger
 * cards and missions, and end without an error when the field is full. Exec puts the card onto the
 * field and queues a summon action, unless overclock kills the unit at once. Leave records
 * missions and, for a unit that survived, chains summon abilities, a field-ability update, an
 * overclock check and after-summon abilities, all with the same ability timing.
 */
using System;

namespace Battle.Server
{
    /// <summary>
    /// ユニット召喚.
    /// </summary>
    public class ServerTaskUnitSummons : ServerTaskBase
    {
        /// <summary>
        /// 召喚するカードのIndex.
        /// </summary>
        private int m_CardIndex;
        /// <summary>
        /// 召喚するカード情報.
        /// </summary>
        private ServerCardInfo m_Card;
        /// <summary>
        /// トリガーに置かれていたカードのIndex.
        /// </summary>
        private int m_TriggerCardIndex;
        /// <summary>
        /// プレイヤー情報.
        /// </summary>
        private ServerPlayerInfo m_Player;
        /// <summary>
        /// 召喚したユニット情報.
        /// </summary>
        private ServerUnitInfo m_Unit;
        /// <summary>
        /// 手札から召喚かどうか.
        /// </summary>
        private bool m_IsDirect = false;
        /// <summary>
        /// 発火するタイミング.
        /// </summary>
        private Battle.Server.Ability.Ability_Timing m_Timing;
        /// <summary>
        /// コピー召喚かどうか.
        /// </summary>
        private bool m_IsCopy;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="player">アクションを送ってきたプレイヤー</param>
        /// <param name="index">召喚するカードのIndex</param>
        public ServerTaskUnitSummons(int player, int index, Battle.Server.Ability.Ability_Timing timing = Ability.Ability_Timing.Summon, bool isCopy = false)
        {
            // The hand card is not looked up here; Entry resolves it from the index.
            m_PlayerId = player;
            m_CardIndex = index;
            m_TriggerCardIndex = -1;
            m_Timing = timing;
            m_IsCopy = isCopy;
        }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="player">召喚プレイヤー</param>
        /// <param name="card">召喚カード情報</param>
        public ServerTaskUnitSummons(int player, ServerCardInfo card, Battle.Server.Ability.Ability_Timing timing = Ability.Ability_Timing.Summon, bool isCopy = false)
        {
            m_PlayerId = player;
            m_Card = card;
            // A direct summon takes its index from the card itself and marks the summon as direct.
            m_CardIndex = card.Index;
            m_TriggerCardIndex = -1;
            m_IsDirect = true;
            m_Timing = timing;
            m_IsCopy = isCopy;
        }

        /// <summary>
        /// 準備処理.
        /// </summary>
        protected override bool Entry()
        {
            m_Player = BattleServer.Instance.BattleInfo.PlayerInfo(m_PlayerId);
            if (!m_IsDirect)
                m_Card = m_Player.GetHandCard(m_CardIndex);

            // The turn check applies only to summons from the hand; direct summons may happen on
            // either turn.
            if (m_Player.Turn != BattleServer.Instance.BattleInfo.ProgressInfo.Turn && !m_IsDirect)
            {
                UnityEngine.Debug.Log("相手のターンなので召喚できない:CardIndex " + m_CardIndex);
                TaskStateChange(TaskState.End);
                BattleServer.Instance.ActionManagerServer.AddError(ActionInfoError.EErrorType.Parameter, this);
            }
            else if (m_Card == null)
            {
                UnityEngine.Debug.Log("手札に該当カードがない:" + m_CardIndex);
                TaskStateChange(TaskState.End);
                BattleServer.Instance.ActionManagerServer.AddError(ActionInfoError.EErrorType.NonCard, this);
            }
            else if (m_Player.FieldInfo.UnitList.Count >= BattleDefine.NumMaxUnit)
            {
                UnityEngine.Debug.Log("ユニット数上限:" + m_CardIndex);
                TaskStateChange(TaskState.End);
                // A full field ends a direct summon without an error; a summon from the hand also
                // queues a Parameter error.
                if(!m_IsDirect)
                    BattleServer.Instance.ActionManagerServer.AddError(ActionInfoError.EErrorType.Parameter, this);
            }
            else if (!m_Card.IsSummons)
            {
                UnityEngine.Debug.Log("何らかの理由で召喚できない:" + m_CardIndex);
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
            if (!m_IsDirect)
                m_Card = m_Player.HandInfo.ExtractCard(m_CardIndex);

            Battle.Dbg.BattleDebug.Instance.AddLog("ユニット召喚:Player " + m_PlayerId + " : " + m_Card.BaseCardInfo.Name);
            // UnitDrive places the card as a unit; the copy flag is set on the new unit right
            // after.
            m_Unit = m_Player.UnitDrive(m_Card);
            m_Unit.SetIsCopy(m_IsCopy);
            if (!m_IsDirect)
            {
                m_Player.UseCP(m_Card.Cost);

                // A trigger cost-down card is used only for summons from the hand and only when
                // the unit's base cost is above 0.
                if (m_Unit.CardInfo.BaseCardInfo.Cost > 0)
                {
                    ServerCardInfo trigger = m_Player.TriggerZoneInfo.FirstCostDownCard(m_Unit.CardInfo.BaseCardInfo.Element);
                    if (trigger != null)
                    {
                        trigger = m_Player.TriggerZoneInfo.ExtractCard(trigger.Index);
                        // The index of the extracted card is kept in m_TriggerCardIndex; it stays
                        // -1 when no trigger card was used.
                        m_TriggerCardIndex = trigger.Index;

                        m_Player.CemeteryAddCard(trigger, false);
                    }
                }
            }
            m_Player.HandsAndUnitsStateUpdate();

            if (m_Unit.IsOverClock && m_Unit.IsDead)
            {
                // オーバークロックにより死んだらActionは作らず、死亡時のTaskを生成させて終了
                return true;
            }
            
            BattleServer.Instance.ActionManagerServer.AddAction(CreateAction());
            m_Player.HandsAndUnitsStateUpdate();
            return (true);
        }

        /// <summary>
        /// 終了処理.
        /// </summary>
        protected override bool Leave()
        {
            if (!m_IsDirect)
            {
                if (m_Player.Index == BattleServer.Instance.BattleInfo.MyPlayer.Index)
                {
                    BattleServer.Instance.Mission.SummonUnitWithColor(m_Card.BaseCardInfo.Element);
                    BattleServer.Instance.Mission.UseCardWithCategory(m_Card.BaseCardInfo.Category);
                }
            }

            // A unit that is dead, including one killed by overclock in Exec, gets no follow-up
            // ability tasks. Missions above are still counted.
            if (m_Unit.IsDead) return true;

            ServerTaskBase task = this;
            ServerTaskBase next;
            // The post-increment passes the current UnitSummmonAfter count and then raises it by
            // one.
            BattleServer.Instance.BattleManager.OnUnitSummmonAfter(
                BattleServer.Instance.BattleInfo.Counter.UnitSummmonAfter++);

            // Each task is inserted behind the previous one, so the order after this task is:
            // summon ability, field-ability update, overclock check, after-summon ability.
            next = new ServerTaskAbilitySummon(m_PlayerId, m_Unit.CardHandle, m_Timing);
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind(task, next);
            task = next;

            next = new ServerTaskFieldAbilityUpdate();
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind(task, next);
            task = next;
            next = new ServerTaskUnitOverclock(m_PlayerId, m_Unit.Index);
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind(task, next);
            task = next;
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind(task, new ServerTaskAbilitySummonAfter(m_PlayerId, m_Timing));
            
            return (true);
        }

        /// <summary>
        /// アクションの作成.
        /// </summary>
        private ActionInfoUnitSummons CreateAction()
        {
            // The action uses the unit card's own Index, which may differ from the hand index in
            // m_CardIndex; the trigger index is -1 when none was used.
            return new ActionInfoUnitSummons(m_PlayerId, m_Unit.CardInfo.Index, m_TriggerCardIndex, m_Unit, m_Player);
        }
    }
}
