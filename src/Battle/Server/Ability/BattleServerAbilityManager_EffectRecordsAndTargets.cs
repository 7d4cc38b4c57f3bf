/*
 * Records which ability effects have run at each effect timing, groups BP and special-effect
 * changes into batched actions, queues death tasks for units killed by abilities, and sorts
 * ability target kinds into categories. A recording block runs StartEffType, then SetEffType
 * calls, then EndEffType. That stores one ExecAbilityEffect tagged with the current
 * m_EffectTimingCount, which ChangeEffectTiming advances. PopEffType moves the newest timing group
 * into a pop list, and the CheckExecAbility and IsExecAbility queries read both lists.
 * AddPackBpList and AddPackSpEffect build up packs that ActionPackTarget later turns into actions.
 * While m_IsCheckOnly is set, the recording methods change nothing.
 */
using System.Linq;

namespace Battle.Server.Ability
{
    public partial class BattleServerAbilityManager
    {
        /// <summary>
        /// Chains one ServerTaskAbilityAbilityDeath after another, starting from `last`, for each
        /// pending unit that is dead and not yet status-fixed. If any were added, it follows them
        /// with one ServerTaskUnitAbilityDeath. It returns the last task created, or `last` itself
        /// when nothing qualified. Example: pending units A (dead, not fixed) and B (alive) give
        /// one per-unit task for A, then the group task; both A and B leave the pending list, and
        /// the group task is returned.
        /// </summary>
        public ServerTaskBase AddCheckAbilityDeadUnitsTask(Turn selfPlayer, ServerTaskBase last)
        {
            ServerTaskBase rv = last;
            int checkNum = 0;
            // With no pending units the method adds nothing and returns `last` unchanged.
            if (m_AbilityDeadTaskUnits.Count > 0)
            {
                // Removals are collected here and applied after the loop, because removing from
                // m_AbilityDeadTaskUnits while foreach walks it would throw
                // InvalidOperationException.
                System.Collections.Generic.List<ServerUnitInfo> removeUnits = new System.Collections.Generic.List<ServerUnitInfo>();
                // 個々のユニットのタスク追加とユニットのフラグセット
                foreach (ServerUnitInfo unit in m_AbilityDeadTaskUnits)
                {
                    // A unit that is already status-fixed is skipped, so a unit can only get one
                    // death task through this path; it is still dropped from the pending list
                    // below.
                    if ((!unit.IsStatusFixed) && (unit.IsDead))
                    {
                        rv = new ServerTaskAbilityAbilityDeath(BattleServer.Instance.BattleInfo.GetTurnPlayer(unit.Turn).Index, unit.CardHandle);
                        BattleServer.Instance.TaskManager.AddTaskInterruptBehind(last, rv);
                        // Moving `last` forward makes each new task go in after the previous one,
                        // so the tasks keep the order of the pending list.
                        last = rv;
                        // Marking the unit fixed stops a later call from queuing a second death
                        // task for it if it is pending again.
                        unit.SetIsStatusFixed(true);
                        checkNum++;
                    }
                    // Every unit that was checked is removed, dead or alive, so a surviving unit
                    // is not checked again unless it is added back.
                    removeUnits.Add(unit);
                }

                // ユニットの死亡判定のタスク追加
                if (checkNum > 0)
                {
                    // The group task is added relative to the last per-unit task, not the original
                    // `last`, so it comes after the whole chain.
                    rv = new ServerTaskUnitAbilityDeath(GetPlayerId(selfPlayer), m_AbilityDeadTaskUnits);
                    BattleServer.Instance.TaskManager.AddTaskInterruptBehind(last, rv);
                }

                // 一回チェックしたら外す
                foreach (ServerUnitInfo unit in removeUnits)
                {
                    m_AbilityDeadTaskUnits.Remove(unit);
                }
            }
            return rv;
        }
        /// <summary>
        /// Moves a unit out of the pending dead-task list, into the deduplicated ability death
        /// list, and out of TarBpUnitList. A null argument changes nothing.
        /// </summary>
        public void RemoveAbilityDeadTaskUnit(ServerUnitInfo deadUnit)
        {
            if (deadUnit != null)
            {
                m_AbilityDeadTaskUnits.Remove(deadUnit);
                AddAbilityDeathUnit(deadUnit);
                this.TarBpUnitList.Remove(deadUnit);
            }
        }
        /// <summary>
        /// Opens a recording block. It clears the effect types gathered before and saves both
        /// target players, so EndEffType can put them back after the effect code changes them.
        /// </summary>
        public void StartEffType()
        {
            if (!m_IsCheckOnly)
            {
                this.mTmpEffectType.Clear();
                this.m_BackTarPlayer1 = this.m_tarPlayer1;
                this.m_BackTarPlayer2 = this.m_tarPlayer2;
            }
        }
        /// <summary>
        /// Appends one effect type to the block being recorded. The same type can be added more
        /// than once; the span argument is not stored here.
        /// </summary>
        public void SetEffType(Ability_EffectType type, Ability_EffectSpan span)
        {
            if (!m_IsCheckOnly)
            {
                this.mTmpEffectType.Add(type);
            }
        }
        /// <summary>
        /// Closes a recording block. If any types were gathered and the ability is not a field
        /// effect, it looks up the source card among selfPlayer's cards and stores an
        /// ExecAbilityEffect with the current timing count, both target players and the span.
        /// </summary>
        public void EndEffType(Turn selfPlayer, CardHandle cardHandle, Ability_EffectSpan span)
        {
            if (!m_IsCheckOnly)
            {
                // An empty block stores nothing, but the target players are still restored below.
                if (this.mTmpEffectType.Count > 0)
                {
                    if (this.m_Ability.FieldEfficacy == Ability_FieldEffectType.None)
                    {
                        ServerCardInfo c = this.GetPlayerInfo(selfPlayer).SearchCardByHandle(cardHandle);
                        // If the card handle does not resolve, no record is stored, yet the
                        // gathered types are still cleared on the next step.
                        if (c != null)
                        {
                            this.mExecAbilityList.Add(new BattleServerAbilityManager.ExecAbilityEffect(GetPlayerId(selfPlayer), m_Ability.Id, c, this.m_EffectTimingCount, this.m_tarPlayer1, this.m_tarPlayer2, span, mTmpEffectType));
                        }
                    }
                    this.mTmpEffectType.Clear();
                }
                // Restoring the saved target players keeps changes made during one effect from
                // leaking into the next block.
                this.m_tarPlayer1 = this.m_BackTarPlayer1;
                this.m_tarPlayer2 = this.m_BackTarPlayer2;
            }
        }
        /// <summary>
        /// Starts a new effect timing. Records stored after this get a timing count one higher.
        /// Entries popped at earlier timings are dropped, so IsExecAbility no longer sees them.
        /// </summary>
        public void ChangeEffectTiming()
        {
            this.m_EffectTimingCount++;
            this.mExecAbilityPopList.Clear();
        }
        /// <summary>
        /// Returns, in list order, every active record whose timing count equals `timing`; the
        /// result is a new list and is empty when nothing matches.
        /// </summary>
        private System.Collections.Generic.List<BattleServerAbilityManager.ExecAbilityEffect> GetEffectTiming(int timing)
        {
            System.Collections.Generic.List<BattleServerAbilityManager.ExecAbilityEffect> list = new System.Collections.Generic.List<BattleServerAbilityManager.ExecAbilityEffect>();
            foreach (BattleServerAbilityManager.ExecAbilityEffect execEffect in this.mExecAbilityList)
            {
                if (execEffect.TimingCount == timing)
                {
                    list.Add(execEffect);
                }
            }
            return list;
        }
        /// <summary>
        /// Without isClear, this takes the timing count of the last active record and moves every
        /// active record with that count into the pop list. It then empties the pending dead-task
        /// units. Example: active timings [1, 2, 1, 2] move both timing-2 records, wherever they
        /// sit. With isClear, both record lists are emptied and the pending dead-task units are
        /// left alone.
        /// </summary>
        public void PopEffType(bool isClear = false)
        {
            if (!isClear)
            {
                if (this.mExecAbilityList.Count > 0)
                {
                    // GetEffectTiming builds a separate list, which lets the loop below remove
                    // from mExecAbilityList without breaking its own enumeration.
                    System.Collections.Generic.List<BattleServerAbilityManager.ExecAbilityEffect> effectTiming = this.GetEffectTiming(this.mExecAbilityList.Last<BattleServerAbilityManager.ExecAbilityEffect>().TimingCount);
                    foreach (BattleServerAbilityManager.ExecAbilityEffect execEffect in effectTiming)
                    {
                        this.mExecAbilityList.Remove(execEffect);
                        this.mExecAbilityPopList.Add(execEffect);
                    }
                }
                // The pending dead-task units are cleared even when there were no records to pop.
                this.m_AbilityDeadTaskUnits.Clear();
            }
            else
            {
                this.mExecAbilityList.Clear();
                this.mExecAbilityPopList.Clear();
            }
        }
        /// <summary>
        /// Removes active records whose span has ended, collecting them first so the list is not
        /// changed while it is enumerated. Records with the Dummy span are also removed when span
        /// is DuelEnd. The pop list is not touched.
        /// </summary>
        public void CheckExecAbilitySpan(Ability_EffectSpan span)
        {
            System.Collections.Generic.List<BattleServerAbilityManager.ExecAbilityEffect> list = new System.Collections.Generic.List<BattleServerAbilityManager.ExecAbilityEffect>();
            foreach (BattleServerAbilityManager.ExecAbilityEffect execEffect in this.mExecAbilityList)
            {
                if (execEffect.Span == span || (execEffect.Span == Ability_EffectSpan.Dummy && span == Ability_EffectSpan.DuelEnd))
                {
                    list.Add(execEffect);
                }
            }
            foreach (BattleServerAbilityManager.ExecAbilityEffect execEffect in list)
            {
                this.mExecAbilityList.Remove(execEffect);
            }
        }
        /// <summary>
        /// Finds the last active record whose card has the trigger handle, because the loop
        /// overwrites the match and never breaks. It then asks every record with that record's
        /// timing count whether IsExec matches. Example: records (card A, timing 1), (card B,
        /// timing 1), (card A, timing 2) with trigger A check only the timing-2 record.
        /// </summary>
        public bool CheckExecAbility(int playerId, CardHandle triggerCardHandle, int tarPlayerId, Ability_EffectType type)
        {
            // The target player id is turned into a player index before the list is checked, so
            // this lookup runs even when there are no records.
            int tarIndex = GetPlayerInfoFromId(tarPlayerId).Index;
            if (this.mExecAbilityList.Count > 0)
            {
                BattleServerAbilityManager.ExecAbilityEffect execAbilityEffect = null;
                for (int i = 0; i < this.mExecAbilityList.Count; i++)
                {
                    if (this.mExecAbilityList[i].CardInfo.CardHandle == triggerCardHandle)
                    {
                        execAbilityEffect = this.mExecAbilityList[i];
                    }
                }
                if (execAbilityEffect != null)
                {
                    System.Collections.Generic.List<BattleServerAbilityManager.ExecAbilityEffect> effectTiming = this.GetEffectTiming(execAbilityEffect.TimingCount);
                    foreach (BattleServerAbilityManager.ExecAbilityEffect execEffect in effectTiming)
                    {
                        if (execEffect.IsExec(playerId, triggerCardHandle, tarIndex, type))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Uses the timing count of the newest active record and returns true on the first record
        /// of that timing that matches the category. As a side effect, that record's card is stored
        /// in m_TargetCard; on false, m_TargetCard is left as it was.
        /// </summary>
        public bool CheckExecAbility(int playerId, Alralin.Modules.StaticData.Types.CardCategory category)
        {
            if (this.mExecAbilityList.Count > 0)
            {
                // Last is only reached when the count is positive, so it cannot throw for an empty
                // list here; the null check covers a null element.
                BattleServerAbilityManager.ExecAbilityEffect execAbilityEffect = this.mExecAbilityList.Last<BattleServerAbilityManager.ExecAbilityEffect>();
                if (execAbilityEffect != null)
                {
                    System.Collections.Generic.List<BattleServerAbilityManager.ExecAbilityEffect> effectTiming = this.GetEffectTiming(execAbilityEffect.TimingCount);
                    foreach (BattleServerAbilityManager.ExecAbilityEffect execEffect in effectTiming)
                    {
                        if (execEffect.IsExec(playerId, category))
                        {
                            this.m_TargetCard = execEffect.CardInfo;
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Unlike CheckExecAbility, this looks at every timing and also at records popped since the
        /// last ChangeEffectTiming. That lets it report an ability as already run after PopEffType
        /// has moved it.
        /// </summary>
        public bool IsExecAbility(int playerId, CardHandle triggerCardHandle, int abilityId)
        {
            foreach (BattleServerAbilityManager.ExecAbilityEffect execEffect in this.mExecAbilityList)
            {
                if (execEffect.IsExec(playerId, triggerCardHandle, abilityId))
                {
                    return true;
                }
            }
            foreach (BattleServerAbilityManager.ExecAbilityEffect execEffect in this.mExecAbilityPopList)
            {
                if (execEffect.IsExec(playerId, triggerCardHandle, abilityId))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Can only clear m_IsNormalAction, and only for field-effect abilities; ActionPackTarget
        /// is what sets it back to true.
        /// </summary>
        private void CheckNormalAction()
        {
            if (this.m_Ability.FieldEfficacy != Ability_FieldEffectType.None)
            {
                this.m_IsNormalAction = false;
            }
        }
        /// <summary>
        /// Gathers BP changes for field-effect abilities that are not self-enhancing, one pack per
        /// ability id. A later call for the same id passes its units and values into the existing
        /// pack through SetPackData instead of making a new one. An empty unit list is ignored.
        /// </summary>
        private void AddPackBpList(int abilityId, System.Collections.Generic.List<ServerUnitInfo> tarUnitList, System.Collections.Generic.List<int> tarBpList)
        {
            if (this.m_Ability.FieldEfficacy == Ability_FieldEffectType.None)
            {
                return;
            }
            if (this.m_IsSelfEnhance)
            {
                return;
            }
            if (tarUnitList.Count > 0)
            {
                foreach (BattleServerAbilityManager.BpActionPackData pack in this.m_PackBpList)
                {
                    if (pack.IsFindAbility(abilityId))
                    {
                        pack.SetPackData(abilityId, tarUnitList, tarBpList);
                        return;
                    }
                }
                this.m_PackBpList.Add(new BattleServerAbilityManager.BpActionPackData(abilityId, tarUnitList, tarBpList));
            }
        }
        /// <summary>
        /// Turns each BP pack into one AddBpTgt action. The shared TarUnitList and TarBpList are
        /// cleared and reloaded for each pack, so one pack's targets never carry into the next
        /// action. All packs are dropped afterwards.
        /// </summary>
        private void ActionPackBpList(Turn selfPlayer, CardHandle cardHandle)
        {
            foreach (BattleServerAbilityManager.BpActionPackData pack in this.m_PackBpList)
            {
                this.TarUnitList.Clear();
                this.TarBpList.Clear();
                this.TarUnitList.AddRange(pack.UnitList);
                this.TarBpList.AddRange(pack.BpList);
                var action = CreateAction(GetPlayerId(selfPlayer), cardHandle, pack.AbilityId, Ability_Efficacy.AddBpTgt, Ability_ActionType.Bp, TarUnitList, false, ServerUnitLabelDefine.SpEffectLabel.Dummy);
                if (action != null)
                {
                    BattleServer.Instance.ActionManagerServer.AddAction(action, false);
                }
            }
            this.m_PackBpList.Clear();
        }
        /// <summary>
        /// Returns 0 for a buff label, 1 for a debuff label and -1 for neither. The buff set is
        /// checked first, so a label in both sets counts as a buff.
        /// </summary>
        public int GetBufType(ServerUnitLabelDefine.SpEffectLabel label)
        {
            if (ServerUnitLabelDefine.BufEffects.Contains(label))
            {
                return 0;
            }
            if (ServerUnitLabelDefine.DeBufEffects.Contains(label))
            {
                return 1;
            }
            return -1;
        }
        /// <summary>
        /// Gathers special-effect targets into packs, skipping self-enhancing abilities. A
        /// non-field ability is grouped by exact label. A field ability is grouped by buff or
        /// debuff class, and a label that is neither is dropped.
        /// </summary>
        private void AddPackSpEffect(System.Collections.Generic.List<ServerUnitInfo> tarUnitList, ServerUnitLabelDefine.SpEffectLabel label)
        {
            if (this.m_IsSelfEnhance)
            {
                return;
            }
            int bufType = GetBufType(label);
            BattleServerAbilityManager.SpEffectActionPackData spEffectActionPackData = null;
            if (this.m_Ability.FieldEfficacy == Ability_FieldEffectType.None)
            {
                foreach (BattleServerAbilityManager.SpEffectActionPackData pack in this.m_PackSpEfectList)
                {
                    if (pack.Label == label)
                    {
                        spEffectActionPackData = pack;
                        break;
                    }
                }
            }
            else
            {
                // For field abilities, labels outside both sets return here and are never packed.
                if (bufType == -1)
                {
                    return;
                }
                // Matching by class means a later label of the same class joins the first pack and
                // keeps that pack's original label. Example: buff labels L1 then L2 end up in one
                // pack labelled L1.
                foreach (BattleServerAbilityManager.SpEffectActionPackData pack in this.m_PackSpEfectList)
                {
                    if (pack.BufType == bufType)
                    {
                        spEffectActionPackData = pack;
                        break;
                    }
                }
            }
            bool isNewPack = false;
            if (spEffectActionPackData == null)
            {
                // A new pack takes its ability id and efficacy type from the ability being
                // processed when it is created; later merges do not change them.
                spEffectActionPackData = new BattleServerAbilityManager.SpEffectActionPackData(this.m_Ability.Id, this.m_EfficacyType, label, bufType);
                isNewPack = true;
            }
            foreach (ServerUnitInfo unit in tarUnitList)
            {
                // FindUnit keeps each unit to one entry per pack even when several calls target
                // it.
                if (!spEffectActionPackData.FindUnit(unit))
                {
                    spEffectActionPackData.AddUnit(unit);
                }
            }
            // The new pack is added only after its units are filled. An empty tarUnitList still
            // creates and adds a pack with no units.
            if (isNewPack)
            {
                this.m_PackSpEfectList.Add(spEffectActionPackData);
            }
        }
        /// <summary>
        /// Turns each special-effect pack into one action that uses the pack's own ability id,
        /// efficacy and label, then drops all packs. TarBpList is cleared so that BP values left
        /// from the BP flush are not carried along.
        /// </summary>
        public void ActionPackSpEffectList(Turn selfPlayer, CardHandle cardHandle)
        {
            foreach (BattleServerAbilityManager.SpEffectActionPackData pack in this.m_PackSpEfectList)
            {
                this.TarUnitList.Clear();
                this.TarBpList.Clear();
                this.TarUnitList.AddRange(pack.UnitList);
                var action = CreateAction(GetPlayerId(selfPlayer), cardHandle, pack.AbilityId, pack.EfficacyType, Ability_ActionType.None, TarUnitList, true, pack.Label);
                if (action != null)
                {
                    BattleServer.Instance.ActionManagerServer.AddAction(action, false);
                }
            }
            this.m_PackSpEfectList.Clear();
        }
        /// <summary>
        /// Sets the normal-action flag back to true, then turns BP packs and then special-effect
        /// packs into actions, in that order, so BP actions are queued first.
        /// </summary>
        public void ActionPackTarget(Turn selfPlayer, CardHandle cardHandle)
        {
            m_IsNormalAction = true;
            this.ActionPackBpList(selfPlayer, cardHandle);
            this.ActionPackSpEffectList(selfPlayer, cardHandle);
        }
        /// <summary>
        /// Adds a unit to the ability death list only if it is not already there, so a unit is
        /// listed at most once.
        /// </summary>
        public void AddAbilityDeathUnit(ServerUnitInfo deathUnit)
        {
            if (!this.m_AbilityDeathList.Contains(deathUnit))
            {
                this.m_AbilityDeathList.Add(deathUnit);
            }
        }
        /// <summary>
        /// Empties the ability death list; after this both lookups below return null until units
        /// are added again.
        /// </summary>
        public void ClearAbilityDeathUnit()
        {
            this.m_AbilityDeathList.Clear();
        }
        /// <summary>
        /// Returns the first listed dead unit with this turn and board index, or null if none
        /// matches.
        /// </summary>
        public ServerUnitInfo GetAbilityDeathUnit(Turn turn, int unitIndex)
        {
            foreach (ServerUnitInfo unit in this.m_AbilityDeathList)
            {
                if (unit.Turn == turn && unit.Index == unitIndex)
                {
                    return unit;
                }
            }
            return null;
        }
        /// <summary>
        /// Same lookup as above, but it matches by card handle instead of board index.
        /// </summary>
        public ServerUnitInfo GetAbilityDeathUnit(Turn turn, CardHandle cardHandle)
        {
            foreach (ServerUnitInfo unit in this.m_AbilityDeathList)
            {
                if (unit.Turn == turn && unit.CardHandle == cardHandle)
                {
                    return unit;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns true for targets drawn from monsters on the field, using Target2 when isSecond
        /// is set; any other target gives false.
        /// </summary>
        public bool IsCheckTarget(AbilityInfo ability, bool isSecond)
        {
            Ability_Target ability_Target = ability.Target;
            if (isSecond)
            {
                ability_Target = ability.Target2;
            }
            switch (ability_Target)
            {
                case Ability_Target.TriggerMonster:
                case Ability_Target.AllFieldMonster:
                case Ability_Target.MyField:
                case Ability_Target.RivalField:
                case Ability_Target.RivalBattleMonster:
                case Ability_Target.MyField_ElementX:
                case Ability_Target.RivalField_ActiveMonster:
                case Ability_Target.RivalField_NonActiveMonster:
                case Ability_Target.SelectXFieldMonster_HighAndLowBp:
                case Ability_Target.ChoiceRivalMonster_BpXorMore:
                case Ability_Target.RivalMonster_BpXorUnder:
                case Ability_Target.RivalField_LevelXorMore:
                case Ability_Target.RivalField_LevelXorUnder:
                case Ability_Target.RivalActiveMonster_CostXorMore:
                case Ability_Target.RivalActiveMonster_CostXorUnder:
                case Ability_Target.OtherMonster:
                case Ability_Target.ChoiceMyField_RaceXSelectY:
                case Ability_Target.ChoiceMyNonAbilityMonsterX:
                case Ability_Target.ChoiceRivalField_RaceXSelectY:
                case Ability_Target.ChoiceField_ElementXOutsideSelectY:
                case Ability_Target.ChoiceField_RaceXOutsideSelectY:
                case Ability_Target.ChoiceMyField_BpXSelectY:
                case Ability_Target.ChoiceRivalField_BpXSelectY:
                case Ability_Target.ChoiceField_BpXSelectY:
                case Ability_Target.ChoiceXField_SelectY:
                case Ability_Target.XField_LevelYorMore:
                case Ability_Target.XField_LevelYorUnder:
                case Ability_Target.AllField_ElementXRaceY:
                case Ability_Target.AllField_RaceYMonsterExceptElementX:
                case Ability_Target.MyField_RaceXLevelY:
                case Ability_Target.XField_YZStatusMonster:
                    {
                        return true;
                    }
            }
            return false;
        }
        /// <summary>
        /// Decides from the target kind and its parameters whether the player must be shown a unit
        /// choice. Some kinds always need it. Others need it only when a count parameter at index
        /// 0, 1 or 3 is nonzero, and a zero count means no choice. The parameter array must be long
        /// enough for the index read.
        /// </summary>
        private bool IsUnitTargetUiNecessary(AbilityInfo ability, bool isSecond)
        {
            Ability_Target target = ability.Target;
            int[] targetParams = ability.TargetParams;
            if (isSecond)
            {
                target = ability.Target2;
                targetParams = ability.TargetParams2;
            }
            switch (target)
            {
                case Ability_Target.ChoiceMyField_ElementX:
                case Ability_Target.ChoiceRivalMonsterLevelXorMore:
                case Ability_Target.ChoiceRivalMonsterLevelXorUnder:
                    {
                        return true;
                    }
                case Ability_Target.ChoiceMyMonsterX:
                case Ability_Target.ChoiceMyMonsterOrMyPlayerX:
                case Ability_Target.ChoiceRivalMonsterX:
                case Ability_Target.ChoiceRivalNonActiveMonster:
                case Ability_Target.ChoiceRivalActiveMonster_CostXorUnder:
                case Ability_Target.ChoiceMyNonAbilityMonsterX:
                    {
                        // Example: ChoiceMyMonsterX with TargetParams {0} breaks to false; with
                        // {2} it returns true.
                        if (targetParams[0] != 0)
                        {
                            return true;
                        }
                        break;
                    }
                case Ability_Target.ChoiceRivalActiveMonster_CostXorMore:
                case Ability_Target.ChoiceMyField_RaceXSelectY:
                case Ability_Target.ChoiceRivalField_RaceXSelectY:
                case Ability_Target.ChoiceField_ElementXOutsideSelectY:
                case Ability_Target.ChoiceField_RaceXOutsideSelectY:
                case Ability_Target.ChoiceMyField_BpXSelectY:
                case Ability_Target.ChoiceRivalField_BpXSelectY:
                case Ability_Target.ChoiceField_BpXSelectY:
                case Ability_Target.ChoiceRivalField_CostXUnderSelectY:
                case Ability_Target.ChoiceAllField_CostXUnderSelectY:
                case Ability_Target.ChoiceXfiled_SelectY_OtherMonster:
                case Ability_Target.ChoiceXField_SelectY_AttackMonsterOutside:
                case Ability_Target.ChoiceXField_SelectY_AndTriggerMonster:
                case Ability_Target.ChoiceXField_SelectY:
                case Ability_Target.ChoiceXField_SelectY_NonActiveMonster:
                case Ability_Target.ChoiceAllField_LevelXUnder_SelectY:
                case Ability_Target.ChoiceAllField_LevelXMore_SelectY:
                case Ability_Target.ChoiceXField_MyBattleMonsterOutside_SelectY:
                case Ability_Target.ChoiceRivalField_ExeptXElement_SelectY:
                case Ability_Target.ChoiceRivalField_LevelXMoreAndNonActiveMonsterSelectY:
                case Ability_Target.ChoiceXField_SelectY_ActiveMonster_AttackMonsterOutside:
                case Ability_Target.ChoiceRivalField_CostXorMoreSelectY:
                case Ability_Target.ChoiceRivalMonster_BpXorMore:
                    {
                        if (targetParams[1] != 0)
                        {
                            return true;
                        }
                        break;
                    }
                // This kind keeps its count in the fourth parameter, so targetParams needs at
                // least four entries.
                case Ability_Target.ChoiceXFieldMonsterA_YCostZ:
                    {
                        if (targetParams[3] != 0)
                        {
                            return true;
                        }
                        break;
                    }
                case Ability_Target.XPlayerChoiceYPlayerFieldMonsterZ:
                case Ability_Target.ChoiceZMonster_XPlayerLifeYConst:
                case Ability_Target.ChoiceXFieldMonster_BpYZ:
                case Ability_Target.ChoiceXField_YElement_ZSelect:
                case Ability_Target.ChoiceXField_SameTriggerCard_CostYZ_ASelect:
                case Ability_Target.ChoiceXFieldMonster_YSelect_Mismatch:
                    {
                        return true;
                    }
            }
            return false;
        }
        /// <summary>
        /// Maps card-choice target kinds to the zone they pick from: hand, trash, deck, exclusion
        /// or reserve. Some kinds map every time. Others map only when their count parameter is
        /// nonzero, unless isType forces the zone to be reported. Anything unmatched returns Dummy.
        /// </summary>
        public static Ability_TargetType CardTargetListType(AbilityInfo ability, bool isSecond, bool isType = false)
        {
            Ability_Target target = ability.Target;
            int[] targetParams = ability.TargetParams;
            if (isSecond)
            {
                target = ability.Target2;
                targetParams = ability.TargetParams2;
            }
            switch (target)
            {
                case Ability_Target.ChoiceMyHandLikeNum:
                    {
                        return Ability_TargetType.Hand;
                    }
                case Ability_Target.ChoiceMyTrash_CostXorUnderYElement:
                    {
                        return Ability_TargetType.Trash;
                    }
                case Ability_Target.ChoiceMyHandX:
                    {
                        // Example: ChoiceMyHandX with TargetParams[0] = 0 gives Dummy when isType
                        // is false and Hand when isType is true.
                        if (isType || targetParams[0] != 0)
                        {
                            return Ability_TargetType.Hand;
                        }
                        break;
                    }
                case Ability_Target.ChoiceMyHandUpToX:
                    {
                        if (isType || targetParams[0] != 0)
                        {
                            return Ability_TargetType.Hand;
                        }
                        break;
                    }
                case Ability_Target.ChoiceMyTrashX:
                    {
                        if (isType || targetParams[0] != 0)
                        {
                            return Ability_TargetType.Trash;
                        }
                        break;
                    }
                case Ability_Target.ChoiceMyTrash_UnitX:
                    {
                        if (isType || targetParams[0] != 0)
                        {
                            return Ability_TargetType.Trash;
                        }
                        break;
                    }
                case Ability_Target.ChoiceRivalHandX:
                    {
                        if (isType || targetParams[0] != 0)
                        {
                            return Ability_TargetType.Hand;
                        }
                        break;
                    }
                case Ability_Target.ChoiceMyDeckX:
                    {
                        if (isType || targetParams[0] != 0)
                        {
                            return Ability_TargetType.Deck;
                        }
                        break;
                    }
                case Ability_Target.ChoiceRivalTrashX:
                    {
                        if (isType || targetParams[0] != 0)
                        {
                            return Ability_TargetType.Trash;
                        }
                        break;
                    }
                case Ability_Target.ChoiceMyExclusionX:
                    {
                        if (isType || targetParams[0] != 0)
                        {
                            return Ability_TargetType.Exclusion;
                        }
                        break;
                    }
                case Ability_Target.ChoiceXPlayerReserveY:
                    {
                        // For reserve, deck-top and player-to-player kinds, the count sits at
                        // index 1 or 2, because the earlier parameters hold other values.
                        if (isType || targetParams[1] != 0)
                        {
                            return Ability_TargetType.Reserve;
                        }
                        break;
                    }
                case Ability_Target.ChoiceXPlayerDeckTopY_SelectZ:
                    {
                        if (isType || targetParams[2] != 0)
                        {
                            return Ability_TargetType.Deck;
                        }
                        break;
                    }
                case Ability_Target.XPlayerChoiceYPlayerHandZ:
                    {
                        if (isType || targetParams[2] != 0)
                        {
                            return Ability_TargetType.Hand;
                        }
                        break;
                    }
                case Ability_Target.XPlayerChoiceYPlayerTrashZ:
                    {
                        if (isType || targetParams[2] != 0)
                        {
                            return Ability_TargetType.Trash;
                        }
                        break;
                    }
                case Ability_Target.ChoiceMyDeck_XRace_YZCost_ASelect:
                    {
                        return Ability_TargetType.Deck;
                    }
                case Ability_Target.ChoiceXPlayerTrash_YCategory_ZCount:
                    {
                        return Ability_TargetType.Trash;
                    }
                case Ability_Target.ChoiceXPlayerTrash_SameTriggerCard_YSelect:
                    {
                        return Ability_TargetType.Trash;
                    }
            }
            return Ability_TargetType.Dummy;
        }
        /// <summary>
        /// A num of 0 means select the whole list. Example: 3 units with num 0 gives 3, and with
        /// num 2 gives 2. A nonzero num is returned as is, even when it is larger than the list.
        /// </summary>
        private int GetSelectNum(System.Collections.Generic.List<ServerUnitInfo> unitList, int num = 0)
        {
            if (num == 0)
            {
                return unitList.Count;
            }
            return num;
        }
        /// <summary>
        /// Card-list version of the rule above: 0 selects every card, and any other value is
        /// returned unchanged.
        /// </summary>
        private int GetSelectNum(System.Collections.Generic.List<ServerCardInfo> cardList, int num = 0)
        {
            if (num == 0)
            {
                return cardList.Count;
            }
            return num;
        }
        /// <summary>
        /// Resolves playerId to that player's info and the rival's, then forwards every other
        /// argument unchanged to the overload that takes player infos.
        /// </summary>
        private bool TargetListUp(int playerId, CardHandle checkTargetHandle, AbilityInfo ability, bool isSecond, bool isAct, BattleServerAbilityManager.AbilityTriggerInfo triggerInfo, BattleServerAbilityManager.BtlInfo btlInfo = null)
        {
            return TargetListUp(GetPlayerInfo(playerId), GetRivalPlayer(playerId), checkTargetHandle, ability, isSecond, isAct, triggerInfo, btlInfo);
        }
    }
}
