/*
 * Decides, for a battle timing, which trigger-zone cards, intercept cards, and unit or hand-card
 * abilities may fire, and queues server tasks to carry them out. The public entry points first
 * store the calling task and the battle's player, attack and block handles in shared fields
 * (m_CurrentTask, OrgPlayerId, OrgAtkIndex, OrgBlkIndex). The private overloads then scan cards,
 * test each named ability with CheckCondition and insert tasks through TaskManager relative to
 * m_CurrentTask, moving m_CurrentTask forward so later tasks queue after earlier ones. A
 * per-timing record of fired abilities keeps a later ability on the same card from repeating the
 * ability UI action. Span checks strip expired field abilities and collect units whose BP falls to
 * zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Alralin.Modules.StaticData.Types;

namespace Battle.Server.Ability
{
	public partial class BattleServerAbilityManager
	{
		/// <summary>
		/// Returns true when the caller may go on: at tactics-phase end, or when no trigger card
		/// queued anything. Returns false when sub tasks and a resolve task were inserted around
		/// the given task. The shared origin fields are set before the private overload runs.
		/// </summary>
		public bool CheckTrigger(ServerTaskBase task, CheckInfo info)
		{
			if( IsTacticsFaseEnd(info.Timing) )
			{
				return true;
			}
			m_CurrentTask = task;
			OrgPlayerId = info.BattleInfo.PlayerId;
			OrgAtkIndex = info.BattleInfo.AtkHandle;
			OrgBlkIndex = info.BattleInfo.BlkHandle;

			return CheckTrigger(info);
		}

		private bool CheckTrigger(CheckInfo checkInfo)
		{

			// The acting player is found from checkInfo.UserPlayerTurn, turned into a player id.
			ServerPlayerInfo selfPlayer = GetPlayerInfo(GetPlayerId(checkInfo.UserPlayerTurn));

			// An empty trigger zone queues nothing and reports true.
			if (selfPlayer.TriggerZoneInfo.CardList.Count == 0) return true;

			// The loop walks a snapshot copy, so any change to the zone list made while conditions
			// are checked or tasks are built does not affect this iteration.
			ServerCardInfo[] triggerZoneCardList = new ServerCardInfo[selfPlayer.TriggerZoneInfo.CardList.Count];
			selfPlayer.TriggerZoneInfo.CardList.CopyTo(triggerZoneCardList);

			foreach (ServerCardInfo card in triggerZoneCardList)
			{
				if (card.BaseCardInfo.Category == CardCategory.Trigger)
				{
					if (card.IsUse)
					{
						// m_CardId holds the card being processed; it is reset to -1 at the end
						// when no card queued anything.
						m_CardId = (int)card.BaseCardInfo.CardId.Val;

						// The flag starts false and becomes true on the first match. The first
						// match goes in front of the original task; each later match goes behind
						// the sub task queued just before it, because m_CurrentTask is updated
						// each time. Example: if slots 0 and 2 match, the order is sub0, sub2,
						// then the resolve task.
						bool first = false;
						List<AbilityTaskInfo> abilityTaskInfoList = new List<AbilityTaskInfo>();
						// Exactly five ability slots are read, so Abilities must hold at least
						// five entries; slots equal to the marker string are skipped.
						for (int j = 0; j < 5; j++)
						{
							string str = card.BaseCardInfo.Abilities[j];
							AbilityInfo ability = null;
							if (str != "ダミー")
							{
								ability = SingletonMonoBehaviour< AbilityManager >.Instance.GetAbilityByName(str);
								if (ability != null)
								{
									// The user handle is set to this card before each check
									// because condition and target checks evaluate the ability
									// from the card's position.
									checkInfo.UserHandle = card.CardHandle;
									if (CheckCondition(checkInfo, ability))
									{
										m_OldAbility = m_Ability;
										m_Ability = ability;

										ServerTaskBase tempTask = m_CurrentTask;
										// The same task-info object is given to the sub task and
										// kept for the resolve task, which receives every
										// collected entry as an array.
										AbilityTaskInfo abilityTaskInfo = new AbilityTaskInfo();
										
										m_CurrentTask = new ServerTaskCheckAbilityTriggerSub(checkInfo, m_Ability, card.CardHandle, card, checkInfo.Timing, checkInfo.TriggerInfo, checkInfo.BattleInfo, abilityTaskInfo);

										if ( ! first )
										{
											BattleServer.Instance.TaskManager.AddTaskInterruptFront(tempTask, m_CurrentTask);
										}
										else
										{
											BattleServer.Instance.TaskManager.AddTaskInterruptBehind(tempTask, m_CurrentTask);
										}

										first = true;
										abilityTaskInfoList.Add(abilityTaskInfo);
									}
								}
							}
						}
						// Once any slot of a card has queued a sub task, the resolve task goes
						// behind the last one and the method returns false at once. Only the first
						// trigger card with a matching ability is handled per call.
						if (first)
						{
							BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_CurrentTask, 
								new ServerTaskResolve(checkInfo, 
													  checkInfo.BattleInfo.AtkHandle, checkInfo.BattleInfo.BlkHandle,
													  abilityTaskInfoList.ToArray(), card));
							return false;
						}
					}
				}
			}
			m_CardId = -1;
			return true;
		}
		//各アクションタイミングでのカットイン判定
		public bool IsInterceptAvailable(Ability_Timing timing, Ability_TriggerType trigger, Turn triggerPlayer, CardHandle triggerCardHandle, Turn checkPlayer, BtlInfo btlInfo)
		{
			// This is a query. It answers false at tactics-phase end, and otherwise reports
			// whether any usable intercept card of the check player has an ability whose condition
			// holds. It still overwrites m_CardId and the shared origin fields.
			if( IsTacticsFaseEnd(timing) )
			{
				return false;
			}
			m_CardId = -1;
			OrgPlayerId = btlInfo.PlayerId;
			OrgAtkIndex = btlInfo.AtkHandle;
			OrgBlkIndex = btlInfo.BlkHandle;
			// The user handle starts as None; the private overload fills it per card before each
			// condition check.
			CheckInfo checkInfo = new CheckInfo(timing, trigger, checkPlayer, CardHandle.None, triggerCardHandle, triggerPlayer, btlInfo);

			return IsInterceptAvailable(checkInfo);
		}
		private bool IsInterceptAvailable(CheckInfo checkInfo)
		{
			ServerPlayerInfo selfPlayer = GetPlayerInfo(GetPlayerId(checkInfo.UserPlayerTurn));
			ServerPlayerInfo oppoPlayer = GetRivalPlayer(GetPlayerId(checkInfo.UserPlayerTurn));
			if(selfPlayer != null && oppoPlayer != null)
			{
				// If either player is at zero life points, no intercept is available.
				if( selfPlayer.Lp == 0 || oppoPlayer.Lp == 0 )
				{
					return false;
				}
			}
			//トリガーゾーンにある効果カットインカードを探す
			for (int i = 0; i < selfPlayer.TriggerZoneInfo.CardList.Count; i++)
			{
				ServerCardInfo card = selfPlayer.TriggerZoneInfo.CardList[i];
				if (card.BaseCardInfo.Category == CardCategory.Intercept)
				{
					if (card.IsUse)
					{
						for (int j = 0; j < 5; j++)
						{
							string abilityName = card.BaseCardInfo.Abilities[j];
							if (abilityName != "ダミー")
							{
								AbilityInfo ability = SingletonMonoBehaviour< AbilityManager >.Instance.GetAbilityByName(abilityName);
								if (ability != null)
								{
									checkInfo.UserHandle = card.CardHandle;
									if (CheckCondition(checkInfo, ability))
									{
										// Stops at the first matching ability; CheckIntercept, by
										// contrast, collects every match.
										return true;
									}
								}
							}
						}
					}
				}
			}
			return false;
		}

		
		//カットイン判定スタート
		public void CheckIntercept(ServerTaskBase task, CheckInfo checkInfo, ServerTaskCheckIntercept.CheckInterceptIsUse checkInterceptIsUseInfo )
		{
			if( IsTacticsFaseEnd(checkInfo.Timing) )
			{
				return ;
			}
			// After the shared fields are set, the private overload may insert a
			// ServerTaskIntercept in front of this task.
			m_CurrentTask = task;
			OrgPlayerId = checkInfo.BattleInfo.PlayerId;
			OrgAtkIndex = checkInfo.BattleInfo.AtkHandle;
			OrgBlkIndex = checkInfo.BattleInfo.BlkHandle;
			CheckIntercept(checkInfo, checkInterceptIsUseInfo);
		}
		//カットイン判定
		private void CheckIntercept(CheckInfo checkInfo, ServerTaskCheckIntercept.CheckInterceptIsUse checkInterceptIsUseInfo )
		{
			ServerPlayerInfo selfPlayer = GetPlayerInfo(GetPlayerId(checkInfo.UserPlayerTurn));
			ServerPlayerInfo oppoPlayer = GetRivalPlayer(GetPlayerId(checkInfo.UserPlayerTurn));
			if(selfPlayer != null && oppoPlayer != null)
			{
				if( selfPlayer.Lp == 0 || oppoPlayer.Lp == 0 )
				{
					return ;
				}
			}
			// Each match records the zone index and the ability slot. A card with two matching
			// slots appears twice. Example: a card at zone index 2 whose slots 0 and 3 match gives
			// (2,0) and (2,3).
			List<InterceptData> interDataList = new List<InterceptData>();
			//トリガーゾーンにある効果カットインカードを探す
			for (int i = 0; i < selfPlayer.TriggerZoneInfo.CardList.Count; i++)
			{
				ServerCardInfo card = selfPlayer.TriggerZoneInfo.CardList[i];
				if (card.BaseCardInfo.Category == CardCategory.Intercept)
				{
					if (card.IsUse)
					{
						for (int j = 0; j < 5; j++)
						{
							string abilityName = card.BaseCardInfo.Abilities[j];
							if (abilityName != "ダミー")
							{
								AbilityInfo ability = SingletonMonoBehaviour< AbilityManager >.Instance.GetAbilityByName(abilityName);
								if (ability != null)
								{
									checkInfo.UserHandle = card.CardHandle;
									if (CheckCondition(checkInfo, ability))
									{
										interDataList.Add(new InterceptData(i, j));
									}
								}
							}
						}
					}
				}
			}
			if (interDataList.Count > 0)
			{
				//発動を受け付けるトリガーのindexを送る
				int[] indexArray = new int[interDataList.Count];
				for (int i = 0; i < interDataList.Count; i++)
				{
					indexArray[i] = interDataList[i].TriggerIndex;
				}
				// In both play modes the selection action is queued only when the checked player
				// is MyPlayer. The intercept task below is queued whether or not a selection
				// action was added.
				if (SingletonMonoBehaviour<BattleUserDataController>.Instance.IsSinglePlayMode)
				{
					if (checkInfo.UserPlayerTurn == BattleServer.Instance.BattleInfo.MyPlayer.Turn)
					{
						//発動するトリガー設定
						BattleServer.Instance.ActionManagerServer.AddAction(new ActionInfoInterceptSelect(GetPlayerId(checkInfo.UserPlayerTurn), indexArray), false);
					}
				}
				else
				{
					if (checkInfo.UserPlayerTurn == BattleServer.Instance.BattleInfo.MyPlayer.Turn)
					{
						if (checkInfo.UserPlayerTurn == BattleServer.Instance.BattleInfo.ProgressInfo.Turn)
						{
							//発動するトリガー設定
							BattleServer.Instance.ActionManagerServer.AddAction(new ActionInfoInterceptSelect(GetPlayerId(checkInfo.UserPlayerTurn), indexArray), false);
						}
						else
						{
							//発動するトリガー設定
							BattleServer.Instance.ActionManagerServer.AddAction(new ActionInfoInterceptSelect(GetPlayerId(checkInfo.UserPlayerTurn), indexArray), false);
						}
					}
				}
				CardHandle atk, blk;
				// When m_IsAtkSide is false, the original attack and block handles are swapped
				// before being passed to the intercept task.
				if (m_IsAtkSide)
				{
					atk = OrgAtkIndex;
					blk = OrgBlkIndex;
				}
				else
				{
					atk = OrgBlkIndex;
					blk = OrgAtkIndex;
				}
				ServerTaskBase tempTask = m_CurrentTask;
				m_CurrentTask = new ServerTaskIntercept(checkInfo, interDataList, atk, blk, m_IsAtkSide, checkInterceptIsUseInfo );
				// The intercept task runs before the original task, and m_CurrentTask now points
				// at it.
				BattleServer.Instance.TaskManager.AddTaskInterruptFront(tempTask, m_CurrentTask);
			}
		}

		/// <summary>
		/// Returns false at tactics-phase end, or when no ability on the user card passes its
		/// check. Returns true when a resolve task was queued.
		/// </summary>
		public bool CheckUnitAbility(ServerTaskBase task, CheckInfo checkInfo)
		{
			if( IsTacticsFaseEnd(checkInfo.Timing) )
			{
				return false;
			}
			m_CurrentTask = task;
			OrgPlayerId = checkInfo.BattleInfo.PlayerId;
			OrgAtkIndex = checkInfo.BattleInfo.AtkHandle;
			OrgBlkIndex = checkInfo.BattleInfo.BlkHandle;
			return CheckUnitAbility(checkInfo);
		}
		public void CheckHandCardAbility(ServerTaskBase task, ServerCardInfo card, ServerPlayerInfo player, int sendPlayerId, Ability_Timing timing, Ability_TriggerType trigger)
		{
			if( IsTacticsFaseEnd(timing) )
			{
				return ;
			}
			// For a hand card, the card's own handle serves as both user and trigger handle. The
			// attack and block origins are cleared to None, and the check result is discarded.
			m_CurrentTask = task;

			m_CardId = card.CardId;
			OrgPlayerId = sendPlayerId;
			OrgAtkIndex = CardHandle.None;
			OrgBlkIndex = CardHandle.None;
			CheckInfo checkInfo = new CheckInfo(timing, trigger, player.Turn, card.CardHandle, card.CardHandle, player.Turn);
			CheckUnitAbility(checkInfo, card);
		}
		//カードの持つ能力の起動判定
		private bool CheckUnitAbility(CheckInfo checkInfo, ServerCardInfo card = null)
		{
			// The shared self and opponent fields are set for the acting side before any ability
			// is examined.
			m_SelfPlayer = GetPlayerInfo(GetPlayerId(checkInfo.UserPlayerTurn));
			m_OppoPlayer = GetRivalPlayer(GetPlayerId(checkInfo.UserPlayerTurn));

			m_CardInfo = null;
			// canRepeat is passed to ActiveAbility as isUnit; it is false for hand triggers, so
			// the UI action carries unit index -1.
			bool canRepeat = true;
			m_JokerAbility = false;
			// Only Hand and Monster triggers go further; every other trigger type returns false. A
			// hand card is taken from the argument or looked up by UserHandle. A Joker card sets
			// m_JokerAbility, which blocks the mission call and is copied into AblInfo.
			if ( checkInfo.Trigger == Ability_TriggerType.Hand )
			{
				if( card == null )
				{
					card = m_SelfPlayer.GetHandCard(checkInfo.UserHandle);
				}
				m_CardInfo = card;
				canRepeat = false;
				if ( m_CardInfo.BaseCardInfo.Category == CardCategory.Joker )
				{
					m_JokerAbility = true;
				}
			}
			else if (checkInfo.Trigger == Ability_TriggerType.Monster)
			{
				// A monster trigger whose unit is no longer on the field returns false without
				// queuing anything.
				ServerUnitInfo unit = m_SelfPlayer.FieldInfo.GetUnit(checkInfo.UserHandle);
				if (unit != null)
				{
					m_CardInfo = unit.CardInfo;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
			// These parallel lists keep each passing ability together with the
			// m_IsAbilityCondition value captured right after its check. The next CheckCondition
			// call overwrites that field.
			List<AbilityInfo> ablInfoList = new List<AbilityInfo>();
			List< bool >	 ablIsCondition = new List<bool>();
			// Unlike the trigger and intercept scans, every slot in Abilities is read here, not a
			// fixed five.
			foreach (string str in m_CardInfo.BaseCardInfo.Abilities)
			{
				AbilityInfo ability = CheckActiveAbility(checkInfo, str);
				if (ability != null)
				{
					ablInfoList.Add(ability);
					ablIsCondition.Add(m_IsAbilityCondition);
				}
			}
			if(ablInfoList.Count > 0)
			{
				int abilityCount = ablInfoList.Count;
				int abilityNum = 0;
				AbilityTaskInfo[] abilityTaskInfo = new AbilityTaskInfo[abilityCount];
				foreach (AbilityInfo ability in ablInfoList)
				{
					abilityCount--;
					// Restores this ability's saved condition flag so the AblInfo built inside
					// TargetChoice reflects this ability, not the last one checked.
					m_IsAbilityCondition = ablIsCondition[ abilityNum ];
					abilityTaskInfo[ abilityNum ] = new AbilityTaskInfo();
					abilityTaskInfo[ abilityNum ].Ability = ability;
					ActiveAbility(checkInfo, canRepeat, abilityTaskInfo[ abilityNum ]);
					abilityNum++;
				}
				
				// ActiveAbility may already have queued target tasks and moved m_CurrentTask
				// forward, so the resolve task lands after them. The order becomes original task,
				// target tasks in ability order, then resolve.
				ServerTaskBase tempTask = new ServerTaskResolve(checkInfo, OrgAtkIndex, OrgBlkIndex, abilityTaskInfo, m_CardInfo);

				BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_CurrentTask, tempTask);
				m_CurrentTask = tempTask;
				return true;
			}
			return false;
		}
		//ジョーカーが使う能力が起動できるかの判定
		public bool IsJokerAbilityAvailable(AbilityInfo ability, int playerId)
		{
			// Evaluated from playerId's point of view with Dummy timing, a Player trigger and no
			// handles. This overload skips the life-point test in the public CheckCondition. The
			// answer comes from listing the first effect's targets.
			Turn trn = BattleServer.Instance.BattleInfo.PlayerInfo(playerId).Turn;
			CheckInfo checkInfo = new CheckInfo(Ability_Timing.Dummy,
												Ability_TriggerType.Player,
												trn, CardHandle.None, CardHandle.None, trn);

			if (CheckCondition(checkInfo, ability, playerId))
			{
				return TargetListUp(playerId, CardHandle.None, ability, false, false, checkInfo.TriggerInfo);
			}
			return false;
		}

		private AbilityInfo CheckActiveAbility(CheckInfo checkInfo, string abname)
		{
			// Returns the ability only if the slot is not the marker, the name resolves and the
			// condition holds; otherwise it returns null.
			if (abname != "ダミー")
			{
				AbilityInfo ability = SingletonMonoBehaviour< AbilityManager >.Instance.GetAbilityByName(abname);
				if (ability != null)
				{
					if (CheckCondition(checkInfo, ability))
					{
						return ability;
					}
				}
			}
			return null;
		}
		private bool ActiveAbility(CheckInfo checkInfo, bool isUnit, AbilityTaskInfo abilityTaskInfo)
		{
			AbilityInfo ability = abilityTaskInfo.Ability;
			
			ServerUnitInfo unit = GetPlayerInfo(checkInfo.UserPlayerTurn).FieldInfo.GetUnit(checkInfo.UserHandle);

			// m_Ability must point at this ability before the UI action and TargetChoice below
			// read it.
			m_OldAbility = m_Ability;
			m_Ability = ability;
			//編成効果として、既に発動中の能力でない
			if( !IsActioningFieldAbility(checkInfo, ability) )
			{
				if ( !IsActiveParentAbility(ability, m_CardInfo, checkInfo.UserPlayerTurn, checkInfo.UserHandle, checkInfo.Timing, checkInfo.TriggerInfo.CardHandle))
				{
					int unitIndex = unit != null ? unit.Index : -1;
					if( !isUnit )
					{
						unitIndex = -1;
					}
					
					// GetTimingActionCount increments on every call, so each UI action gets the
					// next sequence number for its player and timing.
					BattleServer.Instance.ActionManagerServer.AddAction( new ActionInfoAbilityUi( GetPlayerId(checkInfo.UserPlayerTurn), m_Ability.Id, unitIndex, m_CardId, -1,
																												   GetTimingActionCount(GetPlayerId(checkInfo.UserPlayerTurn), checkInfo.Timing ) ),
																										   false );
					
					if (checkInfo.UserPlayerTurn == BattleServer.Instance.BattleInfo.MyPlayer.Turn && !m_JokerAbility)
					{
						//マネージャー側から移動 ターン取得必要から
						BattleServer.Instance.Mission.InvokeAbility();
					}
				}
			}
			TarBpUnitList.Clear();
			// Only non-field abilities choose targets here, for the second effect as well when one
			// exists, with the two results OR-ed. Field abilities report true.
			if ( ability.FieldEfficacy == Ability_FieldEffectType.None )
			{
				bool ret = TargetChoice(GetPlayerId(checkInfo.UserPlayerTurn), checkInfo.UserHandle, m_Ability, false, abilityTaskInfo, checkInfo.TriggerInfo, checkInfo.BattleInfo);
				if ( HaveEfficacy2( m_Ability ) )
				{
					ret |= TargetChoice(GetPlayerId(checkInfo.UserPlayerTurn), checkInfo.UserHandle, m_Ability, true, abilityTaskInfo, checkInfo.TriggerInfo, checkInfo.BattleInfo);
				}
				return ret;
			}
			return true;
		}

		//自分の能力の起動判定
		public bool CheckCondition(CheckInfo checkInfo, AbilityInfo ability)
		{
			// If either player is at zero life points, every ability fails before any
			// player-specific test.
			if( BattleServer.Instance.BattleInfo.MyPlayer.Lp == 0 || BattleServer.Instance.BattleInfo.OpponentPlayer.Lp == 0 )
			{
				return false;
			}
			int playerid = GetPlayerId(checkInfo.UserPlayerTurn);
			return CheckCondition(checkInfo, ability, playerid);
		}

		//誰から見た自分の能力の起動判定
		private bool CheckCondition(CheckInfo checkInfo, AbilityInfo ability, int playerId)
		{
			// These values are provisional; CheckCondition_Basic replaces them with the view of
			// playerId.
			m_SelfPlayer = BattleServer.Instance.BattleInfo.GetTurnPlayer( checkInfo.UserPlayerTurn );
			m_OppoPlayer = BattleServer.Instance.BattleInfo.GetRivalTurnPlayer( checkInfo.UserPlayerTurn );

			//パッシブ効果による起動条件判定
			if ( ability.FieldEfficacy == Ability_FieldEffectType.None )
			{
				return CheckCondition_Basic(checkInfo, ability, playerId);
			}
			else
			{
				return CheckCondition_Field(checkInfo, ability, playerId);
			}
		}
		//誰から見た自分の能力の起動判定(アクティブ系)
		public bool CheckCondition_Basic(CheckInfo checkInfo, AbilityInfo ability, int playerId)
		{
			//誰から見たプレイヤーか
			ServerPlayerInfo selfPlayer = GetPlayerInfo(playerId);
			ServerPlayerInfo oppoPlayer = GetRivalPlayer(playerId);
			m_SelfPlayer = selfPlayer;
			m_OppoPlayer = oppoPlayer;

			bool ret = false;

			//起動タイミング
			if ( !CheckActivateTiming(selfPlayer, ability, checkInfo.Timing) )
			{
				return false;
			}

			//起動条件
			ret = CheckActivateCondition(checkInfo, selfPlayer, oppoPlayer, ability.ActivateCondition);
			if (ret)
			{
				//追加起動条件
				ret = CheckAddConditions(checkInfo, selfPlayer, oppoPlayer, ability);
			}
			// The flag holds the activation and additional-condition result from before target
			// listing. It can be true even when the target listing below fails.
			m_IsAbilityCondition = ret;
			// The log flag is held false while target listing runs and set back to true afterward,
			// whatever the result.
			m_IsAbilityLog = false;
			//起動効果
			if (ret)
			{
				//発動対象
				ret = TargetListUp(playerId, checkInfo.UserHandle, ability, false, false, checkInfo.TriggerInfo, checkInfo.BattleInfo);
				if (ret)
				{
					ret = TargetListUp(playerId, checkInfo.UserHandle, ability, true, false, checkInfo.TriggerInfo, checkInfo.BattleInfo);
				}
				if ( ability.FieldEfficacy == Ability_FieldEffectType.Field )
				{
					ret = true;
				}
			}
			m_IsAbilityLog = true;
			return ret;
		}

		//誰から見た自分の能力の起動判定(フィールド系)
		private bool CheckCondition_Field(CheckInfo checkInfo, AbilityInfo ability, int playerId)
		{

			m_IsAbilityCondition = false;
			// A field ability qualifies only at Summon, Evolution or AbilitySummon timing.
			if ( checkInfo.Timing != Ability_Timing.Summon &&
				 checkInfo.Timing != Ability_Timing.Evolution &&
				 checkInfo.Timing != Ability_Timing.AbilitySummon
				)
			{
				return false;
			}
			// It also needs a Monster trigger in which the user card is itself the trigger card,
			// with the same player and the same handle.
			if(  checkInfo.Trigger != Ability_TriggerType.Monster ||
				 checkInfo.UserPlayerTurn != checkInfo.TriggerInfo.Player ||
				 checkInfo.UserHandle != checkInfo.TriggerInfo.CardHandle
				)
			{
				return false;
			}
			m_IsAbilityCondition = true;
			return true;
		}

		/// <summary>
		/// 追加条件を判定する。
		/// </summary>
		/// <param name="checkInfo"></param>
		/// <param name="selfPlayer"></param>
		/// <param name="oppoPlayer"></param>
		/// <param name="ability"></param>
		/// <returns></returns>
		private bool CheckAddConditions(CheckInfo checkInfo,
										ServerPlayerInfo selfPlayer,ServerPlayerInfo oppoPlayer,
										AbilityInfo ability)
		{
			// All three additional conditions are evaluated and AND-ed; &= does not short-circuit,
			// so every condition is checked even after one fails.
			bool ret = true;
			for (int i = 0; i < 3; i++)
			{
				ret &= CheckActivateCondition(checkInfo, selfPlayer, oppoPlayer, ability.AddConds[i]);
			}
			return ret;
		}

		//バトル中に実行される対象決め
		public bool TargetChoice(ServerTaskBase task, AbilityInfo ability, int playerId, CardHandle cardHandle, AbilityTaskInfo abilityTaskInfo, AbilityTriggerInfo triggerInfo, BtlInfo btlInfo, bool isAtkSide = true, bool isSecond = false)
		{
			// Sets the task to queue behind and the current ability before delegating to the
			// private overload.
			m_CurrentTask = task;
			m_OldAbility = m_Ability;
			m_Ability = ability;
			return TargetChoice(playerId, cardHandle, ability, isSecond, abilityTaskInfo, triggerInfo, btlInfo);
		}
		
		//指定した能力の対象選択タイプ
		public Ability_TargetType TargetListType(int abilityId, bool isSecond)
		{
			AbilityInfo ability = SingletonMonoBehaviour< AbilityManager >.Instance.GetAbilityById(abilityId);
			return CardTargetListType(ability, isSecond, false);
		}

		private bool TargetChoice(int playerId, CardHandle cardHandle, AbilityInfo ability, bool isSecond, AbilityTaskInfo abilityTaskInfo, AbilityTriggerInfo triggerInfo, BtlInfo btlInfo)
		{
			// The chosen effect's stored targets and ability info are cleared first, so a failed
			// target listing leaves them empty.
			List<ServerUnitInfo> tarUnitInfoOrg	= abilityTaskInfo.GetUnitList(isSecond);
			List<ServerCardInfo> tarCardInfoOrg	= abilityTaskInfo.GetCardList(isSecond);
			tarUnitInfoOrg.Clear();
			tarCardInfoOrg.Clear();
			
			abilityTaskInfo.SetAbilityInfo(isSecond, null );
			//各ターゲットに対して対象選択してよいものを抜き出す
			if (!TargetListUp(playerId, cardHandle, ability, isSecond, true, triggerInfo, btlInfo))
			{
				//効果対象がなかったとき
				return false;
			}
			else
			{
				bool unitUi = false;
				bool cardUi = false;
				Ability_TargetType targetType = CardTargetListType(ability, isSecond, false);
				ServerTaskBase tempTask = null;
				// The selection counts and target players come from the fields as they stand after
				// TargetListUp.
				abilityTaskInfo.SetAbilityInfo(isSecond, new AblInfo( GetPlayerInfo(playerId).Turn, m_SelectNum, m_SelectMax, m_RandomSelectNum, m_tarPlayer1, m_tarPlayer2, cardHandle, m_IsAbilityCondition, m_EffectTimingCount, m_FromCemetary, m_JokerAbility, triggerInfo, btlInfo ) );
				AblInfo info = abilityTaskInfo.GetAbilityInfo(isSecond);

				
				// A selection task is queued when unit UI is needed or the target type is not
				// Dummy; otherwise the listed targets are copied straight into the task info. The
				// UI flags are set only when the acting player is MyPlayer: Dummy selects unit UI,
				// any other type selects card UI. For the other side both flags stay false, and
				// the task is still queued.
				if (IsUnitTargetUiNecessary(ability, isSecond) || targetType != Ability_TargetType.Dummy)
				{
					ServerPlayerInfo selfPlayer = GetPlayerInfo(playerId);
					if(SingletonMonoBehaviour<BattleUserDataController>.Instance.IsSinglePlayMode)
					{
						if (selfPlayer.Turn == BattleServer.Instance.BattleInfo.MyPlayer.Turn)
						{
							if( targetType == Ability_TargetType.Dummy )
							{
								unitUi = true;
							}
							else
							{
								cardUi = true;
							}
						}
					}
					else
					{
						if (selfPlayer.Turn == BattleServer.Instance.BattleInfo.MyPlayer.Turn)
						{
							if (selfPlayer.Turn == BattleServer.Instance.BattleInfo.ProgressInfo.Turn)
							{
								if (targetType == Ability_TargetType.Dummy )
								{
									unitUi = true;
								}
								else
								{
									cardUi = true;
								}
							}
							else
							{
								if (targetType == Ability_TargetType.Dummy )
								{
									unitUi = true;
								}
								else
								{
									cardUi = true;
								}
							}
						}
					}
					if (unitUi || cardUi)
					{
						//選択できるユニットがいない
						if (unitUi)
						{
							// An empty candidate list for the chosen UI fails without queuing a
							// task.
							if( TarUnitList.Count == 0 )
							{
								return false;
							}
						}
						else if (TarCardList.Count == 0)
						{
							return false;
						}
						
					}
					
					info.m_isCardSelectTarget = cardUi;
					info.m_isUnitSelectTarget = unitUi;

					tempTask = new ServerTaskUnitAbilityWithTarget(selfPlayer.Turn, ability, isSecond, TarUnitList, TarCardList, info,
																   tarUnitInfoOrg, tarCardInfoOrg );
					
					BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_CurrentTask, tempTask);
					m_CurrentTask = tempTask;
					return true;
				}
				else	//対象選択してよい１体だけの時AbilityWithTargetにひよらず
				{
					// No selection is needed, so every listed unit and card is taken as a target.
					tarUnitInfoOrg.AddRange( TarUnitList );
					tarCardInfoOrg.AddRange(TarCardList);
					return true;
				}
			}
		}

		public bool HaveEfficacy2(int abilityId)
		{
			AbilityInfo ability = SingletonMonoBehaviour<AbilityManager>.Instance.GetAbilityById(abilityId);
			return HaveEfficacy2( ability );
		}
		public bool HaveEfficacy2(AbilityInfo ability)
		{
			//もう一つの効果なし
			if ( (Ability_Efficacy)ability.Efficacy2.EfficacyType == Ability_Efficacy.NoEffect )
			{
				return false;
			}
			// もう一つ効果あり
			return true;
		}

		public void ClearTimingActionCount()
		{
			// Resets both players' per-timing action counters.
			m_1stPlayerActionCount.Clear();
			m_2ndPlayerActionCount.Clear();
		}
		public int GetTimingActionCount(int playerId, Ability_Timing timing)
		{
			// The first call for a player and timing returns 1, the next returns 2, and so on. The
			// second player's counts are stored in a separate dictionary.
			int ret = 0;
			ServerPlayerInfo player = GetPlayerInfo(playerId);
			if ( player.Turn == Turn.First )
			{
				if ( !m_1stPlayerActionCount.ContainsKey(timing) )
				{
					m_1stPlayerActionCount.Add(timing, 0);
				}
				ret = ++m_1stPlayerActionCount[timing];
			}
			else
			{
				if ( !m_2ndPlayerActionCount.ContainsKey(timing) )
				{
					m_2ndPlayerActionCount.Add(timing, 0);
				}
				ret = ++m_2ndPlayerActionCount[timing];
			}
			return ret;
		}

		public bool IsActiveParentAbility( AbilityInfo ability, ServerCardInfo cardInfo, Turn playerTurn, CardHandle cardHandle, Ability_Timing timing, CardHandle triggerHandle)
		{
			bool ret = false;

			// The record resets when the timing changes to one that is not Dummy, or when the
			// trigger handle changes. This reads as (timing differs and is not Dummy) or handle
			// differs. Example: the same timing with a new trigger handle still resets.
			if (m_ActiveTiming != timing && timing != Ability_Timing.Dummy || m_TriggerHandle != triggerHandle )
			{
				m_ActiveTimingAbility.Clear();
				m_ActiveTiming = timing;
				m_TriggerHandle = triggerHandle;
			}
			if (m_ActiveTimingAbility.Count > 0)
			{
				// Collects the ids of the card's abilities in the slots before this one. For slots
				// A, B, C when checking C, the list is [A, B].
				List<int> selfAbilityList = new List<int>();
				if( cardInfo != null )
				{
					//自分のカードの能力候補リストを取得
					foreach (string str in cardInfo.BaseCardInfo.Abilities)
					{
						if (str != "ダミー")
						{
							AbilityInfo checkAbility = SingletonMonoBehaviour< AbilityManager >.Instance.GetAbilityByName(str);
							if (checkAbility != null)
							{
								//自分が発動する能力に辿り着いたときは処理終了
								//自分の一つ前に発動した能力のリストになる
								if (checkAbility.Id == ability.Id)
								{
									break;
								}
								//自分カードの能力であり、自分のカードのみ指し記録しない
								selfAbilityList.Add( checkAbility.Id );
							}
						}
					}
				}

				foreach ( ActiveTimingAbility activeAbility in m_ActiveTimingAbility )
				{
					//どの能力が発動済かで比較
					foreach( int selfAbilityId in selfAbilityList )
					{
						// A prior record matches when it has the same player, an earlier ability
						// id and the same card handle (or a None handle). The timings must also
						// fit: equal or either Dummy, MonsterAppear paired with Summon or
						// Evolution, or MonsterDeath paired with AbilityDeath or BattleDeath.
						if (activeAbility.m_Player == playerTurn &&
							activeAbility.m_AbilityId == selfAbilityId)
						{
							//対象ユニットが同じ
							if (cardHandle == CardHandle.None || activeAbility.m_CardHandle == cardHandle)
							{
								//タイミングが同じ
								if (ability.ActivateTiming == activeAbility.m_Timing || ability.ActivateTiming == Ability_Timing.Dummy || activeAbility.m_Timing == Ability_Timing.Dummy)
								{
									ret = true;
									break;
								}
								else if ( (activeAbility.m_Timing == Ability_Timing.MonsterAppear || ability.ActivateTiming == Ability_Timing.MonsterAppear)
											&& (ability.ActivateTiming == Ability_Timing.Summon || ability.ActivateTiming == Ability_Timing.Evolution || 
												activeAbility.m_Timing == Ability_Timing.Summon || activeAbility.m_Timing == Ability_Timing.Evolution)
								)
								{
									ret = true;
									break;
								}
								else if ( (activeAbility.m_Timing == Ability_Timing.MonsterDeath || ability.ActivateTiming == Ability_Timing.MonsterDeath )
											&& (ability.ActivateTiming == Ability_Timing.AbilityDeath || ability.ActivateTiming == Ability_Timing.BattleDeath ||
												activeAbility.m_Timing == Ability_Timing.AbilityDeath || activeAbility.m_Timing == Ability_Timing.BattleDeath)
								)
								{
									ret = true;
									break;
								}
							}
						}
					}
					if (ret)
					{
						break;
					}
				}
				if (!ret)
				{
					// With no match the record is cleared, so after the next call only this
					// ability is listed.
					m_ActiveTimingAbility.Clear();
				}
			}
			// The current ability is always recorded, whether or not it was a follow-on.
			SetAbilityTiming(playerTurn, ability, cardHandle);
			return ret;
		}
		public void InitAbilityTiming(Ability_Timing timing = Ability_Timing.Dummy)
		{
			// The fired-ability record and effect stack are cleared only when the timing changes
			// or is Dummy. Action counters and ability-death units are cleared every time.
			if ( m_ActiveTiming != timing || timing == Ability_Timing.Dummy)
			{
				m_ActiveTimingAbility.Clear();
				PopEffType( true );
			}
			ClearTimingActionCount();
			ClearAbilityDeathUnit();

			m_ActiveTiming = timing;
		}
		public void SetAbilityTiming(Turn selfPlayer, AbilityInfo ability, CardHandle cardHandle)
		{
			m_ActiveTimingAbility.Add( new ActiveTimingAbility( selfPlayer, cardHandle, ability.Id, ability.ActivateTiming ) );
		}

		private bool IsActioningFieldAbility(CheckInfo checkInfo, AbilityInfo ability)
		{
			// The ability counts as already active if either its first effect or, when present,
			// its second effect is registered.
			if( IsActioningFieldAbility( checkInfo, ability, false ) )
			{
				return true;
			}
			if ( HaveEfficacy2( ability ) )
			{
				return IsActioningFieldAbility( checkInfo, ability, true );
			}
			return false;
		}
		private bool IsActioningFieldAbility(CheckInfo checkInfo, AbilityInfo ability, bool isSecond)
		{
			// Only field abilities of a unit now on m_SelfPlayer's field can match. A match needs
			// the same owner turn, card handle, ability id, efficacy type and disappear span; span
			// index 0 is for the first effect and 1 for the second.
			if (ability.FieldEfficacy != Ability_FieldEffectType.None)
			{
				CEfficacy efficacy = ability.Efficacy;
				Ability_EffectSpan disappear = ability.DisappearTimings[0];
				if( isSecond )
				{
					efficacy = ability.Efficacy2;
					disappear = ability.DisappearTimings[1];
				}
				ServerUnitInfo unit = m_SelfPlayer.FieldInfo.GetUnit(checkInfo.UserHandle);
				if (unit != null)
				{
					foreach (UnitAbilityInfo.UnitAbility ablInfo in m_ActionFieldAbility.AbilityList)
					{
						if (ablInfo.Turn == unit.Turn &&
							ablInfo.CardHandle == unit.CardHandle &&
							ablInfo.AbilityId == ability.Id &&
							ablInfo.Efficacy == (Ability_Efficacy)efficacy.EfficacyType &&
							ablInfo.Span == disappear)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Removes the ability from each of the player's units. A unit whose BP goes from above
		/// zero to zero is added once to the death list.
		/// </summary>
		private void RemoveUnitAbility(ServerPlayerInfo player, UnitAbilityInfo.UnitAbility ability)
		{
			if (player != null)
			{
				foreach (ServerUnitInfo unit in player.FieldInfo.UnitList)
				{
					int bp = unit.GetBp( true );
					unit.RemoveAbility(ability);

					if ( unit.GetBp( true ) == 0 && bp > 0)
					{
						if(! m_AbilityDeadTaskUnits.Contains(unit) )
						{
							m_AbilityDeadTaskUnits.Add(unit);
						}
					}
				}
			}
		}
		public void CheckAbilitySpan(Ability_EffectSpan span)
		{
			ServerPlayerInfo testp = BattleServer.Instance.BattleInfo.MyPlayer;
			ServerPlayerInfo testo = BattleServer.Instance.BattleInfo.OpponentPlayer;
			
			// The death list is cleared first, so it holds only units brought to zero BP by this
			// span.
			m_AbilityDeadTaskUnits.Clear();
			//指定したスパンの能力情報を取得
			List<UnitAbilityInfo.UnitAbility> deleteList = m_ActionFieldAbility.CheckSpan(span);
			foreach (UnitAbilityInfo.UnitAbility ability in deleteList)
			{
				//各ユニットから削除
				RemoveUnitAbility(testp, ability);
				RemoveUnitAbility(testo, ability);

			}
			if (m_SelfPlayer != null)
			{
				foreach (ServerUnitInfo unit in testp.FieldInfo.UnitList)
				{
					int bp = unit.GetBp(true);
					unit.CheckSpan(span);
					//各ユニットの能力情報も削除
					if( unit.GetBp(true) == 0 && bp > 0)
					{
						if(! m_AbilityDeadTaskUnits.Contains(unit) )
						{
							m_AbilityDeadTaskUnits.Add(unit);
						}
					}
				}
			}
			if (m_OppoPlayer != null)
			{
				foreach (ServerUnitInfo unit in testo.FieldInfo.UnitList)
				{
					int bp = unit.GetBp(true);
					unit.CheckSpan(span);
					//各ユニットの能力情報も削除
					if (unit.GetBp(true) == 0 && bp > 0)
					{
						if (!m_AbilityDeadTaskUnits.Contains(unit))
						{
							m_AbilityDeadTaskUnits.Add(unit);
						}
					}
				}
			}
			// Span-ending abilities are handled, and the span settings applied, only after all
			// units are updated.
			CheckExecAbilitySpan(span);
			SpanSetting( span );
		}

		public void RemoveUnitAbility(ServerUnitInfo deadUnit)
		{
			ServerPlayerInfo testp = BattleServer.Instance.BattleInfo.MyPlayer;
			ServerPlayerInfo testo = BattleServer.Instance.BattleInfo.OpponentPlayer;
			// The dead unit's field effect is deleted, then every field ability it owns is removed
			// from units on both sides.
			FieldAbilityEffectManager.DeleteEffect(deadUnit.CardInfo);

			//指定ユニットの能力情報を削除
			List< UnitAbilityInfo.UnitAbility > deleteAbilityList = new List<UnitAbilityInfo.UnitAbility>();
			foreach (UnitAbilityInfo.UnitAbility ability in m_ActionFieldAbility.AbilityList)
			{
				if (ability.Turn == deadUnit.Turn &&
					ability.CardHandle == deadUnit.CardHandle)
				{
					RemoveUnitAbility(testp, ability);
					RemoveUnitAbility(testo, ability);
					//削除対象となる能力を控える
					deleteAbilityList.Add(ability);
					// Only the dead unit itself leaves the death list; other units that dropped to
					// zero BP stay listed.
					m_AbilityDeadTaskUnits.Remove(deadUnit);
				}
			}
			//発動中の能力リストから削除
			foreach (UnitAbilityInfo.UnitAbility ability in deleteAbilityList)
			{
				m_ActionFieldAbility.Remove(ability);
			}
		}
	}
}
