/*
 * Defines the small data carriers the ability manager passes between its checks and effect steps:
 * trigger and user descriptions, battle participants, per-activation ability info, and records
 * that group or remember applied effects. CheckInfo bundles a trigger description and a user
 * description, both structs held as fields, and exposes their members as properties that write
 * into those fields in place. AbilityTriggerInfo holds its index list by reference, so copies of
 * the struct share one list. Op names six comparison kinds with fixed values 0 to 5.
 */
using System.Linq;
using SqlType = Alralin.Modules.StaticData.Types;
using System;
using System.Collections.Generic;
#region man_Ability_EditStart

#endregion man_Ability_EditStart

namespace Battle.Server
{
	namespace Ability
	{
		public partial class BattleServerAbilityManager
		{
			public class InterceptData
			{
				public int TriggerIndex;
				public int AbilityIndex;
				public InterceptData( int trigIdx = 0, int abiIdx = 0 )
				{
					TriggerIndex = trigIdx;
					AbilityIndex = abiIdx;
				}
				/// <summary>
				/// Picks between this entry and data: data wins only when both share a TriggerIndex
				/// and data has the higher AbilityIndex; otherwise this is returned. Example: this
				/// (1,2) against (1,5) returns (1,5); against (1,1) or (2,9) it returns this.
				/// Passing null throws, since data's fields are read.
				/// </summary>
				public InterceptData GetInterceptData( InterceptData data)
				{
					if (TriggerIndex == data.TriggerIndex && AbilityIndex < data.AbilityIndex)
					{
						return data;
					}
					else
					{
						return this;
					}
				}
			};
			public struct AbilityTriggerInfo
			{
				public Ability_TriggerType		Type;
				public Turn						Player;
				public CardHandle				CardHandle;
				public List<int>					AbilityIndicies;

				public AbilityTriggerInfo(Ability_TriggerType type, Turn player, CardHandle handle)
				{
					Type = type;
					Player = player;
					CardHandle = handle;
					AbilityIndicies = new List<int>();
				}

				/// <summary>
				/// Only the three-argument constructor creates AbilityIndicies; a default value,
				/// such as the TriggerInfo field of a new CheckInfo, holds null here, so this call
				/// needs a value built by that constructor.
				/// </summary>
				public void AddAbilityIndex(int abilityIndex)
				{
					AbilityIndicies.Add(abilityIndex);
				}
			}
			public struct AbilityUserInfo
			{
				public Ability_UserType			User;
				public Turn						UserPlayerTurn;
				public CardHandle					UserHandle;

				public AbilityUserInfo(Ability_UserType user, Turn turn, CardHandle handle)
				{
					User = user;
					UserPlayerTurn = turn;
					UserHandle = handle;
				}
			}
			public class BtlInfo
			{
				public int					PlayerId;
				public CardHandle			AtkHandle;
				public CardHandle			BlkHandle;

				/// <summary>
				/// PlayerId -1 and CardHandle.None for both handles mark an empty battle; CheckInfo
				/// uses this when it is given no battle info.
				/// </summary>
				public BtlInfo()
				{
					PlayerId = -1;
					AtkHandle = CardHandle.None;
					BlkHandle = CardHandle.None;
				}

				public BtlInfo(int playerId, CardHandle atkHandle, CardHandle blkHandle)
				{
					PlayerId = playerId;
					AtkHandle = atkHandle;
					BlkHandle = blkHandle;
				}
			}

			public class CheckInfo
			{
				public Ability_Timing Timing;

				public AbilityTriggerInfo TriggerInfo;
				public AbilityUserInfo	UserInfo;

				public BtlInfo			BattleInfo;

				/// <summary>
				/// Fills the struct fields through the properties below. User is not among the
				/// parameters and keeps its enum default. A null btlInfo is replaced by an empty
				/// BtlInfo, so BattleInfo is not null right after construction.
				/// </summary>
				public CheckInfo( Ability_Timing timing, Ability_TriggerType trigger, Turn player, CardHandle userHandle, CardHandle triggerCardHandle, Turn trgPlayer, BtlInfo btlInfo = null )
				{
					Timing = timing;
					Trigger = trigger;
					UserPlayerTurn = player;
					UserHandle = userHandle;
					TriggerCardHandle = triggerCardHandle;
					TriggerPlayer = trgPlayer;
					BattleInfo = btlInfo ?? new BtlInfo();
				}

				// TriggerInfo's properties
				public Ability_TriggerType Trigger
				{
					// Because TriggerInfo is a field and not a property, this setter changes the
					// stored struct itself; assigning a whole TriggerInfo or UserInfo instead
					// replaces all of its members at once.
					get => TriggerInfo.Type;
					set => TriggerInfo.Type = value;
				}

				public Turn TriggerPlayer
				{
					get => TriggerInfo.Player;
					set => TriggerInfo.Player = value;
				}

				public CardHandle TriggerCardHandle
				{
					get => TriggerInfo.CardHandle;
					set => TriggerInfo.CardHandle = value;
				}

				public Ability_UserType User
				{
					get => UserInfo.User;
					set => UserInfo.User = value;
				}

				public Turn UserPlayerTurn
				{
					get => UserInfo.UserPlayerTurn;
					set => UserInfo.UserPlayerTurn = value;
				}

				public CardHandle UserHandle
				{
					get => UserInfo.UserHandle;
					set => UserInfo.UserHandle = value;
				}
			}
			/// <summary>
			/// Per-activation context handed along with an ability: who uses it, selection counts,
			/// up to two target players, trigger and battle data. The parameterless constructor
			/// leaves m_TriggerInfo at its default, with a null index list, leaves m_BattleInfo
			/// null, and starts m_IsAbilityCondition as true.
			/// </summary>
			public class AblInfo
			{
				public Turn m_UsePlayer;
				public CardHandle m_UseCardHandle;
				public int m_SelectNum;
				public int m_SelectMax;
				public int m_RandomSelectNum;
				public ServerPlayerInfo m_tarPlayer1;
				public ServerPlayerInfo m_tarPlayer2;
				public bool m_IsAbilityCondition;
				public int m_EffectTimingCount;
				public bool m_FromCemetary;
				public bool m_JokerAbility;
				public bool m_isUnitSelectTarget;
				public bool m_isCardSelectTarget;
				public BtlInfo							m_BattleInfo;
				public AbilityTriggerInfo				m_TriggerInfo;

				public AblInfo()
				{
					m_UsePlayer = Turn.First;
					m_SelectNum = 0;
					m_SelectMax = 0;
					m_RandomSelectNum = 0;
					m_tarPlayer1 = null;
					m_tarPlayer2 = null;
					m_UseCardHandle = CardHandle.None;
					m_IsAbilityCondition = true;
					m_EffectTimingCount = 0;
					m_FromCemetary = false;
					m_JokerAbility = false;
					m_isUnitSelectTarget = false;
					m_isCardSelectTarget = false;

					m_BattleInfo = null;
				}

				/// <summary>
				/// The two select-target flags have no parameters here and always start false.
				/// </summary>
				public AblInfo(
					Turn selfPlayer,
					int selectNum, int selectMax, int randomSelectNum,
					ServerPlayerInfo tarPlayer1,
					ServerPlayerInfo tarPlayer2,
					CardHandle cardHandle,
					bool isAbilityCondition,
					int effectTimingCount,
					bool fromCemetary,
					bool jokerAbility,
					AbilityTriggerInfo triggerInfo,
					BtlInfo btlInfo)
				{
					m_UsePlayer = selfPlayer;
					m_SelectNum = selectNum;
					m_SelectMax = selectMax;
					m_RandomSelectNum = randomSelectNum;
					m_tarPlayer1 = tarPlayer1;
					m_tarPlayer2 = tarPlayer2;
					m_UseCardHandle = cardHandle;
					m_IsAbilityCondition = isAbilityCondition;
					m_EffectTimingCount = effectTimingCount;
					m_FromCemetary = fromCemetary;
					m_JokerAbility = jokerAbility;
					m_isUnitSelectTarget = false;
					m_isCardSelectTarget = false;

					m_BattleInfo = btlInfo;
					m_TriggerInfo = triggerInfo;
				}
			}
			/// <summary>
			/// タイミング系能力発動
			/// </summary>
			public class ActiveTimingAbility
			{
				public Turn			m_Player;			// カードを所有するプレイヤー
				public CardHandle	m_CardHandle;		// 発動させたカードのハンドル
				public int			m_AbilityId;		// 発動させた能力のID
				public Ability_Timing m_Timing;		// 能力のタイミング情報

				public ActiveTimingAbility(Turn player, CardHandle cardHandle, int abilityId, Ability_Timing timing)
				{
					m_Player = player;
					m_CardHandle = cardHandle;
					m_AbilityId = abilityId;
					m_Timing = timing;
				}
			}
			/// <summary>
			/// カード効果の対象選択情報
			/// </summary>
			private class ExecAbilityEffect
			{
				/// <summary>
				/// Stores target players as their Index values, with -1 for a null player, and
				/// copies effList so later changes to the caller's list do not alter this record.
				/// </summary>
				public ExecAbilityEffect( int playerId, int abilityId, ServerCardInfo cardInfo, int timingtCount,
										  ServerPlayerInfo tarPlayer1, ServerPlayerInfo tarPlayer2,
										  Ability_EffectSpan span, List<Ability_EffectType> effList )
				{
					PlayerId = playerId;
					AbilityId = abilityId;
					CardInfo = cardInfo;
					TimingCount = timingtCount;
					TarPlayerId1 = -1;
					TarPlayerId2 = -1;
					if (tarPlayer1 != null)
					{
						TarPlayerId1 = tarPlayer1.Index;
					}
					if (tarPlayer2 != null)
					{
						TarPlayerId2 = tarPlayer2.Index;
					}
					Span = span;
					EffectType = new List<Ability_EffectType>(effList);
				}

				public bool IsExec(int playerId, CardHandle cardHandle)
				{
					if (PlayerId == playerId &&
						CardInfo.CardHandle == cardHandle)
					{
						return true;
					}
					return false;
				}

				/// <summary>
				/// Matches player and card first, then needs tarPlayerId in either target slot and
				/// type in the stored effect list; all three must hold for true.
				/// </summary>
				public bool IsExec(int playerId, CardHandle cardHandle, int tarPlayerId, Ability_EffectType type)
				{
					if (IsExec(playerId, cardHandle))
					{
						if (TarPlayerId1 == tarPlayerId ||
							TarPlayerId2 == tarPlayerId)
						{
							return EffectType.Contains(type);
						}
					}
					return false;
				}

				/// <summary>
				/// Matches on the card's base category rather than its handle, so any card of that
				/// category used by the player counts.
				/// </summary>
				public bool IsExec(int playerId, SqlType.CardCategory category)
				{
					if (PlayerId == playerId &&
						CardInfo.BaseCardInfo.Category == category)
					{
						return true;
					}
					return false;
				}

				public bool IsExec(int playerId, CardHandle cardHandle, int abilityId)
				{
					if (IsExec(playerId, cardHandle) &&
						AbilityId == abilityId)
					{
						return true;
					}
					return false;
				}

				public int PlayerId						{ get; private set; }
				public int AbilityId					{ get; private set; }
				public ServerCardInfo CardInfo			{ get; private set; }
				public int TimingCount					{ get; private set; }
				public int TarPlayerId1					{ get; private set; }
				public int TarPlayerId2					{ get; private set; }
				public Ability_EffectSpan Span			{ get; private set; }
				public List<Ability_EffectType> EffectType { get; private set; }
			};

			private class BpActionPackData
			{
				public int								AbilityId;
				public List<ServerUnitInfo>				UnitList;
				public List<int>						BpList;

				/// <summary>
				/// Takes copies of both lists, so SetPackData appends to this record's own lists
				/// without touching the caller's.
				/// </summary>
				public BpActionPackData( int abilityId, List<ServerUnitInfo> unitList, List<int> bpList )
				{
					AbilityId = abilityId;
					UnitList = new List<ServerUnitInfo>(unitList);
					BpList = new List<int>(bpList);
				}

				public bool IsFindAbility(int abilityId)
				{
					if (AbilityId != abilityId)
					{
						return false;
					}
					return true;
				}

				/// <summary>
				/// Appends the given units and BP values only when the ability id matches;
				/// otherwise returns false and changes nothing. The two lists stay the same length
				/// only if callers pass lists of equal length.
				/// </summary>
				public bool SetPackData( int abilityId, List<ServerUnitInfo> unitList, List<int> bpList )
				{
					if (AbilityId != abilityId)
					{
						return false;
					}

					AbilityId = abilityId;
					UnitList.AddRange(unitList);
					BpList.AddRange(bpList);

					return true;
				}
			}

			private class SpEffectActionPackData
			{
				public int								AbilityId;
				public Ability_Efficacy					EfficacyType;
				public ServerUnitLabelDefine.SpEffectLabel Label;
				public int								BufType;
				public List<ServerUnitInfo>				UnitList;

				public SpEffectActionPackData( int abilityId, Ability_Efficacy efficacyType, ServerUnitLabelDefine.SpEffectLabel label, int bufType )
				{
					AbilityId = abilityId;
					EfficacyType = efficacyType;
					Label = label;
					BufType = bufType;
					UnitList = new List<ServerUnitInfo>();
				}

				public void AddUnit(ServerUnitInfo unit)
				{
					UnitList.Add(unit);
				}

				/// <summary>
				/// Compares by Turn and Index rather than by reference, so a different
				/// ServerUnitInfo object with the same Turn and Index counts as found.
				/// </summary>
				public bool FindUnit(ServerUnitInfo unit)
				{
					foreach (ServerUnitInfo u in UnitList)
					{
						if (u.Turn == unit.Turn &&
							u.Index == unit.Index)
						{
							return true;
						}
					}
					return false;
				}
			}

			public enum Op
			{
				Equal   = 0,
				Not     = 1,
				GrEq    = 2,
				LeEq    = 3,
				Greater = 4,
				Less    = 5,
			}
		}
	}
}
