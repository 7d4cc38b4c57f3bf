/*
 * Drives a computer-controlled player from a script loaded by name, picking one move at a time for
 * each battle phase: actions, blocks, hand discards, intercepts and target choices. Each phase has
 * an Init method that rewinds its cursor into the script's command list, and a step method the
 * server calls repeatedly; the step walks the commands in order, checks each command's life, unit,
 * hand and trigger-zone ranges through IsDone, and applies the first command that finds a usable
 * card or unit. Chosen moves are not sent at once: a coroutine waits a random two to three seconds
 * and then reports the move to the server listener, keeping the current task locked until then.
 * The action phase also keeps a time budget that shrinks by each of these delays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alralin.Modules.StaticData.Types;
namespace Battle.Server
{
    public class BattleServerCPU
    {
		/// <summary>
		/// Script looked up in CreateAI; IsExist reports whether that lookup produced one, and
		/// every step method reads its command lists, so CreateAI has to run first.
		/// </summary>
		AIData m_AI = null;
		/// <summary>
		/// The side this CPU plays. Both player fields are filled in CreateAI and read by every
		/// condition and move check.
		/// </summary>
		ServerPlayerInfo m_MyPlayer;
		ServerPlayerInfo m_OpPlayer;

		/// <summary>
		/// Bounds in seconds for the random delay in GetSyncTime, so every move waits between 2 and
		/// 3 seconds before it is sent.
		/// </summary>
		static readonly float MaxThinkTime = 3.0f;
		static readonly float MinThinkTime = 2.0f;

		/// <summary>
		/// Remaining turn time in centiseconds, read from the turn-end UI singleton each time a
		/// delayed move is reported, so it reflects the moment of sending rather than the moment of
		/// choosing.
		/// </summary>
		int GetTime
		{
			get
			{
				return SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond;
			}
		}

        //===============================================
        //  AIを作る
        //===============================================
        public void CreateAI(string scriptName)
		{
            // The CPU sits on the battle's opponent side, so its own player is
            // BattleInfo.OpponentPlayer and its opponent is BattleInfo.MyPlayer.
            m_AI = General.AIInfoDB.GetInfo(scriptName);
			m_MyPlayer = BattleServer.Instance.BattleInfo.OpponentPlayer;
			m_OpPlayer = BattleServer.Instance.BattleInfo.MyPlayer;
		}

        //===============================================
        //  AIは存在しているのか
        //===============================================
        public bool IsExist()
		{
			return m_AI != null;
		}
        //===============================================
        //  条件を満たしたかどうか
        //===============================================
        bool IsDone(CPUCommandConditions condition)
		{
			// Every one of the eight checks must pass: four ranges on the CPU's side and the same
			// four on the opponent's. Any bound set to -1 is ignored, so a condition with all
			// bounds at -1 always passes.
			return 
				IsLifeInRange(m_MyPlayer, condition.MyLifeUnder, condition.MyLifeOver) &&
				IsUnitNumInRange(m_MyPlayer, condition.MyUnitUnder, condition.MyUnitOver) &&
				IsHandNumInRange(m_MyPlayer, condition.MyHandUnder, condition.MyHandOver) &&
				IsTriggerNumInRange(m_MyPlayer, condition.MyTriggerUnder, condition.MyTriggerOver) &&

				IsLifeInRange(m_OpPlayer, condition.OpLifeUnder, condition.OpLifeOver) &&
				IsUnitNumInRange(m_OpPlayer, condition.OpUnitUnder, condition.OpUnitOver) &&
				IsHandNumInRange(m_OpPlayer, condition.OpHandUnder, condition.OpHandOver) &&
				IsTriggerNumInRange(m_OpPlayer, condition.OpTriggerUnder, condition.OpTriggerOver);
		}
		/// <summary>
		/// Despite the names, under is the inclusive minimum and over the inclusive maximum. For
		/// example Lp 1500 with under 1000 and over -1 passes, Lp 800 fails, and Lp exactly 1000
		/// passes.
		/// </summary>
		bool IsLifeInRange(ServerPlayerInfo player, int under, int over)
		{
			int num = player.Lp;
			if (under != -1 && num < under)
			{
				return false;
			}
			if (over != -1 && num > over)
			{
				return false;
			}

			return true;
		}
		bool IsUnitNumInRange(ServerPlayerInfo player, int under, int over)
		{
			// Same rule as the life check, applied to the count of units on the field.
			int num = player.FieldInfo.UnitList.Count;
			if (under != -1 && num < under)
			{
				return false;
			}
			if (over != -1 && num > over)
			{
				return false;
			}

			return true;
		}
		bool IsHandNumInRange(ServerPlayerInfo player, int under, int over)
		{
			int num = player.HandInfo.CardList.Count;
			if (under != -1 && num < under)
			{
				return false;
			}
			if (over != -1 && num > over)
			{
				return false;
			}

			return true;
		}
		bool IsTriggerNumInRange(ServerPlayerInfo player, int under, int over)
		{
			int num = player.TriggerZoneInfo.CardList.Count;
			if (under != -1 && num < under)
			{
				return false;
			}
			if (over != -1 && num > over)
			{
				return false;
			}

			return true;
		}

        //===============================================
        //  状態確認系
        //===============================================
        bool IsFieldSpace()
		{
			// True while the field holds fewer units than BattleDefine.NumMaxUnit; every summon
			// case returns false at once without it.
			return m_MyPlayer.FieldInfo.UnitList.Count < BattleDefine.NumMaxUnit;
		}
		bool IsUnitExist()
		{
			return m_MyPlayer.FieldInfo.UnitList.Count > 0;
		}
		bool IsTriggerSpace()
		{
			// Gate for every trigger-zone case; whether a card fits is left to the zone's own
			// check.
			return m_MyPlayer.TriggerZoneInfo.CanAddTriggerCard();
		}

        //===============================================
        //  Action
        //===============================================
        int m_ActionIndex = 0;
		/// <summary>
		/// The action cursor: m_ActionIndex is the script command being worked on and
		/// m_InnerCountAction is how many times it has already fired. A command may fire up to its
		/// Num times before the cursor moves on.
		/// </summary>
		int m_InnerCountAction = 0;
		/// <summary>
		/// Seconds left for this action phase. SyncCommand takes away each move's delay after the
		/// move is sent, and Action stops once it reaches zero.
		/// </summary>
		float m_InnerTime = 0.0f;
		public void InitAction()
		{
			m_ActionIndex = 0;
			m_InnerCountAction = 0;
			// A 60 second budget with delays of 2 to 3 seconds allows roughly 20 to 30 completed
			// moves before Action starts returning false.
			m_InnerTime = 60.0f;
		}
		/// <summary>
		/// Task the delayed callbacks lock and report to. The callbacks read this field when they
		/// run, so they use whatever task the latest Action call stored.
		/// </summary>
		ServerTaskCPUCommand m_CurrentTask;
		/// <summary>
		/// Yields at most one move per call: true means a move was scheduled and the caller should
		/// call again later; false means the budget is spent or the script has no command left that
		/// applies.
		/// </summary>
		public bool Action(ServerTaskCPUCommand currentTask)
		{
			// The budget only shrinks when a delayed move finishes, so moves already scheduled but
			// not yet sent are not counted here.
			if (m_InnerTime <= 0)
			{
				return false;
			}

			m_CurrentTask = currentTask;
			int maxIndex = m_AI.ActionCommands.Count;
			while (m_ActionIndex < maxIndex)
			{
				var target = m_AI.ActionCommands[m_ActionIndex];
				// A command whose Num is already used up, or whose check fails, moves the cursor
				// to the next command and resets the count. A command that fails is never retried
				// in this phase.
				if (target.Num > m_InnerCountAction)
				{
					// On success the cursor stays put, so the next call tries the same command
					// again. Example: Num 2 fires twice, then the third call moves on.
					if (CehckAction(target))
					{
						m_InnerCountAction++;
						return true;
					}
					else
					{
						m_ActionIndex++;
						m_InnerCountAction = 0;
					}
				}
				else
				{
					m_ActionIndex++;
					m_InnerCountAction = 0;
				}
			}

			return false;
		}
		/// <summary>
		/// Returns true only when a move was scheduled. The command's conditions are checked first,
		/// then each case searches the hand or field for a card that meets the command's rule.
		/// </summary>
		bool CehckAction(CPUCommandAction command)
		{
			if (IsDone(command.Conditions) == false)
			{
				return false;
			}

			var fieldInfo = m_MyPlayer.FieldInfo;
			var handInfo = m_MyPlayer.HandInfo;
			// CP is read once here, before any move is sent, and each summon, evolve and joker
			// case skips cards whose Cost is above it.
			var myCp = m_MyPlayer.Cp;

			switch (command.Command)
			{
				case CPUCommandDefine.Action.SummonsId:
					{
						if (IsFieldSpace() == false)
						{
							return false;
						}
						// Takes the first affordable monster whose card id equals the command's
						// Param. The value passed on is the card's own Index, not the loop
						// position.
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var info = handInfo.CardList[i];
							if (info.BaseCardInfo.Category != CardCategory.Monster || info.Cost > myCp)
							{
								continue;
							}
							if (info.BaseCardInfo.CardId.Val == command.Param)
							{
								return UnitSummons(info.Index);
							}

						}
						break;
					}
				case CPUCommandDefine.Action.SummonsCpHigh:
					{
						if (IsFieldSpace() == false)
						{
							return false;
						}
						// Highest affordable cost wins. The comparison is strict, so on equal
						// costs the earlier card in the hand is kept.
						int hightCp = -1;
						int selectIndex = -1;
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var info = handInfo.CardList[i];
							if (info.BaseCardInfo.Category != CardCategory.Monster || info.Cost > myCp)
							{
								continue;
							}

							if (info.Cost > hightCp)
							{
								hightCp = info.Cost;
								selectIndex = info.Index;
							}
						}
						if (selectIndex != -1)
						{
							return UnitSummons(selectIndex);
						}
						break;
					}
				case CPUCommandDefine.Action.SummonsCpLow:
					{
						if (IsFieldSpace() == false)
						{
							return false;
						}
						// Starting at 100 means a card is only taken if its cost is below 100.
						// Ties keep the earlier card.
						int lowCp = 100;
						int selectIndex = -1;
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var info = handInfo.CardList[i];
							if (info.BaseCardInfo.Category != CardCategory.Monster || info.Cost > myCp)
							{
								continue;
							}

							if (info.Cost < lowCp)
							{
								lowCp = info.Cost;
								selectIndex = info.Index;
							}
						}
						if (selectIndex != -1)
						{
							return UnitSummons(selectIndex);
						}
						break;
					}
				case CPUCommandDefine.Action.SummonsBpHigh:
					{
						if (IsFieldSpace() == false)
						{
							return false;
						}
						int highest = -1;
						int selectIndex = -1;
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var info = handInfo.CardList[i];
							if (info.BaseCardInfo.Category != CardCategory.Monster || info.Cost > myCp)
							{
								continue;
							}

							// BP is taken from the card's base data at the card's level. Example:
							// BPs 3000, 5000 and 5000 choose the first 5000 card.
							if (info.BaseCardInfo.GetBP(info.Lv) > highest)
							{
								highest = info.BaseCardInfo.GetBP(info.Lv);
								selectIndex = info.Index;
							}
						}
						if (selectIndex != -1)
						{
							return UnitSummons(selectIndex);
						}
						break;
					}
				case CPUCommandDefine.Action.SummonsBpLow:
					{
						if (IsFieldSpace() == false)
						{
							return false;
						}
						// Starting at 1000000 means a card is only taken if its BP is below that.
						// Ties keep the earlier card.
						int lowest = 1000000;
						int selectIndex = -1;
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var info = handInfo.CardList[i];
							if (info.BaseCardInfo.Category != CardCategory.Monster || info.Cost > myCp)
							{
								continue;
							}

							if (info.BaseCardInfo.GetBP(info.Lv) < lowest)
							{
								lowest = info.BaseCardInfo.GetBP(info.Lv);
								selectIndex = info.Index;
							}
						}
						if (selectIndex != -1)
						{
							return UnitSummons(selectIndex);
						}
						break;
					}
				case CPUCommandDefine.Action.SummonsAll:
					{
						if (IsFieldSpace() == false)
						{
							return false;
						}
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var info = handInfo.CardList[i];
							if (info.BaseCardInfo.Category != CardCategory.Monster || info.Cost > myCp)
							{
								continue;
							}
							// The first affordable monster in hand order is summoned; every other
							// card is left alone.
							return UnitSummons(info.Index);
						}
						break;
					}
				case CPUCommandDefine.Action.EvolveId:
					{
						// Evolution cards are matched by id and cost. The target is the first
						// entry of the card's EvolutionList, and a card with an empty list is
						// skipped, so the loop goes on to later cards.
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var info = handInfo.CardList[i];
							if (info.BaseCardInfo.Category != CardCategory.EvoMonster || info.Cost > myCp)
							{
								continue;
							}
							if (info.BaseCardInfo.CardId.Val == command.Param)
							{
								if (info.EvolutionList.Count > 0)
								{
									return UnitEvolve(info.Index, info.EvolutionList[0]);
								}
							}

						}
						break;
					}
				case CPUCommandDefine.Action.EvolveCpHigh:
					{
						// Only evolution cards with at least one target can be chosen. The highest
						// cost wins, and its first target is used.
						int hightCp = -1;
						ServerCardInfo select = null;
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var info = handInfo.CardList[i];
							if (info.BaseCardInfo.Category != CardCategory.EvoMonster || info.Cost > myCp)
							{
								continue;
							}

							if (info.EvolutionList.Count > 0)
							{
								if (info.Cost > hightCp)
								{
									hightCp = info.Cost;
									select = info;
								}
							}
						}
						if (select != null)
						{
							return UnitEvolve(select.Index, select.EvolutionList[0]);
						}
						break;
					}
				case CPUCommandDefine.Action.EvolveCpLow:
					{
						// Mirror of the high-cost case: a card is only taken if its cost is below
						// 100, and ties keep the earlier card.
						int lowCp = 100;
						ServerCardInfo select = null;
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var info = handInfo.CardList[i];
							if (info.BaseCardInfo.Category != CardCategory.EvoMonster || info.Cost > myCp)
							{
								continue;
							}

							if (info.EvolutionList.Count > 0)
							{
								if (info.Cost < lowCp)
								{
									lowCp = info.Cost;
									select = info;
								}
							}
						}
						if (select != null)
						{
							return UnitEvolve(select.Index, select.EvolutionList[0]);
						}
						break;
					}
				case CPUCommandDefine.Action.EvolveToHighBp:
					{
						// The first affordable evolution card that has any target is taken. Cost
						// plays no further part in the choice; the choice here is about which
						// target unit to evolve.
						ServerCardInfo select = null;
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var info = handInfo.CardList[i];
							if (info.BaseCardInfo.Category != CardCategory.EvoMonster || info.Cost > myCp)
							{
								continue;
							}

							if (info.EvolutionList.Count > 0)
							{
								select = info;
								break;
							}
						}
						if (select != null)
						{
							// Each target entry is looked up on the CPU's own field, and the unit
							// with the highest Bp is chosen. Example: targets with Bp 2000 and
							// 4000 evolve the 4000 unit.
							int highest = -1;
							int unitIndex = -1;
							int evoListMax = select.EvolutionList.Count;
							for (int i = 0; i < evoListMax; ++i)
							{
								var evoInfo = fieldInfo.GetUnit(select.EvolutionList[i]);
								if (evoInfo.Bp > highest)
								{
									highest = evoInfo.Bp;
									unitIndex = evoInfo.Index;
								}
							}
							return UnitEvolve(select.Index, unitIndex);
						}
						break;
					}
				case CPUCommandDefine.Action.EvolveToLowBp:
					{
						ServerCardInfo select = null;
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var info = handInfo.CardList[i];
							if (info.BaseCardInfo.Category != CardCategory.EvoMonster || info.Cost > myCp)
							{
								continue;
							}

							if (info.EvolutionList.Count > 0)
							{
								select = info;
								break;

							}
						}
						if (select != null)
						{
							// Same card choice as the high-BP case; here the target with the
							// lowest Bp is chosen, counting only Bp below 1000000.
							int lowest = 1000000;
							int unitIndex = -1;
							int evoListMax = select.EvolutionList.Count;
							for (int i = 0; i < evoListMax; ++i)
							{
								var evoInfo = fieldInfo.GetUnit(select.EvolutionList[i]);
								if (evoInfo.Bp < lowest)
								{
									lowest = evoInfo.Bp;
									unitIndex = evoInfo.Index;
								}
							}
							return UnitEvolve(select.Index, unitIndex);
						}
						break;
					}
				// The trigger-zone cases check neither cost nor CP; only zone space and the card's
				// category, id or element decide.
				case CPUCommandDefine.Action.TriggerZoneSetId:
					{
						if (IsTriggerSpace() == false)
						{
							return false;
						}
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var info = handInfo.CardList[i];
							if (info.BaseCardInfo.CardId.Val == command.Param)
							{
								return TriggerZoneSet(info.Index);
							}

						}
						break;
					}
				case CPUCommandDefine.Action.TriggerZoneSetCostDown:
					{
						if (IsTriggerSpace() == false)
						{
							return false;
						}
						// Any monster or evolution card is set, and the first one in hand order is
						// taken.
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var info = handInfo.CardList[i];
							if (info.BaseCardInfo.Category == CardCategory.Monster || info.BaseCardInfo.Category == CardCategory.EvoMonster)
							{
								return TriggerZoneSet(info.Index);
							}

						}
						break;
					}
				case CPUCommandDefine.Action.TriggerZoneSetCostDownColor:
					{
						if (IsTriggerSpace() == false)
						{
							return false;
						}
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var info = handInfo.CardList[i];
							if (info.BaseCardInfo.Category == CardCategory.Monster || info.BaseCardInfo.Category == CardCategory.EvoMonster)
							{
								// The card's Element enum is compared to Param as an integer, so
								// the script must store the element's numeric value.
								if ((int)info.BaseCardInfo.Element == command.Param)
								{
									return TriggerZoneSet(info.Index);
								}
							}

						}
						break;
					}
				case CPUCommandDefine.Action.TriggerZoneSetTrigger:
					{
						if (IsTriggerSpace() == false)
						{
							return false;
						}
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var info = handInfo.CardList[i];
							if (info.BaseCardInfo.Category == CardCategory.Trigger)
							{
								return TriggerZoneSet(info.Index);
							}

						}
						break;
					}
				case CPUCommandDefine.Action.TriggerZoneSetIntercept:
					{
						if (IsTriggerSpace() == false)
						{
							return false;
						}
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var info = handInfo.CardList[i];
							if (info.BaseCardInfo.Category == CardCategory.Intercept)
							{
								return TriggerZoneSet(info.Index);
							}

						}
						break;
					}
				case CPUCommandDefine.Action.TriggerZoneSetInterceptColor:
					{
						if (IsTriggerSpace() == false)
						{
							return false;
						}
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var info = handInfo.CardList[i];
							if (info.BaseCardInfo.Category == CardCategory.Intercept)
							{
								if ((int)info.BaseCardInfo.Element == command.Param)
								{
									return TriggerZoneSet(info.Index);
								}

							}

						}
						break;
					}
				case CPUCommandDefine.Action.TriggerZoneSetTriggerOrIntercept:
					{
						if (IsTriggerSpace() == false)
						{
							return false;
						}
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var info = handInfo.CardList[i];
							// Takes the first card that is either an intercept or a trigger,
							// whichever comes earlier in the hand.
							if (info.BaseCardInfo.Category == CardCategory.Intercept || info.BaseCardInfo.Category == CardCategory.Trigger)
							{
								return TriggerZoneSet(info.Index);
							}

						}
						break;
					}
				case CPUCommandDefine.Action.TriggerZoneSetAll:
					{
						if (IsTriggerSpace() == false)
						{
							return false;
						}
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var info = handInfo.CardList[i];
							// Only these four categories may be set; a card of any other category,
							// such as a joker, is passed over.
							if (info.BaseCardInfo.Category == CardCategory.Monster || info.BaseCardInfo.Category == CardCategory.EvoMonster || info.BaseCardInfo.Category == CardCategory.Trigger || info.BaseCardInfo.Category == CardCategory.Intercept)
							{
								return TriggerZoneSet(info.Index);
							}

						}
						break;
					}
				case CPUCommandDefine.Action.AttackId:
					{
						// Only units whose IsAttack is true are looked at, and the first one whose
						// card id equals Param attacks.
						for (int i = 0; i < fieldInfo.UnitList.Count; ++i)
						{
							var unit = fieldInfo.UnitList[i];
							if (unit.IsAttack == false)
							{
								continue;
							}
							if ((int)unit.CardInfo.BaseCardInfo.CardId.Val == command.Param)
							{
								return UnitAttack(unit.Index);
							}

						}
						break;
					}
				case CPUCommandDefine.Action.AttackCommon:
					{
						// Finds the strongest opposing unit that can block, using GetBp(true);
						// guardBP stays -1 if none can.
						int guardBP = -1;
						var nAI = BattleServer.Instance.BattleInfo.GetOpponentPlayerId(m_MyPlayer.Index);
						var targetPlayerInfo = BattleServer.Instance.BattleInfo.PlayerInfo(nAI);
						var targetFieldInfo = targetPlayerInfo.FieldInfo;
						for (int j = 0; j < targetFieldInfo.UnitList.Count; ++j)
						{
							var guardUnit = targetFieldInfo.UnitList[j];
							if (guardUnit.IsBlock == false)
							{
								continue;
							}

							if (guardUnit.GetBp(true) > guardBP)
							{
								guardBP = guardUnit.GetBp(true);
							}
						}
						// The first ready attacker whose BP is strictly above the strongest
						// blocker attacks. Example: blockers at 3000 and 5000 give 5000, so
						// attackers at 4000 and 6000 send the 6000 unit. With no blockers, any
						// attacker with BP of 0 or more qualifies.
						for (int i = 0; i < fieldInfo.UnitList.Count; ++i)
						{
							var unit = fieldInfo.UnitList[i];
							if (unit.IsAttack == false)
							{
								continue;
							}
							if (unit.GetBp(true) > guardBP)
							{
								return UnitAttack(unit.Index);
							}
						}
						break;
					}
				case CPUCommandDefine.Action.AttackAll:
					{
						for (int i = 0; i < fieldInfo.UnitList.Count; ++i)
						{
							var unit = fieldInfo.UnitList[i];
							if (unit.IsAttack == false)
							{
								continue;
							}
							return UnitAttack(unit.Index);
						}
						break;
					}
				case CPUCommandDefine.Action.OverrideId:
					{
						// Override needs no cost check. It takes the matching monster or evolution
						// card with at least one override target and uses that list's first entry.
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var info = handInfo.CardList[i];
							if (info.BaseCardInfo.Category != CardCategory.Monster && info.BaseCardInfo.Category != CardCategory.EvoMonster)
							{
								continue;
							}

							if (info.BaseCardInfo.CardId.Val == command.Param)
							{
								if (info.OverrideList.Count > 0)
								{
									return Override(info.Index, info.OverrideList[0]);
								}
							}

						}
						break;
					}
				case CPUCommandDefine.Action.OverrideUnderLv3All:
					{
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var info = handInfo.CardList[i];
							if (info.BaseCardInfo.Category != CardCategory.Monster && info.BaseCardInfo.Category != CardCategory.EvoMonster)
							{
								continue;
							}

							if (info.OverrideList.Count > 0)
							{
								// Only cards whose level is below BattleDefine.MaxUnitLevel are
								// overridden, and the first such card in the hand is taken.
								if (info.Lv < BattleDefine.MaxUnitLevel)
								{
									return Override(info.Index, info.OverrideList[0]);
								}
							}

						}
						break;
					}
				case CPUCommandDefine.Action.JokerUse:
					{
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var info = handInfo.CardList[i];
							if (info.BaseCardInfo.Category != CardCategory.Joker || info.Cost > myCp)
							{
								continue;
							}

							// A joker must be affordable, usable, and not have its condition
							// marked as over.
							if (info.IsUse && info.IsConditionOver == false)
							{
								return JokerUse(info.Index);
							}

						}
						break;
					}
			}

			return false;
		}

		bool UnitSummons(int index)
		{
			// The lock number comes from the task's ActionCount at scheduling time and is captured
			// by the callback, so the callback releases the same lock it took even if ActionCount
			// changes in between. Every move method below follows this pattern.
			int lockNumber = m_CurrentTask.ActionCount;
			m_CurrentTask.Lock(lockNumber);
			// Returns true at once. The listener only hears of the summon after the random delay,
			// and the lock stays held until then.
			BattleServer.Instance.StartCoroutine(SyncCommand(GetSyncTime(),
				()=> 
				{
					// The hand index is captured when the move is chosen, but the player index,
					// the remaining time and the task are read when the callback runs.
					BattleServer.Instance.Listener.OnServerUnitDrive(m_MyPlayer.Index, GetTime, index, m_CurrentTask);
					m_CurrentTask.LockRelease(lockNumber);
				}));
			return true;
		}
		/// <summary>
		/// Passes both the hand card and the field unit it evolves onto, after the same delay and
		/// lock pattern.
		/// </summary>
		bool UnitEvolve(int index, int unitIndex)
		{
			int lockNumber = m_CurrentTask.ActionCount;
			m_CurrentTask.Lock(lockNumber);
			BattleServer.Instance.StartCoroutine(SyncCommand(GetSyncTime(),
				() =>
				{
					BattleServer.Instance.Listener.OnServerUnitEvolve(m_MyPlayer.Index, GetTime, index, unitIndex, m_CurrentTask);
					m_CurrentTask.LockRelease(lockNumber);
				}));
			return true;

		}
		bool UnitAttack(int index)
		{
			int lockNumber = m_CurrentTask.ActionCount;
			m_CurrentTask.Lock(lockNumber);
			BattleServer.Instance.StartCoroutine(SyncCommand(GetSyncTime(),
				() =>
				{
					BattleServer.Instance.Listener.OnServerUnitAttack(m_MyPlayer.Index, GetTime, index, m_CurrentTask);
					m_CurrentTask.LockRelease(lockNumber);
				}));
			return true;
		}
		bool TriggerZoneSet(int index)
		{
			int lockNumber = m_CurrentTask.ActionCount;
			m_CurrentTask.Lock(lockNumber);
			BattleServer.Instance.StartCoroutine(SyncCommand(GetSyncTime(),
				() =>
				{
					BattleServer.Instance.Listener.OnServerTriggerZoneSet(m_MyPlayer.Index, GetTime, index, m_CurrentTask);
					m_CurrentTask.LockRelease(lockNumber);
				}));
			return true;
		}
		/// <summary>
		/// Sends the hand card and its override target, using the same delay and lock pattern.
		/// </summary>
		bool Override(int index, int toIndex)
		{
			int lockNumber = m_CurrentTask.ActionCount;
			m_CurrentTask.Lock(lockNumber);
			BattleServer.Instance.StartCoroutine(SyncCommand(GetSyncTime(),
				() =>
				{
					BattleServer.Instance.Listener.OnServerHandOverride(m_MyPlayer.Index, GetTime, index, toIndex, m_CurrentTask);
					m_CurrentTask.LockRelease(lockNumber);
				}));
			return true;
		}
		bool JokerUse(int index)
		{
			int lockNumber = m_CurrentTask.ActionCount;
			m_CurrentTask.Lock(lockNumber);
			BattleServer.Instance.StartCoroutine(SyncCommand(GetSyncTime(),
				() =>
				{
					BattleServer.Instance.Listener.OnServerHandUse(m_MyPlayer.Index, GetTime, index, m_CurrentTask);
					m_CurrentTask.LockRelease(lockNumber);
				}));
			return true;
		}
		/// <summary>
		/// Used only by the hand-adjust phase. It uses the same delay and lock pattern, so several
		/// discards chosen in one HandAdjust call each hold a lock until their own delay ends.
		/// </summary>
		bool HandDiscard(int index)
		{
			int lockNumber = m_CurrentTask.ActionCount;
			m_CurrentTask.Lock(lockNumber);
			BattleServer.Instance.StartCoroutine(SyncCommand(GetSyncTime(),
				() =>
				{
					BattleServer.Instance.Listener.OnServerHandDiscard(m_MyPlayer.Index, GetTime, index, m_CurrentTask);
					m_CurrentTask.LockRelease(lockNumber);
				}));
			return true;
		}
		float GetSyncTime()
		{
			float time = RandomNumber.GetFloat(MinThinkTime, MaxThinkTime);
			return time;
		}
		/// <summary>
		/// Waits the given seconds, runs the move, and only then takes the wait from the action
		/// budget. Budget spending therefore lags behind the moves Action has already chosen.
		/// </summary>
		public IEnumerator SyncCommand(float time, System.Action act)
		{
			yield return new WaitForSeconds(time);
			act.Invoke();
			m_InnerTime -= time;
		}

		//===============================================
		//  Block
		//===============================================
		int m_BlockIndex = 0;
		/// <summary>
		/// Block keeps no per-command repeat count: each command is tried at most once between
		/// InitBlock calls.
		/// </summary>
		public void InitBlock()
		{
			m_BlockIndex = 0;
		}
		/// <summary>
		/// list holds unit indices on the CPU's own field that may block attackUnit. The method
		/// returns the chosen unit index, or -1 to not block.
		/// </summary>
		public int Block(List<int> list, ServerUnitInfo attackUnit)
		{
			int maxIndex = m_AI.BlockCommands.Count;
			while (m_BlockIndex < maxIndex)
			{
				// The cursor advances before the check, so a later call starts after the command
				// that last answered, whether or not that command succeeded.
				var target = m_AI.BlockCommands[m_BlockIndex++];
				int ans = CehckBlock(target, list, attackUnit);
				if (ans != -1)
				{
					return ans;
				}
			}

			return -1;
		}

		int CehckBlock(CPUCommandBlock command, List<int> list, ServerUnitInfo attackUnit)
		{
			if (IsDone(command.Conditions) == false)
			{
				return -1;
			}

			var fieldInfo = m_MyPlayer.FieldInfo;
			switch (command.Command)
			{
				case CPUCommandDefine.Block.None:
					{
						return -1;
					}
				case CPUCommandDefine.Block.Id:
					{
						for (int i = 0; i < list.Count; ++i)
						{
							// Each candidate index is looked up on the CPU's own field, and the
							// first one whose card id equals Param blocks.
							var info = fieldInfo.GetUnit(list[i]);
							if (info.CardInfo.BaseCardInfo.CardId.Val == command.Param)
							{
								return list[i];
							}

						}
						break;
					}
				case CPUCommandDefine.Block.BpWin:
					{
						for (int i = 0; i < list.Count; ++i)
						{
							var info = fieldInfo.GetUnit(list[i]);
							// The first candidate whose current BP is strictly higher than the
							// attacker's blocks. Example: attacker 4000 with candidates 4000 and
							// 4500 gives the 4500 unit.
							if (info.GetBp(true) > attackUnit.GetBp(true))
							{
								return list[i];
							}

						}
						break;
					}
				case CPUCommandDefine.Block.BpWinOrDraw:
					{
						for (int i = 0; i < list.Count; ++i)
						{
							var info = fieldInfo.GetUnit(list[i]);
							// Same as the win case, but an equal BP also qualifies, so in the
							// example above the first candidate at 4000 is taken.
							if (info.GetBp(true) >= attackUnit.GetBp(true))
							{
								return list[i];
							}

						}
						break;
					}
				case CPUCommandDefine.Block.BpHigh:
					{
						// Strongest candidate by GetBp(true); ties keep the earlier one. An empty
						// list leaves index at -1 and falls through to the final return.
						int highest = -1;
						int index = -1;
						for (int i = 0; i < list.Count; ++i)
						{
							var info = fieldInfo.GetUnit(list[i]);
							if (info.GetBp(true) > highest)
							{
								index = list[i];
								highest = info.GetBp(true);
							}
						}
						if (index != -1)
						{
							return index;
						}
						break;
					}
				case CPUCommandDefine.Block.BpLow:
					{
						// Weakest candidate, counting only BP below 999999; ties keep the earlier
						// one.
						int lowest = 999999;
						int index = -1;
						for (int i = 0; i < list.Count; ++i)
						{
							var info = fieldInfo.GetUnit(list[i]);
							if (info.GetBp(true) < lowest)
							{
								index = list[i];
								lowest = info.GetBp(true);
							}
						}
						if (index != -1)
						{
							return index;
						}
						break;
					}
			}
			return -1;
		}

		//===============================================
		//  HandAdjust
		//===============================================
		int m_HandAdjustIndex = 0;
		/// <summary>
		/// The hand-adjust cursor and repeat count, used the same way as the action cursor.
		/// </summary>
		int m_InnerCountHandAdjust = 0;
		/// <summary>
		/// Card indices already chosen for discard since InitHandAdjust. Discards are sent only
		/// after a delay, and the loop below may pick several in a row, so this list keeps one card
		/// from being chosen twice.
		/// </summary>
		List<int> m_SelectDiscard = new List<int>();
		public void InitHandAdjust()
		{
			m_HandAdjustIndex = 0;
			m_InnerCountHandAdjust = 0;
			m_SelectDiscard.Clear();
		}
		/// <summary>
		/// Unlike Action, a successful command is retried at once inside the same call, so one call
		/// may schedule up to Num discards. The call returns true when a command runs out or fails,
		/// and false only once every command has been passed.
		/// </summary>
		public bool HandAdjust(ServerTaskBase currentTask)
		{
			int maxIndex = m_AI.HandAdjustCommands.Count;
			while (m_HandAdjustIndex < maxIndex)
			{
				var target = m_AI.HandAdjustCommands[m_HandAdjustIndex];
				if (target.Num > m_InnerCountHandAdjust)
				{
					if (CehckHandAdjust(target))
					{
						m_InnerCountHandAdjust++;
						// Continues without returning, so the next pass checks the same command
						// again and can pick another card.
						continue;
					}
					else
					{
						// A failed or finished command moves the cursor and returns true, which
						// tells the caller to call again for the next command.
						m_HandAdjustIndex++;
						m_InnerCountHandAdjust = 0;
						return true;
					}
				}
				else
				{
					m_HandAdjustIndex++;
					m_InnerCountHandAdjust = 0;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Each case discards the first card in hand order that fits its category and has not
		/// already been picked. True means a discard was scheduled.
		/// </summary>
		bool CehckHandAdjust(CPUCommandHandAdjust command)
		{
			if (IsDone(command.Conditions) == false)
			{
				return false;
			}

			var handInfo = m_MyPlayer.HandInfo;
			switch (command.Command)
			{
				case CPUCommandDefine.HandAdjust.None:
					{
						break;
					}
				case CPUCommandDefine.HandAdjust.Unit:
					{
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var card = handInfo.CardList[i];
							if (card.BaseCardInfo.Category != CardCategory.Monster)
							{
								continue;
							}
							if (m_SelectDiscard.Contains(card.Index))
							{
								continue;
							}
							m_SelectDiscard.Add(card.Index);
							return HandDiscard(card.Index);
						}
						break;
					}
				case CPUCommandDefine.HandAdjust.EvoMonster:
					{
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var card = handInfo.CardList[i];
							if (card.BaseCardInfo.Category != CardCategory.EvoMonster)
							{
								continue;
							}
							if (m_SelectDiscard.Contains(card.Index))
							{
								continue;
							}
							m_SelectDiscard.Add(card.Index);
							return HandDiscard(card.Index);
						}
						break;
					}
				case CPUCommandDefine.HandAdjust.Monster:
					{
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var card = handInfo.CardList[i];
							if (card.BaseCardInfo.Category != CardCategory.Monster && card.BaseCardInfo.Category != CardCategory.EvoMonster)
							{
								continue;
							}
							if (m_SelectDiscard.Contains(card.Index))
							{
								continue;
							}
							m_SelectDiscard.Add(card.Index);
							return HandDiscard(card.Index);
						}
						break;
					}
				case CPUCommandDefine.HandAdjust.Trigger:
					{
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var card = handInfo.CardList[i];
							if (card.BaseCardInfo.Category != CardCategory.Trigger)
							{
								continue;
							}
							if (m_SelectDiscard.Contains(card.Index))
							{
								continue;
							}
							m_SelectDiscard.Add(card.Index);
							return HandDiscard(card.Index);
						}
						break;
					}
				case CPUCommandDefine.HandAdjust.Intercept:
					{
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var card = handInfo.CardList[i];
							if (card.BaseCardInfo.Category != CardCategory.Intercept)
							{
								continue;
							}
							if (m_SelectDiscard.Contains(card.Index))
							{
								continue;
							}
							m_SelectDiscard.Add(card.Index);
							return HandDiscard(card.Index);
						}
						break;
					}
				case CPUCommandDefine.HandAdjust.Tactics:
					{
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var card = handInfo.CardList[i];
							if (card.BaseCardInfo.Category != CardCategory.Intercept && card.BaseCardInfo.Category != CardCategory.Trigger)
							{
								continue;
							}
							if (m_SelectDiscard.Contains(card.Index))
							{
								continue;
							}
							m_SelectDiscard.Add(card.Index);
							return HandDiscard(card.Index);
						}
						break;
					}
				case CPUCommandDefine.HandAdjust.Old:
					{
						// Takes the first unpicked card from the front of the hand list, whatever
						// its category.
						for (int i = 0; i < handInfo.CardList.Count; ++i)
						{
							var card = handInfo.CardList[i];
							if (m_SelectDiscard.Contains(card.Index))
							{
								continue;
							}
							m_SelectDiscard.Add(card.Index);
							return HandDiscard(card.Index);
						}
						break;
					}
				case CPUCommandDefine.HandAdjust.New:
					{
						// Walks the hand from the end, so it takes the last unpicked card.
						for (int i = handInfo.CardList.Count - 1; i >= 0; --i)
						{
							var card = handInfo.CardList[i];
							if (m_SelectDiscard.Contains(card.Index))
							{
								continue;
							}
							m_SelectDiscard.Add(card.Index);
							return HandDiscard(card.Index);
						}
						break;
					}
			}

			return false;
		}

		//===============================================
		//  Intercept
		//===============================================
		int m_InterceptIndex = 0;
		int m_InnerCountIntercept = 0;
		public void InitIntercept()
		{
			m_InterceptIndex = 0;
			m_InnerCountIntercept = 0;
		}
		/// <summary>
		/// Returns the value chosen by the current command, or -1 when no command is left. A
		/// command may answer up to Num times before the cursor moves on.
		/// </summary>
		public int Intercept(List<int> list)
		{
			int maxIndex = m_AI.InterceptCommands.Count;
			while (m_InterceptIndex < maxIndex)
			{
				var target = m_AI.InterceptCommands[m_InterceptIndex];
				if (target.Num > m_InnerCountIntercept)
				{
					int ans = CehckIntercept(target);
					if (ans != -1)
					{
						m_InnerCountIntercept++;
						return ans;
					}
				}
				// Reached both when the count is used up and when the check returns -1, so a
				// command that finds nothing is not tried again until InitIntercept.
				m_InterceptIndex++;
				m_InnerCountIntercept = 0;
			}

			return -1;
		}

		int CehckIntercept(CPUCommandIntercept command)
		{
			// Only the shared condition check is made here; each command case leaves the switch
			// and the method ends on the common return.
			if (IsDone(command.Conditions) == false)
			{
				return -1;
			}

			switch (command.Command)
			{
				case CPUCommandDefine.Intercpet.None:
					{
						break;
					}
				case CPUCommandDefine.Intercpet.Id:
					{
						break;
					}
				case CPUCommandDefine.Intercpet.Use:
					{
						break;
					}
			}

			return -1;
		}

		//===============================================
		//  TargetSelect
		//===============================================
		int m_TargetSelectIndex = 0;
		public void InitTargetSelect()
		{
			m_TargetSelectIndex = 0;
		}
		/// <summary>
		/// Uses exactly one script command per call, advancing the cursor whatever the result. When
		/// the commands run out it returns a one-element list holding -1.
		/// </summary>
		public List<int> TargetSelect(List<ServerUnitInfo> list, int selectNum)
		{
			int maxIndex = m_AI.TargetSelectCommands.Count;
			if (m_TargetSelectIndex < maxIndex)
			{
				var target = m_AI.TargetSelectCommands[m_TargetSelectIndex++];
				return CehckTargetSelect(target, list, selectNum);
			}

			return new List<int> { -1 };
		}

		/// <summary>
		/// The result holds positions in unitlist, not unit Index values, with selectNum slots and
		/// -1 in any slot left unfilled. A failed condition gives a single -1 instead. Command
		/// types not handled by the switch return all slots still set to -1.
		/// </summary>
		List<int> CehckTargetSelect(CPUCommandTargetSelect command, List<ServerUnitInfo> unitlist, int selectNum)
		{
			if (IsDone(command.Conditions) == false)
			{
				return new List<int> { -1 };
			}

			// Every slot starts at -1 so that the first selectNum units fill the empty slots in
			// order.
			List<int> selectIndex = new List<int>();
			for (int i = 0; i < selectNum; ++i)
			{
				selectIndex.Add(-1);
			}
			switch (command.Command)
			{
				case CPUCommandDefine.TargetSelect.BpHigh:
					{
						// Keeps the selectNum units with the highest BP. Example: selectNum 2 and
						// BPs 3000, 1000, 5000 fill slots with 0 and 1, then 5000 replaces the
						// weakest slot, giving 0 and 2.
						for (int i = 0; i < unitlist.Count; ++i)
						{
							bool isInsert = false;
							for (int j = 0; j < selectIndex.Count; ++j)
							{
								if (selectIndex[j] == -1)
								{
									selectIndex[j] = i;
									isInsert = true;
									break;
								}
							}
							// 空いている場所がなかったとき
							if (isInsert == false)
							{
								// Runs only once every slot is full, so every selectIndex entry
								// here is a valid position in unitlist.
								int lowIndex = -1;
								int lowurest = 999999999;
								for (int j = 0; j < selectIndex.Count; ++j)
								{
									if (unitlist[selectIndex[j]].GetBp(true) < lowurest)
									{
										lowIndex = j;
										lowurest = unitlist[selectIndex[j]].GetBp(true);
									}
								}
								// The replacement needs strictly higher BP, so on an equal BP the
								// unit that was chosen earlier stays.
								if (unitlist[selectIndex[lowIndex]].GetBp(true) < unitlist[i].GetBp(true))
								{
									selectIndex[lowIndex] = i;
								}
							}
						}
						break;
					}
				case CPUCommandDefine.TargetSelect.BpLow:
					{
						// Mirror of the high case: keeps the selectNum units with the lowest BP.
						// Example: selectNum 1 and BPs 3000, 1000 choose position 1.
						for (int i = 0; i < unitlist.Count; ++i)
						{
							bool isInsert = false;
							for (int j = 0; j < selectIndex.Count; ++j)
							{
								if (selectIndex[j] == -1)
								{
									selectIndex[j] = i;
									isInsert = true;
									break;
								}
							}
							// 空いている場所がなかったとき
							if (isInsert == false)
							{
								int highIndex = -1;
								int highurest = -1;
								for (int j = 0; j < selectIndex.Count; ++j)
								{
									if (unitlist[selectIndex[j]].GetBp(true) > highurest)
									{
										highIndex = j;
										highurest = unitlist[selectIndex[j]].GetBp(true);
									}
								}
								// The replacement needs strictly lower BP, so an equal BP leaves
								// the earlier choice in place.
								if (unitlist[selectIndex[highIndex]].GetBp(true) > unitlist[i].GetBp(true))
								{
									selectIndex[highIndex] = i;
								}
							}
						}
						break;
					}
			}

			// The order of positions follows slot filling and replacement, not BP order.
			return selectIndex;
		}
	}
}
