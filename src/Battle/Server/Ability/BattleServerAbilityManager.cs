/*
 * Decides whether one ability condition holds for the current check and returns true or false.
 * CheckActivateCondition switches on cond.CondType. The cases read the trigger context in
 * checkInfo (timing, trigger kind, user and trigger card handles, player turn slots), the two
 * players' fields, and battle state shared across the manager: OrgPlayerId, OrgAtkIndex,
 * OrgBlkIndex, m_Ability, m_OldAbility and the global BattleServer.Instance.BattleInfo.
 * Thresholds, player selectors and comparison operators come from cond.CondParams, and their
 * meaning depends on the condition type. Counting cases fill a fresh list with the Get...List
 * helpers of this partial class and compare its Count; a case that does not return true breaks to
 * the final false.
 */
using System;
using System.Collections.Generic;
using Alralin.Modules.StaticData.Types;

namespace Battle.Server.Ability
{
	/// <summary>
	/// Battle ability manager. 能力管理クラス
	/// </summary>
	public partial class BattleServerAbilityManager
	{
        /// <summary>
        /// selfPlayer is the player who owns the ability and oppoPlayer is the rival. Many cases
        /// compare GetPlayerId(checkInfo.UserPlayerTurn) with OrgPlayerId to tell whether the owner
        /// is the side whose unit sits at OrgAtkIndex (the attacking side) or the other side (whose
        /// unit sits at OrgBlkIndex). Cases index cond.CondParams directly, up to index 2, so a
        /// condition record must carry as many parameters as its case reads.
        /// </summary>
        bool CheckActivateCondition(CheckInfo checkInfo, ServerPlayerInfo selfPlayer, ServerPlayerInfo oppoPlayer, CCond cond)
        {
            // Both fields are fetched once, before the switch, so every case that counts units on
            // either side reads the same two UnitList instances.
            ServerFieldInfo selfField = selfPlayer.FieldInfo;
            ServerFieldInfo oppoField = oppoPlayer.FieldInfo;

            // A case either returns true at once or breaks to the shared return false at the end.
            // MyActiveBattle and DuelXPlayerMonsterDeath are the exceptions: they return a
            // computed bool and can therefore return false from inside the case.
            switch (cond.CondType) {
			// NotPass breaks straight to the final false. UnConditional, just below, returns true
			// without reading any state.
			case Ability_Condition.NotPass:
				break;
			case Ability_Condition.UnConditional:
				return true;
			// Passes when the card being summoned, by a normal summon or by an ability, is the
			// ability's own card (UserHandle equals TriggerCardHandle) and the owner is on the
			// OrgPlayerId side.
			case Ability_Condition.MySummon:
                if (checkInfo.Timing == Ability_Timing.Summon ||
					checkInfo.Timing == Ability_Timing.AbilitySummon) {
                    if (checkInfo.UserHandle == checkInfo.TriggerCardHandle &&
                        GetPlayerId(checkInfo.UserPlayerTurn) == OrgPlayerId) {
                        return true;
                    }
                }
                break;
			// Same shape as MySummon, but only for the Evolution timing: the evolving card must be
			// the ability's own card, owned by the OrgPlayerId side.
			case Ability_Condition.MyEvolution:
                if (checkInfo.Timing == Ability_Timing.Evolution &&
                    checkInfo.UserHandle == checkInfo.TriggerCardHandle &&
                    GetPlayerId(checkInfo.UserPlayerTurn) == OrgPlayerId) {
                    return true;
                }
                break;
			// Any of the three attack timings qualify, but only for the unit at OrgAtkIndex on the
			// OrgPlayerId side, which means only the attacker's own ability passes.
			case Ability_Condition.MyAttack:
				if (checkInfo.Timing == Ability_Timing.AttackDecide ||
					checkInfo.Timing == Ability_Timing.PreDuel ||
					checkInfo.Timing == Ability_Timing.PostDuel) {
					if (GetPlayerId(checkInfo.UserPlayerTurn) == OrgPlayerId &&
						checkInfo.UserHandle == OrgAtkIndex) {
						return true;
					}
				}
                break;
			// Requires a monster-triggered ability owned by the side other than OrgPlayerId whose
			// own handle is OrgBlkIndex. That unit is then read from the owner's field and must
			// have IsBlock set. Timing is not examined in this case.
			case Ability_Condition.MyBlock:
				if (checkInfo.Trigger == Ability_TriggerType.Monster &&
					GetPlayerId(checkInfo.UserPlayerTurn) != OrgPlayerId) {
					if (checkInfo.UserHandle == OrgBlkIndex) {
						ServerUnitInfo unit = GetPlayerInfo(GetPlayerId(checkInfo.UserPlayerTurn)).FieldInfo.GetUnit(checkInfo.UserHandle);
						if (unit.IsBlock) {
							return true;
						}								
					}
				}
				break;
			// Passes for either duel participant at the listed timings. Because && binds tighter
			// than ||, the test reads as two complete clauses: the attacking side's unit at
			// OrgAtkIndex, or the other side's unit at OrgBlkIndex.
			case Ability_Condition.MyBattle:
                if (checkInfo.Trigger == Ability_TriggerType.Monster) {
                    if (checkInfo.Timing == Ability_Timing.PreDuel ||
                        checkInfo.Timing == Ability_Timing.PostDuel ||
                        checkInfo.Timing == Ability_Timing.BattleDeath ||
                        checkInfo.Timing == Ability_Timing.AttackDecide) {
						if (GetPlayerId(checkInfo.UserPlayerTurn) == OrgPlayerId && checkInfo.UserHandle == OrgAtkIndex ||
							GetPlayerId(checkInfo.UserPlayerTurn) != OrgPlayerId && checkInfo.UserHandle == OrgBlkIndex) {
							return true;
						}
					}
                }
                break;
			// OverClock counterpart of MyEvolution: the overclocked card must be the ability's own
			// card on the OrgPlayerId side.
			case Ability_Condition.MyOverClock:
                if (checkInfo.Timing == Ability_Timing.OverClock &&
                    checkInfo.UserHandle == checkInfo.TriggerCardHandle &&
                    GetPlayerId(checkInfo.UserPlayerTurn) == OrgPlayerId) {
                    return true;
                }
                break;
			// The dying card must be the ability's own card. It is then looked up again on its
			// owner's field; a unit no longer found there gives null and fails, and a found unit
			// must also carry IsDead.
			case Ability_Condition.MyDeath:
                if (checkInfo.Timing == Ability_Timing.BattleDeath || checkInfo.Timing == Ability_Timing.AbilityDeath) {
                    if (checkInfo.TriggerCardHandle == checkInfo.UserHandle) {
						ServerUnitInfo unit = GetPlayerInfo(GetPlayerId(checkInfo.UserPlayerTurn)).FieldInfo.GetUnit(checkInfo.UserHandle);
						if (unit != null &&
                            unit.IsDead) {
                            return true;
                        }
                    }
                }
                break;
			// The self count includes the ability's own unit, which is why the self side needs
			// more than one unit but the rival side only one. Example: self 1 and rival 0 fails;
			// self 2, or self 1 and rival 1, passes.
			case Ability_Condition.ExistOtherMonster:
                if (checkInfo.Trigger == Ability_TriggerType.Monster) {
                    if (selfField.UnitList.Count > 1 || oppoField.UnitList.Count > 0) {
                        return true;
                    }
                }
                break;
			// Compares the turn player recorded in ProgressInfo.Turn with the owner's turn slot.
			// RivalTurn further down is its exact inverse.
			case Ability_Condition.MyTurn:
                if (BattleServer.Instance.BattleInfo.ProgressInfo.Turn == checkInfo.UserPlayerTurn) {
                    return true;
                }
                break;
			// Any monster summoned at the normal Summon timing (AbilitySummon does not qualify) by
			// the same player as the ability owner, the owner's own card included.
			case Ability_Condition.MyFieldSummon:
                if (checkInfo.Trigger == Ability_TriggerType.Monster &&
                    checkInfo.Timing == Ability_Timing.Summon &&
                    checkInfo.TriggerPlayer == checkInfo.UserPlayerTurn) {
                    return true;
                }
                break;
			// Evolution counterpart of MyFieldSummon: any evolution by the ability owner's player,
			// including the owner's own card.
			case Ability_Condition.MyFieldEvolution:
                if (checkInfo.Trigger == Ability_TriggerType.Monster &&
                    checkInfo.Timing == Ability_Timing.Evolution &&
                    checkInfo.TriggerPlayer == checkInfo.UserPlayerTurn) {
                    return true;
                }
                break;
			// Unlike MyAttack, the ability's own handle is not compared. Any ability of the
			// attacking side passes when the trigger card is the attacker at OrgAtkIndex and that
			// unit is still on the owner's field.
			case Ability_Condition.MyMonsterAttack:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					if (checkInfo.Timing == Ability_Timing.AttackDecide ||
						checkInfo.Timing == Ability_Timing.PreDuel ||
						checkInfo.Timing == Ability_Timing.PostDuel) {
						if (GetPlayerId(checkInfo.UserPlayerTurn) == OrgPlayerId && checkInfo.TriggerCardHandle == OrgAtkIndex && selfField.GetUnit(OrgAtkIndex) != null) {
							return true;
						}
					}
				}
                break;
			// Looks at the defending side: the owner must not be on the OrgPlayerId side and
			// checkInfo.BattleInfo must record a blocker handle.
			case Ability_Condition.MyMonsterBlock:
				if (checkInfo.Trigger == Ability_TriggerType.Monster &&
					GetPlayerId(checkInfo.UserPlayerTurn) != OrgPlayerId &&
                    checkInfo.BattleInfo.BlkHandle != CardHandle.None) {
					// With CondParams[0] == 1, the blocker's own ability is excluded, so only
					// other units on the defending side can pass. Any other value lets the
					// blocker's own ability pass too.
					if ((cond.CondParams[0] == 1 && checkInfo.UserHandle == OrgBlkIndex)) {
						break;
					}
					// The blocker is read from the owner's field at OrgBlkIndex; it must still be
					// there for the case to pass.
					ServerUnitInfo unit = GetPlayerInfo(GetPlayerId(checkInfo.UserPlayerTurn)).FieldInfo.GetUnit(OrgBlkIndex);
					if (unit != null) {
						return true;
					}
				}
				break;
			// Only checks that the owner's side has a participant in the current duel at the
			// listed timings: OrgAtkIndex for the attacking side, OrgBlkIndex for the other. The
			// ability's own handle plays no part.
			case Ability_Condition.MyMonsterBattle:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					if (checkInfo.Timing == Ability_Timing.PreDuel ||
						checkInfo.Timing == Ability_Timing.PostDuel ||
						checkInfo.Timing == Ability_Timing.AttackDecide ||
						checkInfo.Timing == Ability_Timing.BattleDeath) {
						if (GetPlayerId(checkInfo.UserPlayerTurn) == OrgPlayerId) {
                            if(OrgAtkIndex != CardHandle.None) {
                                return true;
                            }
						}
						else {
                            if (OrgBlkIndex != CardHandle.None) {
                                return true;
                            }
						}
					}
				}
				break;
			// Reads the global BattleResult after the duel. WIN_ATK passes abilities of the
			// attacking (OrgPlayerId) side, WIN_BLK those of the other side. DRAW and any other
			// result fail.
			case Ability_Condition.MyMonsterWin:
				if (checkInfo.Trigger == Ability_TriggerType.Monster &&
					checkInfo.Timing == Ability_Timing.PostDuel) {
					switch (BattleServer.Instance.BattleInfo.BattleResult) {
					case ServerBattleInfo.Result.WIN_ATK:
						if (GetPlayerId(checkInfo.UserPlayerTurn) == OrgPlayerId) {
							return true;
						}
						break;
					case ServerBattleInfo.Result.WIN_BLK:
						if (GetPlayerId(checkInfo.UserPlayerTurn) != OrgPlayerId) {
							return true;
						}
						break;
                    case ServerBattleInfo.Result.DRAW:
                    default:
						break;
					}
				}
				break;
			// Has no trigger or timing filter: any ability of the OrgPlayerId side passes while
			// IsDirectAttack reports a direct attack. RivalDirectAttack further down is the mirror
			// for the other side.
			case Ability_Condition.MyMonsterDirectAttack:
				if (GetPlayerId(checkInfo.UserPlayerTurn) == OrgPlayerId &&
					IsDirectAttack()) {
					return true;
				}
				break;
			// Any monster of the owner's side that dies in battle or by an ability qualifies, not
			// only the ability's own card, because TriggerPlayer is compared with the owner's turn
			// slot rather than the handles.
			case Ability_Condition.MyMonsterDeath:
				if (checkInfo.Timing == Ability_Timing.BattleDeath ||
					checkInfo.Timing == Ability_Timing.AbilityDeath) {
					if (checkInfo.TriggerPlayer == checkInfo.UserPlayerTurn &&
						checkInfo.Trigger == Ability_TriggerType.Monster) {
						return true;
					}
				}
				break;
			// The count includes the ability's own unit when it is on the field. Example:
			// CondParams[0] = 2 with two units on the owner's field passes.
			case Ability_Condition.ExistMyFieldMonster:
                if (selfField.UnitList.Count >= cond.CondParams[0]) {
                    return true;
                }
                break;
			// Each colour case filters the owner's field into a new list by element with Op.Equal
			// and compares the count with CondParams[0]. The four colour cases differ only in the
			// CardColor they pass.
			case Ability_Condition.ExistMyRedMonsterX:
				{
					List<ServerUnitInfo> rets = new List<ServerUnitInfo>();

					GetUnitListByElem(selfField.UnitList, rets, CardColor.Red, Op.Equal);
                    if (rets.Count >= cond.CondParams[0]) {
                        return true;
                    }
				}
                break;
			case Ability_Condition.ExistMyYellowMonsterX:
				{
					List<ServerUnitInfo> rets = new List<ServerUnitInfo>();

					GetUnitListByElem(selfField.UnitList, rets, CardColor.Yellow, Op.Equal);
                    if (rets.Count >= cond.CondParams[0]) {
                        return true;
                    }
				}
                break;
			case Ability_Condition.ExistMyBlueMonsterX:
				{
					List<ServerUnitInfo> rets = new List<ServerUnitInfo>();

					GetUnitListByElem(selfField.UnitList, rets, CardColor.Blue, Op.Equal);
                    if (rets.Count >= cond.CondParams[0]) {
                        return true;
                    }
				}
                break;
			case Ability_Condition.ExistMyGreenMonsterX:
				{
					List<ServerUnitInfo> rets = new List<ServerUnitInfo>();

					GetUnitListByElem(selfField.UnitList, rets, CardColor.Green, Op.Equal);
                    if (rets.Count >= cond.CondParams[0]) {
                        return true;
                    }
				}
                break;
			// GetUnitListByActive is called with false for the active flag, and any single match
			// passes; no parameter threshold is read.
			case Ability_Condition.ExistMyMonsterNonActive:
				{
					List<ServerUnitInfo> rets = new List<ServerUnitInfo>();

                    GetUnitListByActive(selfField.UnitList, rets, false, false);
                    if (rets.Count > 0) {
                        return true;
                    }
				}
                break;
			// Limited to monster- or hand-triggered abilities. The non-active list is passed as
			// both source and destination of the element filter, with CondParams[0] cast to
			// CardColor, and any remaining unit passes.
			case Ability_Condition.ExistMyMonsterNonActiveXElem:
                if (checkInfo.Trigger == Ability_TriggerType.Monster ||
                    checkInfo.Trigger == Ability_TriggerType.Hand) {
					List<ServerUnitInfo> rets = new List<ServerUnitInfo>();

                    GetUnitListByActive(selfField.UnitList, rets, false, false);
                    GetUnitListByElem(rets, rets, (CardColor)cond.CondParams[0], Op.Equal);
                    if (rets.Count > 0) {
                        return true;
                    }
				}
                break;
			// Hand cards of the owner are gathered and counted against CondParams[0] as a minimum.
			// ExistMyHandXorUnder below uses <= instead, so there CondParams[0] = 0 passes only
			// with an empty hand.
			case Ability_Condition.ExistMyHandX:
				{
					List<ServerCardInfo> rets = new List<ServerCardInfo>();

					GetCardInfoList(selfPlayer, Ability_TargetType.Hand, rets, true, true);
                    if (rets.Count >= cond.CondParams[0]) {
                        return true;
                    }
				}
                break;
			case Ability_Condition.ExistMyHandXorUnder:
				{
					List<ServerCardInfo> rets = new List<ServerCardInfo>();

					GetCardInfoList(selfPlayer, Ability_TargetType.Hand, rets, true, true);
                    if (rets.Count <= cond.CondParams[0]) {
                        return true;
                    }
				}
                break;
			// Same counting as ExistMyHandX, but over the owner's trash.
			case Ability_Condition.ExistMyTrashX:
				{
					List<ServerCardInfo> rets = new List<ServerCardInfo>();

					GetCardInfoList(selfPlayer, Ability_TargetType.Trash, rets, true, true);
                    if (rets.Count >= cond.CondParams[0]) {
                        return true;
                    }
				}
                break;
			// Passes when Lp is at or below the threshold. Example: with CondParams[0] = 5 it
			// passes at Lp 5 and fails at Lp 6.
			case Ability_Condition.PlayerLifeXorUnder:
                if (selfPlayer.Lp <= cond.CondParams[0]) {
                    return true;
                }
                break;
			case Ability_Condition.RivalTurn:
                if (BattleServer.Instance.BattleInfo.ProgressInfo.Turn != checkInfo.UserPlayerTurn) {
                    return true;
                }
                break;
			// Rival unit count against a minimum; CondParams[0] = 0 passes even on an empty rival
			// field.
			case Ability_Condition.ExistRivalFieldMonster:
                if (oppoField.UnitList.Count >= cond.CondParams[0]) {
                    return true;
                }
                break;
			// Counts rival units that GetUnitListByActive matches with the active flag true. It is
			// limited to monster- or hand-triggered abilities and needs at least CondParams[0] of
			// them.
			case Ability_Condition.ExistRivalActiveMonsterX:
                if (checkInfo.Trigger == Ability_TriggerType.Monster ||
                    checkInfo.Trigger == Ability_TriggerType.Hand) {
					List<ServerUnitInfo> rets = new List<ServerUnitInfo>();

					GetUnitListByActive(oppoField.UnitList, rets, true, false);
                    if (rets.Count >= cond.CondParams[0]) {
                        return true;
                    }
				}
                break;
			// Inverse filter of the previous case on the rival field; any single match passes
			// without a threshold.
			case Ability_Condition.ExistRivalNonActiveMonster:
				{
					List<ServerUnitInfo> rets = new List<ServerUnitInfo>();

					GetUnitListByActive(oppoField.UnitList, rets, false, false);
                    if (rets.Count > 0) {
                        return true;
                    }
				}
                break;
			// Rival units filtered by level with Op.GrEq against CondParams[0]; one match is
			// enough.
			case Ability_Condition.ExistRivalMonsterLevelXorMore:
                if (checkInfo.Trigger == Ability_TriggerType.Monster ||
                    checkInfo.Trigger == Ability_TriggerType.Hand) {
					List<ServerUnitInfo> rets = new List<ServerUnitInfo>();

                    GetUnitListByLevel(oppoField.UnitList, rets, cond.CondParams[0], Op.GrEq);
                    if (rets.Count > 0) {
                        return true;
                    }
				}
                break;
			case Ability_Condition.ExistRivalHandX:
				{
					List<ServerCardInfo> rets = new List<ServerCardInfo>();

					GetCardInfoList(oppoPlayer, Ability_TargetType.Hand, rets, true, true);
                    if (rets.Count >= cond.CondParams[0]) {
                        return true;
                    }
				}
                break;
			// Any card in the rival's reserve passes, for monster- or hand-triggered abilities
			// only.
			case Ability_Condition.ExistRivalReserveCard:
                if (checkInfo.Trigger == Ability_TriggerType.Monster ||
                    checkInfo.Trigger == Ability_TriggerType.Hand) {
					List<ServerCardInfo> rets = new List<ServerCardInfo>();

					GetCardInfoList(oppoPlayer, Ability_TargetType.Reserve, rets, true, true);
                    if (rets.Count > 0) {
                        return true;
                    }
				}
                break;
			// Looks up the other duel unit on the rival field through GetOpponent. It passes when
			// that unit exists and its base category is Monster or EvoMonster.
			case Ability_Condition.MonsterBattle:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					ServerUnitInfo unit = GetPlayerInfo(GetOpponentId(checkInfo.UserPlayerTurn)).FieldInfo.GetUnit(GetOpponent(checkInfo));
					if (unit != null) {
						if (unit.CardInfo.BaseCardInfo.Category == CardCategory.Monster ||
							unit.CardInfo.BaseCardInfo.Category == CardCategory.EvoMonster) {
							return true;
						}
					}
				}
				break;
			// Compares current BP, GetBp(true), of the owner's duel unit at GetProponent with the
			// rival duel unit at GetOpponent. Only strictly greater rival BP passes, so equal BP
			// fails.
			case Ability_Condition.BpIsLowerThanRivalMonster:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					ServerUnitInfo selfUnit = GetPlayerInfo(GetPlayerId(checkInfo.UserPlayerTurn)).FieldInfo.GetUnit(GetProponent(checkInfo));
					ServerUnitInfo oppoUnit = GetPlayerInfo(GetOpponentId(checkInfo.UserPlayerTurn)).FieldInfo.GetUnit(GetOpponent(checkInfo));
					if (oppoUnit != null) {
						if (oppoUnit.GetBp(true) > selfUnit.GetBp(true)) {
							return true;
						}
					}
				}
				break;
			// Sums both fields' unit counts. Example: self 2 plus rival 1 with CondParams[0] = 3
			// passes.
			case Ability_Condition.ExistSomeonesMonsterX:
                if (checkInfo.Trigger == Ability_TriggerType.Monster ||
                    checkInfo.Trigger == Ability_TriggerType.Hand) {
                    if (selfField.UnitList.Count + oppoField.UnitList.Count >= cond.CondParams[0]) {
                        return true;
                    }
                }
                break;
			// At Summon or Evolution timing, CondParams[0] selects whose appearance counts: 0 the
			// OrgPlayerId side, 1 the other side, 2 anyone, 3 the ability's own card on the
			// OrgPlayerId side, 4 any other card on that side. Any other value fails.
			case Ability_Condition.MonsterAppear:
				if (checkInfo.Timing == Ability_Timing.Summon ||
					checkInfo.Timing == Ability_Timing.Evolution) {
					switch (cond.CondParams[0]) {
					case 0:
						if (GetPlayerId(checkInfo.UserPlayerTurn) == OrgPlayerId) {
							return true;
						}
						break;
					case 1:
						if (GetPlayerId(checkInfo.UserPlayerTurn) != OrgPlayerId) {
							return true;
						}
						break;
					case 2:
						return true;
					case 3:
						if (checkInfo.UserHandle == checkInfo.TriggerCardHandle &&
							GetPlayerId(checkInfo.UserPlayerTurn) == OrgPlayerId) {
							return true;
						}
						break;
					case 4:
						if (checkInfo.UserHandle != checkInfo.TriggerCardHandle &&
							GetPlayerId(checkInfo.UserPlayerTurn) == OrgPlayerId) {
							return true;
						}
						break;
					}
				}
				break;
			// After a duel that is not a direct attack, the attacker is read from OrgPlayerId's
			// field and the blocker from the rival's via GetRivalPlayer. The ability's own unit
			// must be the participant on its side and still be found on the field, while the other
			// participant must be missing or IsDead.
			case Ability_Condition.MyWin:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					if (checkInfo.Timing == Ability_Timing.PostDuel ||
						checkInfo.Timing == Ability_Timing.BattleDeath) {
						if (!IsDirectAttack()) {
							ServerUnitInfo attacker = GetPlayerInfo(OrgPlayerId).FieldInfo.GetUnit(OrgAtkIndex);
							ServerUnitInfo blocker = GetRivalPlayer(OrgPlayerId).FieldInfo.GetUnit(OrgBlkIndex);

							if (GetPlayerId(checkInfo.UserPlayerTurn) == OrgPlayerId &&
								checkInfo.UserHandle == OrgAtkIndex) {
								if (attacker != null) {
									if (blocker == null ||
                                        blocker.IsDead) {
										return true;
									}										
								}
							}
							else if (GetPlayerId(checkInfo.UserPlayerTurn) != OrgPlayerId &&
								checkInfo.UserHandle == OrgBlkIndex) {
								if (blocker != null) {
									if (attacker == null ||
                                        attacker.IsDead) {
										return true;
									}										
								}
							}
						}
					}
				}
				break;
			// Mirror of MyMonsterDirectAttack for abilities on the side other than OrgPlayerId.
			case Ability_Condition.RivalDirectAttack:
				if (GetPlayerId(checkInfo.UserPlayerTurn) != OrgPlayerId &&
					IsDirectAttack())
					return true;
				break;
			// Rival units filtered by BP with Op.LeEq; one match at or below CondParams[0] passes.
			// The next case is the Op.GrEq form.
			case Ability_Condition.ExistRivalMonsterBpXorUnder:
				if (checkInfo.Trigger == Ability_TriggerType.Monster ||
					checkInfo.Trigger == Ability_TriggerType.Hand) {
					List<ServerUnitInfo> rets = new List<ServerUnitInfo>();

					GetUnitListByBP(oppoField.UnitList, rets, cond.CondParams[0], Op.LeEq);
					if (rets.Count > 0) {
						return true;
					}
				}
                break;
			case Ability_Condition.ExistRivalMonsterBpXorMore:
				if (checkInfo.Trigger == Ability_TriggerType.Monster ||
					checkInfo.Trigger == Ability_TriggerType.Hand) {
					List<ServerUnitInfo> rets = new List<ServerUnitInfo>();

					GetUnitListByBP(oppoField.UnitList, rets, cond.CondParams[0], Op.GrEq);
					if (rets.Count > 0) {
						return true;
					}
				}
                break;
			// CondParams[0] is the CardRace and CondParams[1] the minimum number of the owner's
			// units with that race.
			case Ability_Condition.ExistMyRaceXMonstersYorMore:
				{
					List<ServerUnitInfo> rets = new List<ServerUnitInfo>();

					GetUnitListByRace(selfField.UnitList, rets, (CardRace)cond.CondParams[0], Op.Equal);
					if (rets.Count >= cond.CondParams[1]) {
						return true;
					}
				}
                break;
			// GetFieldTriggerUnit resolves the trigger unit on the field chosen by CondParams[0].
			// Its base race, cast to int, must equal CondParams[1]; an unresolved trigger fails.
			case Ability_Condition.TriggerMonsterIsXPlayersYRace:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					ServerUnitInfo triggerCard = GetFieldTriggerUnit((int)cond.CondParams[0], checkInfo.TriggerCardHandle, checkInfo);
					if (triggerCard != null) {
						if ((int)triggerCard.CardInfo.BaseCardInfo.Race == cond.CondParams[1]) {
							return true;
						}
					}
				}
				break;
			// CondParams[0] picks the owner (0), the rival (1) or both (2), and the chosen hand
			// must hold at most CondParams[1] cards. In case 2 the owner's hand is checked first
			// and the rival's lookup goes into the same rets list.
			case Ability_Condition.XPlayer_HandCardYUnder:
				{
					List<ServerCardInfo> rets = new List<ServerCardInfo>();
					switch (cond.CondParams[0]) {
					case 0:
						GetCardInfoList(selfPlayer, Ability_TargetType.Hand, rets, true, true);
						if (rets.Count <= cond.CondParams[1]) {
							return true;
						}
						break;
					case 1:
						GetCardInfoList(oppoPlayer, Ability_TargetType.Hand, rets, true, true);
						if (rets.Count <= cond.CondParams[1]) {
							return true;
						}
						break;
					case 2:
						GetCardInfoList(selfPlayer, Ability_TargetType.Hand, rets, true, true);
						if (rets.Count <= cond.CondParams[1]) {
							return true;
						}
						GetCardInfoList(oppoPlayer, Ability_TargetType.Hand, rets, true, true);
						if (rets.Count <= cond.CondParams[1]) {
							return true;
						}
						break;
					}
				}
				break;
			// CheckType applies the operator in CondParams[1] to the rival duel unit's level and
			// CondParams[0]; a result above zero passes. multi is a ref argument that this case
			// does not read afterwards.
			case Ability_Condition.DuelMonsterLevelXY:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					ServerUnitInfo oppoUnit = GetPlayerInfo(GetOpponentId(checkInfo.UserPlayerTurn)).FieldInfo.GetUnit(GetOpponent(checkInfo));
					int multi = 0;
					if (oppoUnit != null) {
						if (CheckType((Op)cond.CondParams[1], oppoUnit.Lv, cond.CondParams[0], ref multi) > 0) {
							return true;
						}
					}
				}
				break; 
			// A unit counts as plain here when IsHaveAbility returns false. CondParams[0] chooses
			// the owner's duel unit (0), the rival's (1) or either one (2); a missing unit never
			// passes.
			case Ability_Condition.XPlayerDuelMonsterIsVanilla:
				if (checkInfo.Trigger == Ability_TriggerType.Monster ||
					checkInfo.Trigger == Ability_TriggerType.Hand) {
					ServerUnitInfo selfUnit = GetPlayerInfo(GetPlayerId(checkInfo.UserPlayerTurn)).FieldInfo.GetUnit(GetProponent(checkInfo));
					ServerUnitInfo oppoUnit = GetPlayerInfo(GetOpponentId(checkInfo.UserPlayerTurn)).FieldInfo.GetUnit(GetOpponent(checkInfo));
					switch (cond.CondParams[0]) {
					case 0:
						if (selfUnit != null) {
							if (!IsHaveAbility(selfUnit)) {
								return true;
							}
						}
						break;
					case 1:
						if (oppoUnit != null) {
							if (!IsHaveAbility(oppoUnit)) {
								return true;
							}
						}
						break;
					case 2:
						if ((selfUnit != null && !IsHaveAbility(selfUnit)) ||
							(oppoUnit != null && !IsHaveAbility(oppoUnit))) {
							return true;
						}
						break;
					}
				}
				break;
			// CondParams[0] selects self (0), rival (1) or both fields (2). Units with level at or
			// below CondParams[1] go into one list, and any match passes.
			case Ability_Condition.XField_LevelYUnder:
				{
					List<ServerUnitInfo> rets = new List<ServerUnitInfo>();

					switch (cond.CondParams[0]) {
					case 0:
						GetUnitListByLevel(selfField.UnitList, rets, cond.CondParams[1], Op.LeEq);
						break;
					case 1:
						GetUnitListByLevel(oppoField.UnitList, rets, cond.CondParams[1], Op.LeEq);
						break;
					case 2:
						GetUnitListByLevel(selfField.UnitList, rets, cond.CondParams[1], Op.LeEq);
						GetUnitListByLevel(oppoField.UnitList, rets, cond.CondParams[1], Op.LeEq);
						break;
					}
					if (rets.Count > 0) {
						return true;
					}
				}
				break;
			// Passes whenever GetFieldTriggerUnit finds the trigger unit on the field chosen by
			// CondParams[0].
			case Ability_Condition.TriggerMonsterX:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					if (GetFieldTriggerUnit((int)cond.CondParams[0], checkInfo.TriggerCardHandle, checkInfo) != null) {
						return true;
					}
				}
				break;
			// num starts at 0, so a selector outside 0 to 2 leaves it 0 and passes whenever
			// CondParams[1] is at least 0. Example: selector 2 with 1 unit per side gives num 2,
			// which passes for CondParams[1] = 2.
			case Ability_Condition.XField_MonsterYUnder:
				{
					int num = 0;
					switch (cond.CondParams[0]) {
					case 0:
						num = selfField.UnitList.Count;
						break;
					case 1:
						num = oppoField.UnitList.Count;
						break;
					case 2:
						num = selfField.UnitList.Count;
						num += oppoField.UnitList.Count;
						break;
					}
					if (num <= cond.CondParams[1]) {
						return true;
					}
				}
				break;
			// Passes when either player's hand holds at least CondParams[0] cards. The owner's
			// hand is checked first; the rival's lookup then goes into the same rets list.
			case Ability_Condition.SomeonePlayer_HandXMore:
				if (checkInfo.Trigger == Ability_TriggerType.Monster ||
					 checkInfo.Trigger == Ability_TriggerType.Hand) {
					List<ServerCardInfo> rets = new List<ServerCardInfo>();

					GetCardInfoList(selfPlayer, Ability_TargetType.Hand, rets, true, true);
					if (rets.Count >= cond.CondParams[0]) {
						return true;
					}
					GetCardInfoList(oppoPlayer, Ability_TargetType.Hand, rets, true, true);
					if (rets.Count >= cond.CondParams[0]) {
						return true;
					}
				}
				break;
			// The duel units come from GetProponent and GetOpponent. CondParams[0] selects owner
			// (0), rival (1), or both (2), and the race must equal CondParams[1]. Case 2 needs
			// both units present and both of that race.
			case Ability_Condition.XPlayerDuelMonsterYRace:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					ServerUnitInfo selfUnit = GetPlayerInfo(GetPlayerId(checkInfo.UserPlayerTurn)).FieldInfo.GetUnit(GetProponent(checkInfo));
					ServerUnitInfo oppoUnit = GetPlayerInfo(GetOpponentId(checkInfo.UserPlayerTurn)).FieldInfo.GetUnit(GetOpponent(checkInfo));
					switch (cond.CondParams[0]) {
					case 0:
						if (selfUnit != null) {
							if ((int)selfUnit.CardInfo.BaseCardInfo.Race == cond.CondParams[1]) {
								return true;
							}
						}
						break;
					case 1:
						if (oppoUnit != null) {
							if ((int)oppoUnit.CardInfo.BaseCardInfo.Race == cond.CondParams[1]) {
								return true;
							}
						}
						break;
					case 2:
						if (selfUnit != null &&
							(int)selfUnit.CardInfo.BaseCardInfo.Race == cond.CondParams[1] &&
							oppoUnit != null &&
							(int)oppoUnit.CardInfo.BaseCardInfo.Race == cond.CondParams[1]) {
							return true;
						}
						break;
					}
				}
				break;
			// At AbilityDeath timing, IsExecAbility must confirm that the owner's unit ran ability
			// CondParams[0]. Then some dead rival unit must still hold a UnitAbility record for
			// that source handle and ability id.
			case Ability_Condition.MyAbilityXDeath:
				if (checkInfo.Trigger == Ability_TriggerType.Monster ||
					checkInfo.Trigger == Ability_TriggerType.Hand) {
					if (checkInfo.Timing == Ability_Timing.AbilityDeath) {
						if (IsExecAbility(GetPlayerId(checkInfo.UserPlayerTurn), checkInfo.UserHandle, cond.CondParams[0])) {
							foreach (ServerUnitInfo unit in oppoField.UnitList) {
								if (unit.IsDead) {
									UnitAbilityInfo.UnitAbility ability = unit.GetUnitAbility(checkInfo.UserHandle, cond.CondParams[0]);
									if (ability != null) {
										return true;
									}
								}
							}
						}
					}
				}
				break;
			// The trigger must come from the owner's player. CheckExecAbility receives the trigger
			// card handle, CondParams[1] as an int and CondParams[0] cast to Ability_EffectType.
			case Ability_Condition.MyPlayerEffectXApplyY:
				if (checkInfo.TriggerPlayer == checkInfo.UserPlayerTurn &&
					CheckExecAbility(GetPlayerId(checkInfo.UserPlayerTurn), checkInfo.TriggerCardHandle, (int)cond.CondParams[1], (Ability_EffectType)cond.CondParams[0])) {
					return true;
				}
				break;
			// Inverse of TriggerMonsterIsXPlayersYRace: the resolved trigger unit must exist and
			// have a base race other than CondParams[1].
			case Ability_Condition.TriggerMonsterIsXPlayersYRaceOutside:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					ServerUnitInfo unit = GetFieldTriggerUnit((int)cond.CondParams[0], checkInfo.TriggerCardHandle, checkInfo);
					if (unit != null) {
						if ((int)unit.CardInfo.BaseCardInfo.Race != cond.CondParams[1]) {
							return true;
						}
					}
				}
				break;
			// After the duel, loser[] marks which side lost, indexed by PlayerPos. A win is mapped
			// to self or rival by whether the attacking player shares selfPlayer's turn. A draw
			// marks both, and any other result leaves both false.
			case Ability_Condition.DuelXPlayerMonsterDeath:
				if (checkInfo.Trigger == Ability_TriggerType.Monster ||
					checkInfo.Trigger == Ability_TriggerType.Hand) {
					if (checkInfo.Timing == Ability_Timing.PostDuel) {
						bool[] loser = new bool[2];
						switch (BattleServer.Instance.BattleInfo.BattleResult) {
						case ServerBattleInfo.Result.WIN_ATK:
							if (AttackPlayerInfo.Turn == selfPlayer.Turn) {
								loser[(int)PlayerPos.Oppo] = true;
							}
							else {
								loser[(int)PlayerPos.Self] = true;
							}
							break;
						case ServerBattleInfo.Result.WIN_BLK:
							if (AttackPlayerInfo.Turn == selfPlayer.Turn) {
								loser[(int)PlayerPos.Self] = true;
							}
							else {
								loser[(int)PlayerPos.Oppo] = true;
							}
							break;
						case ServerBattleInfo.Result.DRAW:
							loser[(int)PlayerPos.Self] = true;
							loser[(int)PlayerPos.Oppo] = true;
							break;
						}
						// CondParams[0] 0 and 1 ask whether self or rival lost, and 2 requires
						// both (a draw). Case 3 asks whether the ability's own duel unit is
						// missing or IsDead. Any other value breaks to false.
						switch (cond.CondParams[0]) {
						case 0:
							return loser[(int)PlayerPos.Self];
						case 1:
							return loser[(int)PlayerPos.Oppo];
						case 2:
							return loser[(int)PlayerPos.Self] & loser[(int)PlayerPos.Oppo];
						case 3:
							{
								ServerUnitInfo attacker = GetPlayerInfo(OrgPlayerId).FieldInfo.GetUnit(OrgAtkIndex);
								ServerUnitInfo blocker = GetRivalPlayer(OrgPlayerId).FieldInfo.GetUnit(OrgBlkIndex);

								if (GetPlayerId(checkInfo.UserPlayerTurn) == OrgPlayerId &&
									checkInfo.UserHandle == OrgAtkIndex) {
									if (attacker == null ||
                                        attacker.IsDead) {
										return true;
									}
								}
								else if (GetPlayerId(checkInfo.UserPlayerTurn) != OrgPlayerId &&
									checkInfo.UserHandle == OrgBlkIndex) {
									if (blocker == null ||
                                        blocker.IsDead) {
										return true;
									}
								}
							}
							break;
						}
					}
				}
				break;
			// CondParams[0] picks the owner (0), the rival (1) or both (2) reserves. The collected
			// count must reach CondParams[1]; example: 2 plus 1 reserve cards with CondParams[1] =
			// 3 passes for selector 2.
			case Ability_Condition.XPlayer_ReserveYMore:
				{
					List<ServerCardInfo> rets = new List<ServerCardInfo>();

					switch (cond.CondParams[0]) {
					case 0:
						GetCardInfoList(selfPlayer, Ability_TargetType.Reserve, rets, true, true);
						break;
					case 1:
						GetCardInfoList(oppoPlayer, Ability_TargetType.Reserve, rets, true, true);
						break;
					case 2:
						GetCardInfoList(selfPlayer, Ability_TargetType.Reserve, rets, true, true);
						GetCardInfoList(oppoPlayer, Ability_TargetType.Reserve, rets, false, true);
						break;
					}
					if (rets.Count >= cond.CondParams[1]) {
						return true;
					}
				}
				break;
			// Evolution by any player during a turn that is not the owner's. The evolving card is
			// not compared with the owner.
			case Ability_Condition.RivalFieldEvolution:
				if (checkInfo.Trigger == Ability_TriggerType.Monster ||
					checkInfo.Trigger == Ability_TriggerType.Hand) {
					if (checkInfo.Timing == Ability_Timing.Evolution &&
						BattleServer.Instance.BattleInfo.ProgressInfo.Turn != checkInfo.UserPlayerTurn) {
						return true;
					}
				}
				break;
			// Narrower than MyMonsterDirectAttack: besides the direct attack, the ability must
			// belong to the attacker itself at OrgAtkIndex.
			case Ability_Condition.MyDirectAttack:
				if (checkInfo.Trigger == Ability_TriggerType.Monster &&
					GetPlayerId(checkInfo.UserPlayerTurn) == OrgPlayerId &&
					checkInfo.UserHandle == OrgAtkIndex)
				{
					if (IsDirectAttack()) {
						return true;
					}
				}
				break;
			// Exact level match of the ability's own unit on its owner's field. A unit no longer
			// on the field fails.
			case Ability_Condition.MyLevelX:
                {
					ServerUnitInfo unit = GetPlayerInfo(GetPlayerId(checkInfo.UserPlayerTurn)).FieldInfo.GetUnit(checkInfo.UserHandle);
					if (unit != null) {
						if (unit.Lv == cond.CondParams[0]) {
							return true;
						}
					}
				}
                break;
			// Any death other than the ability's own card qualifies, on either side, since no
			// player is compared.
			case Ability_Condition.OtherDeath:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					if (checkInfo.Timing == Ability_Timing.BattleDeath ||
						checkInfo.Timing == Ability_Timing.AbilityDeath) {
						if (checkInfo.UserHandle != checkInfo.TriggerCardHandle) {
							return true;
						}
					}
				}
				break;
			// Monster- or hand-triggered abilities on the side other than OrgPlayerId pass at
			// either summon timing.
			case Ability_Condition.RivalFieldSummon:				
				if (checkInfo.Trigger == Ability_TriggerType.Monster ||
					checkInfo.Trigger == Ability_TriggerType.Hand) {
					if (checkInfo.Timing == Ability_Timing.Summon ||
						checkInfo.Timing == Ability_Timing.AbilitySummon) {
						if (GetPlayerId(checkInfo.UserPlayerTurn) != OrgPlayerId) {
							return true;
						}
					}
				}
				break;
			// Level at or above CondParams[1] on the field chosen by CondParams[0]; one match
			// passes.
			case Ability_Condition.XField_LevelYMore:
				{
					List<ServerUnitInfo> rets = new List<ServerUnitInfo>();

					switch (cond.CondParams[0]) {
					case 0:
						GetUnitListByLevel(selfField.UnitList, rets, cond.CondParams[1], Op.GrEq);
						break;
					case 1:
						GetUnitListByLevel(oppoField.UnitList, rets, cond.CondParams[1], Op.GrEq);
						break;
					case 2:
						GetUnitListByLevel(selfField.UnitList, rets, cond.CondParams[1], Op.GrEq);
						GetUnitListByLevel(oppoField.UnitList, rets, cond.CondParams[1], Op.GrEq);
						break;
					}
					if (rets.Count > 0) {
						return true;
					}
				}
				break;
			// CheckType compares the ability's own unit level using operator CondParams[1] against
			// CondParams[0].
			case Ability_Condition.MyLevelXY:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					ServerUnitInfo unit = GetPlayerInfo(checkInfo.UserPlayerTurn).FieldInfo.GetUnit(checkInfo.UserHandle);
					int multi = 0;
					if (unit != null) {
						if (CheckType((Op)cond.CondParams[1], unit.Lv, cond.CondParams[0], ref multi) > 0) {
							return true;
						}
					}
				}
				break;
			// CondParams[0] == 2 requires both players at or above CondParams[1]. Any other value
			// is taken as a player id and resolved with GetPlayerInfoFromId.
			case Ability_Condition.XPlayerLifeXorMore:
				if (cond.CondParams[0] == 2) {
					if (selfPlayer.Lp >= cond.CondParams[1] && oppoPlayer.Lp >= cond.CondParams[1]) {
						return true;
					}
				}
				else {
					ServerPlayerInfo player = GetPlayerInfoFromId(cond.CondParams[0]);
					if (player.Lp >= cond.CondParams[1]) {
						return true;
					}
				}
				break;
			// Same selector handling as XPlayerLifeXorMore. The reserve count must be at most
			// CondParams[1], so an empty reserve passes any non-negative threshold.
			case Ability_Condition.XPlayer_ReserveYUnder:
				{
					List<ServerCardInfo> rets = new List<ServerCardInfo>();

					if (cond.CondParams[0] == 2) {
						GetCardInfoList(selfPlayer, Ability_TargetType.Reserve, rets, true, true);
						GetCardInfoList(oppoPlayer, Ability_TargetType.Reserve, rets, false, true);
					}
					else {
						GetCardInfoList(GetPlayerInfoFromId(cond.CondParams[0]), Ability_TargetType.Reserve, rets, true, true);
					}

					if (rets.Count <= cond.CondParams[1]) {
						return true;
					}
				}
				break;
			// The trigger unit is looked up on the field of the player in turn slot
			// checkInfo.TriggerPlayer, so units of either side can be tested. Its level is
			// compared with CheckType using operator CondParams[1].
			case Ability_Condition.TriggerMonsterLevelIsXY:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					ServerPlayerInfo pi = BattleServer.Instance.BattleInfo.GetTurnPlayer(checkInfo.TriggerPlayer);
					ServerUnitInfo card = pi.FieldInfo.GetUnit(checkInfo.TriggerCardHandle);
					int multi = 0;
					if (card != null) {
						if (CheckType((Op)cond.CondParams[1], card.Lv, cond.CondParams[0], ref multi) > 0) {
							return true;
						}
					}
				}
				break;
			// CondParams[0] chooses the ability's own unit (0) or the trigger unit (1).
			// CondParams[1] 0 wants a non-active unit and 1 an active one. A missing unit or other
			// selector breaks to false.
			case Ability_Condition.XMonsterActIsY:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					ServerUnitInfo unit = null;
					switch (cond.CondParams[0]) {
					case 0:
						unit = GetPlayerInfo(GetPlayerId(checkInfo.UserPlayerTurn)).FieldInfo.GetUnit(checkInfo.UserHandle);
						break;
					case 1:
						ServerPlayerInfo pi = BattleServer.Instance.BattleInfo.GetTurnPlayer(checkInfo.TriggerPlayer);
						unit = pi.FieldInfo.GetUnit(checkInfo.TriggerCardHandle);
						break;
					}
					if (unit == null) {
						break;
					}
					if (cond.CondParams[1] == 0 && !unit.Activate) {
						return true;
					}
					if (cond.CondParams[1] == 1 && unit.Activate) {
						return true;
					}
				}
				break;
			// Units with level 1 or more are counted on each side, and the rival surplus must
			// reach CondParams[0]. Example: rival 3 and self 1 with CondParams[0] = 2 passes;
			// CondParams[0] = 0 also passes on equal counts.
			case Ability_Condition.RivalMonsterNumIsXorMoreThanMine:
                if (checkInfo.Trigger == Ability_TriggerType.Monster ||
					checkInfo.Trigger == Ability_TriggerType.Hand) {
					List<ServerUnitInfo> selfRets = new List<ServerUnitInfo>();
					List<ServerUnitInfo> oppoRets = new List<ServerUnitInfo>();

					GetUnitListByLevel(selfField.UnitList, selfRets, 1, Op.GrEq);
					GetUnitListByLevel(oppoField.UnitList, oppoRets, 1, Op.GrEq);
					if (oppoRets.Count - selfRets.Count >= cond.CondParams[0]) {
						return true;
					}
				}
                break;
			// CondParams[0] selects self (0), rival (1) or both (2). Non-active units are
			// collected into one list, and their count must reach CondParams[1].
			case Ability_Condition.ExistXField_NonActiveMonsterYorMore:
				{
					List<ServerUnitInfo> rets = new List<ServerUnitInfo>();
					switch (cond.CondParams[0]) {
					case 0:
						GetUnitListByActive(selfField.UnitList, rets, false, false);
						break;
					case 1:
						GetUnitListByActive(oppoField.UnitList, rets, false, false);
						break;
					case 2:
						GetUnitListByActive(selfField.UnitList, rets, false, false);
						GetUnitListByActive(oppoField.UnitList, rets, false, false);
						break;
					}
					if (rets.Count >= cond.CondParams[1]) {
						return true;
					}
				}
				break;
			// At PreDuel, the owner's duel unit is OrgAtkIndex when m_AttackPlayerInfo exists and
			// shares selfPlayer's turn, and OrgBlkIndex otherwise. Its base element must equal
			// CondParams[0].
			case Ability_Condition.MyBattleMonsterIsElementX:
				if (checkInfo.Trigger == Ability_TriggerType.Monster &&
					checkInfo.Timing == Ability_Timing.PreDuel) {
					CardHandle battleMonIndex = CardHandle.None;
					if (m_AttackPlayerInfo != null &&
						m_AttackPlayerInfo.Turn == selfPlayer.Turn) {
						battleMonIndex = OrgAtkIndex;
					}
					else {
						battleMonIndex = OrgBlkIndex;
					}
					ServerUnitInfo battleUnit = selfField.GetUnit(battleMonIndex);
					if (battleUnit != null) {
						if ((int)battleUnit.CardInfo.BaseCardInfo.Element == cond.CondParams[0]) {
							return true;
						}
					}
				}
                break;
			// Rival units filtered by base cost with Op.LeEq; one match passes. The next case is
			// the Op.GrEq form.
			case Ability_Condition.ExistRivalMonsterCostXorUnder:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					List<ServerUnitInfo> rets = new List<ServerUnitInfo>();

					GetUnitListByCost(oppoField.UnitList, rets, cond.CondParams[0], Op.LeEq);
					if (rets.Count > 0) {
						return true;
					}
				}
				break;
			case Ability_Condition.ExistRivalMonsterCostXorMore:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					List<ServerUnitInfo> rets = new List<ServerUnitInfo>();

					GetUnitListByCost(oppoField.UnitList, rets, cond.CondParams[0], Op.GrEq);
					if (rets.Count > 0) {
						return true;
					}
				}
                break;
			// The trigger unit, looked up through TriggerPlayer, must belong to the player chosen
			// by CondParams[0] (matched by Turn) and have base element CondParams[1].
			case Ability_Condition.TriggerMonsterIsXPlayersYElement:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					ServerPlayerInfo pi = BattleServer.Instance.BattleInfo.GetTurnPlayer(checkInfo.TriggerPlayer);
					ServerUnitInfo card = pi.FieldInfo.GetUnit(checkInfo.TriggerCardHandle);
					ServerPlayerInfo player = GetPlayerInfoFromId((int)cond.CondParams[0]);
					if (card != null) {
						if (card.Turn == player.Turn) {
							if ((int)card.CardInfo.BaseCardInfo.Element == cond.CondParams[1]) {
								return true;
							}
						}
					}
				}
				break;
			// Lp counterpart of XPlayerLifeXorMore with <=; CondParams[0] == 2 requires both
			// players at or below CondParams[1].
			case Ability_Condition.XPlayerLifeXorUnder:
				if (cond.CondParams[0] == 2) {
					if (selfPlayer.Lp <= cond.CondParams[1] && oppoPlayer.Lp <= cond.CondParams[1]) {
						return true;
					}
				}
				else {
					ServerPlayerInfo player = GetPlayerInfoFromId(cond.CondParams[0]);
					if (player.Lp <= cond.CondParams[1]) {
						return true;
					}
				}
				break;
			// Only the first entry of SpEffects is compared with CondParams[0]; a unit with no
			// special effects fails. MyStateIsNotX below tests the same entry for inequality and
			// also fails on an empty list.
			case Ability_Condition.MyStateIsX:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					ServerUnitInfo unit = GetPlayerInfo(GetPlayerId(checkInfo.UserPlayerTurn)).FieldInfo.GetUnit(GetProponent(checkInfo));

					if (unit.SpEffects.Count > 0) {
						if ((int)unit.SpEffects[0].Label == cond.CondParams[0]) {
							return true;
						}
					}
				}
				break;
			case Ability_Condition.MyStateIsNotX:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					ServerUnitInfo unit = GetPlayerInfo(GetPlayerId(checkInfo.UserPlayerTurn)).FieldInfo.GetUnit(GetProponent(checkInfo));

					if (unit.SpEffects.Count > 0) {
						if ((int)unit.SpEffects[0].Label != cond.CondParams[0]) {
							return true;
						}
					}
				}
				break;
			// Mirror of MyPlayerEffectXApplyY for the side other than OrgPlayerId, passing the
			// rival's id to CheckExecAbility.
			case Ability_Condition.RivalPlayerEffectXApplyY:
				if (GetPlayerId(checkInfo.UserPlayerTurn) != OrgPlayerId &&
					CheckExecAbility(GetOpponentId(checkInfo.UserPlayerTurn), checkInfo.TriggerCardHandle, (int)cond.CondParams[1], (Ability_EffectType)cond.CondParams[0])) {
					return true;
				}
				break;
			// CondParams[0] names a player id, resolved to its Index, and CondParams[1] a
			// CardCategory checked by the CheckExecAbility overload.
			case Ability_Condition.XPlayerYCategoryCardEffectApply:
				if (CheckExecAbility(GetPlayerInfoFromId((int)cond.CondParams[0]).Index, (CardCategory)cond.CondParams[1])) {
					return true;
				}
				break;
			// Equal current BP of the trigger unit and the rival duel unit passes.
			case Ability_Condition.DuelMonsterEqualBp:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					ServerUnitInfo selfUnit = selfField.GetUnit(checkInfo.TriggerCardHandle);
					ServerUnitInfo oppoUnit = GetPlayerInfo(GetOpponentId(checkInfo.UserPlayerTurn)).FieldInfo.GetUnit(GetOpponent(checkInfo));
					if (selfUnit != null && oppoUnit != null) {
						// selfUnit comes from the trigger handle on our field; a missing one fails.
						if (selfUnit.GetBp(true) == oppoUnit.GetBp(true)) {
							return true;
						}
					}
				}
				break;
			// Both player selectors go through GetPlayerInfoFromId(...).Index. The effect type is
			// fixed to DamageBp and tied to the trigger card handle.
			case Ability_Condition.XPlayerDamageEffectApplyY:
				if (CheckExecAbility(GetPlayerInfoFromId(cond.CondParams[0]).Index, checkInfo.TriggerCardHandle, GetPlayerInfoFromId(cond.CondParams[1]).Index, Ability_EffectType.DamageBp)) {
					return true;
				}
				break;
			// Counts of the owner's units with race CondParams[0] and with race CondParams[1] are
			// summed, and the sum must reach CondParams[2].
			case Ability_Condition.ExistMyMonsterZ_RaceXorY:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					List<ServerUnitInfo> lunits = new List<ServerUnitInfo>();
					List<ServerUnitInfo> runits = new List<ServerUnitInfo>();
					GetUnitListByRace(selfField.UnitList, lunits, (CardRace)cond.CondParams[0], Op.Equal);
					GetUnitListByRace(selfField.UnitList, runits, (CardRace)cond.CondParams[1], Op.Equal);
					if (lunits.Count + runits.Count >= cond.CondParams[2]) {
						return true;
					}
				}
				break;
			// Operator CondParams[2] compares the Cp of the player chosen by CondParams[0] with
			// CondParams[1].
			case Ability_Condition.XPlayerCpIsYZ:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					int multi = 0;
					ServerPlayerInfo player = GetPlayerInfoFromId((int)cond.CondParams[0]);
					if (CheckType((Op)cond.CondParams[2], player.Cp, cond.CondParams[1], ref multi) > 0) {
						return true;
					}
				}
				break;
			// The chosen field needs at least four units. Then each of the four card ids in
			// holyBeasts must appear at least once, so several copies of one id still count once.
			// rets is cleared before each lookup so that one id's matches do not count toward the
			// next.
			case Ability_Condition.ExistMyMonster_FourHolyBeast:
				{
					ServerFieldInfo field = GetPlayerInfoFromId((int)cond.CondParams[0]).FieldInfo;

					if (field.UnitList.Count >= 4) {
						int cnt = 0;
						int[] holyBeasts = { 439, 450, 555, 570 };
						bool[] exist = { false, false, false, false };
						List<ServerUnitInfo> rets = new List<ServerUnitInfo>();
						for (int i = 0; i < 4; i++) {
							rets.Clear();
							GetUnitListByCardId(field.UnitList, rets, holyBeasts[i], Op.Equal);
							if (rets.Count > 0) {
								if (!exist[i]) {
									exist[i] = true;
									cnt++;
								}
							}
						}
						if (cnt >= 4) {
							return true;
						}
					}
				}
				break;
			// The operator comes from CondParams[1], the level from CondParams[0] and the minimum
			// count from CondParams[2].
			case Ability_Condition.ExistRivalMonsterYZ_LevelXorMore:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					List<ServerUnitInfo> rets  = new List<ServerUnitInfo>();

					GetUnitListByLevel(oppoField.UnitList, rets, (int)cond.CondParams[0], (Op)cond.CondParams[1]);
					if (rets.Count >= cond.CondParams[2]) {
						return true;
					}
				}
				break;
			// CondParams[0] and CondParams[2] are player ids resolved to Index values;
			// CondParams[1] is the effect type.
			case Ability_Condition.XPlayerEffectYApplyZFieldMonster:
				if (checkInfo.Trigger == Ability_TriggerType.Monster &&
					CheckExecAbility(GetPlayerInfoFromId(cond.CondParams[0]).Index, checkInfo.TriggerCardHandle, GetPlayerInfoFromId(cond.CondParams[2]).Index, (Ability_EffectType)cond.CondParams[1])) {
					return true;
				}
				break;
			// Strictly lower own Lp; equal Lp fails.
			case Ability_Condition.MyLifeLessThanRivalLife:
				if (selfPlayer.Lp < oppoPlayer.Lp) {
					return true;
				}
				break;
			// The trigger unit is found through TriggerPlayer, as in TriggerMonsterLevelIsXY;
			// operator CondParams[1] is applied to its base cost and CondParams[0].
			case Ability_Condition.TriggerMonsterCostIsXY:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					ServerPlayerInfo pi = BattleServer.Instance.BattleInfo.GetTurnPlayer(checkInfo.TriggerPlayer);
					ServerUnitInfo unit = pi.FieldInfo.GetUnit(checkInfo.TriggerCardHandle);
					int multi = 0;
					// A missing trigger unit fails. Otherwise its base cost is compared.
					if (unit != null &&
						CheckType((Op)cond.CondParams[1], unit.CardInfo.BaseCardInfo.Cost, cond.CondParams[0], ref multi) > 0) {
						return true;
					}
				}
				break;
			// Ability-summon counterpart of MySummon: only the AbilitySummon timing and only the
			// owner's own card.
			case Ability_Condition.MyAbilitySummon:
				if (checkInfo.Timing == Ability_Timing.AbilitySummon &&
					GetPlayerId(checkInfo.UserPlayerTurn) == OrgPlayerId &&
					checkInfo.TriggerCardHandle == checkInfo.UserHandle) {
					return true;
				}
                break;
			// Round & 1 is 0 on even rounds and 1 on odd ones. Example: round 5 gives 1, so
			// CondParams[0] = 1 passes and 0 fails.
			case Ability_Condition.RoundEvenOrOdd:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					ServerProgressInfo progressInfo = BattleServer.Instance.BattleInfo.ProgressInfo;

					if ((progressInfo.Round & 0x01) == cond.CondParams[0]) {
						return true;
					}
				}
				break;
			// Operator CondParams[1] compares the rival duel unit's current BP with CondParams[0].
			case Ability_Condition.DuelMonster_BpXY:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					int multi = 0;
					ServerUnitInfo unit = oppoField.GetUnit(GetOpponent(checkInfo));

					if (unit != null) {
						if (CheckType((Op)cond.CondParams[1], unit.GetBp(true), (int)cond.CondParams[0], ref multi) > 0) {
							return true;
						}
					}
				}
				break;
			// This case has no trigger-kind filter, unlike the other BP cases. The trigger unit is
			// found through TriggerPlayer on either side.
			case Ability_Condition.TriggerMonster_BpXY:
				{
					int multi = 0;
					ServerPlayerInfo pi = BattleServer.Instance.BattleInfo.GetTurnPlayer(checkInfo.TriggerPlayer);
					ServerUnitInfo unit = pi.FieldInfo.GetUnit(checkInfo.TriggerCardHandle);
					if (unit != null &&
						CheckType((Op)cond.CondParams[1], unit.GetBp(true), cond.CondParams[0], ref multi) > 0) {
						return true;
					}
				}
				break;
			// Operator CondParams[0] compares the owner duel unit's CardInfo.Cost with the rival
			// duel unit's CardInfo.Cost, not the base cost used elsewhere.
			case Ability_Condition.DuelMonster_CostIsX_ComparedToMine:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					ServerUnitInfo selfUnit = selfField.GetUnit(GetProponent(checkInfo));
					ServerUnitInfo oppoUnit = oppoField.GetUnit(GetOpponent(checkInfo));
					int multi = 0;

					if (oppoUnit != null) {
						if (CheckType((Op)cond.CondParams[0], selfUnit.CardInfo.Cost, oppoUnit.CardInfo.Cost, ref multi) > 0) {
							return true;
						}
					}
				}
				break;
			// Op.Not collects units whose race differs from CondParams[1] on the chosen field or
			// fields. The count must be at most CondParams[2], so empty fields pass.
			case Ability_Condition.ExistXFieldZorUnder_NotYRace:
				{
					List<ServerUnitInfo> rets = new List<ServerUnitInfo>();
					switch (cond.CondParams[0]) {
					case 0:
						GetUnitListByRace(selfField.UnitList, rets, (CardRace)cond.CondParams[1], Op.Not);
						break;
					case 1:
						GetUnitListByRace(oppoField.UnitList, rets, (CardRace)cond.CondParams[1], Op.Not);
						break;
					case 2:
						GetUnitListByRace(selfField.UnitList, rets, (CardRace)cond.CondParams[1], Op.Not);
						GetUnitListByRace(oppoField.UnitList, rets, (CardRace)cond.CondParams[1], Op.Not);
						break;
					}
					if (rets.Count <= cond.CondParams[2]) {
						return true;
					}
				}
				break;
			// CondParams[0] picks self (0), rival (1) or both (2). Per-field results of
			// GetCountByElementNum are added; a selector outside 0 to 2 leaves cnt at 0.
			case Ability_Condition.ExistXFieldElementNumIsYorMore:
				{
					ServerFieldInfo firstField  = null;
					ServerFieldInfo secondField  = null;

					switch (cond.CondParams[0]) {
					case 0:
						firstField = selfField;
						break;
					case 1:
						firstField = oppoField;
						break;
					case 2:
						firstField = selfField;
						secondField = oppoField;
						break;
					}

					int cnt = 0;
					if (firstField != null) {
						cnt = GetCountByElementNum(firstField.UnitList);
					}
					if (secondField != null) {
						cnt += GetCountByElementNum(secondField.UnitList);
					}
					if (cnt >= cond.CondParams[2]) {
						return true;
					}
				}
                break;
			// Counts cards in the chosen player's CemeteryInfo whose base element equals
			// CondParams[1]; the count must reach CondParams[2].
			case Ability_Condition.ExistXPlayerTrashCardZ_YElement:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					int cnt = 0;
					ServerPlayerInfo player = GetPlayerInfoFromId((int)cond.CondParams[0]);
					foreach (ServerCardInfo card in player.CemeteryInfo.CardList) {
						CardColor eley = card.BaseCardInfo.Element;
						if ((int)eley == cond.CondParams[1]) {
							cnt++;
						}
					}
					if (cnt >= cond.CondParams[2]) {
						return true;
					}
				}
				break;
			// Operator CondParams[1] compares the rival duel unit's base cost with CondParams[0].
			case Ability_Condition.DuelMonster_CostXY:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					int multi = 0;
					ServerUnitInfo oppoUnit = oppoField.GetUnit(GetOpponent(checkInfo));
					if (oppoUnit != null) {
						if (CheckType((Op)cond.CondParams[1], oppoUnit.CardInfo.BaseCardInfo.Cost, cond.CondParams[0], ref multi) > 0) {
							return true;
						}
					}
				}
				break;
            // The race comes from the trigger unit itself instead of a parameter. If the trigger
            // unit is on the field chosen by CondParams[0], it is counted among the CondParams[1]
            // needed.
            case Ability_Condition.ExistTriggerRaceOnXField_YCount:
                {
					ServerPlayerInfo pi = BattleServer.Instance.BattleInfo.GetTurnPlayer(checkInfo.TriggerPlayer);
					ServerUnitInfo card = pi.FieldInfo.GetUnit(checkInfo.TriggerCardHandle);
                    if (card != null) {
						ServerPlayerInfo player = GetPlayerInfoFromId(cond.CondParams[0]);
						List<ServerUnitInfo> rets = new List<ServerUnitInfo>();
					    GetUnitListByRace(player.FieldInfo.UnitList, rets, card.CardInfo.BaseCardInfo.Race, Op.Equal);
                        if (rets.Count >= cond.CondParams[1]) {
                            return true;
                        }
                    }
                }
                break;
			// The chosen trash is gathered, then filtered in place by CardCategory CondParams[1];
			// at least CondParams[2] cards must remain.
			case Ability_Condition.ExistXPlayerTrashCardZ_YCategory:
				{
					ServerPlayerInfo player = GetPlayerInfoFromId(cond.CondParams[0]);
					List<ServerCardInfo> rets = new List<ServerCardInfo>();

					GetCardInfoList(player, Ability_TargetType.Trash, rets, true, true);
					GetCardInfoListByCategory(rets, rets, (CardCategory)cond.CondParams[1], Op.Equal);
					if (rets.Count >= cond.CondParams[2]) {
						return true;
					}
				}
				break;
            // Own units of race CondParams[0] are counted, and operator CondParams[2] compares
            // that count with CondParams[1].
            case Ability_Condition.ExistMyField_XRace_CountYZ:
				{
					List<ServerUnitInfo> rets = new List<ServerUnitInfo>();

                    GetUnitListByRace(selfField.UnitList, rets, (CardRace)cond.CondParams[0], Op.Equal);
					int multi = 0;
                    if (CheckType((Op)cond.CondParams[2], rets.Count, cond.CondParams[1], ref multi) > 0) {
                        return true;
                    }
				}
                break;
			// During a direct attack by the OrgPlayerId side, the attacker at OrgAtkIndex must
			// have base element CondParams[0] and race CondParams[1].
			case Ability_Condition.MyMonsterDirectAttack_XElement_YRace:
				if (checkInfo.Trigger == Ability_TriggerType.Monster &&
					GetPlayerId(checkInfo.UserPlayerTurn) == OrgPlayerId &&
					IsDirectAttack()) {
					CardHandle battleMonIndex = OrgAtkIndex;
					ServerUnitInfo battleMon = selfField.GetUnit(battleMonIndex);
					if (battleMon != null) {
						if ((int)battleMon.CardInfo.BaseCardInfo.Element == cond.CondParams[0] &&
							(int)battleMon.CardInfo.BaseCardInfo.Race == cond.CondParams[1]) {
							return true;
						}
					}
				}
				break;
			// CondParams[1] 0 passes when own Lp is strictly higher, and 1 when it is strictly
			// lower. Equal Lp or any other value fails.
			case Ability_Condition.DifferenceLife_MyLife_XY_EnemyLife:
				switch (cond.CondParams[1]) {
				case 0:
					if (selfPlayer.Lp > oppoPlayer.Lp) {
						return true;
					}
					break;
				case 1:
					if (selfPlayer.Lp < oppoPlayer.Lp) {
						return true;
					}
					break;
				}
				break;
			case Ability_Condition.XPlayerTrash_YRace:
				{
					ServerPlayerInfo player = GetPlayerInfoFromId(cond.CondParams[0]);
					List<ServerCardInfo> rets = new List<ServerCardInfo>();

					GetCardInfoList(player, Ability_TargetType.Trash, rets, true, true);
					GetCardInfoListByRace(rets, rets, (CardRace)cond.CondParams[1], Op.Equal);
					if (rets.Count > 0) {
						return true;
					}
				}
				break;
			// Returns the participant unit's Activate flag directly, so a found but inactive unit
			// ends the check with false here.
			case Ability_Condition.MyActiveBattle:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					if (checkInfo.Timing == Ability_Timing.PreDuel ||
						checkInfo.Timing == Ability_Timing.BattleDeath) {
						if (GetPlayerId(checkInfo.UserPlayerTurn) == OrgPlayerId && checkInfo.UserHandle == OrgAtkIndex ||
							GetPlayerId(checkInfo.UserPlayerTurn) != OrgPlayerId && checkInfo.UserHandle == OrgBlkIndex) {
							ServerUnitInfo unit = selfField.GetUnit(checkInfo.UserHandle);
							if (unit != null) {
								return unit.Activate;
							}
						}
					}
				}
				break;
			// Compares the ability's own unit level with BattleDefine.MaxUnitLevel for the
			// OrgPlayerId side.
			case Ability_Condition.MyLevelUpMax:
				if (GetPlayerId(checkInfo.UserPlayerTurn) == OrgPlayerId) {
					ServerUnitInfo unit = selfField.GetUnit(checkInfo.UserHandle);
					if (unit.Lv == BattleDefine.MaxUnitLevel) {
						return true;
					}
				}
				break;
			// Any monster-triggered ability of the OrgPlayerId side passes at the CommandAbility
			// timing.
			case Ability_Condition.MyCommandAbility:
				if (checkInfo.Trigger == Ability_TriggerType.Monster &&
					checkInfo.Timing == Ability_Timing.CommandAbility &&
					GetPlayerId(checkInfo.UserPlayerTurn) == OrgPlayerId) {
					return true;
				}
				break;
			case Ability_Condition.MyActisDone:
				if (checkInfo.Trigger == Ability_TriggerType.Monster &&
					GetPlayerId(checkInfo.UserPlayerTurn) == OrgPlayerId &&
					checkInfo.TriggerCardHandle == OrgAtkIndex) {
					ServerUnitInfo unit = selfField.GetUnit(checkInfo.TriggerCardHandle);
					// A missing attacking unit fails. It passes once that unit is no longer
					// active.
					if (unit != null && !unit.Activate) {
						return true;
					}
				}
				break;
			// At PreDuel or BattleDeath, the owner on the OrgPlayerId side passes when its
			// attacker has base element CondParams[0].
			case Ability_Condition.MyAttackMonsterIsElementX:
                if (checkInfo.Trigger == Ability_TriggerType.Monster) {
                    if (checkInfo.Timing == Ability_Timing.PreDuel ||
                        checkInfo.Timing == Ability_Timing.BattleDeath) {
                        if (GetPlayerId(checkInfo.UserPlayerTurn) == OrgPlayerId) {
							ServerUnitInfo attacker = selfField.GetUnit(OrgAtkIndex);
							if (attacker != null) {
								if ((int)attacker.CardInfo.BaseCardInfo.Element == cond.CondParams[0]) {
									return true;
								}
							}
						}
					}
				}
				break;
			// This case breaks straight to false, as do XPlayerAbilitySummon and
			// XPlayerHand_YOver_ZBelow at the end of the switch.
			case Ability_Condition.MyMonsterOverKill:
				break;
			// Own units filtered by BP with Op.LeEq, and one match passes; the next three cases
			// use Op.GrEq for BP and the two operators for base cost.
			case Ability_Condition.ExistMyMonsterBpXorUnder:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					List<ServerUnitInfo> rets = new List<ServerUnitInfo>();

					GetUnitListByBP(selfField.UnitList, rets, cond.CondParams[0], Op.LeEq);
					if (rets.Count > 0) {
						return true;
					}
				}
				break;
			case Ability_Condition.ExistMyMonsterBpXorMore:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					List<ServerUnitInfo> rets = new List<ServerUnitInfo>();

					GetUnitListByBP(selfField.UnitList, rets, cond.CondParams[0], Op.GrEq);
					if (rets.Count > 0) {
						return true;
					}
				}
				break;
			case Ability_Condition.ExistMyMonsterCostXorUnder:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					List<ServerUnitInfo> rets = new List<ServerUnitInfo>();

					GetUnitListByCost(selfField.UnitList, rets, cond.CondParams[0], Op.LeEq);
					if (rets.Count > 0) {
						return true;
					}
				}
                break;
            case Ability_Condition.ExistMyMonsterCostXorMore:
                if (checkInfo.Trigger == Ability_TriggerType.Monster) {
                    List<ServerUnitInfo> rets = new List<ServerUnitInfo>();

                    GetUnitListByCost(selfField.UnitList, rets, cond.CondParams[0], Op.GrEq);
                    if (rets.Count > 0) {
                        return true;
                    }
                }
                break;
            // The deck is filtered in place to category Monster with Op.Equal, so EvoMonster cards
            // do not count.
            case Ability_Condition.ExistMonsterInMyDeck:
                if (checkInfo.Trigger == Ability_TriggerType.Monster) {
                    List<ServerCardInfo> rets = new List<ServerCardInfo>();

                    GetCardInfoList(selfPlayer, Ability_TargetType.Deck, rets, true, true);
					GetCardInfoListByCategory(rets, rets, CardCategory.Monster, Op.Equal);
                    if (rets.Count > 0) {
                        return true;
                    }
                }
                break;
			// Rival units with level at or below CondParams[0]; one match passes.
			case Ability_Condition.ExistRivalMonsterLevelXorUnder:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					List<ServerUnitInfo> rets = new List<ServerUnitInfo>();

					GetUnitListByLevel(oppoField.UnitList, rets, cond.CondParams[0], Op.LeEq);
					if (rets.Count > 0) {
						return true;
					}
				}
                break;
			// The trigger unit is looked up only on the owner's field, so a rival trigger unit
			// fails. The next case is the >= form.
			case Ability_Condition.TrigerMonsterBpXorUnder:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					ServerUnitInfo unit = selfField.GetUnit(checkInfo.TriggerCardHandle);
					if (unit != null) {
						if (unit.GetBp(true) <= cond.CondParams[0]) {
							return true;
						}
					}
				}
				break;
            case Ability_Condition.TrigerMonsterBpXorMore:
                if (checkInfo.Trigger == Ability_TriggerType.Monster) {
                    ServerUnitInfo unit = selfField.GetUnit(checkInfo.TriggerCardHandle);
                    if (unit != null) {
                        if (unit.GetBp(true) >= cond.CondParams[0]) {
                            return true;
                        }
                    }
                }
                break;
			// Base element of the trigger unit on the owner's field must equal CondParams[0].
			case Ability_Condition.TriggerIsElementX:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					ServerUnitInfo unit = selfField.GetUnit(checkInfo.TriggerCardHandle);
					if (unit != null) {
						if ((int)unit.CardInfo.BaseCardInfo.Element == cond.CondParams[0]) {
							return true;
						}
					}
				}
				break;
			// Draws Next(100) from the battle's shared BattleRandom and passes when the value is
			// at most CondParams[0]. The draw is taken only for monster-triggered abilities,
			// because && stops before it otherwise.
			case Ability_Condition.XPercent:
				if (checkInfo.Trigger == Ability_TriggerType.Monster &&
					SingletonMonoBehaviour<BattleRandom>.Instance.Next(100) <= cond.CondParams[0]) {
					return true;
				}
                break;
			// Both duel units must exist and both have current BP exactly 0.
			case Ability_Condition.DeathSameTime:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					if (checkInfo.Timing == Ability_Timing.PreDuel ||
						checkInfo.Timing == Ability_Timing.BattleDeath) {
						ServerUnitInfo atker = selfField.GetUnit(GetProponent(checkInfo));
						ServerUnitInfo blker = oppoField.GetUnit(GetOpponent(checkInfo));
						if (atker != null && blker != null &&
							atker.GetBp(true) == 0 &&
							blker.GetBp(true) == 0) {
							return true;
						}
					}
				}
				break;
			// At BattleDeath, any dead unit on the owner's field with base cost at least
			// CondParams[0] passes.
			case Ability_Condition.KillCostXorMore:
				if (checkInfo.Trigger == Ability_TriggerType.Monster &&
					checkInfo.Timing == Ability_Timing.BattleDeath) {
					List<ServerUnitInfo> deadUnits = selfField.GetDeadUnits();
					foreach (ServerUnitInfo u in deadUnits) {
						if (u != null) {
							if (u.CardInfo.BaseCardInfo.Cost >= cond.CondParams[0]) {
								return true;
							}
						}
					}
				}
				break;
			// Passes for monster triggers when m_Ability is set and m_OldAbility is null.
			case Ability_Condition.FirstUseInThisTurn:
				if (checkInfo.Trigger == Ability_TriggerType.Monster &&
					m_Ability != null &&
					m_OldAbility == null) {
					return true;
				}
				break;
			// Returns true with no check.
			case Ability_Condition.NoDamageInThisTurn:
				return true;
			// Damage taken is LpMax minus Lp of the blocking player from GetBlockPlayer. Example:
			// LpMax 20 and Lp 14 give 6, which passes for CondParams[0] up to 6.
			case Ability_Condition.BlockPlayerDamageX:
				ServerPlayerInfo blockPlayer = GetBlockPlayer(checkInfo.UserPlayerTurn, checkInfo.BattleInfo);
				if (blockPlayer.LpMax - blockPlayer.Lp >= cond.CondParams[0]) {
					return true;
				}
				break;
			// IsTargetPlayer checks selector CondParams[0], and the running ability's EfficacyType
			// must equal CondParams[1]; a null m_Ability fails.
			case Ability_Condition.XPlayerPlayEffectY:
				if (checkInfo.Trigger == Ability_TriggerType.Monster &&
					IsTargetPlayer(cond.CondParams[0], checkInfo) &&
					m_Ability != null &&
					(int)m_Ability.Efficacy.EfficacyType == cond.CondParams[1]) {
					return true;
				}
				break;
			// Only IsTargetPlayer with CondParams[0] is checked; CondParams[1] is not read.
			case Ability_Condition.XPlayerPlayEffectTargetYPlayer:
				if (checkInfo.Trigger == Ability_TriggerType.Monster &&
					IsTargetPlayer(cond.CondParams[0], checkInfo)) {
					return true;
				}
				break;
			// The trigger unit on the owner's field passes when IsHaveAbility reports none.
			case Ability_Condition.TriggerMonsterIsVanilla:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					ServerUnitInfo unit = selfField.GetUnit(checkInfo.TriggerCardHandle);
					if (unit != null) {
						if (!IsHaveAbility(unit)) {
							return true;
						}
					}
				}
				break;
			// Only reserve-triggered abilities. Either player's reserve reaching CondParams[0]
			// passes, owner checked first.
			case Ability_Condition.SomeonePlayer_ReserveXMore:
				if (checkInfo.Trigger == Ability_TriggerType.Reserve) {
					List<ServerCardInfo> rets = new List<ServerCardInfo>();

					GetCardInfoList(selfPlayer, Ability_TargetType.Reserve, rets, true, true);
					if (rets.Count >= cond.CondParams[0]) {
						return true;
					}
					GetCardInfoList(oppoPlayer, Ability_TargetType.Reserve, rets, true, true);
					if (rets.Count >= cond.CondParams[0]) {
						return true;
					}
				}
				break;
			// Hand and reserve of the chosen player or players are collected. The first call
			// passes true and later ones false for the same list, and the total must reach
			// CondParams[1].
			case Ability_Condition.XPlayer_HandAndReserveYMore:
				{
					List<ServerCardInfo> rets = new List<ServerCardInfo>();

					switch (cond.CondParams[0]) {
					case 0:
						GetCardInfoList(selfPlayer, Ability_TargetType.Hand, rets, true, true);
						GetCardInfoList(selfPlayer, Ability_TargetType.Reserve, rets, false, true);
						break;
					case 1:
						GetCardInfoList(oppoPlayer, Ability_TargetType.Hand, rets, true, true);
						GetCardInfoList(oppoPlayer, Ability_TargetType.Reserve, rets, false, true);
						break;
					case 2:
						GetCardInfoList(selfPlayer, Ability_TargetType.Hand, rets, true, true);
						GetCardInfoList(selfPlayer, Ability_TargetType.Reserve, rets, false, true);
						GetCardInfoList(oppoPlayer, Ability_TargetType.Hand, rets, false, true);
						GetCardInfoList(oppoPlayer, Ability_TargetType.Reserve, rets, false, true);
						break;
					}
					if (rets.Count >= cond.CondParams[1]) {
						return true;
					}
				}
				break;
			// Rival units with level at or below CondParams[0] must number at least CondParams[1];
			// the next case is the at-or-above form.
			case Ability_Condition.ExistRivalMonsterY_LevelXorUnder:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					List<ServerUnitInfo> rets = new List<ServerUnitInfo>();

					GetUnitListByLevel(oppoField.UnitList, rets, cond.CondParams[0], Op.LeEq);
					if (rets.Count >= cond.CondParams[1]) {
						return true;
					}
				}
				break;
			case Ability_Condition.ExistRivalMonsterY_LevelXorMore:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					List<ServerUnitInfo> rets = new List<ServerUnitInfo>();

					GetUnitListByLevel(oppoField.UnitList, rets, cond.CondParams[0], Op.GrEq);
					if (rets.Count >= cond.CondParams[1]) {
						return true;
					}
				}
				break;
			// The running ability's EfficacyType must equal CondParams[0], and CondParams[1] must
			// equal the owner's player id.
			case Ability_Condition.EffectXApplyY:
				if (checkInfo.Trigger == Ability_TriggerType.Monster &&
					m_Ability != null &&
					(int)m_Ability.Efficacy.EfficacyType == cond.CondParams[0] &&
					cond.CondParams[1] == GetPlayerId(checkInfo.UserPlayerTurn)) {
					return true;
				}
				break;
			// Rival-field counterpart of ExistMyMonsterZ_RaceXorY, summing matches for two races
			// against CondParams[2].
			case Ability_Condition.ExistRivalMonsterZ_RaceXorY:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					List<ServerUnitInfo> lunits = new List<ServerUnitInfo>();
					List<ServerUnitInfo> runits = new List<ServerUnitInfo>();
					GetUnitListByRace(oppoField.UnitList, lunits, (CardRace)cond.CondParams[0], Op.Equal);
					GetUnitListByRace(oppoField.UnitList, runits, (CardRace)cond.CondParams[1], Op.Equal);
					if (lunits.Count + runits.Count >= cond.CondParams[2]) {
						return true;
					}
				}
				break;
			// Six slots, indexed by each unit's base element cast to int, are passed to CheckType
			// by ref as it compares base cost against CondParams[0] with operator CondParams[1].
			// The ability's own unit is skipped. Nonzero slots are then counted, and that number
			// must reach CondParams[2].
			case Ability_Condition.ExistDifferentColorMonsterZ_CostXY:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					int[] checkData = new int[6];
					for (int i = 0; i < 6; i++) {
						checkData[i] = 0;
					}
					foreach (ServerUnitInfo unit in selfField.UnitList) {
						if (unit.CardHandle != checkInfo.UserHandle) {
							CheckType((Op)cond.CondParams[1], unit.CardInfo.BaseCardInfo.Cost, cond.CondParams[0], ref checkData[(int)unit.CardInfo.BaseCardInfo.Element]);
						}
					}
					int num = 0;
					for (int i = 0; i < 6; i++) {
						if (checkData[i] != 0) {
							num++;
						}
					}
					if (num >= cond.CondParams[2]) {
						return true;
					}
				}
				break;
			// Operator CondParams[1] compares the current round with CondParams[0].
			case Ability_Condition.RoundXisY:
				if (checkInfo.Trigger == Ability_TriggerType.Monster) {
					int multi = 0;
					ServerProgressInfo progressInfo = BattleServer.Instance.BattleInfo.ProgressInfo;
					if (CheckType((Op)cond.CondParams[1], progressInfo.Round, cond.CondParams[0], ref multi) > 0) {
						return true;
					}
				}
				break;
			case Ability_Condition.XPlayerAbilitySummon:
				break;
			case Ability_Condition.XPlayerHand_YOver_ZBelow:
				break;
            default:
                break;
            }
			
			// Every case that did not return true ends here, as do condition types with no case.
			return false;
        }
	}
}
