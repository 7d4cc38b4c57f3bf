/*
 * After a combat, removes the given attacking and blocking units that are dead. Each unit that is
 * non-null and dead is taken off its owner's field and, unless it is cemetery-blocked, sent to its
 * owner's cemetery. Exec then queues a player update for both sides. It adds a dead-unit ability
 * check for the attacking player's turn, and puts a field-ability update behind that check. Entry
 * and Leave do nothing.
 */
namespace Battle.Server
{
    /// <summary>
    /// ユニット削除処理.
    /// </summary>
    public class ServerTaskUnitRemove : ServerTaskBase
    {
        /// <summary>
        /// 攻撃したユニット.
        /// </summary>
        private ServerUnitInfo m_AtkUnit;
        /// <summary>
        /// ブロックしたユニット.
        /// </summary>
        private ServerUnitInfo m_BlkUnit;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="attackPlayer">攻撃プレイヤー</param>
        public ServerTaskUnitRemove(int attackPlayer, ServerUnitInfo atkUnit, ServerUnitInfo blkUnit)
        {
            m_PlayerId = attackPlayer;
            m_AtkUnit = atkUnit;
            m_BlkUnit = blkUnit;
        }

        /// <summary>
        /// 準備処理.
        /// </summary>
        protected override bool Entry()
        {
            return (true);
        }

        /// <summary>
        /// アクション実行.
        /// </summary>
        protected override bool Exec()
        {
            Battle.Dbg.BattleDebug.Instance.AddLog("ユニット削除:Player " + m_PlayerId);
            if (m_AtkUnit != null && m_AtkUnit.IsDead)
            {
                // The owner is found from the unit's own Turn, not from m_PlayerId, so each unit
                // goes back to its own side's field and cemetery.
                ServerPlayerInfo atkPlayer = BattleServer.Instance.BattleInfo.GetTurnPlayer(m_AtkUnit.Turn);
                atkPlayer.FieldInfo.RemoveDeadUnit(m_AtkUnit);
                if(!m_AtkUnit.BlockCemetary)
                    atkPlayer.CemeteryAddCard(m_AtkUnit.CardInfo, false);
            }

            if (m_BlkUnit != null && m_BlkUnit.IsDead)
            {
                ServerPlayerInfo blkPlayer = BattleServer.Instance.BattleInfo.GetTurnPlayer(m_BlkUnit.Turn);
                blkPlayer.FieldInfo.RemoveDeadUnit(m_BlkUnit);
                if(!m_BlkUnit.BlockCemetary)
                    blkPlayer.CemeteryAddCard(m_BlkUnit.CardInfo, false);
            }

            // The player update and the follow-up tasks below are added even when neither unit was
            // dead.
            BattleServer.Instance.ActionManagerServer.AddAction(new ActionInfoPlayerUpdate(BattleServer.Instance.BattleInfo.MyPlayer, BattleServer.Instance.BattleInfo.OpponentPlayer));
            // AddCheckAbilityDeadUnitsTask returns the task it added, and the field-ability update
            // is queued behind it, so it runs after the death abilities.
            ServerTaskBase deathTask = BattleServer.Instance.AbilityManager.AddCheckAbilityDeadUnitsTask(BattleServer.Instance.BattleInfo.PlayerInfo(m_PlayerId).Turn, this);
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind(deathTask, new ServerTaskFieldAbilityUpdate());
            return (true);
        }

        /// <summary>
        /// 終了処理.
        /// </summary>
        protected override bool Leave()
        {
            return (true);
        }
    }
}
