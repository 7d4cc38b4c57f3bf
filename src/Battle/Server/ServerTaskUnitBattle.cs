/*
 * Settles one combat between an attacking unit and either a blocking unit or the defending player.
 * Exec cancels the battle when the attacker is gone or dead, or when either player's Lp is 0.
 * Otherwise it applies one point of direct damage, or marks units dead by comparing their BP, and
 * records a battle result and a trample flag on the shared BattleInfo. Leave sends the client
 * action and queues a battle-death task for each dead unit on either field. It then queues
 * ServerTaskUnitBattleEnd, or, if a needed unit has vanished, the effect reset and the return to
 * main. Every queued task sits behind the previous one, which keeps them in creation order.
 */
using UnityEngine;

namespace Battle.Server
{
    /// <summary>
    /// m_AtkUnit and m_BlkUnit are resolved from the handles in Entry. Exec may set the attacker
    /// and its handle to null and None to mark a cancelled battle.
    /// </summary>
    public class ServerTaskUnitBattle : ServerTaskBase
    {
        // private member
        private CardHandle m_AttackUnitHandle;
        private CardHandle m_BlockUnitHandle;
        private ServerPlayerInfo m_PlayerInfo;
        private ServerPlayerInfo m_OpponentInfo;
        private ServerUnitInfo m_AtkUnit;
        private ServerUnitInfo m_BlkUnit;
        
        public ServerTaskUnitBattle(int attackPlayer, CardHandle atkUnit, CardHandle blkUnit)
        {
            m_PlayerId = attackPlayer;
            m_AttackUnitHandle = atkUnit;
            m_BlockUnitHandle = blkUnit;
        }

        protected override bool Entry()
        {
            m_PlayerInfo = BattleServer.Instance.BattleInfo.PlayerInfo(m_PlayerId);
            // The blocker is always looked up on the opponent's field, never on the attacking
            // player's.
            m_OpponentInfo = BattleServer.Instance.BattleInfo.PlayerInfo(BattleServer.Instance.BattleInfo.GetOpponentPlayerId(m_PlayerId));
            m_AtkUnit = m_PlayerInfo.FieldInfo.GetUnit(m_AttackUnitHandle);
            m_BlkUnit = m_OpponentInfo.FieldInfo.GetUnit(m_BlockUnitHandle);
            return true;
        }

        protected override bool Exec()
        {
            // IsPenetration lives on the shared BattleInfo, so it is cleared at the start of every
            // battle. Otherwise a trample result from an earlier battle would carry over.
            BattleServer.Instance.BattleInfo.IsPenetration = false;
            // An index of -1 stands for a missing unit in the cancel action.
            int atkUnitIndex = (m_AtkUnit != null) ? (m_AtkUnit.Index) : (-1);
            int blkUnitIndex = (m_BlkUnit != null) ? (m_BlkUnit.Index) : (-1);
            // After a cancel, the attacker is null and the handle is None. Both later branches are
            // then skipped, and CreateAction returns null, so no second action is sent.
            if (m_AtkUnit == null || m_AtkUnit.IsDead == true || m_PlayerInfo.Lp == 0 || m_OpponentInfo.Lp == 0)
            {
                BattleServer.Instance.ActionManagerServer.AddAction(new ActionInfoUnitBattleCancel
                        (m_PlayerId, atkUnitIndex, blkUnitIndex, m_PlayerInfo, m_OpponentInfo));
                BattleServer.Instance.AbilityManager.SetAttacker(false);
                m_AtkUnit = null;
                m_AttackUnitHandle = CardHandle.None;
            }
            // A None block handle means no blocker was declared, so the attacker hits the opponent
            // directly.
            if (m_BlockUnitHandle == CardHandle.None && m_AtkUnit != null && m_AtkUnit.IsDead == false && m_PlayerInfo.Lp > 0)
            {
                // プレイヤーダイレクトアタック
                SingletonMonoBehaviour<Battle.Dbg.BattleDebug>.Instance.AddLog
                    ("プレイヤー戦闘:Atk " + m_AttackUnitHandle + " / Blk " + m_BlockUnitHandle);
                // A direct hit always removes exactly 1 Lp, whatever the attacker's BP.
                m_OpponentInfo.Damage(1);
                m_OpponentInfo.LifeReflect();

                if (m_PlayerInfo.Index == BattleServer.Instance.BattleInfo.MyPlayer.Index)
                {
                    BattleServer.Instance.Mission.PlayerAttack();
                }
                
                BattleServer.Instance.BattleInfo.SetBattleResult(ServerBattleInfo.Result.DIRECT_ATTACK);
            }
            else if (m_AtkUnit != null && m_BlkUnit != null)
            {
                // ユニット戦闘
                SingletonMonoBehaviour<Battle.Dbg.BattleDebug>.Instance.AddLog
                    ("ユニット戦闘:Atk " + m_AttackUnitHandle + " / Blk " + m_BlockUnitHandle);
                
                int atkBp = m_AtkUnit.GetBp();
                int blkBp = m_BlkUnit.GetBp();
                // Each unit is tested against the other's BP, and both tests run, so both units
                // can die in the same battle.
                if (m_AtkUnit.IsDeadDamage(blkBp))
                {
                    m_AtkUnit.SetIsDead(true);
                }
                if (m_BlkUnit.IsDeadDamage(atkBp))
                {
                    m_BlkUnit.SetIsDead(true);
                }
                // 戦闘実施回数加算
                BattleServer.Instance.BattleInfo.Counter.ResultBattleNum++;
            }

            // 戦闘後結果
            if(m_AtkUnit != null && m_BlkUnit != null)
            {
                // The result comes from the two IsDead flags. For example, a surviving attacker
                // and a dead blocker give WIN_ATK, and two survivors give BP_DAMAGE.
                if (!m_AtkUnit.IsDead && m_BlkUnit.IsDead)
                {
                    BattleServer.Instance.BattleInfo.SetBattleResult(ServerBattleInfo.Result.WIN_ATK);
                
                    // 貫通付与
                    if (m_AtkUnit.FindSpEffect(ServerUnitLabelDefine.SpEffectLabel.Trample) != null)
                    {
                        // Trample is only flagged while the opponent still has Lp.
                        // ServerTaskUnitBattleEnd reads this flag to queue the penetration damage.
                        if (m_OpponentInfo.Lp > 0)
                        {
                            BattleServer.Instance.BattleInfo.IsPenetration = true;
                        }
                    }
                }
                else if (m_AtkUnit.IsDead && !m_BlkUnit.IsDead)
                {
                    BattleServer.Instance.BattleInfo.SetBattleResult( ServerBattleInfo.Result.WIN_BLK );
                }
                else if (m_AtkUnit.IsDead && m_BlkUnit.IsDead)
                {
                    BattleServer.Instance.BattleInfo.SetBattleResult(ServerBattleInfo.Result.DRAW);
                }
                else
                {
                    BattleServer.Instance.BattleInfo.SetBattleResult(ServerBattleInfo.Result.BP_DAMAGE);
                }
            }
            
            // Both players' hand and unit states are refreshed so the dead flags set above are
            // reflected before Leave runs.
            m_PlayerInfo.HandsAndUnitsStateUpdate();
            m_OpponentInfo.HandsAndUnitsStateUpdate();
            
            return true;
        }

        protected override bool Leave()
        {
            // lastTask starts at this task, and each newly queued task becomes the new anchor.
            // Battle-death tasks therefore run before the end-of-battle tasks queued after them.
            ServerTaskBase lastTask = this;
            ServerTaskBase newTask = null;
            
            // A null action means the battle was already cancelled in Exec.
            BaseActionInfo act = CreateAction();
            if (act != null)
            {
                BattleServer.Instance.ActionManagerServer.AddAction(act);
            }
            // The damage is the other side's BP at the time Leave runs. With no blocker, blkDamage
            // stays 0.
            int blkDamage = 0; // ブロック側がアタックに出すダメージ
            int atkDamage = 0; // アタック側がブロックに出すダメージ
            if (m_AtkUnit != null)
            {
                blkDamage = (m_BlkUnit != null) ? (m_BlkUnit.GetBp()) : 0;
                atkDamage = m_AtkUnit.GetBp();

                ServerPlayerInfo atkPlayer = BattleServer.Instance.BattleInfo.PlayerInfo(m_PlayerId);
                int opponentPlayerId = BattleServer.Instance.BattleInfo.GetOpponentPlayerId(m_PlayerId);
                ServerPlayerInfo blkPlayer = BattleServer.Instance.BattleInfo.PlayerInfo(opponentPlayerId);

                // GetDeadUnits returns whatever each field reports as dead, so the loops cover
                // every such unit, not only the two combatants.
                System.Collections.Generic.List<ServerUnitInfo> atkPlayerUnits = atkPlayer.FieldInfo.GetDeadUnits();
                System.Collections.Generic.List<ServerUnitInfo> blkPlayerUnits = blkPlayer.FieldInfo.GetDeadUnits();
                if (atkPlayerUnits.Count > 0 || blkPlayerUnits.Count > 0)
                {
                    // 戦闘死（アタック）のシステム処理
                    foreach (var unit in atkPlayerUnits)
                    {
                        // Each dead unit's status is fixed before its death task is queued.
                        unit.SetIsStatusFixed(true);
                        // Attacker-side deaths pass the attack handle first and the block handle
                        // second. The blocker-side loop passes them in the opposite order, so each
                        // death task gets its own side's unit first.
                        newTask = new ServerTaskAbilityBattleDeath(m_PlayerId, unit.CardHandle, m_AttackUnitHandle, m_BlockUnitHandle);
                        BattleServer.Instance.TaskManager.AddTaskInterruptBehind(lastTask, newTask);
                        lastTask = newTask;
                    }
                    // 戦闘死（ブロック）のシステム処理
                    foreach (var unit in blkPlayerUnits)
                    {
                        unit.SetIsStatusFixed(true);
                        newTask = new ServerTaskAbilityBattleDeath(opponentPlayerId, unit.CardHandle, m_BlockUnitHandle, m_AttackUnitHandle);
                        BattleServer.Instance.TaskManager.AddTaskInterruptBehind(lastTask, newTask);
                        lastTask = newTask;
                    }


                }
            }

            // This branch is taken when the attacker was cancelled, or when a declared blocker can
            // no longer be found. The battle then skips ServerTaskUnitBattleEnd and goes straight
            // to the effect reset and the return to main.
            if (m_AtkUnit == null || (m_BlockUnitHandle != CardHandle.None && m_BlkUnit == null))
            {
                // ユニットがいない
                if (m_AtkUnit != null)
                {
                    m_AtkUnit.SetActivate(false);
                }
                
                // 戦闘終了時に全発動効果リセット
                newTask = new ServerTaskCheckAbilitySpan(m_PlayerInfo.Turn, Ability.Ability_EffectSpan.DuelEnd, null);
                BattleServer.Instance.TaskManager.AddTaskInterruptBehind(lastTask, newTask);
                lastTask = newTask;

                newTask = new ServerTaskUnitBattleEndToResult();
                BattleServer.Instance.TaskManager.AddTaskInterruptBehind(lastTask, newTask);
                lastTask = newTask;
            }
            else
            {
                // ユニット戦闘
                newTask = new ServerTaskUnitBattleEnd(m_PlayerId, m_AttackUnitHandle, m_BlockUnitHandle, blkDamage, atkDamage);
                BattleServer.Instance.TaskManager.AddTaskInterruptBehind(lastTask, newTask);
                lastTask = newTask;
            }
            return true;
        }
        
        /// <summary>
        /// Looks both units up again by handle, so the client action reflects units that may have
        /// left the field after the attack was declared.
        /// </summary>
        private BaseActionInfo CreateAction()
        {
            ServerPlayerInfo atkPlayer = BattleServer.Instance.BattleInfo.PlayerInfo(m_PlayerId);
            ServerUnitInfo atkUnit = atkPlayer.FieldInfo.GetUnit(m_AttackUnitHandle);
            ServerPlayerInfo blkPlayer = BattleServer.Instance.BattleInfo.PlayerInfo(BattleServer.Instance.BattleInfo.GetOpponentPlayerId(m_PlayerId));            
            ServerUnitInfo blkUnit = null;
            if( m_BlockUnitHandle != CardHandle.None )
            {
                blkUnit = blkPlayer.FieldInfo.GetUnit(m_BlockUnitHandle);
            }
            int atkUnitIndex = (atkUnit != null) ? (atkUnit.Index) : (-1);
            int blkUnitIndex = (blkUnit != null) ? (blkUnit.Index) : (-1);
            
            // The battle was already cancelled in Exec, so no further action is sent.
            if (m_AttackUnitHandle == CardHandle.None)
            {
                return null;
            }
            
            // A handle that was set but no longer finds its unit gives a cancel action, not a
            // battle action.
            if ((m_AttackUnitHandle != CardHandle.None && atkUnit == null) ||
                (m_BlockUnitHandle != CardHandle.None && blkUnit == null))
            {
                // ユニット攻撃後にユニット消滅
                return new ActionInfoUnitBattleCancel(m_PlayerId, atkUnitIndex, blkUnitIndex, atkPlayer, blkPlayer);
            }
            
            return new ActionInfoUnitBattle(m_PlayerId, atkUnitIndex, blkUnitIndex, atkUnit, blkUnit, atkPlayer, blkPlayer);
        }
    }
}
