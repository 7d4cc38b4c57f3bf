/*
 * Two serializable unit special effects built on ServerBaseUnitSpEffect, each marked by its own
 * Label and copied through a copy constructor that DeepCopy calls. The UnBlockable effect decides
 * through IsUnBlock whether a unit matches a condition stored in its parameter array. The
 * UnableAbilityOverClock effect adds no logic of its own: ServerTaskAbilityOverclock looks for its
 * label with FindSpEffect and, when it finds it, skips the OverClock ability check.
 */
using Battle.Server.Ability;
using System;

namespace Battle.Server
{
    /// <summary>
    /// UnBlockable
    /// </summary>
    [Serializable]
    public class ServerUnitSpEffectUnBlockable : ServerBaseUnitSpEffect
    {
        /// <summary>
        /// Passes every argument unchanged to the base effect.
        /// </summary>
        public ServerUnitSpEffectUnBlockable( int index, int playerId, CardHandle unitCardHandle, int abilityId, Ability_EffectSpan span, int[] param )
            : base( index, playerId, unitCardHandle, abilityId, span, param )
        {
        }

		/// <summary>
		/// Copy constructor that DeepCopy uses. All copying is done by the base class.
		/// </summary>
		public ServerUnitSpEffectUnBlockable( ServerUnitSpEffectUnBlockable src )
            : base( src )
		{
		}

		/// <summary>効果ラベル</summary>
		public override ServerUnitLabelDefine.SpEffectLabel Label { get { return ServerUnitLabelDefine.SpEffectLabel.UnBlockable; } }

        /// <summary>
        /// ブロック対象にできるか
        /// </summary>
        public bool IsUnBlock( ServerUnitInfo unit )
        {
            // Param layout: Param[0] is the search type, Param[1] is the value to compare against,
            // and Param[2] is the comparison operator. The handled types need at least three
            // entries.
            if( Param != null )
            {
                switch( (Ability_SearchType)Param[ 0 ] )
                {
                    case Ability_SearchType.Element:
                        // Example: for Param {Lv, 3, op}, the Lv case calls CheckType(op, unit.Lv,
                        // 3). Element, category and race are compared as their int values.
                        return BattleServerAbilityManager.CheckType( (BattleServerAbilityManager.Op)Param[ 2 ], (int)unit.CardInfo.BaseCardInfo.Element, Param[ 1 ] );
                    case Ability_SearchType.Category:
                        return BattleServerAbilityManager.CheckType( (BattleServerAbilityManager.Op)Param[ 2 ], (int)unit.CardInfo.BaseCardInfo.Category, Param[ 1 ] );
                    case Ability_SearchType.Bp:
                        // BP is compared with GetBp(true), not with a base value.
                        return BattleServerAbilityManager.CheckType( (BattleServerAbilityManager.Op)Param[ 2 ], unit.GetBp( true ), Param[ 1 ] );
                    case Ability_SearchType.Race:
                        return BattleServerAbilityManager.CheckType( (BattleServerAbilityManager.Op)Param[ 2 ], (int)unit.CardInfo.BaseCardInfo.Race, Param[ 1 ] );
                    case Ability_SearchType.Lv:
                        return BattleServerAbilityManager.CheckType( (BattleServerAbilityManager.Op)Param[ 2 ], unit.Lv, Param[ 1 ] );
                    case Ability_SearchType.Cost:
                        return BattleServerAbilityManager.CheckType( (BattleServerAbilityManager.Op)Param[ 2 ], unit.CardInfo.BaseCardInfo.Cost, Param[ 1 ] );
                    default:
                        break;
                }
            }
            // A null Param, or a search type not handled above, always gives false.
            return false;
        }

        //==============================================================================
        /// <summary>
        /// 自身のクラスの複製を作成する
        /// </summary>
        /// <returns></returns>
        public override ServerBaseUnitSpEffect DeepCopy()
        {
            // Returns a new instance built by the copy constructor.
            return new ServerUnitSpEffectUnBlockable( this );
        }
    }


    /// <summary>
    /// AbilityOverClock不可
    /// </summary>
    [Serializable]
    public class ServerUnitSpEffectUnableAbilityOverClock : ServerBaseUnitSpEffect
    {
        /// <summary>
        /// Passes every argument unchanged to the base effect. This effect defines no parameters of
        /// its own.
        /// </summary>
        public ServerUnitSpEffectUnableAbilityOverClock(
            int index,
            int playerId,
            CardHandle unitCardHandle,
            int abilityId,
            Ability_EffectSpan span,
            int[] param )
            : base( index,
            playerId,
            unitCardHandle,
            abilityId,
            span,
            param )
        {
        }

		/// <summary>
		/// Copy constructor used by DeepCopy.
		/// </summary>
		public ServerUnitSpEffectUnableAbilityOverClock( ServerUnitSpEffectUnableAbilityOverClock src )
            : base( src )
		{
		}

		/// <summary>効果ラベル</summary>
		public override ServerUnitLabelDefine.SpEffectLabel Label { get { return ServerUnitLabelDefine.SpEffectLabel.UnableAbilityOverClock; } }

        //==============================================================================
        /// <summary>
        /// 自身のクラスの複製を作成する
        /// </summary>
        /// <returns></returns>
        public override ServerBaseUnitSpEffect DeepCopy()
        {
            // Returns a new instance built by the copy constructor, so the copy keeps the same
            // label.
            return new ServerUnitSpEffectUnableAbilityOverClock( this );
        }
    }
}
