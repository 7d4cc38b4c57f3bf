/*
 * Keeps standing field abilities registered per card and, on each update, re-evaluates them:
 * efficacies are applied to the units each ability currently targets and removed from units it no
 * longer targets. AddEffect registers an ability for a user card. UpdateEffects checks each
 * registered effect's condition, picks targets for one or two efficacy slots, applies them, and
 * compares the new target lists with the previous update's to find units to detach.
 * DeleteUnitEffect and DeleteEffect remove registrations, detach from every unit on both fields at
 * once, and set a flag so the next UpdateEffects reports a change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SqlType = Alralin.Modules.StaticData.Types;
#region man_Ability_EditStart

#endregion man_Ability_EditStart

namespace Battle.Server
{
	namespace Ability
	{
		/// <summary>
		/// Identifies one registered effect by its user card handle and parent ability id; two
		/// instances with the same pair are equal. A Dictionary uses this through its default
		/// comparer because the type implements IEquatable, which lets OldTargetEffects find an
		/// entry from one update using a key object from the next.
		/// </summary>
		public class FieldAbilityEffect : IEquatable<FieldAbilityEffect>
		{
			public FieldAbilityEffect( BattleServerAbilityManager.AbilityUserInfo userInfo, AbilityInfo fieldAbility )
			{
				UserInfo = userInfo;
				ParentAbility = fieldAbility;
			}

			public AbilityInfo ParentAbility { get; private set; }
			public BattleServerAbilityManager.AbilityUserInfo UserInfo { get; private set; }

			bool IEquatable<FieldAbilityEffect>.Equals( FieldAbilityEffect other )
			{
				if ( other == null )
				{
					return false;
				}

				if ( UserInfo.UserHandle == other.UserInfo.UserHandle &&
					 ParentAbility.Id == other.ParentAbility.Id )
				{
					return true;
				}

				return false;
			}

			/// <summary>
			/// Uses only the two values Equals compares, so equal effects hash alike. Example:
			/// ability id 3 shifts to 196608 and is ORed with the handle's hash; different pairs
			/// can still collide, which the dictionary resolves through Equals.
			/// </summary>
			public override int GetHashCode()
			{
				return UserInfo.UserHandle.GetHashCode() | ( ParentAbility.Id << 16 );
			}
		}

		public class FieldAbilityEffectManager
		{
			public FieldAbilityEffectManager()
			{
				EffectDeletedAfterLastUpdate = false;
			}

			private Dictionary<CardHandle, List<FieldAbilityEffect>> CardEffects = new Dictionary<CardHandle, List<FieldAbilityEffect>>();	// field内のユニットと一緒にフィールド任せの能力は作らない

			public bool EffectDeletedAfterLastUpdate { get; private set; }

			#region Updateメソッド
			private Dictionary<FieldAbilityEffect, AbilityTaskInfo> OldTargetEffects = new Dictionary<FieldAbilityEffect, AbilityTaskInfo>();  // FieldAbilityEffectManagerがチェック後
																																				// Efficacyをかける対象だったかを保持しているリスト
			public bool UpdateEffects()
			{
				bool rc = EffectDeletedAfterLastUpdate;
				EffectDeletedAfterLastUpdate = false;

				// 対象の付け外しを行う
				//------------------------------
				// アビリティを累積したいので、
				// 比較情報を一時的に残しておく。
				var oldListTmp = new Dictionary<FieldAbilityEffect, AbilityTaskInfo>(OldTargetEffects);
				OldTargetEffects.Clear();

				var serverAblMana = BattleServer.Instance.AbilityManager;

				// BtlInfoなどの情報をループ外で作成し、ループ内で新しく生成せずに値を更新して使う(パフォーマンス改善暫定対応)
				var checkInfo = new BattleServerAbilityManager.CheckInfo(
					Ability_Timing.Dummy, Ability_TriggerType.Dummy,
					Turn.First, CardHandle.None, CardHandle.None, Turn.First );

				// 全効果をチェックしていく
				foreach ( var oneCardEffectList in CardEffects.Values )
				{
					for ( int i = 0; i < oneCardEffectList.Count; ++i )
					{
						var fieldEfct = oneCardEffectList[i];
						var newTaskInfo = new AbilityTaskInfo();
						newTaskInfo.Ability = fieldEfct.ParentAbility;

						// 先に使用条件を見て、OKならやる。
						checkInfo.UserInfo = fieldEfct.UserInfo; // 事前に格納しておく。
						// Only UserInfo is refreshed per effect; timing, trigger and battle fields
						// keep the Dummy values and the empty BtlInfo set when checkInfo was
						// built, and every condition check is passed those.
						if ( serverAblMana.CheckCondition_Basic( checkInfo, fieldEfct.ParentAbility, BattleServer.Instance.BattleInfo.GetTurnPlayer( fieldEfct.UserInfo.UserPlayerTurn ).Index ) )
						{
							ServerPlayerInfo player = BattleServer.Instance.BattleInfo.GetTurnPlayer( fieldEfct.UserInfo.UserPlayerTurn );
							// targetChoice
							serverAblMana.TargetChoice( serverAblMana.CurrentTask, fieldEfct.ParentAbility, player.Index, fieldEfct.UserInfo.UserHandle, newTaskInfo, checkInfo.TriggerInfo, checkInfo.BattleInfo, isSecond: false ); // フィーチャー系能力には常駐の為、強制コストは発動しない。
							// The second slot is filled only when the ability has a second
							// efficacy; SecondNoTargetToFirstTargetCopy may then replace it with
							// the first slot.
							if ( serverAblMana.HaveEfficacy2( fieldEfct.ParentAbility ) )
							{
								serverAblMana.TargetChoice( serverAblMana.CurrentTask, fieldEfct.ParentAbility, player.Index, fieldEfct.UserInfo.UserHandle, newTaskInfo, checkInfo.TriggerInfo, checkInfo.BattleInfo, isSecond: true );
							}
							newTaskInfo.SecondNoTargetToFirstTargetCopy();

							// ここでチェックを行う
							if ( newTaskInfo.GetUnitList( false ).Count > 0 )
							{
								rc |= serverAblMana.ApplyEfficacy( fieldEfct.ParentAbility, false, newTaskInfo.GetUnitList( false ), newTaskInfo.GetCardList( false ), newTaskInfo.GetAbilityInfo( false ) );
							}
							if ( newTaskInfo.GetUnitList( true ).Count > 0 )
							{
								rc |= serverAblMana.ApplyEfficacy( fieldEfct.ParentAbility, true, newTaskInfo.GetUnitList( true ), newTaskInfo.GetCardList( true ), newTaskInfo.GetAbilityInfo( true ) );
							}
							// Recorded even when both target lists are empty, so the old targets
							// of this effect are compared against empty lists and all detached.
							OldTargetEffects[fieldEfct] = newTaskInfo;
						}
					}
				}

				// ターゲットが変わったときに、oldと比べて解除の対象とする。
				//==========================
				foreach ( KeyValuePair<FieldAbilityEffect, AbilityTaskInfo> pair in oldListTmp )
				{
					// Units are matched by card handle. Each unit in an old slot list with no
					// match in the new one is detached from that slot, and every detach sets rc.
					List<ServerUnitInfo> cmpDetachFirdUnitList = CompareDetachTargetUnitList( OldTargetEffects, pair.Key, pair.Value, isSecond: false );
					List<ServerUnitInfo> cmpDetachSecondUnitList = CompareDetachTargetUnitList( OldTargetEffects, pair.Key, pair.Value, isSecond: true );

					for ( int j = 0; j < cmpDetachFirdUnitList.Count; ++j )
					{
						ServerUnitInfo cmpUnitInfo = cmpDetachFirdUnitList[j];
						DetachUnitEffect( cmpUnitInfo, pair.Key, pair.Value.Ability.Id, false );
						rc = true;
					}
					for ( int j = 0; j < cmpDetachSecondUnitList.Count; ++j )
					{
						ServerUnitInfo cmpUnitInfo = cmpDetachSecondUnitList[j];
						DetachUnitEffect( cmpUnitInfo, pair.Key, pair.Value.Ability.Id, true );
						rc = true;
					}
				}
				// 状態異常を更新
				serverAblMana.ActionPackTarget( Turn.First, CardHandle.None );
				serverAblMana.ActionPackTarget( Turn.Second, CardHandle.None );

				return rc;
			}

			/// <summary>
			/// Creates the per-handle list on the first effect for a card. No duplicate check is
			/// made, so adding the same ability twice stores two entries.
			/// </summary>
			public void AddEffect( BattleServerAbilityManager.AbilityUserInfo userInfo, AbilityInfo ability )
			{
				var effect = new FieldAbilityEffect( userInfo, ability );

				List<FieldAbilityEffect> effectList;
				if ( CardEffects.ContainsKey( userInfo.UserHandle ) )
				{
					effectList = CardEffects[userInfo.UserHandle];
				}
				else
				{
					effectList = new List<FieldAbilityEffect>();
					CardEffects.Add( userInfo.UserHandle, effectList );
				}

				effectList.Add( effect );
			}

			/// <summary>
			/// Removes only the first registered effect whose ParentAbility equals the given one,
			/// detaching it from all units on both fields first; the break stops the loop right
			/// after Remove shifts the list. Drops the handle's entry once its list is empty, and
			/// does nothing for an unknown handle.
			/// </summary>
			public void DeleteUnitEffect( CardHandle handle, AbilityInfo ability )
			{
				if ( CardEffects.ContainsKey( handle ) )
				{
					List<FieldAbilityEffect> effectList = CardEffects[handle];
					for ( int i = 0; i < effectList.Count; ++i )
					{
						var fieldEffect = effectList[i];
						if ( fieldEffect.ParentAbility == ability )
						{
							DetachUnitEffect( fieldEffect );
							effectList.Remove( fieldEffect );
							if ( OldTargetEffects.ContainsKey( fieldEffect ) )
							{
								OldTargetEffects.Remove( fieldEffect );
							}
							EffectDeletedAfterLastUpdate = true;
							break;
						}
					}

					if ( effectList.Count == 0 )
					{
						CardEffects.Remove( handle );
					}
				}
			}

			/// <summary>
			/// Looks up each ability named in the card's base data and deletes those with a field
			/// efficacy. Names that yield no ability are skipped, and so is a card with no
			/// registration.
			/// </summary>
			public void DeleteEffect( ServerCardInfo card )
			{
				if ( CardEffects.ContainsKey( card.CardHandle ) )
				{
					for ( int i = 0; i < card.BaseCardInfo.Abilities.Count; i++ )
					{
						AbilityInfo ability = SingletonMonoBehaviour<AbilityManager>.Instance.GetAbilityByName( card.BaseCardInfo.Abilities[i] );
						if ( ability != null )
						{
							if ( ability.FieldEfficacy != Ability_FieldEffectType.None )
							{
								DeleteUnitEffect( card.CardHandle, ability );
							}
						}
					}
				}
			}
			#endregion Updateメソッド

			/// <summary>
			/// Returns the units in the new slot list whose card handle is absent from the old slot
			/// list. When the effect has no old entry, it returns the new task's own list object
			/// rather than a copy, so changing the result changes the task.
			/// </summary>
			private List<ServerUnitInfo> CompareAttachTargetUnitList( Dictionary<FieldAbilityEffect, AbilityTaskInfo> oldList, FieldAbilityEffect fieldAbility, AbilityTaskInfo newTaskInfo, bool isSecond )
			{
				var rtUnitList = new List<ServerUnitInfo>();

				List<ServerUnitInfo> newUnitList = newTaskInfo.GetUnitList( isSecond );
				if ( oldList.ContainsKey( fieldAbility ) )
				{
					AbilityTaskInfo oldTaskInfo = oldList[fieldAbility];
					List<ServerUnitInfo> oldUnitList = oldTaskInfo.GetUnitList( isSecond );
					for ( int newIndex = 0; newIndex < newUnitList.Count; ++newIndex )
					{
						bool isAdd = true;
						for ( int oldIndex = 0; oldIndex < oldUnitList.Count; ++oldIndex )
						{
							if ( newUnitList[newIndex].CardHandle == oldUnitList[oldIndex].CardHandle )
							{
								isAdd = false;
								break;
							}
						}
						if ( isAdd )
						{
							rtUnitList.Add( newUnitList[newIndex] );
						}
					}

				}
				else
				{
					return newTaskInfo.GetUnitList( isSecond );
				}

				return rtUnitList;
			}

			/// <summary>
			/// Returns the old units whose card handle no longer appears in the new list, or a copy
			/// of every old unit when the effect has no new entry. Example: old handles A, B and
			/// new handles B, C give A.
			/// </summary>
			private List<ServerUnitInfo> CompareDetachTargetUnitList( Dictionary<FieldAbilityEffect, AbilityTaskInfo> newList, FieldAbilityEffect fieldAbilitiy, AbilityTaskInfo oldTaskInfo, bool isSecond )
			{
				var rtUnitList = new List<ServerUnitInfo>();

				List<ServerUnitInfo> oldUnitList = oldTaskInfo.GetUnitList( isSecond );
				if ( newList.ContainsKey( fieldAbilitiy ) )
				{
					AbilityTaskInfo newTaskInfo = newList[fieldAbilitiy];
					List<ServerUnitInfo> newUnitList = newTaskInfo.GetUnitList( isSecond );
					for ( int oldIndex = 0; oldIndex < oldUnitList.Count; ++oldIndex )
					{
						bool isAdd = true;
						for ( int newIndex = 0; newIndex < newUnitList.Count; ++newIndex )
						{
							if ( oldUnitList[oldIndex].CardHandle == newUnitList[newIndex].CardHandle )
							{
								isAdd = false;
								break;
							}
						}
						if ( isAdd )
						{
							rtUnitList.Add( oldUnitList[oldIndex] );
						}
					}

				}
				else
				{
					rtUnitList.AddRange( oldUnitList );
				}

				return rtUnitList;
			}

			private void DetachUnitEffect( FieldAbilityEffect fieldAbility )
			{
				DetachUnitEffect( fieldAbility, BattleServer.Instance.BattleInfo.GetTurnPlayer( Turn.First ) );
				DetachUnitEffect( fieldAbility, BattleServer.Instance.BattleInfo.GetTurnPlayer( Turn.Second ) );
			}

			/// <summary>
			/// Tries both slots on every unit index of the player's field, whether or not the unit
			/// was a target; the overload below ignores a null unit.
			/// </summary>
			private void DetachUnitEffect( FieldAbilityEffect fieldAbility, ServerPlayerInfo player )
			{
				var serverFieldInfo = player.FieldInfo;
				var serverUnitList = serverFieldInfo.UnitList;

				// 各ユニットに対して能力の取り外し操作を行う
				for ( int i = 0; i < serverUnitList.Count; ++i )
				{
					DetachUnitEffect( serverFieldInfo.GetUnitForListIndex( i ), fieldAbility, fieldAbility.ParentAbility.Id, false );
					DetachUnitEffect( serverFieldInfo.GetUnitForListIndex( i ), fieldAbility, fieldAbility.ParentAbility.Id, true );
				}
			}

			/// <summary>
			/// Skips units whose status is fixed, so such a unit keeps the effect. The removal is
			/// keyed by user card handle, ability id and slot, not by the FieldAbilityEffect
			/// object.
			/// </summary>
			private void DetachUnitEffect( ServerUnitInfo unit, FieldAbilityEffect fieldAbility, int abilityId, bool isSecond )
			{
				if ( unit != null &&
					 !unit.IsStatusFixed ) // 状態異常固定だった時は、永続状態は固定できないので、解除しない
				{
					unit.RemoveAbility( fieldAbility.UserInfo.UserHandle, abilityId, isSecond );
				}
			}
		}
	}
}
