/*
 * Checks units for a level change and then overclock. Exec does nothing if either player's Lp has
 * reached 0. Otherwise it queues one ServerTaskUnitClockUp for the whole unit list, followed by
 * one ServerTaskUnitOverclock for each living unit, chained in that order.
 */
using System.Collections.Generic;
using Battle.Server.Ability;

namespace Battle.Server
{
    /// <summary>
    /// ユニットのクロックアップ系チェック（オーバークロック含む）
    /// </summary>
    public class ServerTaskUnitCheckLevelUp : ServerTaskBase
    {
        private int m_Lv;
        private bool m_IsUp;

        /// <summary>
        /// One constructor takes a single unit and a player id. The other takes a list for batched
        /// deaths and leaves m_PlayerId unset.
        /// </summary>
        private List<ServerUnitInfo> m_UnitList = new List<ServerUnitInfo>();

        // ユニット個別
        public ServerTaskUnitCheckLevelUp(int playerId, ServerUnitInfo unit, int lv = 1, bool isUp = true)
        {
            m_PlayerId = playerId;
            m_UnitList.Add(unit);
            m_Lv = lv;
            m_IsUp = isUp;
        }
        // 複数ユニットをまとめる戦闘死系用
        public ServerTaskUnitCheckLevelUp(List<ServerUnitInfo> unitList, int lv = 1, bool isUp = true)
        {
            m_UnitList.AddRange(unitList);
            m_Lv = lv;
            m_IsUp = isUp;
        }

        protected override bool Entry()
        {
            return true;
        }

        protected override bool Exec()
        {
            // 領域Ａ ※　この後すぐ死ぬようなやつに効果があるかと言われると「なくはない」ので、死亡判定からでは遅い
            
            // どちらかのプレイヤーが敗北していたら実行しない
            if (BattleServer.Instance.BattleInfo.FirstPlayerInfo.Lp > 0
                && BattleServer.Instance.BattleInfo.SecondPlayerInfo.Lp > 0)
            {
                ServerTaskBase lastTask = this;
                ServerTaskBase newTask = null;
                
                // クロックアップ実行
                newTask = new ServerTaskUnitClockUp(m_UnitList, m_Lv, m_IsUp);
                BattleServer.Instance.TaskManager.AddTaskInterruptBehind(lastTask, newTask);
                lastTask = newTask;
				
                // オーバークロック実行
                foreach (var unit in m_UnitList)
                {
                    // Living status is tested while the task is being queued, before the queued
                    // clock-up has run.
                    if (unit.IsLiving() == true)
                    {
                        // The overclock task's player comes from the unit's own Turn, so one
                        // batched list can hold units from both players.
                        int plyerId = BattleServer.Instance.BattleInfo.GetTurnPlayer(unit.Turn).Index;
                        newTask = new ServerTaskUnitOverclock(plyerId, unit.Index);
                        BattleServer.Instance.TaskManager.AddTaskInterruptBehind(lastTask, newTask);
                        lastTask = newTask;
                    }
                }
            }
            return true;
        }

        protected override bool Leave()
        {
            return true;
        }
    }
}
