/*
 * Defines the string keys that identify mission achievement condition types as public constants on
 * a class with no other members. Each value is the camelCase form of its constant's name.
 */
using General;
using UnityEngine;
using Alralin;

namespace Mission
{
    /// <summary>
    /// ミッションの達成条件タイプ.
    /// </summary>
    public class MissionRequirementType
    {
        #region Mission Requirement Types
        public const string WATCH_REPLAY = "watchReplay";
        public const string USE_CARD_WITH_CATEGORY = "useCardWithCategory";
        public const string USE_CONTINUOUSLY_CARD_WITH_CATEGORY = "useContinuouslyCardWithCategory";
        public const string SUMMON_UNIT_WITH_COLOR = "summonUnitWithColor";
        public const string PVP_MATCHES = "pvpMatches";
        public const string INVOKE_ABILITY = "invokeAbility";
        public const string USE_ABILITY = "useAbility";
        public const string USE_OVERRIDE = "useOverride";
        public const string USE_OVERCLOCK = "useOverclock";
        public const string UNIT_ATTACK = "unitAttack";
        public const string UNIT_DESTROY = "unitDestroy";
        public const string EXTINGUISH_UNIT = "extinguishUnit";
        public const string DESTROY_CARD = "destroyCard";
        public const string DO_MULLIGAN = "doMulligan";
        public const string RETRIEVE_DISCARDED_CARD = "retrieveDiscardedCard";
        public const string GET_UNIT_BP = "getUnitBp";
        public const string STORE_CP = "storeCp";
        public const string DO_DAMAGE_IN_ONE_TURN = "doDamageInOneTurn";
        public const string DRAW_CARD_IN_ONE_TURN = "drawCardInOneTurn";
        public const string DO_ATTACKS_IN_ONE_TURN = "doAttacksInOneTurn";
        /// <summary>
        /// The value keeps the capital N from the name, so it must be matched with that exact
        /// casing.
        /// </summary>
        public const string WIN_BY_N_DAMAGE_IN_ONE_TURN = "winByNDamageInOneTurn";
        #endregion

    }
}
