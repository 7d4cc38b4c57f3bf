/*
 * Enumerates the battle scene's canvases, layers, windows, indicators, cameras and managers as
 * named keys; each member takes the next integer after the one before it, starting from Canvas at
 * zero, and the closing Num member ends the list.
 */
namespace Battle
{
    public enum EObject
    {
        /// <summary>
        /// Canvas is pinned to zero and no other member sets a value, so inserting or removing a
        /// member shifts the value of every member after it.
        /// </summary>
        Canvas = 0,
        Canvas3D,
        LayerBack,
        LayerMiddle,
        LayerFront,
        LayerWindow,
        LayerTop,
        LayerScreen,
        LayerMenu,
        BPInfoRoot,
        SelfHandWindowSwitchController,
        IndicatorsCP,
        IndicatorsCPSelf,
        IndicatorsCPOpponent,
        IndicatorsCPSelfCemeteryButton,
        IndicatorsCPOpponentCemeteryButton,
        IndicatorsCPSelfLibraryCount,
        IndicatorsCPOpponentLibraryCount,
        IndicatorsCPSelfJokerGauge,
        IndicatorsCPOpponentJokerGauge,
        TurnEndChecker,
        AutoAttack,
        Option,
        OptionSettings,
        Players,
        PlayersSelf,
        PlayersOpponent,
        PlayersSelfCemeteryButton,
        PlayersSelfLibraryCount,
        PlayersSelfNormalHandWindow,
        PlayersSelfLargeHandWindow,
        PlayersOpponentCP,
        PlayersSelfTriggerZoneLarge,
        PlayersSelfTriggerZone,
        TriggerZoneHandler,
        HandWindowNormalToLarge,
        OverrideEffect,
        SystemStatusButton,
        StartMask,
        MulliganWindow,
        ChooseWindow,
        ChooseHandWindow,
        BlockCommandWindow,
        AbilityInfoWindow,
        InterceptWindow,
        TargetSelectWindow,
        EvolveUI,
        NGHint,
        SystemStatus,
        CemeteryWindow,
        CemeteryTimer,
        CemeteryWindowSelf,
        CemeteryWindowOpponent,
        CardDetail,
        CardDetailTimer,
        BattleEntryWindow,
        ResultSetup,
        Result,
        TurnChange,
        ConnectionStateViewer,
        DialogWindow,
        DriveField,
        UnitUI,
        AttackLine,
        Field,
        FieldSelf,
        FieldOpponet,
        CharacterIconSelf,
        CharacterIconOpponent,
        SpEffectController,
        UnitfromCard,
        UnitfromCardEffect,
        JokerMovie,
        EffectRoot,
        MainCamera,
        BloomCamera,
        BattleStartDirection,
        BackGround,
        BattleManager,
        BattleResources,
        CharaVoiceGenerator,    // 演出用モンスターボイスを組み立ててるやつ
        UnitVoiceGenerator,     // スパの演出用モンスターボイスを組み立ててるやつ
        /// <summary>
        /// Num equals the count of members above it: Canvas is 0 and UnitVoiceGenerator is 81, so
        /// Num is 82.
        /// </summary>
        Num
    }
}
