/*
 * Carries the result of target selection for one ability in two slots, one per efficacy, each with
 * its own ability info, unit list and card list. Callers choose a slot with a bool: false selects
 * the first, true the second.
 */
using System.Collections.Generic;
using SqlType = Alralin.Modules.StaticData.Types;
#region man_Ability_EditStart

#endregion man_Ability_EditStart

namespace Battle.Server
{
	namespace Ability
	{
		public class AbilityTaskInfo
		{
			private class EffectParam
			{
				public BattleServerAbilityManager.AblInfo		AblityInfo;
				public List<ServerUnitInfo>						UnitList = new List<ServerUnitInfo>();
				public List<ServerCardInfo>						CardList = new List<ServerCardInfo>();

				public EffectParam()
				{
				}
			}

			public AbilityInfo			Ability;

			/// <summary>
			/// Efficacyの1,2幅を持つ為の配列
			/// </summary>
			private EffectParam[]		EffectParams = new EffectParam[2];

			public AbilityTaskInfo()
			{
				for ( int i = 0; i < EffectParams.Length; i++ )
				{
					EffectParams[i] = new EffectParam();
				}
			}

			public List<ServerUnitInfo> GetUnitList( bool isSecond )
			{
				return isSecond ? EffectParams[1].UnitList : EffectParams[0].UnitList;
			}
			public List<ServerCardInfo> GetCardList( bool isSecond )
			{
				return isSecond ? EffectParams[1].CardList : EffectParams[0].CardList;
			}
			public BattleServerAbilityManager.AblInfo GetAbilityInfo( bool isSecond )
			{
				return isSecond ? EffectParams[1].AblityInfo : EffectParams[0].AblityInfo;
			}
			public void SetAbilityInfo( bool isSecond, BattleServerAbilityManager.AblInfo info )
			{
				int index = isSecond ? 1 : 0;
				EffectParams[index].AblityInfo = info;
			}

			/// <summary>
			/// Returns early when there is no ability, when the second efficacy is NoEffect, or
			/// when the second target is anything but No. Otherwise both slots end up pointing at
			/// the same EffectParam object, so later changes to one slot's lists or ability info
			/// show up in the other.
			/// </summary>
			public void SecondNoTargetToFirstTargetCopy()
			{
				if(Ability == null)
				{
					return;
				}
				if (Ability.Efficacy2.EfficacyType == Ability_Efficacy.NoEffect)
				{
					return;
				}
				if (Ability.Target2 != Ability_Target.No)
				{
					return;
				}

				// Efficacy2が処理系でTarget2がターゲット対象なしの場合はEfficacy1のデータをそのままコピーして使う
				EffectParams[1] = EffectParams[0];
			}
		}
	}
}
