namespace Alralin.Modules.Game.Network
{
    /// <summary>
    /// Wire codes for match messages. Values are fixed by the protocol and are not in declaration
    /// order (AutoAttack is 30), so new entries need an unused number. Debug codes start at 101,
    /// and 106 is unused.
    /// </summary>
    public enum GameEventOps
    {
        Default = 0, // Default
        UnitDrive = 1, // UnitDrive
        UnitAttack = 2, // UnitAttack
        UnitEvolve = 3, // UnitEvolve
        UnitBlock = 4, // UnitBlock
        UnitEvacuation = 5, // UnitEvacuation
        UnitTarget = 6, // UnitTarget
        InterceptIsUse = 7, // InterceptIsUse
        AutoAttack = 30, // AutoAttack
        TriggerZoneSet = 8, // TriggerZoneSet
        HandDiscard = 9, // HandDiscard
        HandOverride = 10, // HandOverride
        HandUse = 11, // HandUse
        CheckParameter = 12, // CheckParameter
        CheckParameterResult = 13, // CheckParameterResult
        CheckFirstSeed = 14, // CheckFirstSeed
        CheckMulliganNum = 15, // CheckMulliganNum
        TurnEnd = 16, // TurnEnd
        DirectionEnd = 17, // DirectionEnd
        Mulligan = 18, // Mulligan
        Surrender = 19, // Surrender
        CardSelect = 20, // CardSelect
        DeckEntry = 21, // DeckEntry
        DeckEntrySingleMode = 22, // DeckEntrySingleMode
        Freeze = 23, // Freeze
        UnFreeze = 24, // UnFreeze
        UnFreezeResponse = 25, // UnFreezeResponse
        DisConnectionResult = 50, // DisConnectionResult

        // Debug
        DebugUnitSummons = 101, // UnitSummons debug
        DebugAddCard = 102, // AddCard debug
        DebugUnitActivate = 103, // UnitActivate debug
        DebugUnitAttack = 104, // UnitAttack debug
        DebugUnitBpChange = 105, // UnitBpChange debug
        DebugUnitBaseBpChange = 107, // UnitBaseBpChange debug
        DebugAddJoker = 108, // AddJoker debug
        DebugHandDraw = 109, // HandDraw debug
        DebugHandClear = 110, // HandClear debug
        DebugUnitClear = 111, // UnitClear debug
        DebugTriggerZoneClear = 112, // TriggerZoneClear debug
        DebugCpMax = 113, // CpMax debug
        DebugCpZero = 114, // CpZero debug
        DebugLpMax = 115, // LpMax debug
        DebugLpDamage = 116, // LpDamage debug
        DebugJokerMax = 117, // JokerMax debug
        DebugJokerZero = 118, // JokerZero debug
        DebugTimerLock = 119, // TimerLock debug
        DebugJokerId = 120, // JokerId debug
        DebugJokerCustomId = 121, // JokerCustomId debug
        DebugTriggerSet = 122 // TriggerSet debug
    }
}
