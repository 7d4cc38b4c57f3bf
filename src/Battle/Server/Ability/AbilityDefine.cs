namespace Battle.Server.Ability
{
    /// <summary>
    /// アビリティの作用タイプ
    /// </summary>
    public enum Ability_ActionType
    {
        /// <summary>
        /// Zero means no action. Code that indexes by these values should treat None as a valid
        /// slot, and Num as the count.
        /// </summary>
        None = 0,
        Bp,
        StateUp,
        StateDown,
        HitCommon,
        /// <summary>
        /// NotBp and DamageGuard share one value. Every member after this point counts on from that
        /// shared value, so inserting a member before it shifts all the guard values.
        /// </summary>
        NotBp,
        /// <summary>
        /// This is an alias, not a new slot. A switch cannot list both NotBp and DamageGuard as
        /// separate cases.
        /// </summary>
        DamageGuard = NotBp,
        ActiveGuard,
        BounceGuard,
        DestroyGuard,
        ExcludeGuard,
        /// <summary>
        /// Num is the member count, 10 here because the alias adds no slot. Keep it last so that
        /// arrays sized by it stay in step.
        /// </summary>
        Num,
    }

    /// <summary>
    /// アビリティ効果タイプ
    /// </summary>
    public enum Ability_EffectType {
        /// <summary>
        /// 何も効果を持たない
        /// </summary>
        NoEffect = 0,
        /// <summary>
        /// 手札を捨てる
        /// </summary>
        DisCardHand,
        /// <summary>
        /// BP増加
        /// </summary>
        AddBp,
        /// <summary>
        /// BP減少
        /// </summary>
        WeakenBp,
        /// <summary>
        /// BPダメージ
        /// </summary>
        DamageBp,
        /// <summary>
        /// プレイヤーにダメージ
        /// </summary>
        PlayerDamage,
        /// <summary>
        /// 再アクティブ
        /// </summary>
        ReActive,
        /// <summary>
        /// アクティブ権消費
        /// </summary>
        ExpendActive,
        /// <summary>
        /// 最大レベルアップ
        /// </summary>
        LevelUp,
        /// <summary>
        /// 最小レベルダウン
        /// </summary>
        LevelDown,
        /// <summary>
        /// 敵を破壊
        /// </summary>
        Kill,
        /// <summary>
        /// ユニットを消滅させる
        /// </summary>
        Delete,
        /// <summary>
        /// 手札に戻す
        /// </summary>
        Bounce,
        /// <summary>
        /// 控えを捨てる
        /// </summary>
        DisCardReserve,
        /// <summary>
        /// マナを増加
        /// </summary>
        AddMana,
        /// <summary>
        /// マナを現在値から指定したものに減少
        /// </summary>
        DecNowMana,
        /// <summary>
        /// デッキカードが引かれる
        /// </summary>
        DeckCardDraw,
        /// <summary>
        /// トラッシュカードを引く
        /// </summary>
        TrashCardDraw,
        /// <summary>
        /// 疾走付与
        /// </summary>
        SpeedAttack,
        /// <summary>
        /// 貫通付与
        /// </summary>
        Trample,
        /// <summary>
        /// 不退付与
        /// </summary>
        Fortitude,
        /// <summary>
        /// ユニット効果を受けない
        /// </summary>
        UnTargeted,
        /// <summary>
        /// ブロック不可
        /// </summary>
        NotBlock,
        /// <summary>
        /// アンブロック付与
        /// </summary>
        UnBlocked,
        /// <summary>
        /// 強制ブロック
        /// </summary>
        ForceBlock,
        /// <summary>
        /// バトル終了後もモンスターを起こさせない
        /// </summary>
        ActiveGuard,
        /// <summary>
        /// ターン開始時、アクティブ権を持たない
        /// </summary>
        NoTurnStartActiveRefresh,
        /// <summary>
        /// ダメージ軽減保護
        /// </summary>
        DamageGuard,
        /// <summary>
        /// 手札戻し保護
        /// </summary>
        BounceGuard,
        /// <summary>
        /// 破壊保護
        /// </summary>
        DeathGuard,
        /// <summary>
        /// 効果ダメージ軽減保護
        /// </summary>
        DamageGuardByEffect,
        /// <summary>
        /// 効果を無効
        /// </summary>
        DisableAbility,
        /// <summary>
        /// ジョーカーゲージ増加
        /// </summary>
        AddJokerGauge,
        /// <summary>
        /// ジョーカーゲージ減少
        /// </summary>
        SubJokerGauge,
        /// <summary>
        /// 山札除外
        /// </summary>
        ExclusionCardDraw,
        /// <summary>
        /// 山札除外保護
        /// </summary>
        ExcludeGuard,
        /// <summary>
        /// 除外保護
        /// </summary>
        DestroyGuard,
        /// <summary>
        /// 山札に戻す
        /// </summary>
        ToDeck,
        /// <summary>
        /// プレイヤーライフ回復
        /// </summary>
        PlayerLifeRecovery,
        /// <summary>
        /// 攻撃不可
        /// </summary>
        NotAttack,
        /// <summary>
        /// 控えに戻す
        /// </summary>
        BounceReserve,
        /// <summary>
        /// 進化不可
        /// </summary>
        NotEvolve,
        /// <summary>
        /// 山札から1枚回収
        /// </summary>
        Salvage,
        /// <summary>
        /// 選択か、対象変更
        /// </summary>
        SelectOrHack,
        /// <summary>
        /// 対象のコピー
        /// </summary>
        Copy,
        /// <summary>
        /// 対象に疾走付与
        /// </summary>
        SpeedAttackTgt,
        /// <summary>
        /// This is a sentinel for the number of effect types. New effect types go above it, or any
        /// bounds check against it will exclude them.
        /// </summary>
        EffectTypeMax,
    }
    // 発動条件
    public enum Ability_Condition
    {
        /// <summary>
        /// Zero means the condition never passes. A default-initialized value therefore blocks
        /// activation rather than allowing it.
        /// </summary>
        NotPass = 0,
        /// <summary>
        /// Values 0 to 18 are written out explicitly. Everything after MyTurn is numbered
        /// implicitly from 19, so a member inserted in the middle renumbers every later condition.
        /// </summary>
        UnConditional = 1,

        // 自分の通常召喚する
        MySummon = 2,

        // 自分の進化する
        MyEvolution = 3,

        // 自分が攻撃する
        MyAttack = 4,

        // 自分がブロックする
        MyBlock = 5,

        // 自分がアクティブ権を持った戦闘が始まる
        MyActiveBattle = 6,

        // 自分のバトルする
        MyBattle = 7,

        // 自分がバトル勝利する
        MyWin = 8,

        // 自分のダイレクト攻撃する
        MyDirectAttack = 9,

        // 自分のうちX以下レベルのモンスターが召喚される
        MyLevelX = 10,

        // 自分のターンのレベルアップが残り最大レベルジャストになる
        MyLevelUpMax = 11,

        // 自分がオーバークロックする
        MyOverClock = 12,

        // 自分のユニット上の指定効果が適応される
        MyCommandAbility = 13,

        // 何かユニットがアクト終わる
        MyActisDone = 14,

        // 自分が破壊される
        MyDeath = 15,

        // 自分以外が破壊される
        OtherDeath = 16,

        // 自分以外のモンスターが存在する
        ExistOtherMonster = 17,

        // 自分のターン
        MyTurn = 18,

        /// <summary>
        /// From here on the values continue from MyTurn = 18, so MyFieldSummon is 19.
        /// </summary>
        MyFieldSummon,
        MyFieldEvolution,
        MyMonsterAttack,
        MyMonsterBlock,
        MyMonsterBattle,
        MyMonsterWin,
        MyMonsterDirectAttack,
        MyMonsterDeath,
        MyAttackMonsterIsElementX,
        MyBattleMonsterIsElementX,
        MyMonsterOverKill,
        ExistMyFieldMonster,
        ExistMyMonsterBpXorUnder,
        ExistMyMonsterBpXorMore,
        ExistMyMonsterCostXorUnder,
        ExistMyMonsterCostXorMore,
        ExistMyRedMonsterX,
        ExistMyYellowMonsterX,
        ExistMyBlueMonsterX,
        ExistMyGreenMonsterX,
        ExistMyMonsterNonActive,
        ExistMyMonsterNonActiveXElem,
        ExistMonsterInMyDeck,
        ExistMyHandX,
        ExistMyHandXorUnder,
        ExistMyTrashX,
        PlayerLifeXorUnder,
        MyLifeLessThanRivalLife,

        // 相手のターン
        RivalTurn,
        RivalFieldSummon,
        RivalFieldEvolution,
        RivalDirectAttack,
        ExistRivalFieldMonster,
        ExistRivalActiveMonsterX,
        ExistRivalNonActiveMonster,
        ExistRivalMonsterBpXorUnder,
        ExistRivalMonsterBpXorMore,
        ExistRivalMonsterCostXorUnder,
        ExistRivalMonsterCostXorMore,
        ExistRivalMonsterLevelXorUnder,
        ExistRivalMonsterLevelXorMore,
        ExistRivalHandX,
        ExistRivalReserveCard,

        MonsterBattle,
        BpIsLowerThanRivalMonster,
        TrigerMonsterBpXorUnder,
        TrigerMonsterBpXorMore,
        TriggerIsElementX,
        XPercent,
        DeathSameTime,
        KillCostXorMore,
        FirstUseInThisTurn,
        NoDamageInThisTurn,
        BlockPlayerDamageX,
        ExistSomeonesMonsterX,
        ExistMyRaceXMonstersYorMore,
        XPlayerPlayEffectY, 
        XPlayerPlayEffectTargetYPlayer,

        TriggerMonsterIsXPlayersYRace,
        TriggerMonsterIsXPlayersYElement,
        MonsterAppear,

        // [XPlayer] の手札のカードの枚数がY枚以下のとき
        XPlayer_HandCardYUnder,
        DuelMonsterLevelXY,
        TriggerMonsterIsVanilla,
        XPlayerDuelMonsterIsVanilla,
        XField_LevelYUnder,
        XField_LevelYMore,
        TriggerMonsterX,
        XField_MonsterYUnder,
        SomeonePlayer_HandXMore,
        SomeonePlayer_ReserveXMore,
        XPlayerDuelMonsterYRace,
        MyAbilityXDeath,
        XPlayer_HandAndReserveYMore,
        MyPlayerEffectXApplyY,
        TriggerMonsterIsXPlayersYRaceOutside,
        DuelXPlayerMonsterDeath,
        XPlayer_ReserveYMore,

        /// <summary>
        /// The X, Y and Z in these names are placeholders for parameters that belong to the
        /// ability, not fixed values.
        /// </summary>
        MyLevelXY,
        // XプレイヤーのライフX以下
        XPlayerLifeXorUnder,

        // XプレイヤーのライフX以上
        XPlayerLifeXorMore,
        XPlayer_ReserveYUnder,
        TriggerMonsterLevelIsXY,
        XMonsterActIsY,
        ExistRivalMonsterY_LevelXorUnder,
        ExistRivalMonsterY_LevelXorMore,
        MyStateIsX,
        MyStateIsNotX,
        RivalMonsterNumIsXorMoreThanMine,
        EffectXApplyY,
        RivalPlayerEffectXApplyY,
        XPlayerYCategoryCardEffectApply,
        ExistXField_NonActiveMonsterYorMore,
        DuelMonsterEqualBp,
        XPlayerDamageEffectApplyY,
        ExistMyMonsterZ_RaceXorY,
        ExistRivalMonsterZ_RaceXorY,
        XPlayerCpIsYZ,
        ExistDifferentColorMonsterZ_CostXY,
        ExistMyMonster_FourHolyBeast,
        TriggerMonsterCostIsXY,
        ExistRivalMonsterYZ_LevelXorMore,
        MyAbilitySummon,
        RoundEvenOrOdd,
        RoundXisY,
        DuelMonster_BpXY,
        TriggerMonster_BpXY,
        DuelMonster_CostIsX_ComparedToMine,
        ExistXFieldZorUnder_NotYRace,
        ExistXFieldElementNumIsYorMore,
        ExistXPlayerTrashCardZ_YElement,
        DuelMonster_CostXY,
        XPlayerEffectYApplyZFieldMonster,
        ExistTriggerRaceOnXField_YCount,
        XPlayerAbilitySummon,
        XPlayerHand_YOver_ZBelow,
        ExistXPlayerTrashCardZ_YCategory,
        ExistMyField_XRace_CountYZ,
        MyMonsterDirectAttack_XElement_YRace,
        DifferenceLife_MyLife_XY_EnemyLife,
        XPlayerTrash_YRace,


        /// <summary>
        /// Sentinel for the number of conditions. Keep it as the final member.
        /// </summary>
        ConditionMax,
    };
    /// <summary>
    /// 効果即発以外の発動条件
    /// </summary>
    public enum Ability_EffectSpan {
        /// <summary>
        /// ダミー
        /// </summary>
        Dummy = 0,
        /// <summary>
        /// 以降すべて削除
        /// </summary>
        All,
        /// <summary>
        /// 自分のダメージをリフレッシュする
        /// </summary>
        DamageRefreshTiming,
        /// <summary>
        /// 次の自分のターン開始時
        /// </summary>
        NextMyTurnStart,
        /// <summary>
        /// ターン開始時
        /// </summary>
        TurnStart,
        /// <summary>
        /// ターン終了時
        /// </summary>
        TurnEnd,
        /// <summary>
        /// デュエル終了時
        /// </summary>
        DuelEnd,
        /// <summary>
        /// レベルアップ or ターン終了時
        /// </summary>
        LevelUpOrTurnEnd,
        /// <summary>
        /// オーバークロック解除時
        /// </summary>
        ReleaseOverClock,
        /// <summary>
        /// 残りレベル
        /// </summary>
        RestLevel,
        /// <summary>
        /// OverClockAfter is appended after RestLevel to keep the existing numbers unchanged. Num
        /// stays last as the count of spans.
        /// </summary>
        OverClockAfter,
        Num,
    }
    /// <summary>
    /// Index of a player seen from the ability's user: 0 the user's side, 1 the rival.
    /// </summary>
    public enum PlayerPos {
        Self = 0,
        Oppo,
    }
}
