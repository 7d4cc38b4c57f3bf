/*
 * Raises or lowers the level of each eligible unit in a list, and queues follow-up checks for
 * those that went up. Units failing IsLvUpOk are skipped. Each changed unit gets its level changed
 * and a clock-up action sent at once. If at least one unit went up, the queued chain is: one
 * UnitClockupAfter event check, then one LevelUp ability check per raised unit, then a single dead
 * check covering the raised units.
 */
using System.Collections.Generic;
using Battle.Server.Ability;

namespace Battle.Server
{
    public class ServerTaskUnitClockUp : ServerTaskBase
    {
        private int m_Lv;
        private bool m_IsUp;

        private List<ServerUnitInfo> m_UnitList = new List<ServerUnitInfo>();
        
        // ユニットをまとめる戦闘死系用
        public ServerTaskUnitClockUp(List<ServerUnitInfo> unitList, int lv, bool isUp)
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
            ServerTaskBase lastTask = this;
            ServerTaskBase newTask = null;;
            
            // Only units raised with m_IsUp true are collected. Lowered units get their action but
            // no follow-up tasks.
            List<ServerUnitInfo> upLvUnitList = new List<ServerUnitInfo>();
            foreach (var unit in m_UnitList)
            {
                if (unit.IsLvUpOk(m_IsUp))
                {
                    ServerPlayerInfo player = BattleServer.Instance.BattleInfo.GetTurnPlayer(unit.Turn);

                    SingletonMonoBehaviour<Battle.Dbg.BattleDebug>.Instance.AddLog
                        ("クロックアップ:Player " + player.Index + " / unit " + unit.CardInfo.BaseCardInfo.Name);
                    unit.LvUp(m_Lv, m_IsUp);
                    // The action's player is worked out from each unit's Turn, not from
                    // m_PlayerId.
                    BattleServer.Instance.ActionManagerServer.AddAction(new ActionInfoUnitClockUp(player.Index, unit.Index, unit, m_IsUp));

                    if (m_IsUp == true) //  クロックアップ（↑アップ）　
                    {
                        upLvUnitList.Add(unit);
                    }
                }
            }

            if (upLvUnitList.Count > 0)
            {
                // The event check is queued once for the whole batch, not once per unit.
                newTask = new ServerTaskEventCheck(EventDefine.Timing.UnitClockupAfter);
                BattleServer.Instance.TaskManager.AddTaskInterruptBehind(lastTask, newTask);
                lastTask = newTask;	
            }

            foreach (var unit in upLvUnitList)
            {
                ServerPlayerInfo player = BattleServer.Instance.BattleInfo.GetTurnPlayer(unit.Turn);
                newTask = new ServerTaskCheckAbilityCommon(Ability_Timing.LevelUp, Ability_TriggerType.Monster, player.Index, unit.CardHandle);
                BattleServer.Instance.TaskManager.AddTaskInterruptBehind(lastTask, newTask);
                lastTask = newTask;
            }

            if (upLvUnitList.Count > 0)
            {
                // 効果発動 
                newTask = new ServerTaskAbilityCheckDead(m_PlayerId, upLvUnitList, false);
                BattleServer.Instance.TaskManager.AddTaskInterruptBehind(lastTask, newTask);
                lastTask = newTask;
            }
            return true;
        }

        protected override bool Leave()
        {
            return true;
        }
    }
}
