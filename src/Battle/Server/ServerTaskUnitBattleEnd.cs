/*
 * Finishes a battle once its outcome is known. It deactivates a surviving attacker, sends a break
 * action for any dead combatant, and decides whether each side clocks up. It then applies BP
 * damage to each unit that does not clock up. After that it chains, in order: unit removal,
 * trample damage if BattleInfo's flag is set, one level-up check per clocking side, and the
 * post-duel ability check. Leave adds the effect-span reset and the return to main after that same
 * chain. This works because m_LastTask is a field shared by Exec and Leave.
 */
using System.Collections.Generic;
using Battle;

namespace Battle.Server
{
    public class ServerTaskUnitBattleEnd : ServerTaskBase
    {
        // private member
        private CardHandle m_AttackUnitHandle;
        private CardHandle m_BlockUnitHandle;
        private ServerPlayerInfo m_SelfInfo;
        private ServerPlayerInfo m_OpponentInfo;
        private ServerUnitInfo m_AtkUnit;
        private ServerUnitInfo m_DefUnit;
        /// <summary>
        /// m_AtkUnitDamage is the damage taken by the attacker, and m_BlkUnitDamage the damage
        /// taken by the blocker. ServerTaskUnitBattle passes each unit the other unit's BP.
        /// </summary>
        private int m_AtkUnitDamage;
        private int m_BlkUnitDamage;

        private ServerTaskBase m_LastTask;

        public ServerTaskUnitBattleEnd (int attackPlayer, CardHandle atkUnit, CardHandle blkUnit, int atkUnitDamage, int blkUnitDamage)
        {
            m_PlayerId = attackPlayer;
            m_AttackUnitHandle = atkUnit;
            m_BlockUnitHandle = blkUnit;
            m_AtkUnitDamage = atkUnitDamage;
            m_BlkUnitDamage = blkUnitDamage;
        }

        protected override bool Entry()
        {
            m_SelfInfo = BattleServer.Instance.BattleInfo.PlayerInfo(m_PlayerId);
            m_OpponentInfo = BattleServer.Instance.BattleInfo.PlayerInfo(BattleServer.Instance.BattleInfo.GetOpponentPlayerId(m_PlayerId));
            m_AtkUnit = m_SelfInfo.FieldInfo.GetUnit(m_AttackUnitHandle);
            m_DefUnit = m_OpponentInfo.FieldInfo.GetUnit(m_BlockUnitHandle);
            // The chain anchor starts at this task. Each queued task then moves it forward, and
            // Leave continues from wherever Exec stopped.
            m_LastTask = this;
            return true;
        }
        protected override bool Exec()
        {
            SingletonMonoBehaviour<Battle.Dbg.BattleDebug>.Instance.AddLog("バトル終了:Player " + m_PlayerId);
            
            // アタック結果
            if (m_AtkUnit != null && m_AtkUnit.IsDead == false)
            {
                m_AtkUnit.SetActivate(false);
                BattleServer.Instance.ActionManagerServer.AddAction(CreateDeactivateAction());
            }
            
            // 破壊
            if ((m_AtkUnit != null && m_AtkUnit.IsDead == true) || (m_DefUnit != null && m_DefUnit.IsDead == true))
            {
                BattleServer.Instance.ActionManagerServer.AddAction(CreateBreakAction(m_AtkUnit, m_DefUnit));
            }

            ServerTaskBase newTask = null;

            // クロックアップ判定
            bool atkClock = false;
            bool defClock = false;
            // Each side's check uses the other unit and the other unit's handle. A side clocks up
            // only if its own unit survived and took non-zero damage, and the other unit either
            // died or has left the field.
            atkClock = ClockUpCheck(m_AtkUnit, m_DefUnit, m_BlockUnitHandle, m_AtkUnitDamage);
            defClock = ClockUpCheck(m_DefUnit, m_AtkUnit, m_AttackUnitHandle, m_BlkUnitDamage);
            
            // 戦闘ダメージ
            if (!atkClock && m_AtkUnit != null)
            {
                m_AtkUnit.DecBp(m_AtkUnitDamage);
            }
            if (!defClock && m_DefUnit != null)
            {
                m_DefUnit.DecBp(m_BlkUnitDamage);
            }
            m_SelfInfo.HandsAndUnitsStateUpdate();
            m_OpponentInfo.HandsAndUnitsStateUpdate();
            
            // 0:ユニット撤去
            newTask = new ServerTaskUnitRemove(m_PlayerId, m_AtkUnit, m_DefUnit);
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, newTask);
            m_LastTask = newTask;
            
            // 貫通ダメージの処理
            if (BattleServer.Instance.BattleInfo.IsPenetration)
            {
                newTask = new ServerTaskAbilityPenetrate(m_AtkUnit, m_OpponentInfo);
                BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, newTask);
                m_LastTask = newTask;
            }

            // 1:クロックアップ
            if (atkClock && m_AtkUnit != null)
            {
                // Each clocking side gets its own level-up check for 1 level. The blocker's check
                // uses the opponent's index.
                newTask = new ServerTaskUnitCheckLevelUp(m_PlayerId, m_AtkUnit, 1);
                BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, newTask);
                m_LastTask = newTask;
            }
            if (defClock && m_DefUnit != null)
            {
                newTask = new ServerTaskUnitCheckLevelUp(m_OpponentInfo.Index, m_DefUnit, 1);
                BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, newTask);
                m_LastTask = newTask;
            }
            
            // 2:戦闘後の効果発動チェック
            newTask = new ServerTaskCheckAbilityCommon(Ability.Ability_Timing.PostDuel, Ability.Ability_TriggerType.Monster, m_PlayerId, m_AttackUnitHandle, m_AttackUnitHandle, m_BlockUnitHandle, null);
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, newTask);
            m_LastTask = newTask;
            
            return true;
        }

        protected override bool Leave()
        {
            ServerTaskBase newTask = null;
            
            // 戦闘終了時に全発動効果リセット
            newTask = new ServerTaskCheckAbilitySpan(m_SelfInfo.Turn, Ability.Ability_EffectSpan.DuelEnd, null);
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, newTask);
            m_LastTask = newTask;
            
            // 3:メインフェイズに遷移
            newTask = new ServerTaskUnitBattleEndToResult();
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, newTask);
            m_LastTask = newTask;
            return true;
        }

        
        /// <summary>
        /// Dead units are sorted by whether their Turn matches MyPlayer's Turn, not by attacker or
        /// blocker. Both lists can be empty when neither unit is dead.
        /// </summary>
        private ActionInfoUnitBreak CreateBreakAction(ServerUnitInfo atkUnit, ServerUnitInfo defUnit)
        {
            List<int> selfBreakedUnits = new List<int>();
            List<int> opponentBreakedUnits = new List<int>();
            if (atkUnit != null && atkUnit.IsDead == true)
            {
                if (atkUnit.Turn == BattleServer.Instance.BattleInfo.MyPlayer.Turn)
                {
                    selfBreakedUnits.Add(atkUnit.Index);
                }
                else
                {
                    opponentBreakedUnits.Add(atkUnit.Index);
                }
            }
            if (defUnit != null && defUnit.IsDead == true)
            {
                if (defUnit.Turn == BattleServer.Instance.BattleInfo.MyPlayer.Turn)
                {
                    selfBreakedUnits.Add(defUnit.Index);
                }
                else
                {
                    opponentBreakedUnits.Add(defUnit.Index);
                }
            }
            return new ActionInfoUnitBreak
                (selfBreakedUnits, opponentBreakedUnits, BattleServer.Instance.BattleInfo.MyPlayer.CemeteryInfo, BattleServer.Instance.BattleInfo.OpponentPlayer.CemeteryInfo);
        }

        private ActionInfoUnitDeactivate CreateDeactivateAction()
        {
            return new ActionInfoUnitDeactivate(
                m_PlayerId, new List<int>() {m_AtkUnit.Index}, m_SelfInfo.FieldInfo);
        }
        /// <summary>
        /// Returns false for a missing or dead unit1, or for zero damage. A direct attack, with no
        /// blocker handle, also always gives false, since unit2 is null and unitHandle2 is None.
        /// </summary>
        private bool ClockUpCheck(ServerUnitInfo unit1, ServerUnitInfo unit2, CardHandle unitHandle2, int unitDamage)
        {
            // クロックアップ判定
            if (unit1 == null || unit1.IsDead == true)
            {
                return false; // ユニット撤去後なので不要確認
            }
            if (unitDamage == 0)
            {
                return false;
            }
            if ((unit2 != null && unit2.IsDead == true) || (unit2 == null && unitHandle2 != CardHandle.None))
            {
                // A unit already at BattleDefine.MaxUnitLevel does not clock up, so it takes its
                // BP damage as normal.
                return unit1.Lv < BattleDefine.MaxUnitLevel;
            }
            return false;
        }
    }
}
