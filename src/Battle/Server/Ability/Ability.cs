/*
 * Enumerations for the battle server's ability system, covering effect kinds, field effect kinds,
 * search keys, target selections, target zones, activation timings, trigger sources and ability
 * users. They hold no logic. Each ends in a sentinel member (EffectMax, TargetMax or Num) whose
 * value is one past the last real member, so it equals the count of members before it.
 * Ability_Efficacy, Ability_Target, Ability_FieldEffectType and Ability_SearchType write every
 * number out, while the other four number implicitly from Dummy = 0, where inserting a member
 * shifts every later value.
 */
namespace Battle.Server.Ability
{
    /// <summary>
    /// Every value is written out and runs without gaps from NoEffect = 0 to DrawCard_XSelect =
    /// 149, so NoEffect is also what an uninitialized field holds; a new kind goes directly above
    /// EffectMax with the next number, 150, which pushes EffectMax to 151.
    /// </summary>
    public enum Ability_Efficacy
    {
        NoEffect = 0,
        SpeedAttackTgt = 1,
        AddBpTgt = 2,
        SubBpTgt = 3,
        MulBpTgt = 4,
        DivBpTgt = 5,
        AddBpXorYorZ = 6,
        AddHandXBp = 7,
        AddTrashXBp = 8,
        AddBp_TrashXElementMulY = 9,
        AddBp_TrashMonsterMulX = 10,
        AddBp_LostLifeMulX = 11,
        PlayerDamageX_AndAddBpY = 12,
        DisCardRandomX_AndAddBpY = 13,
        DisCardAll_AndAddBpXTgt = 14,
        DisCardX_AndAddBpY = 15,
        AddBp_ChoiceCardBp = 16,
        AddBpAndAddAbilityY = 17,
        AddBp_AndCanSelectActiveMonster = 18,
        AddBpTgt_AndTurnEnd = 19,
        AddBpAndEndTactics = 20,
        SubBp_AndSetNonActive = 21,
        SubBpTgt_NoUseActRight = 22,
        SubBp_MyFieldXElementMonsterMulY = 23,
        ReActive = 24,
        DeleteActRight = 25,
        CanSelectActiveMonster = 26,
        ReActiveReAttackable = 27,
        LevelUpX = 28,
        Trample = 29,
        NotSelectedAtkTgt = 30,
        OverWriteAbility0param = 31,
        AddAbilityX = 32,
        KillTgt = 33,
        DeleteTgt = 34,
        BounceTgt = 35,
        NotSelectBlock = 36,
        ForceActDuel = 37,
        ForceAttack = 38,
        UseSpAbility = 39,
        AddMana = 40,
        DrawCard = 41,
        DrawMonsterOrEvoCard = 42,
        DrawEvoX = 43,
        DrawTriggerX = 44,
        DrawInterceptX = 45,
        DrawTacticsX = 46,
        DisCardXDrawX = 47,
        CardDrawAndExDrawTrigger = 48,
        CardDrawAndExDrawEvo = 49,
        DrawXElementInterceptY = 50,
        DrawXElementMonsterY = 51,
        Back2HandTrashRandomX = 52,
        TrashToHandTopOfX = 53,
        TrashToHandX = 54,
        TrashToHandMonsterRandomX = 55,
        TrashToHandTriggerRandomX = 56,
        TrashToHandInterceptRandomX = 57,
        PlayerDamage = 58,
        PlayerDamage_AndSetNonActive = 59,
        DisCardX = 60,
        DisCardAllHand = 61,
        DisCardReserveRandomX = 62,
        StealX_RivalDeck = 63,
        CopyTgtHandRandomX = 64,
        DrawXElementYRaceZCategoryCardsA = 65,
        DrawXYZRaceCardsA = 66,
        AddBp_TrashXRaceMulY = 67,
        SubBp_MyFieldXYZRaceMonstersMulA = 68,
        AddBp_MyFieldXYZRaceMonstersMulA = 69,

        /// <summary>
        /// Numbering continues unbroken across the blank lines, for example 69 above and 70 here,
        /// so the gaps are only visual.
        /// </summary>
        ElementBLessXYZAB = 70,
        ActiveGuardX = 71,
        UnBlockAbleXYZ = 72,
        NoTurnStartActiveRefresh = 73,
        AddBp_LifeMulX = 74,
        DrawXRaceYCountMaxZ = 75,
        DecNowMana = 76,
        XPlayerDamage_TargetCost = 77,
        ForceBlock = 78,

        BpGuardX = 79,
        AddBp_MyFieldXYZRaceMonstersMulA_TargetOutside = 80,
        Summon = 81,
        BounceGuardX = 82,
        DeathGuardX = 83,
        TargetToTrash = 84,

        DuelSkip = 85,
        TriggerAndTargetEachBpDamage = 86,
        DuelMonsterSameBpAndAddXBp = 87,
        LevelDownX = 88,
        DeckDraw = 89,
        TargetCardId_XPlayerDeckDelete = 90,
        Musashi = 91,
        BpDamageGuard = 92,
        Fortitude = 93,
        AddBp_RivalFieldNonActiveMonstersMulX = 94,
        DisCardAll_AndDrawSameNum = 95,
        DisCardX_AndTrashToHandYCategory = 96,
        DrawTargetRaceCardX = 97,
        DisableAbility = 98,
        BpDamageByEffectGuard = 99,
        DrawXCpMonsterY = 100,
        ExclusionToHandX = 101,
        AddBp_XFieldColorNumY = 102,
        JokerGaugeSubX_TargetPlayer = 103,
        JokerGaugeAddX_TargetPlayer = 104,
        ReserveTargetToTrash = 105,
        ExcludeGuardX = 106,
        DestroyGuardX = 107,
        PlayerLifeRecovery = 108,
        BackToDeck = 109,
        BackToDeckHandAndAllDiscard_DrawHandNum = 110,
        DrawTarget_DeleteCardFromOtherDeckTopX = 111,
        NotSelectAttack = 112,
        AddDeckXBp = 113,
        SubDeckXBp = 114,
        SubTrashXBp = 115,
        UnBlockableXTriggerY = 116,
        LifeDamageNumberOfAbility1Target = 117,
        DrawXYCpZCategoryCardsA = 118,
        ReverseActRight = 119,
        LifeDamageOfMephisto = 120,
        Summon_Virus = 121,
        Damage_NumberOfXField = 122,
        Damage_XPlayerDeckNum = 123,
        AddBp_XExclusion = 124,
        Damage_TriggerBp = 125,
        RandomBounce_XReserveZoneCard = 126,
        AddMana_XPlayersY = 127,
        RandomYDisCard_OverLevelOfX = 128,
        NotEvolve = 129,
        SalvageTarget = 130,
        DrawSameTriggerCard = 131,
        AntiVirus = 132,
        Bounce_XReserveZoneCard = 133,
        Damage_XTrashYRace = 134,
        Damage_XPlayerHand = 135,
        Damage_XPlayerTrashYElementZ = 136,
        AddBp_XFieldYRaceMonsterCount = 137,
        SelectorHack = 138,
        TargetCopy = 139,
        CopyTriggerMonsterBp = 140,
        DrawCard_XCountSuccession = 141,
        NotSelectBlock_XField_TargetBpY = 142,
        AddBp_XFieldRaceNumY = 143,
        TargetKill_XPlayer_YLifeDamage = 144,
        AddMana_XFieldLvYZ = 145,
        TargetKill_AddMana_TargetCost = 146,
        SwitchBp = 147,
        AddBp_XPlayer_YCard_ZValue = 148,
        DrawCard_XSelect = 149,
        /// <summary>
        /// Has no explicit value, so it takes 150, one more than DrawCard_XSelect, which equals the
        /// number of members above it.
        /// </summary>
        EffectMax
    };

    /// <summary>
    /// Only None, Field and SelfEnhance are kinds; Num = 3 equals their count.
    /// </summary>
    public enum Ability_FieldEffectType
    {
        None = 0,
        Field = 1,
        SelfEnhance = 2,
        /// <summary>
        /// Written explicitly as 3, so a new field effect kind needs Num raised by hand to stay a
        /// count.
        /// </summary>
        Num = 3
    };

    /// <summary>
    /// Dummy = -1 sits below the counted range, so a loop from 0 to Num (15) visits Element through
    /// SpLabelParameter, 15 keys, and never reaches Dummy.
    /// </summary>
    public enum Ability_SearchType
    {
        Dummy = -1,
        Element = 0,
        Category = 1,
        Bp = 2,
        Race = 3,
        SpLabel = 4,
        Active = 5,
        Lv = 6,
        Cost = 7,
        Vanilla = 8,
        FieldEffectReceived = 9,
        Blockable = 10,
        Handle = 11,
        CardId = 12,
        Living = 13,
        SpLabelParameter = 14,
        /// <summary>
        /// Written explicitly as 15, so a key added after SpLabelParameter needs this number raised
        /// by hand, unlike the implicit Num members below.
        /// </summary>
        Num = 15,
    }

    /// <summary>
    /// Explicit, gap-free values from No = 0 to
    /// RandomChoiceMyDeck_XElement_YRace_CostZOveraUnder_AbilitySummon = 109; No is the zero
    /// default, and a value stored elsewhere as a number keeps its meaning as long as existing
    /// assignments stay unchanged.
    /// </summary>
    public enum Ability_Target
    {
        No = 0,
        Myself = 1,
        TriggerMonster = 2,
        BothPlayer = 3,
        MyPlayer = 4,
        RivalPlayer = 5,
        AllFieldMonster = 6,
        MyField = 7,
        RivalField = 8,
        MyBattleMonster = 9,
        RivalBattleMonster = 10,
        MyField_ElementX = 11,
        RivalField_RandomX = 12,
        RivalField_RandomXOverlap = 13,
        RivalField_ActiveMonster = 14,
        RivalField_ActiveMonster_RandomX = 15,
        RivalField_NonActiveMonster = 16,
        SelectXFieldMonster_HighAndLowBp = 17,
        ChoiceRivalMonster_BpXorMore = 18,
        RivalMonster_BpXorUnder = 19,
        RivalField_LevelXorMore = 20,
        RivalField_LevelXorUnder = 21,
        RivalActiveMonster_CostXorMore = 22,
        RivalActiveMonster_CostXorUnder = 23,
        OtherMonster = 24,
        ChoiceMyMonsterX = 25,
        ChoiceMyField_ElementX = 26,
        ChoiceMyMonsterOrMyPlayerX = 27,
        ChoiceMyHandX = 28,
        ChoiceMyHandUpToX = 29,
        ChoiceMyHandLikeNum = 30,
        ChoiceMyTrashX = 31,
        ChoiceRivalMonsterX = 32,
        ChoiceRivalNonActiveMonster = 33,
        ChoiceRivalMonsterLevelXorMore = 34,
        ChoiceRivalMonsterLevelXorUnder = 35,
        ChoiceRivalActiveMonster_CostXorMore = 36,
        ChoiceRivalActiveMonster_CostXorUnder = 37,
        ChoiceMyField_RaceXSelectY = 38,
        ChoiceMyNonAbilityMonsterX = 39,
        ChoiceRivalField_RaceXSelectY = 40,
        ChoiceField_ElementXOutsideSelectY = 41,
        ChoiceField_RaceXOutsideSelectY = 42,
        ChoiceMyField_BpXSelectY = 43,
        ChoiceRivalField_BpXSelectY = 44,
        ChoiceField_BpXSelectY = 45,
        ChoiceMyTrash_UnitX = 46,
        ChoiceRivalHandX = 47,
        ChoiceMyDeckX = 48,
        ChoiceRivalField_CostXUnderSelectY = 49,
        ChoiceAllField_CostXUnderSelectY = 50,
        RandomChoice_XFiled_SelectY_ZOutside = 51,
        RandomChoice_XFiled_SelectY = 52,
        ChoiceXfiled_SelectY_OtherMonster = 53,
        ChoiceXField_SelectY_AttackMonsterOutside = 54,
        ChoiceXField_SelectY_AndTriggerMonster = 55,
        ChoiceXField_SelectY = 56,
        ChoiceXField_SelectY_NonActiveMonster = 57,
        ChoiceAllField_LevelXUnder_SelectY = 58,
        ChoiceAllField_LevelXMore_SelectY = 59,
        ChoiceXField_MyBattleMonsterOutside_SelectY = 60,
        ChoiceRivalField_ExeptXElement_SelectY = 61,
        ChoiceRivalField_LevelXMoreAndNonActiveMonsterSelectY = 62,
        ChoiceXField_SelectY_ActiveMonster_AttackMonsterOutside = 63,
        XField_LevelYorMore = 64,
        XField_LevelYorUnder = 65,
        AllField_ElementXRaceY = 66,
        AllField_RaceYMonsterExceptElementX = 67,
        MyField_RandomX = 68,
        MyField_RaceXLevelY = 69,
        ChoiceRivalTrashX = 70,
        MySelfVerCard = 71,
        ChoiceYPlayerMonster_NumOfMyFieldXRace = 72,
        ChoiceRivalField_CostXorMoreSelectY = 73,
        ChoiceMyExclusionX = 74,
        ChoiceMyTrash_CostXorUnderYElement = 75,
        RandomChoiceMyTrash_CostXorUnderYElement = 76,
        TargetCard = 77,
        XField_YZStatusMonster = 78,
        ChoiceXPlayerReserveY = 79,
        RandomChoiceMyTrash_CostXYAndZRace = 80,
        RandomChoiceRivalTrash_CostXYAndZRace = 81,
        XPlayerHandYCategory_RandomZ = 82,
        ChoiceXPlayerDeckTopY_SelectZ = 83,
        RandomChoiceYPlayerMonster_NumOfMyFieldXRace = 84,
        RandomChoiceMyTrash_XElement_YRace_ZCostA_FromRestOfField = 85,
        RandomChoiceMyTrashB_XElement_YRace_ZCostA = 86,
        RandomChoiceRivalTrashB_XElement_YRace_ZCostA = 87,
        ChoiceXFieldMonsterA_YCostZ = 88,
        RandomChoiceXFieldMonsterA_YCostZ = 89,
        RandomChoiceXPlayerTrashY = 90,
        XPlayerChoiceYPlayerHandZ = 91,
        XPlayerChoiceYPlayerTrashZ = 92,
        XPlayerChoiceYPlayerFieldMonsterZ = 93,
        RandomChoiceSameTriggerCardY_FromXPlayerDeck = 94,
        RandomChoiceMyTrashB_XElement_YRace_ZCostA_AbilitySummon = 95,
        RandomChoiceMyDeck_XElement_YRace_ZCostA = 96,
        ChoiceZMonster_XPlayerLifeYConst = 97,
        ChoiceMyDeck_XRace_YZCost_ASelect = 98,
        ChoiceXFieldMonster_BpYZ = 99,
        ChoiceXPlayerTrash_YCategory_ZCount = 100,
        ChoiceXField_YElement_ZSelect = 101,
        ChoiceXField_SameTriggerCard_CostYZ_ASelect = 102,
        RandomChoiceXPlayerDeck_SameTriggerCard_YSelect = 103,
        ChoiceXFieldMonster_YSelect_Mismatch = 104,
        ChoiceXPlayerTrash_SameTriggerCard_YSelect = 105,
        RandomChoiceXPlayerHand_YRace_ZSelect = 106,
        RandomChoiceMyDeck_XElement_YRace_CostZOverAUnder = 107,
        RandomChoiceXPlayerDeck_YSelect = 108,
        RandomChoiceMyDeck_XElement_YRace_CostZOveraUnder_AbilitySummon = 109,

        /// <summary>
        /// Takes 110, one past the last target, which equals the number of members above it.
        /// </summary>
        TargetMax
    };

    /// <summary>
    /// Numbered implicitly: Dummy 0, Monster 1, Reserve 2, Hand 3, Trash 4, Player 5, System 6,
    /// Deck 7, Exclusion 8, so Num is 9, and inserting a member before Num renumbers everything
    /// after it.
    /// </summary>
    public enum Ability_TargetType
    {
        Dummy = 0,
        Monster,
        Reserve,
        Hand,
        Trash,
        Player,
        System,
        Deck,
        Exclusion,
        Num
    };

    /// <summary>
    /// Implicit numbering runs from Dummy = 0 through AbilitySummon = 19, so Num is 20, and the
    /// numeric order of the timings is exactly their declaration order.
    /// </summary>
    public enum Ability_Timing
    {
        Dummy = 0,
        TurnStart,
        DrawPhase,
        Summon,
        Evolution,
        CommandAbility,
        AbilityDeath,
        AttackDecide,
        PreDuel,
        BattleDeath,
        LevelUp,
        OverClock,
        PostDuel,
        TurnEnd,
        AbilityBefore,
        AbilityAfter,
        Delete,
        MonsterAppear,
        MonsterDeath,
        AbilitySummon,
        Num
    };
    /// <summary>
    /// Shares member names with Ability_TargetType but not numbers: both agree up to Hand = 3, yet
    /// Player is 4 here and 5 there, and System is 5 here and 6 there, so converting between the
    /// two has to go by name rather than by casting the integer.
    /// </summary>
    public enum Ability_TriggerType
    {
        Dummy = 0,
        Monster,
        Reserve,
        Hand,
        Player,
        System,
        Num
    };
    /// <summary>
    /// Implicit values are Dummy 0, Monster 1, Trigger 2, Tactics 3, Intercept 4, Hand 5, Joker 6
    /// and System 7, giving Num = 8; Hand here is 5, unlike 3 in the two enums above.
    /// </summary>
    public enum Ability_UserType
    {
        Dummy = 0,
        Monster,
        Trigger,
        Tactics,
        Intercept,
        Hand,
        Joker,
        System,
        Num
    };
}
