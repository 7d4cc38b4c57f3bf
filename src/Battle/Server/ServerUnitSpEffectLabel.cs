/*
 * Defines the labels for special effects a unit can carry, groups some of them into buff and
 * debuff lists, and builds the matching effect object for a label through GetSpEffect. Each effect
 * class derives from ServerBaseUnitSpEffect and passes the same six constructor arguments to it.
 * Each one reports its fixed label through Label and copies itself in DeepCopy through a copy
 * constructor that adds nothing of its own. A few classes add a query that reads Param. Eight
 * share a three-mode check of a player's Index against m_PlayerId, NowBpGuard compares BP with
 * damage under one of six operators, and NoElementAbilitySelected matches a card's element against
 * five Param entries. Every one of these queries returns false when Param is null.
 */
namespace Battle.Server
{
    using System;
    using System.Collections.Generic;
    using Battle.Server.Ability;

    /// <summary>
    /// Holds the label enum, the buff and debuff groupings and the factory; it has no instance
    /// members, so everything is reached through the class name.
    /// </summary>
    public class ServerUnitLabelDefine
    {
        /// <summary>
        /// Members after Dummy take implicit sequential values, so Trample is 1 and SelectorHack is
        /// 24; inserting or reordering a member changes the number of every member after it, and
        /// any place that keeps a label as an integer would then read a different label.
        /// </summary>
        public enum SpEffectLabel
        {
            /// <summary>
            /// Dummy is 0, the default value of the enum type, and GetSpEffect has no case for it,
            /// so an unset label produces null rather than an effect.
            /// </summary>
            Dummy = 0,
            // BUF
            Trample,                // トランプル
            /// <summary>
            /// In neither BufEffects nor DeBufEffects, so any check made through those lists treats
            /// it as neither buff nor debuff.
            /// </summary>
            AttackSelectActive,     // 攻撃時にアクティブにする
            /// <summary>
            /// Also absent from both grouping lists, although the factory builds an effect for it.
            /// </summary>
            NoAttackSelected,       // 攻撃対象にならない
            /// <summary>
            /// Absent from both grouping lists; GetSpEffect still builds
            /// ServerUnitSpEffectForceDuel for it.
            /// </summary>
            ForceDuel,              // 強襲
            /// <summary>
            /// Sits under the BUF heading of this enum but is placed in DeBufEffects; membership in
            /// the lists, not the heading, decides how the label is classified.
            /// </summary>
            NotBlock,               // ブロックしない
            /// <summary>
            /// Its effect class answers IsNotTarget by matching a card's element against five Param
            /// entries.
            /// </summary>
            NoElementAbilitySelected, // 状態異常属性の持つカードは能力の対象にできない
            /// <summary>
            /// Its effect class answers IsActiveGuard with the three-mode player check shared by
            /// the guard classes below.
            /// </summary>
            ActiveGuard,            // アクティブ守護
            UnBlockable,            // 非ブロック対象
            /// <summary>
            /// Under the BUF heading but listed in DeBufEffects, like NotBlock and ForceBlock.
            /// </summary>
            NoTurnstartActiveRefresh,   // ターン開始時アクティブなどの効果を受けた際、リフレッシュしなくなる
            /// <summary>
            /// Listed in DeBufEffects even though it appears under the BUF heading.
            /// </summary>
            ForceBlock,                 // ブロックを強制する
            /// <summary>
            /// Its effect class answers IsGuard by comparing BP with damage under one of six
            /// operators picked by Param[0].
            /// </summary>
            NowBpGuard,                 // 現在BP守護
            BpGuard,                    // BP守護
            BounceGuard,                // 回帰守護
            /// <summary>
            /// Not in either grouping list, although its class has the same guard query as BpGuard
            /// and BounceGuard.
            /// </summary>
            DeathGuard,                 // 死守
            /// <summary>
            /// Neither list contains it; the factory still has a case for it.
            /// </summary>
            UnableAbilityOverClock,     // クロックアップ能力使用不可
            /// <summary>
            /// Also outside both lists, unlike Fortitude just below, which is a buff.
            /// </summary>
            SpeedMove,              // 速攻
            Fortitude,                  // 不屈
            BpGuardByEffect,            // 能力効果でのBP守護
            /// <summary>
            /// Under the BUF heading, yet DeBufEffects holds it; its class answers IsDisableAbility
            /// with the shared three-mode check.
            /// </summary>
            DisableAbility,         // 使用能力無効
            ExcludeGuard,           // 除外守護
            DestroyGuard,           // 消滅守護

            // DEBUF
            NotAttack,              // 攻撃不可カードにする
            NotEvolve,              // 進化不可カードにする
            SelectorHack,           // 出テム相手テム入れ替えるカード
            /// <summary>
            /// Num equals 25, the count of the members before it including Dummy; it is not an
            /// effect, GetSpEffect returns null for it, and it must stay last to keep that count.
            /// </summary>
            Num,
        }
        // label define
        public static readonly System.Collections.Generic.List<SpEffectLabel> BufEffects = new System.Collections.Generic.List<SpEffectLabel>()
        {
            SpEffectLabel.Trample,
            SpEffectLabel.NoElementAbilitySelected,
            SpEffectLabel.ActiveGuard,
            SpEffectLabel.UnBlockable,

            SpEffectLabel.NowBpGuard,
            SpEffectLabel.BpGuard,
            SpEffectLabel.BounceGuard,
            SpEffectLabel.Fortitude,
            SpEffectLabel.BpGuardByEffect,
            SpEffectLabel.ExcludeGuard,
            SpEffectLabel.DestroyGuard,
        };
        /// <summary>
        /// Holds seven labels, while BufEffects holds eleven; no label is in both, and
        /// AttackSelectActive, NoAttackSelected, ForceDuel, DeathGuard, UnableAbilityOverClock and
        /// SpeedMove, plus Dummy and Num, are in neither. static readonly fixes only the list
        /// reference, so Add or Remove still changes the shared contents for every caller.
        /// </summary>
        public static readonly System.Collections.Generic.List<SpEffectLabel> DeBufEffects = new System.Collections.Generic.List<SpEffectLabel>()
        {
            SpEffectLabel.NotBlock,
            SpEffectLabel.NoTurnstartActiveRefresh,
            SpEffectLabel.ForceBlock,
            SpEffectLabel.DisableAbility,
            SpEffectLabel.NotAttack,
            SpEffectLabel.NotEvolve,
            SpEffectLabel.SelectorHack,
        };

        /// <summary>
        /// Maps a label to a newly built effect, passing all six arguments through unchanged. This
        /// switch is the only link from a label to its class here, so a label without a case yields
        /// null even if its class exists and overrides Label.
        /// </summary>
        public static ServerBaseUnitSpEffect GetSpEffect(SpEffectLabel label, int index, int playerId, CardHandle unitCardHandle, int abilityId, Ability_EffectSpan span, int[] param)
        {
            // Each call constructs a fresh instance, so two calls with identical arguments return
            // distinct objects that can later diverge.
            switch (label)
            {
                // Case order is irrelevant because the switch matches the label exactly; the order
                // here does not follow the enum.
                case SpEffectLabel.Trample:                 return new ServerUnitSpEffectTrample(index, playerId, unitCardHandle, abilityId, span, param);
                // SpeedMove and Fortitude come right after Trample here, though they sit much
                // later in the enum.
                case SpEffectLabel.SpeedMove:               return new ServerUnitSpEffectSpeedMove(index, playerId, unitCardHandle, abilityId, span, param);
                case SpEffectLabel.Fortitude:               return new ServerUnitSpEffectFortitude(index, playerId, unitCardHandle, abilityId, span, param);
                case SpEffectLabel.AttackSelectActive:      return new ServerUnitSpEffectAttackSelectActive(index, playerId, unitCardHandle, abilityId, span, param);
                case SpEffectLabel.NoAttackSelected:        return new ServerUnitSpEffectNoAttackSelected(index, playerId, unitCardHandle, abilityId, span, param);
                case SpEffectLabel.ForceDuel:               return new ServerUnitSpEffectForceDuel(index, playerId, unitCardHandle, abilityId, span, param);
                // The resulting object carries the NotBlock label, which DeBufEffects lists.
                case SpEffectLabel.NotBlock:                return new ServerUnitSpEffectNotBlock(index, playerId, unitCardHandle, abilityId, span, param);
                // The effect built here is the one whose IsNotTarget reads Param[0] through
                // Param[4].
                case SpEffectLabel.NoElementAbilitySelected:return new ServerUnitSpEffectNoElementAbilitySelected(index, playerId, unitCardHandle, abilityId, span, param);
                // The effect built here reads its first Param entry as a mode for IsActiveGuard;
                // only 0, 1 and 2 can make it true.
                case SpEffectLabel.ActiveGuard:             return new ServerUnitSpEffectActiveGuard(index, playerId, unitCardHandle, abilityId, span, param);
                case SpEffectLabel.UnBlockable:             return new ServerUnitSpEffectUnBlockable(index, playerId, unitCardHandle, abilityId, span, param);
                case SpEffectLabel.NoTurnstartActiveRefresh:return new ServerUnitSpEffectNoTurnstartActiveRefresh(index, playerId, unitCardHandle, abilityId, span, param);
                case SpEffectLabel.ForceBlock:              return new ServerUnitSpEffectForceBlock(index, playerId, unitCardHandle, abilityId, span, param);
                // The effect built here uses its first Param entry to choose among six comparisons
                // of BP against damage.
                case SpEffectLabel.NowBpGuard:              return new ServerUnitSpEffectNowBpGuard(index, playerId, unitCardHandle, abilityId, span, param);
                case SpEffectLabel.BpGuard:                 return new ServerUnitSpEffectBpGuard(index, playerId, unitCardHandle, abilityId, span, param);
                case SpEffectLabel.BounceGuard:             return new ServerUnitSpEffectBounceGuard(index, playerId, unitCardHandle, abilityId, span, param);
                // DeathGuard gets an effect here although it belongs to neither grouping list.
                case SpEffectLabel.DeathGuard:              return new ServerUnitSpEffectDeathGuard(index, playerId, unitCardHandle, abilityId, span, param);
                case SpEffectLabel.UnableAbilityOverClock:  return new ServerUnitSpEffectUnableAbilityOverClock(index, playerId, unitCardHandle, abilityId, span, param);
                case SpEffectLabel.BpGuardByEffect:         return new ServerUnitSpEffectBpGuardByEffect(index, playerId, unitCardHandle, abilityId, span, param);
                // The disable-ability effect uses the same three-mode player check as the guards,
                // though it is listed as a debuff.
                case SpEffectLabel.DisableAbility:          return new ServerUnitSpEffectDisableAbility(index, playerId, unitCardHandle, abilityId, span, param);
                case SpEffectLabel.ExcludeGuard:            return new ServerUnitSpEffectExcludeGuard(index, playerId, unitCardHandle, abilityId, span, param);
                case SpEffectLabel.DestroyGuard:            return new ServerUnitSpEffectDestroyGuard(index, playerId, unitCardHandle, abilityId, span, param);
                // NotAttack, NotEvolve and SelectorHack have no query methods of their own; their
                // effect lies in their Label and the base class.
                case SpEffectLabel.NotAttack:               return new ServerUnitSpEffectNotAttack(index, playerId, unitCardHandle, abilityId, span, param);
                case SpEffectLabel.NotEvolve:               return new ServerUnitSpEffectNotEvolve(index, playerId, unitCardHandle, abilityId, span, param);
                case SpEffectLabel.SelectorHack:            return new ServerUnitSpEffectSelectorHack(index, playerId, unitCardHandle, abilityId, span, param);            
                // Dummy, Num and any integer cast to the enum that matches no case fall through
                // here.
                default: break;
            }
            // Null signals that no effect class exists for the label; callers must check for it
            // before using the result.
            return null;
        }
    }
    /// <summary>
    /// トランプル
    /// </summary>
    [System.Serializable]
    public class ServerUnitSpEffectTrample : ServerBaseUnitSpEffect
    {
        // コンストラクタ
		public ServerUnitSpEffectTrample(int index, int playerId, CardHandle unitCardHandle, int abilityId, Ability_EffectSpan span, int[] param)
			: base(index, playerId, unitCardHandle, abilityId, span, param)
		{
        }
        // コンストラクタ
        public ServerUnitSpEffectTrample(ServerUnitSpEffectTrample src) : base(src)
        {
        }
        /// <summary>
        /// ラベル
        /// </summary>
        public override ServerUnitLabelDefine.SpEffectLabel Label { get { return ServerUnitLabelDefine.SpEffectLabel.Trample; } }
        /// <summary>
        /// 深いコピー
        /// </summary>
        public override ServerBaseUnitSpEffect DeepCopy() { return new ServerUnitSpEffectTrample(this); }

    }
    /// <summary>
    /// 速攻
    /// </summary>
    [System.Serializable]
    public class ServerUnitSpEffectSpeedMove : ServerBaseUnitSpEffect
    {
        // コンストラクタ
		public ServerUnitSpEffectSpeedMove(int index, int playerId, CardHandle unitCardHandle, int abilityId, Ability_EffectSpan span, int[] param)
			: base(index, playerId, unitCardHandle, abilityId, span, param)
		{
        }
        // コンストラクタ
        public ServerUnitSpEffectSpeedMove(ServerUnitSpEffectSpeedMove src) : base(src)
        {
        }
        /// <summary>
        /// ラベル
        /// </summary>
        public override ServerUnitLabelDefine.SpEffectLabel Label { get { return ServerUnitLabelDefine.SpEffectLabel.SpeedMove; } }
        /// <summary>
        /// 深いコピー
        /// </summary>
        public override ServerBaseUnitSpEffect DeepCopy() { return new ServerUnitSpEffectSpeedMove(this); }

    }
    /// <summary>
    /// 不屈
    /// </summary>
    [System.Serializable]
    public class ServerUnitSpEffectFortitude : ServerBaseUnitSpEffect
    {
        // コンストラクタ
		public ServerUnitSpEffectFortitude(int index, int playerId, CardHandle unitCardHandle, int abilityId, Ability_EffectSpan span, int[] param)
			: base(index, playerId, unitCardHandle, abilityId, span, param)
		{
        }
        // コンストラクタ
        public ServerUnitSpEffectFortitude(ServerUnitSpEffectFortitude src) : base(src)
        {
        }
        /// <summary>
        /// ラベル
        /// </summary>
        public override ServerUnitLabelDefine.SpEffectLabel Label { get { return ServerUnitLabelDefine.SpEffectLabel.Fortitude; } }
        /// <summary>
        /// 深いコピー
        /// </summary>
        public override ServerBaseUnitSpEffect DeepCopy() { return new ServerUnitSpEffectFortitude(this); }

    }
    /// <summary>
    /// 攻撃時にアクティブにする
    /// </summary>
    [System.Serializable]
    public class ServerUnitSpEffectAttackSelectActive : ServerBaseUnitSpEffect
    {
        // コンストラクタ
		public ServerUnitSpEffectAttackSelectActive(int index, int playerId, CardHandle unitCardHandle, int abilityId, Ability_EffectSpan span, int[] param)
			: base(index, playerId, unitCardHandle, abilityId, span, param)
		{
        }
        // コンストラクタ
        public ServerUnitSpEffectAttackSelectActive(ServerUnitSpEffectAttackSelectActive src) : base(src)
        {
        }
        /// <summary>
        /// ラベル
        /// </summary>
        public override ServerUnitLabelDefine.SpEffectLabel Label { get { return ServerUnitLabelDefine.SpEffectLabel.AttackSelectActive; } }
        /// <summary>
        /// 深いコピー
        /// </summary>
        public override ServerBaseUnitSpEffect DeepCopy() { return new ServerUnitSpEffectAttackSelectActive(this); }

    }
    /// <summary>
    /// 攻撃対象にならない
    /// </summary>
    [System.Serializable]
    public class ServerUnitSpEffectNoAttackSelected : ServerBaseUnitSpEffect
    {
        // コンストラクタ
		public ServerUnitSpEffectNoAttackSelected(int index, int playerId, CardHandle unitCardHandle, int abilityId, Ability_EffectSpan span, int[] param)
			: base(index, playerId, unitCardHandle, abilityId, span, param)
		{
        }
        // コンストラクタ
        public ServerUnitSpEffectNoAttackSelected(ServerUnitSpEffectNoAttackSelected src) : base(src)
        {
        }
        /// <summary>
        /// ラベル
        /// </summary>
        public override ServerUnitLabelDefine.SpEffectLabel Label { get { return ServerUnitLabelDefine.SpEffectLabel.NoAttackSelected; } }
        /// <summary>
        /// 深いコピー
        /// </summary>
        public override ServerBaseUnitSpEffect DeepCopy() { return new ServerUnitSpEffectNoAttackSelected(this); }

    }
    /// <summary>
    /// 強襲
    /// </summary>
    [System.Serializable]
    public class ServerUnitSpEffectForceDuel : ServerBaseUnitSpEffect
    {
        // コンストラクタ
		public ServerUnitSpEffectForceDuel(int index, int playerId, CardHandle unitCardHandle, int abilityId, Ability_EffectSpan span, int[] param)
			: base(index, playerId, unitCardHandle, abilityId, span, param)
		{
        }
        // コンストラクタ
        public ServerUnitSpEffectForceDuel(ServerUnitSpEffectForceDuel src) : base(src)
        {
        }
        /// <summary>
        /// ラベル
        /// </summary>
        public override ServerUnitLabelDefine.SpEffectLabel Label { get { return ServerUnitLabelDefine.SpEffectLabel.ForceDuel; } }
        /// <summary>
        /// 深いコピー
        /// </summary>
        public override ServerBaseUnitSpEffect DeepCopy() { return new ServerUnitSpEffectForceDuel(this); }

    }
    /// <summary>
    /// ブロックしない
    /// </summary>
    [System.Serializable]
    public class ServerUnitSpEffectNotBlock : ServerBaseUnitSpEffect
    {
        // コンストラクタ
		public ServerUnitSpEffectNotBlock(int index, int playerId, CardHandle unitCardHandle, int abilityId, Ability_EffectSpan span, int[] param)
			: base(index, playerId, unitCardHandle, abilityId, span, param)
		{
        }
        // コンストラクタ
        public ServerUnitSpEffectNotBlock(ServerUnitSpEffectNotBlock src) : base(src)
        {
        }
        /// <summary>
        /// ラベル
        /// </summary>
        public override ServerUnitLabelDefine.SpEffectLabel Label { get { return ServerUnitLabelDefine.SpEffectLabel.NotBlock; } }
        /// <summary>
        /// 深いコピー
        /// </summary>
        public override ServerBaseUnitSpEffect DeepCopy() { return new ServerUnitSpEffectNotBlock(this); }

    }
    /// <summary>
    /// 状態異常属性の持つカードは能力の対象になれない
    /// </summary>
    [System.Serializable]
    public class ServerUnitSpEffectNoElementAbilitySelected : ServerBaseUnitSpEffect
    {
        // コンストラクタ
		public ServerUnitSpEffectNoElementAbilitySelected(int index, int playerId, CardHandle unitCardHandle, int abilityId, Ability_EffectSpan span, int[] param)
			: base(index, playerId, unitCardHandle, abilityId, span, param)
		{
        }
        // コンストラクタ
        public ServerUnitSpEffectNoElementAbilitySelected(ServerUnitSpEffectNoElementAbilitySelected src) : base(src)
        {
        }
        /// <summary>
        /// ラベル
        /// </summary>
        public override ServerUnitLabelDefine.SpEffectLabel Label { get { return ServerUnitLabelDefine.SpEffectLabel.NoElementAbilitySelected; } }
        /// <summary>
        /// 能力の対象になれないカードかどうか
        /// </summary>
        public bool IsNotTarget(ServerCardInfo card)
        {
            // With a null Param no element is excluded, so the card stays a valid ability target.
            if (Param != null)
            {
                // A null card is not dereferenced and is reported as targetable.
                if (card != null)
                {
                    // 属性が同じだったらならない
                    if ((int)card.BaseCardInfo.Element == Param[0] || 
                        (int)card.BaseCardInfo.Element == Param[1] || 
                        (int)card.BaseCardInfo.Element == Param[2] || 
                        (int)card.BaseCardInfo.Element == Param[3] || 
                        (int)card.BaseCardInfo.Element == Param[4])
                    {
                        // Example: a card of element 3 with Param {1, 3, 5, 7, 9} matches at
                        // Param[1] and returns true here. The || stops at the first match, so
                        // later entries are read only after a miss, and a card matching none reads
                        // all five entries.
                        return true;
                    }
                }
            }
            // Reached when Param or card is null or the element matched none of the five entries.
            return false;
        }
        /// <summary>
        /// 深いコピー
        /// </summary>
        public override ServerBaseUnitSpEffect DeepCopy() { return new ServerUnitSpEffectNoElementAbilitySelected(this); }

    }
	/// <summary>
	/// アクティブ守護
	/// </summary>
	[System.Serializable]
	public class ServerUnitSpEffectActiveGuard : ServerBaseUnitSpEffect
	{
		// コンストラクタ
		public ServerUnitSpEffectActiveGuard(int index, int playerId, CardHandle unitCardHandle, int abilityId, Ability_EffectSpan span, int[] param)
			: base(index, playerId, unitCardHandle, abilityId, span, param)
		{
		}
		// コンストラクタ
		public ServerUnitSpEffectActiveGuard(ServerUnitSpEffectActiveGuard src) : base(src)
		{
		}
		/// <summary>
		/// ラベル
		/// </summary>
		public override ServerUnitLabelDefine.SpEffectLabel Label { get { return ServerUnitLabelDefine.SpEffectLabel.ActiveGuard; } }
		/// <summary>
		/// ガード条件を満たしているか
		/// </summary>
		public bool IsActiveGuard(ServerPlayerInfo playerInfo)
		{
			// Without Param the guard never applies.
			if (Param != null)
			{
				// Only the first Param entry is read, as a mode from 0 to 2.
				switch (Param[0])
				{
				//　自分の攻撃に対して適用
				case 0:
					// Compares the given player's Index with m_PlayerId from the base class.
					// Example: with m_PlayerId 0, Index 0 returns true here, while Index 1 falls
					// through to the false return.
					if (playerInfo.Index == m_PlayerId)
					{
						return true;
					}
					// The break leaves the switch and reaches the false return instead of trying
					// the next mode.
					break;
				// 相手の攻撃に対して適用
				case 1:
					// Example: with m_PlayerId 0 and Index 1 this returns true; Index 0 returns
					// false.
					if (playerInfo.Index != m_PlayerId)
					{
						return true;
					}
					break;
				// 誰かの攻撃に対して適用
				case 2:
					// Mode 2 does not read playerInfo, so a null playerInfo fails only in modes 0
					// and 1, where its Index is dereferenced.
					return true;
				// Any mode other than 0, 1 or 2 leaves the guard off.
				default: break;
				}
			}
			// False also covers a mode 0 or 1 whose player test failed.
			return false;
		}
		/// <summary>
		/// 深いコピー
		/// </summary>
		public override ServerBaseUnitSpEffect DeepCopy() { return new ServerUnitSpEffectActiveGuard(this); }
	}
    /// <summary>
    /// ターン開始時アクティブ化しなくなる
    /// </summary>
    [System.Serializable]
    public class ServerUnitSpEffectNoTurnstartActiveRefresh : ServerBaseUnitSpEffect
    {
        // コンストラクタ
		public ServerUnitSpEffectNoTurnstartActiveRefresh(int index, int playerId, CardHandle unitCardHandle, int abilityId, Ability_EffectSpan span, int[] param)
			: base(index, playerId, unitCardHandle, abilityId, span, param)
		{
        }
        // コンストラクタ
        public ServerUnitSpEffectNoTurnstartActiveRefresh(ServerUnitSpEffectNoTurnstartActiveRefresh src) : base(src)
        {
        }
        /// <summary>
        /// ラベル
        /// </summary>
        public override ServerUnitLabelDefine.SpEffectLabel Label { get { return ServerUnitLabelDefine.SpEffectLabel.NoTurnstartActiveRefresh; } }
        /// <summary>
        /// 深いコピー
        /// </summary>
        public override ServerBaseUnitSpEffect DeepCopy() { return new ServerUnitSpEffectNoTurnstartActiveRefresh(this); }

    }
    /// <summary>
    /// ブロックを強制する
    /// </summary>
    [System.Serializable]
    public class ServerUnitSpEffectForceBlock : ServerBaseUnitSpEffect
    {
        // コンストラクタ
		public ServerUnitSpEffectForceBlock(int index, int playerId, CardHandle unitCardHandle, int abilityId, Ability_EffectSpan span, int[] param)
			: base(index, playerId, unitCardHandle, abilityId, span, param)
		{
        }
        // コンストラクタ
        public ServerUnitSpEffectForceBlock(ServerUnitSpEffectForceBlock src) : base(src)
        {
        }
        /// <summary>
        /// ラベル
        /// </summary>
        public override ServerUnitLabelDefine.SpEffectLabel Label { get { return ServerUnitLabelDefine.SpEffectLabel.ForceBlock; } }
        /// <summary>
        /// 深いコピー
        /// </summary>
        public override ServerBaseUnitSpEffect DeepCopy() { return new ServerUnitSpEffectForceBlock(this); }

    }
    /// <summary>
    /// 現在BP守護
    /// </summary>
    [System.Serializable]
    public class ServerUnitSpEffectNowBpGuard : ServerBaseUnitSpEffect
    {
        // コンストラクタ
		public ServerUnitSpEffectNowBpGuard(int index, int playerId, CardHandle unitCardHandle, int abilityId, Ability_EffectSpan span, int[] param)
			: base(index, playerId, unitCardHandle, abilityId, span, param)
		{
        }
        // コンストラクタ
        public ServerUnitSpEffectNowBpGuard(ServerUnitSpEffectNowBpGuard src) : base(src)
        {
        }
        /// <summary>
        /// ラベル
        /// </summary>
        public override ServerUnitLabelDefine.SpEffectLabel Label { get { return ServerUnitLabelDefine.SpEffectLabel.NowBpGuard; } }
        /// <summary>
        /// ガードが成功しているかどうか
        /// </summary>
        public bool IsGuard(int bp, int damage)
        {
            // Without Param no comparison is made and the guard is off.
            if (Param != null)
            {
                // Param[0] picks the operator, always applied in the order bp, then damage.
                switch (Param[0])
                {
                    // Mode 0 needs an exact match: bp 500 against damage 500 gives true, and 499
                    // gives false.
                    case 0: if (bp == damage) { return true; } break;
                    // Mode 1 is the negation of mode 0: bp 400 against damage 500 gives true.
                    case 1: if (bp != damage) { return true; } break;
                    // Modes 2 and 4 differ only on equality: bp 500 and damage 500 is true for
                    // mode 2 and false for mode 4.
                    case 2: if (bp <= damage) { return true; } break;
                    // Mode 3 holds when BP is at least the damage: bp 800 against damage 500 is
                    // true, while bp 300 is false.
                    case 3: if (bp >= damage) { return true; } break;
                    // Strict form of mode 2: bp 300 against damage 500 is true.
                    case 4: if (bp <  damage) { return true; } break;
                    // Strict form of mode 3; equal values return false here but true under mode 3.
                    case 5: if (bp >  damage) { return true; } break;
                    // Modes outside 0 to 5 leave the guard off.
                    default: break;
                }
            }
            // Reached on a null Param, an unknown mode, or a comparison that failed.
            return false;
        }
        /// <summary>
        /// 深いコピー
        /// </summary>
        public override ServerBaseUnitSpEffect DeepCopy() { return new ServerUnitSpEffectNowBpGuard(this); }

    }
	/// <summary>
	/// BP守護
	/// </summary>
	[System.Serializable]
	public class ServerUnitSpEffectBpGuard : ServerBaseUnitSpEffect
	{
		// コンストラクタ
		public ServerUnitSpEffectBpGuard(int index, int playerId, CardHandle unitCardHandle, int abilityId, Ability_EffectSpan span, int[] param)
			: base(index, playerId, unitCardHandle, abilityId, span, param)
		{
		}
		// コンストラクタ
		public ServerUnitSpEffectBpGuard(ServerUnitSpEffectBpGuard src) : base(src)
		{
		}
		/// <summary>
		/// ラベル
		/// </summary>
		public override ServerUnitLabelDefine.SpEffectLabel Label { get { return ServerUnitLabelDefine.SpEffectLabel.BpGuard; } }
		/// <summary>
		/// ガード条件を満たしているか
		/// </summary>
		public bool IsBpGuard(ServerPlayerInfo playerInfo)
		{
			// Same three-mode check as IsActiveGuard; a null Param means no BP guard.
			if (Param != null)
			{
				// Param[0] is the mode; only 0, 1 and 2 are handled.
				switch (Param[0])
				{
				//　自分の攻撃に対して適用
				case 0:
					// Mode 0 holds only when the player's Index equals m_PlayerId: with m_PlayerId
					// 1, Index 1 returns true.
					if (playerInfo.Index == m_PlayerId)
					{
						return true;
					}
					break;
				// 相手の攻撃に対して適用
				case 1:
					// Mode 1 holds for any Index different from m_PlayerId.
					if (playerInfo.Index != m_PlayerId)
					{
						return true;
					}
					break;
				// 誰かの攻撃に対して適用
				case 2:
					// Mode 2 returns true without reading playerInfo.
					return true;
				default: break;
				}
			}
			// Reached for an unknown mode or a failed player test.
			return false;
		}
		/// <summary>
		/// 深いコピー
		/// </summary>
		public override ServerBaseUnitSpEffect DeepCopy() { return new ServerUnitSpEffectBpGuard(this); }
	}
    /// <summary>
    /// 回帰守護
    /// </summary>
    [System.Serializable]
    public class ServerUnitSpEffectBounceGuard : ServerBaseUnitSpEffect
    {
        // コンストラクタ
		public ServerUnitSpEffectBounceGuard(int index, int playerId, CardHandle unitCardHandle, int abilityId, Ability_EffectSpan span, int[] param)
			: base(index, playerId, unitCardHandle, abilityId, span, param)
		{
        }
        // コンストラクタ
        public ServerUnitSpEffectBounceGuard(ServerUnitSpEffectBounceGuard src) : base(src)
        {
        }
        /// <summary>
        /// ラベル
        /// </summary>
        public override ServerUnitLabelDefine.SpEffectLabel Label { get { return ServerUnitLabelDefine.SpEffectLabel.BounceGuard; } }
		/// <summary>
		/// ガード条件を満たしているか
		/// </summary>
		public bool IsBounceGuard(ServerPlayerInfo playerInfo)
		{
			// Identical logic to IsBpGuard and IsActiveGuard; a null Param turns the bounce guard
			// off.
			if (Param != null)
			{
				// Only the first Param entry matters.
				switch (Param[0])
				{
					//　自分の攻撃に対して適用
					case 0:
						// Mode 0: example with m_PlayerId 0 and Index 0 gives true.
						if (playerInfo.Index == m_PlayerId)
						{
							return true;
						}
						break;
					// 相手の攻撃に対して適用
					case 1:
						// Mode 1: example with m_PlayerId 0 and Index 1 gives true.
						if (playerInfo.Index != m_PlayerId)
						{
							return true;
						}
						break;
					// 誰かの攻撃に対して適用
					case 2:
						// Mode 2 applies regardless of player and does not dereference playerInfo.
						return true;
					// Unknown modes fall to the false return.
					default: break;
				}
			}
			return false;
		}
		/// <summary>
		/// 深いコピー
		/// </summary>
		public override ServerBaseUnitSpEffect DeepCopy() { return new ServerUnitSpEffectBounceGuard(this); }

    }
    /// <summary>
    /// 死守
    /// </summary>
    [System.Serializable]
    public class ServerUnitSpEffectDeathGuard : ServerBaseUnitSpEffect
    {
        // コンストラクタ
		public ServerUnitSpEffectDeathGuard(int index, int playerId, CardHandle unitCardHandle, int abilityId, Ability_EffectSpan span, int[] param)
			: base(index, playerId, unitCardHandle, abilityId, span, param)
		{
        }
        // コンストラクタ
        public ServerUnitSpEffectDeathGuard(ServerUnitSpEffectDeathGuard src) : base(src)
        {
        }
        /// <summary>
        /// ラベル
        /// </summary>
        public override ServerUnitLabelDefine.SpEffectLabel Label { get { return ServerUnitLabelDefine.SpEffectLabel.DeathGuard; } }
		/// <summary>
		/// ガード条件を満たしているか
		/// </summary>
		public bool IsDeathGuard(ServerPlayerInfo playerInfo)
		{
			// The same three-mode player check again, here deciding the death guard; Param null
			// gives false.
			if (Param != null)
			{
				// The mode comes from Param[0] alone.
				switch (Param[0])
				{
					//　自分の攻撃に対して適用
					case 0:
						// Mode 0 succeeds when playerInfo.Index equals m_PlayerId.
						if (playerInfo.Index == m_PlayerId)
						{
							return true;
						}
						break;
					// 相手の攻撃に対して適用
					case 1:
						// Mode 1 succeeds when they differ, the opposite of mode 0.
						if (playerInfo.Index != m_PlayerId)
						{
							return true;
						}
						break;
					// 誰かの攻撃に対して適用
					case 2:
						// Mode 2 succeeds for any player, including a null playerInfo.
						return true;
					default: break;
				}
			}
			// False for an unknown mode or a failed comparison.
			return false;
		}
		/// <summary>
		/// 深いコピー
		/// </summary>
		public override ServerBaseUnitSpEffect DeepCopy() { return new ServerUnitSpEffectDeathGuard(this); }

    }
    /// <summary>
    /// 能力効果でのBP守護
    /// </summary>
    [System.Serializable]
    public class ServerUnitSpEffectBpGuardByEffect : ServerBaseUnitSpEffect
    {
        // コンストラクタ
		public ServerUnitSpEffectBpGuardByEffect(int index, int playerId, CardHandle unitCardHandle, int abilityId, Ability_EffectSpan span, int[] param)
			: base(index, playerId, unitCardHandle, abilityId, span, param)
		{
        }
        // コンストラクタ
        public ServerUnitSpEffectBpGuardByEffect(ServerUnitSpEffectBpGuardByEffect src) : base(src)
        {
        }
        /// <summary>
        /// ラベル
        /// </summary>
        public override ServerUnitLabelDefine.SpEffectLabel Label { get { return ServerUnitLabelDefine.SpEffectLabel.BpGuardByEffect; } }
		/// <summary>
		/// ガード条件を満たしているか
		/// </summary>
		public bool IsBpGuard(ServerPlayerInfo playerInfo)
		{
			// Same check as the IsBpGuard of ServerUnitSpEffectBpGuard, but on the effect-caused
			// BP guard class; the two have the same name on different types.
			if (Param != null)
			{
				// Param[0] chooses the mode.
				switch (Param[0])
				{
					//　自分の攻撃に対して適用
					case 0:
						// Mode 0: the player's Index must equal m_PlayerId.
						if (playerInfo.Index == m_PlayerId)
						{
							return true;
						}
						break;
					// 相手の攻撃に対して適用
					case 1:
						// Mode 1: the player's Index must differ from m_PlayerId.
						if (playerInfo.Index != m_PlayerId)
						{
							return true;
						}
						break;
					// 誰かの攻撃に対して適用
					case 2:
						// Mode 2: always true.
						return true;
					default: break;
				}
			}
			// Also the result when Param is null or the mode is not 0, 1 or 2.
			return false;
		}
		/// <summary>
		/// 深いコピー
		/// </summary>
		public override ServerBaseUnitSpEffect DeepCopy() { return new ServerUnitSpEffectBpGuardByEffect(this); }

    }
    /// <summary>
    /// 使用能力無効
    /// </summary>
    [System.Serializable]
    public class ServerUnitSpEffectDisableAbility : ServerBaseUnitSpEffect
    {
        // コンストラクタ
		public ServerUnitSpEffectDisableAbility(int index, int playerId, CardHandle unitCardHandle, int abilityId, Ability_EffectSpan span, int[] param)
			: base(index, playerId, unitCardHandle, abilityId, span, param)
		{
        }
        // コンストラクタ
        public ServerUnitSpEffectDisableAbility(ServerUnitSpEffectDisableAbility src) : base(src)
        {
        }
        /// <summary>
        /// ラベル
        /// </summary>
        public override ServerUnitLabelDefine.SpEffectLabel Label { get { return ServerUnitLabelDefine.SpEffectLabel.DisableAbility; } }

		/// <summary>
		/// ガード条件を満たしているか
		/// </summary>
		public bool IsDisableAbility(ServerPlayerInfo playerInfo)
		{
			// Despite belonging to a debuff, this uses the same three-mode player check as the
			// guards; a null Param means the ability is not disabled.
			if (Param != null)
			{
				// Param[0] selects which player the disabling applies to.
				switch (Param[0])
				{
					//　自分の攻撃に対して適用
					case 0:
						// Mode 0: example with m_PlayerId 1 and Index 1 returns true, Index 0
						// returns false.
						if (playerInfo.Index == m_PlayerId)
						{
							return true;
						}
						break;
					// 相手の攻撃に対して適用
					case 1:
						// Mode 1: true exactly when mode 0 would be false for the same player.
						if (playerInfo.Index != m_PlayerId)
						{
							return true;
						}
						break;
					// 誰かの攻撃に対して適用
					case 2:
						// Mode 2: true without reading playerInfo.
						return true;
					default: break;
				}
			}
			// False for an unhandled mode or a failed player test.
			return false;
		}
		/// <summary>
		/// 深いコピー
		/// </summary>
		public override ServerBaseUnitSpEffect DeepCopy() { return new ServerUnitSpEffectDisableAbility(this); }

    }
	/// <summary>
	/// 除外守護状態
	/// </summary>
	[System.Serializable]
	public class ServerUnitSpEffectExcludeGuard : ServerBaseUnitSpEffect
	{
		// コンストラクタ
		public ServerUnitSpEffectExcludeGuard(int index, int playerId, CardHandle unitCardHandle, int abilityId, Ability_EffectSpan span, int[] param)
			: base(index, playerId, unitCardHandle, abilityId, span, param)
		{
		}
		// コンストラクタ
		public ServerUnitSpEffectExcludeGuard(ServerUnitSpEffectExcludeGuard src) : base(src)
		{
		}
		/// <summary>
		/// ラベル
		/// </summary>
		public override ServerUnitLabelDefine.SpEffectLabel Label { get { return ServerUnitLabelDefine.SpEffectLabel.ExcludeGuard; } }
		/// <summary>
		/// ガード条件を満たしているか
		/// </summary>
		public bool IsExcludeGuard(ServerPlayerInfo playerInfo)
		{
			// The exclude guard follows the same three-mode check; without Param it is off.
			if (Param != null)
			{
				// Only the first Param entry is read.
				switch (Param[0])
				{
					//　自分の攻撃に対して適用
					case 0:
						// Mode 0 requires the player's Index to equal m_PlayerId.
						if (playerInfo.Index == m_PlayerId)
						{
							return true;
						}
						break;
					// 相手の攻撃に対して適用
					case 1:
						// Mode 1 requires them to differ.
						if (playerInfo.Index != m_PlayerId)
						{
							return true;
						}
						break;
					// 誰かの攻撃に対して適用
					case 2:
						// Mode 2 accepts every player.
						return true;
					default: break;
				}
			}
			// Reached for unknown modes or a failed test.
			return false;
		}

		/// <summary>
		/// 深いコピー
		/// </summary>
		public override ServerBaseUnitSpEffect DeepCopy() { return new ServerUnitSpEffectExcludeGuard(this); }
	}
    /// <summary>
    /// 消滅守護状態
    /// </summary>
    [System.Serializable]
    public class ServerUnitSpEffectDestroyGuard : ServerBaseUnitSpEffect
    {
        // コンストラクタ
		public ServerUnitSpEffectDestroyGuard(int index, int playerId, CardHandle unitCardHandle, int abilityId, Ability_EffectSpan span, int[] param)
			: base(index, playerId, unitCardHandle, abilityId, span, param)
		{
        }
        // コンストラクタ
        public ServerUnitSpEffectDestroyGuard(ServerUnitSpEffectDestroyGuard src) : base(src)
        {
        }
        /// <summary>
        /// ラベル
        /// </summary>
        public override ServerUnitLabelDefine.SpEffectLabel Label { get { return ServerUnitLabelDefine.SpEffectLabel.DestroyGuard; } }
		/// <summary>
		/// ガード条件を満たしているか
		/// </summary>
		public bool IsDestroyGuard(ServerPlayerInfo playerInfo)
		{
			// The destroy guard uses the same three-mode check as the exclude guard; a null Param
			// turns it off.
			if (Param != null)
			{
				// Param[0] picks the mode; other entries are ignored.
				switch (Param[0])
				{
					//　自分の攻撃に対して適用
					case 0:
						// Mode 0: example with m_PlayerId 0 and Index 0 gives true.
						if (playerInfo.Index == m_PlayerId)
						{
							return true;
						}
						break;
					// 相手の攻撃に対して適用
					case 1:
						// Mode 1: example with m_PlayerId 0 and Index 1 gives true.
						if (playerInfo.Index != m_PlayerId)
						{
							return true;
						}
						break;
					// 誰かの攻撃に対して適用
					case 2:
						// Mode 2 always holds and leaves playerInfo unread.
						return true;
					default: break;
				}
			}
			// False when no mode condition held.
			return false;
		}

		/// <summary>
		/// 深いコピー
		/// </summary>
		public override ServerBaseUnitSpEffect DeepCopy() { return new ServerUnitSpEffectDestroyGuard(this); }
	}
    /// <summary>
    /// 攻撃できない状態
    /// </summary>
    [System.Serializable]
    public class ServerUnitSpEffectNotAttack : ServerBaseUnitSpEffect
    {
        // コンストラクタ
		public ServerUnitSpEffectNotAttack(int index, int playerId, CardHandle unitCardHandle, int abilityId, Ability_EffectSpan span, int[] param)
			: base(index, playerId, unitCardHandle, abilityId, span, param)
		{
        }
        // コンストラクタ
        public ServerUnitSpEffectNotAttack(ServerUnitSpEffectNotAttack src) : base(src)
        {
        }
        /// <summary>
        /// ラベル
        /// </summary>
        public override ServerUnitLabelDefine.SpEffectLabel Label { get { return ServerUnitLabelDefine.SpEffectLabel.NotAttack; } }
        /// <summary>
        /// 深いコピー
        /// </summary>
        public override ServerBaseUnitSpEffect DeepCopy() { return new ServerUnitSpEffectNotAttack(this); }

    }
    /// <summary>
    /// 進化できない状態
    /// </summary>
    [System.Serializable]
    public class ServerUnitSpEffectNotEvolve : ServerBaseUnitSpEffect
    {
        // コンストラクタ
		public ServerUnitSpEffectNotEvolve(int index, int playerId, CardHandle unitCardHandle, int abilityId, Ability_EffectSpan span, int[] param)
			: base(index, playerId, unitCardHandle, abilityId, span, param)
		{
        }
        // コンストラクタ
        public ServerUnitSpEffectNotEvolve(ServerUnitSpEffectNotEvolve src) : base(src)
        {
        }
        /// <summary>
        /// ラベル
        /// </summary>
        public override ServerUnitLabelDefine.SpEffectLabel Label { get { return ServerUnitLabelDefine.SpEffectLabel.NotEvolve; } }
        /// <summary>
        /// 深いコピー
        /// </summary>
        public override ServerBaseUnitSpEffect DeepCopy() { return new ServerUnitSpEffectNotEvolve(this); }

    }
    /// <summary>
    /// 交替テム相手手札
    /// </summary>
    [System.Serializable]
    public class ServerUnitSpEffectSelectorHack : ServerBaseUnitSpEffect
    {
        // コンストラクタ
		public ServerUnitSpEffectSelectorHack(int index, int playerId, CardHandle unitCardHandle, int abilityId, Ability_EffectSpan span, int[] param)
			: base(index, playerId, unitCardHandle, abilityId, span, param)
		{
        }
        // コンストラクタ
        public ServerUnitSpEffectSelectorHack(ServerUnitSpEffectSelectorHack src) : base(src)
        {
        }
        /// <summary>
        /// ラベル
        /// </summary>
        public override ServerUnitLabelDefine.SpEffectLabel Label { get { return ServerUnitLabelDefine.SpEffectLabel.SelectorHack; } }
        /// <summary>
        /// 深いコピー
        /// </summary>
        public override ServerBaseUnitSpEffect DeepCopy() { return new ServerUnitSpEffectSelectorHack(this); }

    }
}
