/*
 * Translates ability settings into the Battle.Server.Ability enums, taking either Japanese text
 * labels or values of the Alralin.Modules.StaticData.Types enums. There are six categories: field
 * effect, timing, effect span, condition, target and efficacy. Each has a pair of methods: a
 * string method that matches the whole label by exact equality, and a Convert method that compares
 * enum values one at a time. Every method walks an if-chain and returns at the first match; on no
 * match it writes a Debug.Log line and returns a fixed default. The static AbilityId and
 * AbilityName are read only by those log lines.
 */
using UnityEngine;
using System;


namespace Battle
{
	/// <summary>
	/// Every member is static and the class has no instance state, so AbilityId and AbilityName are
	/// shared by all callers in the process. None of the methods here writes to them; they keep
	/// whatever was last assigned. For a log line to name the right ability, the caller must assign
	/// both before converting that ability's data. Otherwise the message shows the defaults -1 and
	/// an empty name, or the previous ability's values.
	/// </summary>
	public class AbilityInfoConvert
	{

		// 能力情報を文字列に出力する為のID
		public static int AbilityId = -1;

		// 能力情報を文字列に出力する為の名称
		public static string AbilityName = string.Empty;

		// -------------------------------------------------------------
		// アビリティフィールド状態
		// -------------------------------------------------------------
		public static Battle.Server.Ability.Ability_FieldEffectType StrToAbilityFieldEffectType(string str)
		{
			// String == in C# is an ordinal, case-sensitive, whole-string comparison, so a label
			// matches only if every character is identical. A trailing space, a full-width
			// character in place of a half-width one, or a different kana or kanji spelling all
			// fail. A null str is unequal to every key and falls through to the log and fallback
			// instead of throwing.
			if (str == "なし")
			{
				// The explicit "なし" label and the unmatched fallback below both produce None. The
				// return value alone therefore cannot separate a deliberate "no field effect" from
				// a misspelled label; only the Debug.Log entry on the fallback path tells them
				// apart.
				return Battle.Server.Ability.Ability_FieldEffectType.None;
			}
			else if (str == "フィールド")
			{
				// The key "フィールド" is matched in full; a longer label that merely starts with it
				// does not match, because the equality is not a prefix test.
				return Battle.Server.Ability.Ability_FieldEffectType.Field;
			}
			else if (str == "自己強化(アイコンなし)")
			{
				// This key has half-width parentheses around its suffix. Data that writes them in
				// full-width form falls through to the fallback and becomes None instead of
				// SelfEnhance.
				return Battle.Server.Ability.Ability_FieldEffectType.SelfEnhance;
			}
			// Reached only when none of the three labels matched. Concatenating a null str or a
			// null AbilityName inserts empty text, so building the message cannot throw. Example:
			// with AbilityId 57, AbilityName "Sample" and input "Field", the log reads Error !!!
			// Not Found Ability Field Effect Type [Field] ID[57] Sample, because the English word
			// is not the key "フィールド".
			Debug.Log("Error !!! Not Found Ability Field Effect Type [" + str	+ "] ID[" + AbilityId + "] " + AbilityName);
			// Debug.Log only records a message and does not throw. Execution continues and the
			// caller receives None exactly as if the label had been "なし", so an unknown label
			// never interrupts the caller.
			return Battle.Server.Ability.Ability_FieldEffectType.None;
		}

		/// <summary>
		/// Enum counterpart of StrToAbilityFieldEffectType. Each of the three StaticData
		/// AbilityField members None, Field and SelfEnhance maps to the battle member of the same
		/// name, with the same None fallback, so text data and enum data yield identical results
		/// for these values.
		/// </summary>
		public static Battle.Server.Ability.Ability_FieldEffectType ConvertAbilityFieldEfficacy(Alralin.Modules.StaticData.Types.AbilityField field)
		{
			// Each test compares enum values directly. A value outside the three listed, such as
			// one produced by casting an arbitrary integer to AbilityField, passes none of the
			// tests and reaches the log below.
			if (field == Alralin.Modules.StaticData.Types.AbilityField.None)
			{
				return Battle.Server.Ability.Ability_FieldEffectType.None;
			}
			// These are independent if statements rather than an else-if chain, but each returns
			// at once and the three compared values differ, so at most one of them can succeed.
			if (field == Alralin.Modules.StaticData.Types.AbilityField.Field)
			{
				return Battle.Server.Ability.Ability_FieldEffectType.Field;
			}
			if (field == Alralin.Modules.StaticData.Types.AbilityField.SelfEnhance)
			{
				return Battle.Server.Ability.Ability_FieldEffectType.SelfEnhance;
			}
			// When the enum value is undefined, its string conversion inside the concatenation
			// prints the number instead of a member name. For example, a value cast from 7 appears
			// as [7], which is how such values show up in this log.
			Debug.Log("Error !!! Not Found Ability Field Efficacy [" + field + "] ID[" + AbilityId + "] " + AbilityName);
			// Same fallback as the string method: unmatched input becomes None, identical to the
			// explicit None case above.
			return Battle.Server.Ability.Ability_FieldEffectType.None;
		}
		// -------------------------------------------------------------
		// アビリティタイミング
		// -------------------------------------------------------------
		public static Battle.Server.Ability.Ability_Timing StrToAbilityTiming(string str)
		{
			// Timing labels are compared in the listed order, from "ダミー" to "効果による召喚", and the
			// first equal key is returned. All twenty keys are distinct, so the order does not
			// change results. An unknown label is still compared against all twenty before
			// reaching the fallback.
			if (str == "ダミー")
			{
				// Dummy is both the value for the "ダミー" label and the fallback at the end. An
				// unknown timing label is therefore indistinguishable in the result from a
				// deliberate dummy timing; only the log shows the difference.
				return Battle.Server.Ability.Ability_Timing.Dummy;
			}
			else if (str == "ターン開始時")
			{
				// "ターン開始時" is also a key of StrToAbilityEffectSpan, where it yields
				// Ability_EffectSpan.TurnStart, a member of a different enum. The label text is
				// shared, but the two methods are independent and the caller's choice of method
				// decides the result.
				return Battle.Server.Ability.Ability_Timing.TurnStart;
			}
			else if (str == "ドローフェイズ")
			{
				return Battle.Server.Ability.Ability_Timing.DrawPhase;
			}
			else if (str == "召喚")
			{
				// Example: "召喚" fails the comparisons with "ダミー", "ターン開始時" and "ドローフェイズ" and
				// returns Summon on the fourth. The later key "効果による召喚" yields AbilitySummon.
				// Because equality covers the whole string, neither label can match the other's
				// key.
				return Battle.Server.Ability.Ability_Timing.Summon;
			}
			else if (str == "進化")
			{
				return Battle.Server.Ability.Ability_Timing.Evolution;
			}
			else if (str == "コマンド入力時")
			{
				// The label "コマンド入力時" yields CommandAbility. Label wording and member names do not
				// follow a fixed translation, so a new entry must be taken from this table rather
				// than derived from an enum name.
				return Battle.Server.Ability.Ability_Timing.CommandAbility;
			}
			else if (str == "能力死亡時")
			{
				// The death-related timings are separate keys: "能力死亡時" yields AbilityDeath here,
				// "戦闘死亡時" yields BattleDeath and "ユニット死亡時" yields MonsterDeath further down.
				return Battle.Server.Ability.Ability_Timing.AbilityDeath;
			}
			else if (str == "アタック決定時")
			{
				return Battle.Server.Ability.Ability_Timing.AttackDecide;
			}
			else if (str == "攻撃シーン前")
			{
				// "攻撃シーン前" and "攻撃シーン後" below yield PreDuel and PostDuel and differ only in their
				// last character. A one-character slip in the data either swaps the timing or
				// falls through to Dummy.
				return Battle.Server.Ability.Ability_Timing.PreDuel;
			}
			else if (str == "戦闘死亡時")
			{
				return Battle.Server.Ability.Ability_Timing.BattleDeath;
			}
			else if (str == "レベルアップ")
			{
				return Battle.Server.Ability.Ability_Timing.LevelUp;
			}
			else if (str == "オーバークロック発動時")
			{
				// This key is オーバークロック with 発動時 appended. The effect-span method has its own
				// overclock keys, "オーバークロック解除時" and "オーバークロック後", which are not accepted here and
				// would end as Dummy.
				return Battle.Server.Ability.Ability_Timing.OverClock;
			}
			else if (str == "攻撃シーン後")
			{
				return Battle.Server.Ability.Ability_Timing.PostDuel;
			}
			else if (str == "ターン終了時")
			{
				return Battle.Server.Ability.Ability_Timing.TurnEnd;
			}
			else if (str == "効果解決前")
			{
				// "効果解決前" and "効果解決後" below yield AbilityBefore and AbilityAfter. Like the
				// attack-scene pair, they differ by a single character.
				return Battle.Server.Ability.Ability_Timing.AbilityBefore;
			}
			else if (str == "効果解決後")
			{
				return Battle.Server.Ability.Ability_Timing.AbilityAfter;
			}
			else if (str == "ユニット消滅時")
			{
				return Battle.Server.Ability.Ability_Timing.Delete;
			}
			else if (str == "ユニット登場時")
			{
				// The unit-event keys "ユニット消滅時", "ユニット登場時" and "ユニット死亡時" share their first word
				// and differ only after it. Whole-string comparison keeps each on its own member:
				// Delete, MonsterAppear and MonsterDeath.
				return Battle.Server.Ability.Ability_Timing.MonsterAppear;
			}
			else if (str == "ユニット死亡時")
			{
				return Battle.Server.Ability.Ability_Timing.MonsterDeath;
			}
			else if (str == "効果による召喚")
			{
				return Battle.Server.Ability.Ability_Timing.AbilitySummon;
			}
			// Reached after all twenty keys fail, which includes null and empty input. The label
			// is logged with the current static AbilityId and AbilityName, and Dummy is returned,
			// so the caller proceeds with a dummy timing.
			Debug.Log("Error !!! Not Found Ability Timing [" + str	+ "] ID[" + AbilityId + "] " + AbilityName);
			return Battle.Server.Ability.Ability_Timing.Dummy;
		}

		/// <summary>
		/// Enum counterpart of StrToAbilityTiming with the same twenty cases in the same order;
		/// each StaticData AbilityTiming member maps to the battle member of the same name. When a
		/// timing is added, both methods need a branch. If either one lacks it, that input path
		/// logs and returns Dummy while the other path works.
		/// </summary>
		public static Battle.Server.Ability.Ability_Timing ConvertAbilityTiming(Alralin.Modules.StaticData.Types.AbilityTiming timing)
		{
			// ダミー	
			if (timing == Alralin.Modules.StaticData.Types.AbilityTiming.Dummy)
			{
				return Battle.Server.Ability.Ability_Timing.Dummy;
			}
			// ターン開始時	
			else if (timing == Alralin.Modules.StaticData.Types.AbilityTiming.TurnStart)
			{
				return Battle.Server.Ability.Ability_Timing.TurnStart;
			}
			// ドローフェイズ	
			else if (timing == Alralin.Modules.StaticData.Types.AbilityTiming.DrawPhase)
			{
				return Battle.Server.Ability.Ability_Timing.DrawPhase;
			}
			// 召喚	
			else if (timing == Alralin.Modules.StaticData.Types.AbilityTiming.Summon)
			{
				return Battle.Server.Ability.Ability_Timing.Summon;
			}
			// 進化	
			else if (timing == Alralin.Modules.StaticData.Types.AbilityTiming.Evolution)
			{
				return Battle.Server.Ability.Ability_Timing.Evolution;
			}
			// コマンド入力時	
			else if (timing == Alralin.Modules.StaticData.Types.AbilityTiming.CommandAbility)
			{
				return Battle.Server.Ability.Ability_Timing.CommandAbility;
			}
			// 能力死亡時	
			else if (timing == Alralin.Modules.StaticData.Types.AbilityTiming.AbilityDeath)
			{
				return Battle.Server.Ability.Ability_Timing.AbilityDeath;
			}
			// アタック決定時	
			else if (timing == Alralin.Modules.StaticData.Types.AbilityTiming.AttackDecide)
			{
				return Battle.Server.Ability.Ability_Timing.AttackDecide;
			}
			// 攻撃シーン前	
			else if (timing == Alralin.Modules.StaticData.Types.AbilityTiming.PreDuel)
			{
				return Battle.Server.Ability.Ability_Timing.PreDuel;
			}
			// 戦闘死亡時	
			else if (timing == Alralin.Modules.StaticData.Types.AbilityTiming.BattleDeath)
			{
				return Battle.Server.Ability.Ability_Timing.BattleDeath;
			}
			// レベルアップ	
			else if (timing == Alralin.Modules.StaticData.Types.AbilityTiming.LevelUp)
			{
				return Battle.Server.Ability.Ability_Timing.LevelUp;
			}
			// オーバークロック発動時	
			else if (timing == Alralin.Modules.StaticData.Types.AbilityTiming.OverClock)
			{
				return Battle.Server.Ability.Ability_Timing.OverClock;
			}
			// 攻撃シーン後	
			else if (timing == Alralin.Modules.StaticData.Types.AbilityTiming.PostDuel)
			{
				return Battle.Server.Ability.Ability_Timing.PostDuel;
			}
			// ターン終了時	
			else if (timing == Alralin.Modules.StaticData.Types.AbilityTiming.TurnEnd)
			{
				return Battle.Server.Ability.Ability_Timing.TurnEnd;
			}
			// 効果解決前	
			else if (timing == Alralin.Modules.StaticData.Types.AbilityTiming.AbilityBefore)
			{
				return Battle.Server.Ability.Ability_Timing.AbilityBefore;
			}
			// 効果解決後	
			else if (timing == Alralin.Modules.StaticData.Types.AbilityTiming.AbilityAfter)
			{
				return Battle.Server.Ability.Ability_Timing.AbilityAfter;
			}
			// ユニット消滅時	
			else if (timing == Alralin.Modules.StaticData.Types.AbilityTiming.Delete)
			{
				return Battle.Server.Ability.Ability_Timing.Delete;
			}
			// ユニット登場時	
			else if (timing == Alralin.Modules.StaticData.Types.AbilityTiming.MonsterAppear)
			{
				return Battle.Server.Ability.Ability_Timing.MonsterAppear;
			}
			// ユニット死亡時	
			else if (timing == Alralin.Modules.StaticData.Types.AbilityTiming.MonsterDeath)
			{
				return Battle.Server.Ability.Ability_Timing.MonsterDeath;
			}
			// 効果による召喚	
			else if (timing == Alralin.Modules.StaticData.Types.AbilityTiming.AbilitySummon)
			{
				return Battle.Server.Ability.Ability_Timing.AbilitySummon;
			}
			// Reached only for an AbilityTiming value with no branch above, for example one cast
			// from an integer. The log prints the value's name or number together with the static
			// context fields.
			Debug.Log("Error !!! Not Found Ability Timing [" + timing + "] ID[" + AbilityId + "] " + AbilityName);
			// Returning Dummy means callers always get a defined Ability_Timing member, even for
			// input that could not be converted.
			return Battle.Server.Ability.Ability_Timing.Dummy;
		}
		// -------------------------------------------------------------
		// 効果の寿命
		// -------------------------------------------------------------
		public static Battle.Server.Ability.Ability_EffectSpan StrToAbilityEffectSpan(string str)
		{
			// Eleven span labels are recognised, compared in order, and returned on the first
			// exact match. Unknown, empty or null labels fall through to the log and Dummy.
			if (str == "ダミー")
			{
				return Battle.Server.Ability.Ability_EffectSpan.Dummy;
			}
			else if (str == "寿命なし")
			{
				// The label "寿命なし" maps to All, not to Dummy. Dummy comes only from "ダミー" or from
				// an unrecognised label, so a span meant to be unlimited must use exactly this key
				// to get All.
				return Battle.Server.Ability.Ability_EffectSpan.All;
			}
			else if (str == "ダメージ回復の設定タイミング")
			{
				return Battle.Server.Ability.Ability_EffectSpan.DamageRefreshTiming;
			}
			else if (str == "次の自分のターン開始時")
			{
				// "次の自分のターン開始時" and the next key "ターン開始時" share their ending, but whole-string
				// equality keeps them apart. The longer label yields NextMyTurnStart, and only the
				// exact shorter one yields TurnStart.
				return Battle.Server.Ability.Ability_EffectSpan.NextMyTurnStart;
			}
			else if (str == "ターン開始時")
			{
				return Battle.Server.Ability.Ability_EffectSpan.TurnStart;
			}
			else if (str == "ターン終了時")
			{
				// This "ターン終了時" key has the same text as a key in StrToAbilityTiming but returns
				// Ability_EffectSpan.TurnEnd here, a member of a different enum.
				return Battle.Server.Ability.Ability_EffectSpan.TurnEnd;
			}
			else if (str == "戦闘終了時")
			{
				return Battle.Server.Ability.Ability_EffectSpan.DuelEnd;
			}
			else if (str == "対象のレベルアップ時")
			{
				// The label "対象のレベルアップ時" yields LevelUpOrTurnEnd. The LevelUpOrTurnEnd branch in
				// ConvertAbilityEffectSpan keeps the same pairing, so both input paths agree.
				return Battle.Server.Ability.Ability_EffectSpan.LevelUpOrTurnEnd;
			}
			else if (str == "オーバークロック解除時")
			{
				// The two overclock spans are separate keys: "オーバークロック解除時" yields
				// ReleaseOverClock, and "オーバークロック後" further down yields OverClockAfter.
				return Battle.Server.Ability.Ability_EffectSpan.ReleaseOverClock;
			}
			else if (str == "レベルリセット時")
			{
				// The label "レベルリセット時" returns the member declared as RestLevel; code that tests
				// the result must use that identifier as it stands.
				return Battle.Server.Ability.Ability_EffectSpan.RestLevel;
			}
			else if (str == "オーバークロック後")
			{
				return Battle.Server.Ability.Ability_EffectSpan.OverClockAfter;
			}
			// Reached after all eleven keys fail. It logs the label with the static AbilityId and
			// AbilityName, then returns Dummy, the same value as the explicit "ダミー" key.
			Debug.Log("Error !!! Not Found Ability Effect Span Type [" + str	+ "] ID[" + AbilityId + "] " + AbilityName);
			return Battle.Server.Ability.Ability_EffectSpan.Dummy;
		}

		/// <summary>
		/// Enum counterpart of StrToAbilityEffectSpan. The eleven StaticData AbilityEffectSpan
		/// members map, in the same order, to battle members of the same name, and an unlisted
		/// value ends in the same log-and-Dummy fallback.
		/// </summary>
		public static Battle.Server.Ability.Ability_EffectSpan ConvertAbilityEffectSpan(Alralin.Modules.StaticData.Types.AbilityEffectSpan span)
		{
			// ダミー	
			if (span == Alralin.Modules.StaticData.Types.AbilityEffectSpan.Dummy)
			{
				return Battle.Server.Ability.Ability_EffectSpan.Dummy;
			}
			// 寿命なし	
			else if (span == Alralin.Modules.StaticData.Types.AbilityEffectSpan.All)
			{
				return Battle.Server.Ability.Ability_EffectSpan.All;
			}
			// ダメージ回復の設定タイミング	
			else if (span == Alralin.Modules.StaticData.Types.AbilityEffectSpan.DamageRefreshTiming)
			{
				return Battle.Server.Ability.Ability_EffectSpan.DamageRefreshTiming;
			}
			// 次の自分のターン開始時	
			else if (span == Alralin.Modules.StaticData.Types.AbilityEffectSpan.NextMyTurnStart)
			{
				return Battle.Server.Ability.Ability_EffectSpan.NextMyTurnStart;
			}
			// ターン開始時	
			else if (span == Alralin.Modules.StaticData.Types.AbilityEffectSpan.TurnStart)
			{
				return Battle.Server.Ability.Ability_EffectSpan.TurnStart;
			}
			// ターン終了時	
			else if (span == Alralin.Modules.StaticData.Types.AbilityEffectSpan.TurnEnd)
			{
				return Battle.Server.Ability.Ability_EffectSpan.TurnEnd;
			}
			// 戦闘終了時	
			else if (span == Alralin.Modules.StaticData.Types.AbilityEffectSpan.DuelEnd)
			{
				return Battle.Server.Ability.Ability_EffectSpan.DuelEnd;
			}
			// 対象のレベルアップ時	
			else if (span == Alralin.Modules.StaticData.Types.AbilityEffectSpan.LevelUpOrTurnEnd)
			{
				return Battle.Server.Ability.Ability_EffectSpan.LevelUpOrTurnEnd;
			}
			// オーバークロック解除時	
			else if (span == Alralin.Modules.StaticData.Types.AbilityEffectSpan.ReleaseOverClock)
			{
				return Battle.Server.Ability.Ability_EffectSpan.ReleaseOverClock;
			}
			// レベルリセット時	
			else if (span == Alralin.Modules.StaticData.Types.AbilityEffectSpan.RestLevel)
			{
				return Battle.Server.Ability.Ability_EffectSpan.RestLevel;
			}
			// オーバークロック後	
			else if (span == Alralin.Modules.StaticData.Types.AbilityEffectSpan.OverClockAfter)
			{
				return Battle.Server.Ability.Ability_EffectSpan.OverClockAfter;
			}
			// Only an AbilityEffectSpan value without a branch above gets here; the else-if chain
			// guarantees that at most one earlier branch could have matched.
			Debug.Log("Error !!! Not Found Ability Effect Span Type [" + span + "] ID[" + AbilityId + "] " + AbilityName);
			return Battle.Server.Ability.Ability_EffectSpan.Dummy;
		}
		// -------------------------------------------------------------
		// アビリティ効果発生条件
		// -------------------------------------------------------------
		public static Battle.Server.Ability.Ability_Condition Str2AbilityCondition(string str)
		{
			// Condition keys are tested with independent if statements without braces, unlike the
			// earlier methods. Each branch returns immediately, so the first equal key wins and
			// later keys are not compared, just as in an else-if chain. "発動しない" yields NotPass,
			// which is also the fallback at the end. A misspelled condition label therefore
			// becomes the same value as this explicit "does not activate" label, never
			// UnConditional.
			if (str == "発動しない")
				return Battle.Server.Ability.Ability_Condition.NotPass;
			// "無条件" is the only key that yields UnConditional. Any variation in its text falls
			// through to NotPass, the opposite case.
			if (str == "無条件")
				return Battle.Server.Ability.Ability_Condition.UnConditional;
			// Keys beginning with 自身 refer to the unit that owns the ability and yield members
			// such as MySummon. Keys beginning with 自ユニット further down yield differently named
			// members such as MyFieldSummon, so the prefix decides the member.
			if (str == "自身の召喚時")
				return Battle.Server.Ability.Ability_Condition.MySummon;
			if (str == "自身の進化時")
				return Battle.Server.Ability.Ability_Condition.MyEvolution;
			if (str == "自身の攻撃時")
				return Battle.Server.Ability.Ability_Condition.MyAttack;
			if (str == "自身の迎撃時")
				return Battle.Server.Ability.Ability_Condition.MyBlock;
			// This key uses half-width parentheses "(行動権有り)", while the next key uses full-width
			// "（行動権不問）". Each must appear in the data with exactly the same parenthesis width, or
			// the lookup falls through to NotPass.
			if (str == "自身の戦闘時(行動権有り)")
				return Battle.Server.Ability.Ability_Condition.MyActiveBattle;
			if (str == "自身の戦闘時（行動権不問）")
				return Battle.Server.Ability.Ability_Condition.MyBattle;
			if (str == "自身が戦闘勝利")
				return Battle.Server.Ability.Ability_Condition.MyWin;
			if (str == "自身のダイレクトアタック")
				return Battle.Server.Ability.Ability_Condition.MyDirectAttack;
			// The X in keys like "自身のレベルがX" is a literal letter in the label, not a slot filled
			// here. This method reads no number, so the data must contain the letter X itself; a
			// concrete label such as "自身のレベルが3" does not match. The same holds for Y, Z and
			// combined XY or YZ in later keys.
			if (str == "自身のレベルがX")
				return Battle.Server.Ability.Ability_Condition.MyLevelX;
			if (str == "自身が最大レベル")
				return Battle.Server.Ability.Ability_Condition.MyLevelUpMax;
			if (str == "自身のオーバークロック")
				return Battle.Server.Ability.Ability_Condition.MyOverClock;
			if (str == "自身のコマンド入力時")
				return Battle.Server.Ability.Ability_Condition.MyCommandAbility;
			if (str == "自身が行動済み")
				return Battle.Server.Ability.Ability_Condition.MyActisDone;
			// "自身の死亡時" yields MyDeath, and "自分以外の死亡時" below yields OtherDeath. The second uses 自分
			// rather than 自身, and that exact word is part of its key.
			if (str == "自身の死亡時")
				return Battle.Server.Ability.Ability_Condition.MyDeath;

			if (str == "自分以外の死亡時")
				return Battle.Server.Ability.Ability_Condition.OtherDeath;
			// This key writes 居る in kanji, as do several others such as "自フィールドにユニットがX体以上居る". Many
			// similar keys use いる in kana instead, so the data must use the same form as the
			// particular key it targets.
			if (str == "自身以外のユニットが居る")
				return Battle.Server.Ability.Ability_Condition.ExistOtherMonster;
			
			// "自分のターン" yields MyTurn; its opponent-side counterpart "相手のターン" further down yields
			// RivalTurn.
			if (str == "自分のターン")
				return Battle.Server.Ability.Ability_Condition.MyTurn;
			if (str == "自ユニットの召喚時")
				return Battle.Server.Ability.Ability_Condition.MyFieldSummon;
			if (str == "自ユニットの進化時")
				return Battle.Server.Ability.Ability_Condition.MyFieldEvolution;
			if (str == "自ユニットの攻撃時")
				return Battle.Server.Ability.Ability_Condition.MyMonsterAttack;
			if (str == "自ユニットの迎撃時")
				return Battle.Server.Ability.Ability_Condition.MyMonsterBlock;
			if (str == "自ユニットの戦闘時")
				return Battle.Server.Ability.Ability_Condition.MyMonsterBattle;
			if (str == "自ユニットの戦闘勝利時")
				return Battle.Server.Ability.Ability_Condition.MyMonsterWin;
			if (str == "自ユニットのダイレクトアタック")
				return Battle.Server.Ability.Ability_Condition.MyMonsterDirectAttack;
			if (str == "自ユニットの死亡時")
				return Battle.Server.Ability.Ability_Condition.MyMonsterDeath;


			// In "攻撃している自ユニットがX属性" and "戦闘参加した自ユニットがX属性" the element is the literal X. Which
			// element is meant is not part of the label and is not read by this method.
			if (str == "攻撃している自ユニットがX属性")
				return Battle.Server.Ability.Ability_Condition.MyAttackMonsterIsElementX;
			if (str == "戦闘参加した自ユニットがX属性")
				return Battle.Server.Ability.Ability_Condition.MyBattleMonsterIsElementX;
			// "オーバーキルした" has no 自身 or 自ユニット prefix yet yields MyMonsterOverKill; the exact text
			// fixes the mapping, not any prefix convention.
			if (str == "オーバーキルした")
				return Battle.Server.Ability.Ability_Condition.MyMonsterOverKill;


			if (str == "自フィールドにユニットがX体以上居る")
				return Battle.Server.Ability.Ability_Condition.ExistMyFieldMonster;
			if (str == "自フィールドにBPX以下のユニットがいる")
				return Battle.Server.Ability.Ability_Condition.ExistMyMonsterBpXorUnder;
			if (str == "自フィールドにBPX以上のユニットがいる")
				return Battle.Server.Ability.Ability_Condition.ExistMyMonsterBpXorMore;
			// Own-side cost keys put the number before the word, as in "Xコスト以下". The opponent-side
			// keys further down write "コストX以下". A label built by swapping 自 for 相手 in one of them
			// does not match the other side's key and ends as NotPass.
			if (str == "自フィールドにXコスト以下のユニットがいる")
				return Battle.Server.Ability.Ability_Condition.ExistMyMonsterCostXorUnder;
			if (str == "自フィールドにXコスト以上のユニットがいる")
				return Battle.Server.Ability.Ability_Condition.ExistMyMonsterCostXorMore;
			// The four colour keys 赤, 黄, 青 and 緑 each name their colour directly and yield four
			// separate members, unlike keys that carry the element as a literal X.
			if (str == "赤属性ユニットがX体以上いる")
				return Battle.Server.Ability.Ability_Condition.ExistMyRedMonsterX;
			if (str == "黄属性ユニットがX体以上いる")
				return Battle.Server.Ability.Ability_Condition.ExistMyYellowMonsterX;
			if (str == "青属性ユニットがX体以上いる")
				return Battle.Server.Ability.Ability_Condition.ExistMyBlueMonsterX;
			if (str == "緑属性ユニットがX体以上いる")
				return Battle.Server.Ability.Ability_Condition.ExistMyGreenMonsterX;
			if (str == "自フィールドに行動済みユニットがいる")
				return Battle.Server.Ability.Ability_Condition.ExistMyMonsterNonActive;
			if (str == "自フィールドにX属性の行動済みユニットがいる")
				return Battle.Server.Ability.Ability_Condition.ExistMyMonsterNonActiveXElem;
			if (str == "自デッキにユニットまたは進化カードがある")
				return Battle.Server.Ability.Ability_Condition.ExistMonsterInMyDeck;
			// "自分の手札がX枚以上" yields ExistMyHandX, and "自分の手札がX枚以下" yields ExistMyHandXorUnder. They
			// differ only in 以上 versus 以下, so a slip in one character flips the comparison the
			// condition stands for.
			if (str == "自分の手札がX枚以上")
				return Battle.Server.Ability.Ability_Condition.ExistMyHandX;
			if (str == "自分の手札がX枚以下")
				return Battle.Server.Ability.Ability_Condition.ExistMyHandXorUnder;
			if (str == "自分の捨て札がX枚以上ある")
				return Battle.Server.Ability.Ability_Condition.ExistMyTrashX;
			// "自プレイヤーのライフがX以下" yields PlayerLifeXorUnder. A pair that names the player as X
			// appears later as "XプレイヤーのライフがY以下" and its 以上 form; each is a different key.
			if (str == "自プレイヤーのライフがX以下")
				return Battle.Server.Ability.Ability_Condition.PlayerLifeXorUnder;
			if (str == "相手より残りライフが低い")
				return Battle.Server.Ability.Ability_Condition.MyLifeLessThanRivalLife;



			// Keys from here that begin with 相手 concern the opponent and yield Rival-named
			// members, the counterparts of the own-side keys above.
			if (str == "相手のターン")
				return Battle.Server.Ability.Ability_Condition.RivalTurn;
			if (str == "相手の場の召喚時")
				return Battle.Server.Ability.Ability_Condition.RivalFieldSummon;
			if (str == "相手の場の進化時")
				return Battle.Server.Ability.Ability_Condition.RivalFieldEvolution;
			// "ダイレクトアタックされている" yields RivalDirectAttack. Compare "自身のダイレクトアタック" for MyDirectAttack
			// and "自ユニットのダイレクトアタック" for MyMonsterDirectAttack above; these are three distinct
			// keys.
			if (str == "ダイレクトアタックされている")
				return Battle.Server.Ability.Ability_Condition.RivalDirectAttack;
			if (str == "相手フィールドにユニットがX体以上居る")
				return Battle.Server.Ability.Ability_Condition.ExistRivalFieldMonster;
			if (str == "相手フィールドに行動権があるユニットがX体以上いる")
				return Battle.Server.Ability.Ability_Condition.ExistRivalActiveMonsterX;
			if (str == "相手フィールドに行動済みユニットが居る")
				return Battle.Server.Ability.Ability_Condition.ExistRivalNonActiveMonster;
			if (str == "相手フィールドにBPX以下のユニットがいる")
				return Battle.Server.Ability.Ability_Condition.ExistRivalMonsterBpXorUnder;
			if (str == "相手フィールドにBPX以上のユニットがいる")
				return Battle.Server.Ability.Ability_Condition.ExistRivalMonsterBpXorMore;
			// Opponent-side cost keys put the number after the word, "コストX以下", the reverse of the
			// own-side "Xコスト以下". The level keys that follow use the same "レベルX" order.
			if (str == "相手フィールドにコストX以下のユニットがいる")
				return Battle.Server.Ability.Ability_Condition.ExistRivalMonsterCostXorUnder;
			if (str == "相手フィールドにコストX以上のユニットがいる")
				return Battle.Server.Ability.Ability_Condition.ExistRivalMonsterCostXorMore;
			if (str == "相手フィールドにレベルX以下のユニットがいる")
				return Battle.Server.Ability.Ability_Condition.ExistRivalMonsterLevelXorUnder;
			if (str == "相手フィールドにレベルX以上のユニットがいる")
				return Battle.Server.Ability.Ability_Condition.ExistRivalMonsterLevelXorMore;
			if (str == "相手プレイヤーの手札がX枚以上")
				return Battle.Server.Ability.Ability_Condition.ExistRivalHandX;
			// Several condition and target keys contain 準備ゾーン, and the members they return carry
			// Reserve in their names, as ExistRivalReserveCard does here.
			if (str == "相手準備ゾーンにカードがある")
				return Battle.Server.Ability.Ability_Condition.ExistRivalReserveCard;

			
			
			
			
			// "戦闘相手がユニット" yields MonsterBattle. Other keys beginning with 戦闘相手, such as
			// "戦闘相手よりBPが低い" and "戦闘相手のコストがXY", map to their own members.
			if (str == "戦闘相手がユニット")
				return Battle.Server.Ability.Ability_Condition.MonsterBattle;
			if (str == "戦闘相手よりBPが低い")
				return Battle.Server.Ability.Ability_Condition.BpIsLowerThanRivalMonster;
			if (str == "トリガーがBPX以下")
				return Battle.Server.Ability.Ability_Condition.TrigerMonsterBpXorUnder;
			if (str == "トリガーがBPX以上")
				return Battle.Server.Ability.Ability_Condition.TrigerMonsterBpXorMore;
			if (str == "トリガーがX属性")
				return Battle.Server.Ability.Ability_Condition.TriggerIsElementX;
			// The percent sign in "X%の確率" is a half-width character that belongs to the key, and X
			// is literal here as in the other keys.
			if (str == "X%の確率")
				return Battle.Server.Ability.Ability_Condition.XPercent;
			if (str == "相打ち")
				return Battle.Server.Ability.Ability_Condition.DeathSameTime;
			if (str == "コストX以上の相手を撃破している")
				return Battle.Server.Ability.Ability_Condition.KillCostXorMore;
			if (str == "このターン初能力発動")
				return Battle.Server.Ability.Ability_Condition.FirstUseInThisTurn;
			if (str == "ターン中ダメージを受けていない")
				return Battle.Server.Ability.Ability_Condition.NoDamageInThisTurn;
			if (str == "防御側のライフダメージがX以上")
				return Battle.Server.Ability.Ability_Condition.BlockPlayerDamageX;

			// From this key on, most labels carry two or three literal placeholders (X, Y and
			// sometimes Z), combined in forms such as "XプレイヤーのライフがY以下". As with a single X, the
			// letters stay in the text and no value is taken from them here.
			if (str == "全体フィールドでユニットがX体以上居る")
				return Battle.Server.Ability.Ability_Condition.ExistSomeonesMonsterX;
			if (str == "X種族のユニットが自分フィールドにY体以上いる")
				return Battle.Server.Ability.Ability_Condition.ExistMyRaceXMonstersYorMore;
			if (str == "Xプレイヤーが発動した効果がYの場合")
				return Battle.Server.Ability.Ability_Condition.XPlayerPlayEffectY;
			if (str == "Xプレイヤーが発動した効果の対象がYプレイヤーだった場合")
				return Battle.Server.Ability.Ability_Condition.XPlayerPlayEffectTargetYPlayer;
			if (str == "発動要因がXプレイヤーユニットでY種族")
				return Battle.Server.Ability.Ability_Condition.TriggerMonsterIsXPlayersYRace;
			if (str == "発動要因がXプレイヤーユニットでY属性")
				return Battle.Server.Ability.Ability_Condition.TriggerMonsterIsXPlayersYElement;
			// This condition key has the same text as the StrToAbilityTiming key that returns
			// Ability_Timing.MonsterAppear. Here it returns the Ability_Condition member of that
			// name; the two methods do not share any table.
			if (str == "ユニット登場時")
				return Battle.Server.Ability.Ability_Condition.MonsterAppear;
			if (str == "Xプレイヤーの手札がY枚以下")
				return Battle.Server.Ability.Ability_Condition.XPlayer_HandCardYUnder;
			if (str == "戦闘相手のレベルがXYの場合")
				return Battle.Server.Ability.Ability_Condition.DuelMonsterLevelXY;
			if (str == "発動要因が効果を持たないユニット")
				return Battle.Server.Ability.Ability_Condition.TriggerMonsterIsVanilla;
			if (str == "戦闘中のXプレイヤーのユニットが効果を持たないユニット")
				return Battle.Server.Ability.Ability_Condition.XPlayerDuelMonsterIsVanilla;
			if (str == "Xフィールド上にレベルがY以下のユニットがいる")
				return Battle.Server.Ability.Ability_Condition.XField_LevelYUnder;
			if (str == "Xフィールド上にレベルがY以上のユニットがいる")
				return Battle.Server.Ability.Ability_Condition.XField_LevelYMore;
			if (str == "発動要因がXプレイヤーのユニット")
				return Battle.Server.Ability.Ability_Condition.TriggerMonsterX;
			if (str == "Xフィールド上にユニットがY体以下")
				return Battle.Server.Ability.Ability_Condition.XField_MonsterYUnder;
			// The keys beginning with どちらかのプレイヤー yield the SomeonePlayer members, one for hand
			// size and one for the reserve zone.
			if (str == "どちらかのプレイヤーの手札がX枚以上")
				return Battle.Server.Ability.Ability_Condition.SomeonePlayer_HandXMore;
			if (str == "どちらかのプレイヤーの準備ゾーンがX枚以上")
				return Battle.Server.Ability.Ability_Condition.SomeonePlayer_ReserveXMore;
			if (str == "戦闘中のXプレイヤーのユニットがY種族")
				return Battle.Server.Ability.Ability_Condition.XPlayerDuelMonsterYRace;
			if (str == "自身のアビリティXが原因で死亡した")
				return Battle.Server.Ability.Ability_Condition.MyAbilityXDeath;
			if (str == "Xプレイヤーの手札と準備ゾーンが合わせてY枚以上")
				return Battle.Server.Ability.Ability_Condition.XPlayer_HandAndReserveYMore;
			if (str == "自プレイヤーの発動した効果XがYプレイヤーに対して適用された場合")
				return Battle.Server.Ability.Ability_Condition.MyPlayerEffectXApplyY;
			if (str == "発動要因がXプレイヤーユニットでY種族以外")
				return Battle.Server.Ability.Ability_Condition.TriggerMonsterIsXPlayersYRaceOutside;
			if (str == "戦闘によってXプレイヤーのユニットが破壊された時")
				return Battle.Server.Ability.Ability_Condition.DuelXPlayerMonsterDeath;
			// "Xプレイヤーの準備ゾーンが合わせてY枚以上" and its 以下 form further down yield XPlayer_ReserveYMore and
			// XPlayer_ReserveYUnder. They sit apart in the chain, but order does not matter
			// because the keys differ.
			if (str == "Xプレイヤーの準備ゾーンが合わせてY枚以上")
				return Battle.Server.Ability.Ability_Condition.XPlayer_ReserveYMore;
			if (str == "自身のレベルがXY")
				return Battle.Server.Ability.Ability_Condition.MyLevelXY;
			// The keys "XプレイヤーのライフがY以下" and "XプレイヤーのライフがY以上" name the threshold Y, while the
			// returned members are XPlayerLifeXorUnder and XPlayerLifeXorMore. Only the label text
			// decides the match, so callers see these member names whatever letters the label
			// uses.
			if (str == "XプレイヤーのライフがY以下")
				return Battle.Server.Ability.Ability_Condition.XPlayerLifeXorUnder;
			if (str == "XプレイヤーのライフがY以上")
				return Battle.Server.Ability.Ability_Condition.XPlayerLifeXorMore;
			if (str == "Xプレイヤーの準備ゾーンが合わせてY枚以下")
				return Battle.Server.Ability.Ability_Condition.XPlayer_ReserveYUnder;
			if (str == "発動要因のレベルがXY")
				return Battle.Server.Ability.Ability_Condition.TriggerMonsterLevelIsXY;
			if (str == "Xユニットの行動権がY")
				return Battle.Server.Ability.Ability_Condition.XMonsterActIsY;
			if (str == "相手フィールドにレベルX以下のユニットがY体以上いる")
				return Battle.Server.Ability.Ability_Condition.ExistRivalMonsterY_LevelXorUnder;
			if (str == "相手フィールドにレベルX以上のユニットがY体以上いる")
				return Battle.Server.Ability.Ability_Condition.ExistRivalMonsterY_LevelXorMore;
			// "自身がX状態の場合" and "自身がX状態でない場合" yield MyStateIsX and MyStateIsNotX. The negative key
			// is the positive one with でない inserted.
			if (str == "自身がX状態の場合")
				return Battle.Server.Ability.Ability_Condition.MyStateIsX;
			if (str == "自身がX状態でない場合")
				return Battle.Server.Ability.Ability_Condition.MyStateIsNotX;
			if (str == "自ユニット数よりも相手ユニット数がX体以上多いとき")
				return Battle.Server.Ability.Ability_Condition.RivalMonsterNumIsXorMoreThanMine;
			if (str == "効果XがYプレイヤーに適用されたとき")
				return Battle.Server.Ability.Ability_Condition.EffectXApplyY;
			// Three similar effect-application keys are distinct. "効果XがYプレイヤーに適用されたとき" yields
			// EffectXApplyY. This one, prefixed with 相手プレイヤーの発動した, yields
			// RivalPlayerEffectXApplyY. The earlier "自プレイヤーの発動した効果XがYプレイヤーに対して適用された場合" yields
			// MyPlayerEffectXApplyY and also ends differently.
			if (str == "相手プレイヤーの発動した効果XがYプレイヤーに適用されたとき")
				return Battle.Server.Ability.Ability_Condition.RivalPlayerEffectXApplyY;

			if (str == "XプレイヤーのYカテゴリーのカード効果が適用されたとき")
				return Battle.Server.Ability.Ability_Condition.XPlayerYCategoryCardEffectApply;

			if (str == "Xフィールドに行動済みユニットがY体以上いるとき")
				return Battle.Server.Ability.Ability_Condition.ExistXField_NonActiveMonsterYorMore;
			if (str == "戦闘相手とBPが同じだったとき")
				return Battle.Server.Ability.Ability_Condition.DuelMonsterEqualBp;
			if (str == "Xプレイヤーの発動したダメージ効果がYプレイヤーに適用されたとき")
				return Battle.Server.Ability.Ability_Condition.XPlayerDamageEffectApplyY;
			// "自フィールドに種族XとYが合わせてZ体以上いる" and the 相手 form below differ only in their opening word
			// and yield the My and Rival members respectively.
			if (str == "自フィールドに種族XとYが合わせてZ体以上いる")
				return Battle.Server.Ability.Ability_Condition.ExistMyMonsterZ_RaceXorY;
			if (str == "相手フィールドに種族XとYが合わせてZ体以上いる")
				return Battle.Server.Ability.Ability_Condition.ExistRivalMonsterZ_RaceXorY;
			// "XプレイヤーのCPがYZ" ends in the literal pair YZ. As with other XY and YZ suffixes, the
			// label text fixes the member, and no comparison operator or number is parsed here.
			if (str == "XプレイヤーのCPがYZ")
				return Battle.Server.Ability.Ability_Condition.XPlayerCpIsYZ;
			if (str == "自フィールドに自身以外にコストXYの色の違うユニットがZ体いる")
				return Battle.Server.Ability.Ability_Condition.ExistDifferentColorMonsterZ_CostXY;
			// This key begins with Xフィールド and writes 四聖獣 in kanji; it yields the member declared
			// as ExistMyMonster_FourHolyBeast, which callers must use as it stands.
			if (str == "Xフィールドに四聖獣がそろっている")
				return Battle.Server.Ability.Ability_Condition.ExistMyMonster_FourHolyBeast;
			if (str == "発動要因のコストがXY")
				return Battle.Server.Ability.Ability_Condition.TriggerMonsterCostIsXY;
			if (str == "相手フィールドにレベルX以上のユニットがYZ")
				return Battle.Server.Ability.Ability_Condition.ExistRivalMonsterYZ_LevelXorMore;
			if (str == "効果による自身の召喚時")
				return Battle.Server.Ability.Ability_Condition.MyAbilitySummon;
			// "偶数/奇数" is part of one key containing a half-width slash, not two alternatives; the
			// label must include the slash exactly as written.
			if (str == "現在のラウンドが偶数/奇数")
				return Battle.Server.Ability.Ability_Condition.RoundEvenOrOdd;
			if (str == "現在のラウンドがXY")
				return Battle.Server.Ability.Ability_Condition.RoundXisY;
			if (str == "戦闘相手のBPがXY")
				return Battle.Server.Ability.Ability_Condition.DuelMonster_BpXY;
			if (str == "発動要因のBPがXY")
				return Battle.Server.Ability.Ability_Condition.TriggerMonster_BpXY;
			if (str == "戦闘相手のコストが自分側と比べてX")
				return Battle.Server.Ability.Ability_Condition.DuelMonster_CostIsX_ComparedToMine;
			if (str == "XフィールドのY種族ではないユニットはZ体以下")
				return Battle.Server.Ability.Ability_Condition.ExistXFieldZorUnder_NotYRace;
			if (str == "Xフィールドの属性の数がY種類以上")
				return Battle.Server.Ability.Ability_Condition.ExistXFieldElementNumIsYorMore;
			if (str == "Xプレイヤーの捨て札にY属性のカードがZ枚以上ある")
				return Battle.Server.Ability.Ability_Condition.ExistXPlayerTrashCardZ_YElement;
			if (str == "戦闘相手のコストがXY")
				return Battle.Server.Ability.Ability_Condition.DuelMonster_CostXY;
			if (str == "Xプレイヤーの発動した効果YがZフィールドユニットに適用されたとき")
				return Battle.Server.Ability.Ability_Condition.XPlayerEffectYApplyZFieldMonster;
			if (str == "Xフィールドに発動要因と同様の種族がY体いるとき")
				return Battle.Server.Ability.Ability_Condition.ExistTriggerRaceOnXField_YCount;
			if (str == "Xプレイヤーの特殊召喚時")
				return Battle.Server.Ability.Ability_Condition.XPlayerAbilitySummon;
			if (str == "Xプレイヤーの手札がY以上Z以下のとき")
				return Battle.Server.Ability.Ability_Condition.XPlayerHand_YOver_ZBelow;
			if (str == "Xプレイヤーの捨て札にYカテゴリーのカードがZ枚以上ある")
				return Battle.Server.Ability.Ability_Condition.ExistXPlayerTrashCardZ_YCategory;
			if (str == "自フィールドにX種族のユニットがYZ")
				return Battle.Server.Ability.Ability_Condition.ExistMyField_XRace_CountYZ;
			// This key ends in 時 written in kanji, while many neighbours end in とき in kana. Each
			// form must match its own key, and this one yields
			// MyMonsterDirectAttack_XElement_YRace.
			if (str == "自プレイヤーのX属性Y種族ユニットがアタックした時")
				return Battle.Server.Ability.Ability_Condition.MyMonsterDirectAttack_XElement_YRace;
			if (str == "相手プレイヤーよりライフがXY")
				return Battle.Server.Ability.Ability_Condition.DifferenceLife_MyLife_XY_EnemyLife;
			// This key says 捨て山, while the "Xプレイヤーの捨て札に…" keys above say 捨て札. The two words are
			// not interchangeable in the data.
			if (str == "Xプレイヤーの捨て山にY種族が存在するとき")
				return Battle.Server.Ability.Ability_Condition.XPlayerTrash_YRace;
			// Reached when no condition key matched, including null and empty input. Example: with
			// AbilityId 1203 and AbilityName "Sample", the label "無条件 " with a trailing space
			// fails every key. It logs Error !!! Not Found Ability Condition Type [無条件 ] ID[1203]
			// Sample and returns NotPass.
			Debug.Log("Error !!! Not Found Ability Condition Type [" + str	+ "] ID[" + AbilityId + "] " + AbilityName);
			return Battle.Server.Ability.Ability_Condition.NotPass;
		}

		/// <summary>
		/// Alralin.Modules.StaticData.Types.AbilityCondition
		/// to
		/// Battle.Server.Ability.Ability_Condition
		/// </summary>
		/// <param name="condition"></param>
		/// <returns></returns>
		public static Battle.Server.Ability.Ability_Condition ConvertAbilityCondition(Alralin.Modules.StaticData.Types.AbilityCondition condition)
		{
			//	発動しない
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.NotPass)
				return Battle.Server.Ability.Ability_Condition.NotPass;
			//	無条件
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.UnConditional)
				return Battle.Server.Ability.Ability_Condition.UnConditional;
			//	自身の召喚時
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MySummon)
				return Battle.Server.Ability.Ability_Condition.MySummon;
			//	自身の進化時
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyEvolution)
				return Battle.Server.Ability.Ability_Condition.MyEvolution;
			//	自身の攻撃時
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyAttack)
				return Battle.Server.Ability.Ability_Condition.MyAttack;
			//	自身の迎撃時
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyBlock)
				return Battle.Server.Ability.Ability_Condition.MyBlock;
			//	自身の戦闘時(行動権有り)
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyActiveBattle)
				return Battle.Server.Ability.Ability_Condition.MyActiveBattle;
			//	自身の戦闘時（行動権不問）
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyBattle)
				return Battle.Server.Ability.Ability_Condition.MyBattle;
			//	自身が戦闘勝利
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyWin)
				return Battle.Server.Ability.Ability_Condition.MyWin;
			//	自身のダイレクトアタック
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyDirectAttack)
				return Battle.Server.Ability.Ability_Condition.MyDirectAttack;
			//	自身のレベルがX
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyLevelX)
				return Battle.Server.Ability.Ability_Condition.MyLevelX;
			//	自身が最大レベル
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyLevelUpMax)
				return Battle.Server.Ability.Ability_Condition.MyLevelUpMax;
			//	自身のオーバークロック
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyOverClock)
				return Battle.Server.Ability.Ability_Condition.MyOverClock;
			//	自身のコマンド入力時
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyCommandAbility)
				return Battle.Server.Ability.Ability_Condition.MyCommandAbility;
			//	自身が行動済み
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyActisDone)
				return Battle.Server.Ability.Ability_Condition.MyActisDone;
			//	自身の死亡時
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyDeath)
				return Battle.Server.Ability.Ability_Condition.MyDeath;
			//	自分以外の死亡時
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.OtherDeath)
				return Battle.Server.Ability.Ability_Condition.OtherDeath;
			//	自身以外のユニットが居る
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistOtherMonster)
				return Battle.Server.Ability.Ability_Condition.ExistOtherMonster;
			//	自分のターン
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyTurn)
				return Battle.Server.Ability.Ability_Condition.MyTurn;
			//	自ユニットの召喚時
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyFieldSummon)
				return Battle.Server.Ability.Ability_Condition.MyFieldSummon;
			//	自ユニットの進化時
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyFieldEvolution)
				return Battle.Server.Ability.Ability_Condition.MyFieldEvolution;
			//	自ユニットの攻撃時
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyMonsterAttack)
				return Battle.Server.Ability.Ability_Condition.MyMonsterAttack;
			//	自ユニットの迎撃時
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyMonsterBlock)
				return Battle.Server.Ability.Ability_Condition.MyMonsterBlock;
			//	自ユニットの戦闘時
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyMonsterBattle)
				return Battle.Server.Ability.Ability_Condition.MyMonsterBattle;
			//	自ユニットの戦闘勝利時
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyMonsterWin)
				return Battle.Server.Ability.Ability_Condition.MyMonsterWin;
			//	自ユニットのダイレクトアタック
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyMonsterDirectAttack)
				return Battle.Server.Ability.Ability_Condition.MyMonsterDirectAttack;
			//	自ユニットの死亡時
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyMonsterDeath)
				return Battle.Server.Ability.Ability_Condition.MyMonsterDeath;
			//	攻撃している自ユニットがX属性
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyAttackMonsterIsElementX)
				return Battle.Server.Ability.Ability_Condition.MyAttackMonsterIsElementX;
			//	戦闘参加した自ユニットがX属性
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyBattleMonsterIsElementX)
				return Battle.Server.Ability.Ability_Condition.MyBattleMonsterIsElementX;
			//	オーバーキルした
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyMonsterOverKill)
				return Battle.Server.Ability.Ability_Condition.MyMonsterOverKill;
			//	自フィールドにユニットがX体以上居る
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistMyFieldMonster)
				return Battle.Server.Ability.Ability_Condition.ExistMyFieldMonster;
			//	自フィールドにBPX以下のユニットがいる
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistMyMonsterBpXorUnder)
				return Battle.Server.Ability.Ability_Condition.ExistMyMonsterBpXorUnder;
			//	自フィールドにBPX以上のユニットがいる
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistMyMonsterBpXorMore)
				return Battle.Server.Ability.Ability_Condition.ExistMyMonsterBpXorMore;
			//	自フィールドにXコスト以下のユニットがいる
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistMyMonsterCostXorUnder)
				return Battle.Server.Ability.Ability_Condition.ExistMyMonsterCostXorUnder;
			//	自フィールドにXコスト以上のユニットがいる
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistMyMonsterCostXorMore)
				return Battle.Server.Ability.Ability_Condition.ExistMyMonsterCostXorMore;
			//	赤属性ユニットがX体以上いる
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistMyRedMonsterX)
				return Battle.Server.Ability.Ability_Condition.ExistMyRedMonsterX;
			//	黄属性ユニットがX体以上いる
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistMyYellowMonsterX)
				return Battle.Server.Ability.Ability_Condition.ExistMyYellowMonsterX;
			//	青属性ユニットがX体以上いる
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistMyBlueMonsterX)
				return Battle.Server.Ability.Ability_Condition.ExistMyBlueMonsterX;
			//	緑属性ユニットがX体以上いる
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistMyGreenMonsterX)
				return Battle.Server.Ability.Ability_Condition.ExistMyGreenMonsterX;
			//	自フィールドに行動済みユニットがいる
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistMyMonsterNonActive)
				return Battle.Server.Ability.Ability_Condition.ExistMyMonsterNonActive;
			//	自フィールドにX属性の行動済みユニットがいる
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistMyMonsterNonActiveXElem)
				return Battle.Server.Ability.Ability_Condition.ExistMyMonsterNonActiveXElem;
			//	自デッキにユニットまたは進化カードがある
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistMonsterInMyDeck)
				return Battle.Server.Ability.Ability_Condition.ExistMonsterInMyDeck;
			//	自分の手札がX枚以上
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistMyHandX)
				return Battle.Server.Ability.Ability_Condition.ExistMyHandX;
			//	自分の手札がX枚以下
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistMyHandXorUnder)
				return Battle.Server.Ability.Ability_Condition.ExistMyHandXorUnder;
			//	自分の捨て札がX枚以上ある
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistMyTrashX)
				return Battle.Server.Ability.Ability_Condition.ExistMyTrashX;
			//	自プレイヤーのライフがX以下
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.PlayerLifeXorUnder)
				return Battle.Server.Ability.Ability_Condition.PlayerLifeXorUnder;
			//	相手より残りライフが低い
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyLifeLessThanRivalLife)
				return Battle.Server.Ability.Ability_Condition.MyLifeLessThanRivalLife;
			//	相手のターン
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.RivalTurn)
				return Battle.Server.Ability.Ability_Condition.RivalTurn;
			//	相手の場の召喚時
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.RivalFieldSummon)
				return Battle.Server.Ability.Ability_Condition.RivalFieldSummon;
			//	相手の場の進化時
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.RivalFieldEvolution)
				return Battle.Server.Ability.Ability_Condition.RivalFieldEvolution;
			//	ダイレクトアタックされている
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.RivalDirectAttack)
				return Battle.Server.Ability.Ability_Condition.RivalDirectAttack;
			//	相手フィールドにユニットがX体以上居る
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistRivalFieldMonster)
				return Battle.Server.Ability.Ability_Condition.ExistRivalFieldMonster;
			//	相手フィールドに行動権があるユニットがX体以上いる
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistRivalActiveMonsterX)
				return Battle.Server.Ability.Ability_Condition.ExistRivalActiveMonsterX;
			//	相手フィールドに行動済みユニットが居る
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistRivalNonActiveMonster)
				return Battle.Server.Ability.Ability_Condition.ExistRivalNonActiveMonster;
			//	相手フィールドにBPX以下のユニットがいる
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistRivalMonsterBpXorUnder)
				return Battle.Server.Ability.Ability_Condition.ExistRivalMonsterBpXorUnder;
			//	相手フィールドにBPX以上のユニットがいる
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistRivalMonsterBpXorMore)
				return Battle.Server.Ability.Ability_Condition.ExistRivalMonsterBpXorMore;
			//	相手フィールドにコストX以下のユニットがいる
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistRivalMonsterCostXorUnder)
				return Battle.Server.Ability.Ability_Condition.ExistRivalMonsterCostXorUnder;
			//	相手フィールドにコストX以上のユニットがいる
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistRivalMonsterCostXorMore)
				return Battle.Server.Ability.Ability_Condition.ExistRivalMonsterCostXorMore;
			//	相手フィールドにレベルX以下のユニットがいる
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistRivalMonsterLevelXorUnder)
				return Battle.Server.Ability.Ability_Condition.ExistRivalMonsterLevelXorUnder;
			//	相手フィールドにレベルX以上のユニットがいる
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistRivalMonsterLevelXorMore)
				return Battle.Server.Ability.Ability_Condition.ExistRivalMonsterLevelXorMore;
			//	相手プレイヤーの手札がX枚以上
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistRivalHandX)
				return Battle.Server.Ability.Ability_Condition.ExistRivalHandX;
			//	相手準備ゾーンにカードがある
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistRivalReserveCard)
				return Battle.Server.Ability.Ability_Condition.ExistRivalReserveCard;
			//	戦闘相手がユニット
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MonsterBattle)
				return Battle.Server.Ability.Ability_Condition.MonsterBattle;
			//	戦闘相手よりBPが低い
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.BpIsLowerThanRivalMonster)
				return Battle.Server.Ability.Ability_Condition.BpIsLowerThanRivalMonster;
			//	トリガーがBPX以下
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.TrigerMonsterBpXorUnder)
				return Battle.Server.Ability.Ability_Condition.TrigerMonsterBpXorUnder;
			//	トリガーがBPX以上
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.TrigerMonsterBpXorMore)
				return Battle.Server.Ability.Ability_Condition.TrigerMonsterBpXorMore;
			//	トリガーがX属性
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.TriggerIsElementX)
				return Battle.Server.Ability.Ability_Condition.TriggerIsElementX;
			//	X%の確率
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.XPercent)
				return Battle.Server.Ability.Ability_Condition.XPercent;
			//	相打ち
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.DeathSameTime)
				return Battle.Server.Ability.Ability_Condition.DeathSameTime;
			//	コストX以上の相手を撃破している
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.KillCostXorMore)
				return Battle.Server.Ability.Ability_Condition.KillCostXorMore;
			//	このターン初能力発動
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.FirstUseInThisTurn)
				return Battle.Server.Ability.Ability_Condition.FirstUseInThisTurn;
			//	ターン中ダメージを受けていない
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.NoDamageInThisTurn)
				return Battle.Server.Ability.Ability_Condition.NoDamageInThisTurn;
			//	防御側のライフダメージがX以上
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.BlockPlayerDamageX)
				return Battle.Server.Ability.Ability_Condition.BlockPlayerDamageX;
			//	全体フィールドでユニットがX体以上居る
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistSomeonesMonsterX)
				return Battle.Server.Ability.Ability_Condition.ExistSomeonesMonsterX;
			//	X種族のユニットが自分フィールドにY体以上いる
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistMyRaceXMonstersYorMore)
				return Battle.Server.Ability.Ability_Condition.ExistMyRaceXMonstersYorMore;
			//	Xプレイヤーが発動した効果がYの場合
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.XPlayerPlayEffectY)
				return Battle.Server.Ability.Ability_Condition.XPlayerPlayEffectY;
			//	Xプレイヤーが発動した効果の対象がYプレイヤーだった場合
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.XPlayerPlayEffectTargetYPlayer)
				return Battle.Server.Ability.Ability_Condition.XPlayerPlayEffectTargetYPlayer;
			//	発動要因がXプレイヤーユニットでY種族
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.TriggerMonsterIsXPlayersYRace)
				return Battle.Server.Ability.Ability_Condition.TriggerMonsterIsXPlayersYRace;
			//	発動要因がXプレイヤーユニットでY属性
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.TriggerMonsterIsXPlayersYElement)
				return Battle.Server.Ability.Ability_Condition.TriggerMonsterIsXPlayersYElement;
			//	ユニット登場時
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MonsterAppear)
				return Battle.Server.Ability.Ability_Condition.MonsterAppear;
			//	Xプレイヤーの手札がY枚以下
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.XPlayer_HandCardYUnder)
				return Battle.Server.Ability.Ability_Condition.XPlayer_HandCardYUnder;
			//	戦闘相手のレベルがXYの場合
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.DuelMonsterLevelXY)
				return Battle.Server.Ability.Ability_Condition.DuelMonsterLevelXY;
			//	発動要因が効果を持たないユニット
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.TriggerMonsterIsVanilla)
				return Battle.Server.Ability.Ability_Condition.TriggerMonsterIsVanilla;
			//	戦闘中のXプレイヤーのユニットが効果を持たないユニット
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.XPlayerDuelMonsterIsVanilla)
				return Battle.Server.Ability.Ability_Condition.XPlayerDuelMonsterIsVanilla;
			//	Xフィールド上にレベルがY以下のユニットがいる
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.XField_LevelYUnder)
				return Battle.Server.Ability.Ability_Condition.XField_LevelYUnder;
			//	Xフィールド上にレベルがY以上のユニットがいる
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.XField_LevelYMore)
				return Battle.Server.Ability.Ability_Condition.XField_LevelYMore;
			//	発動要因がXプレイヤーのユニット
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.TriggerMonsterX)
				return Battle.Server.Ability.Ability_Condition.TriggerMonsterX;
			//	Xフィールド上にユニットがY体以下
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.XField_MonsterYUnder)
				return Battle.Server.Ability.Ability_Condition.XField_MonsterYUnder;
			//	どちらかのプレイヤーの手札がX枚以上
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.SomeonePlayer_HandXMore)
				return Battle.Server.Ability.Ability_Condition.SomeonePlayer_HandXMore;
			//	どちらかのプレイヤーの準備ゾーンがX枚以上
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.SomeonePlayer_ReserveXMore)
				return Battle.Server.Ability.Ability_Condition.SomeonePlayer_ReserveXMore;
			//	戦闘中のXプレイヤーのユニットがY種族
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.XPlayerDuelMonsterYRace)
				return Battle.Server.Ability.Ability_Condition.XPlayerDuelMonsterYRace;
			//	自身のアビリティXが原因で死亡した
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyAbilityXDeath)
				return Battle.Server.Ability.Ability_Condition.MyAbilityXDeath;
			//	Xプレイヤーの手札と準備ゾーンが合わせてY枚以上
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.XPlayer_HandAndReserveYMore)
				return Battle.Server.Ability.Ability_Condition.XPlayer_HandAndReserveYMore;
			//	自プレイヤーの発動した効果XがYプレイヤーに対して適用された場合
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyPlayerEffectXApplyY)
				return Battle.Server.Ability.Ability_Condition.MyPlayerEffectXApplyY;
			//	発動要因がXプレイヤーユニットでY種族以外
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.TriggerMonsterIsXPlayersYRaceOutside)
				return Battle.Server.Ability.Ability_Condition.TriggerMonsterIsXPlayersYRaceOutside;
			//	戦闘によってXプレイヤーのユニットが破壊された時
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.DuelXPlayerMonsterDeath)
				return Battle.Server.Ability.Ability_Condition.DuelXPlayerMonsterDeath;
			//	Xプレイヤーの準備ゾーンが合わせてY枚以上
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.XPlayer_ReserveYMore)
				return Battle.Server.Ability.Ability_Condition.XPlayer_ReserveYMore;
			//	自身のレベルがXY
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyLevelXY)
				return Battle.Server.Ability.Ability_Condition.MyLevelXY;
			//	XプレイヤーのライフがY以下
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.XPlayerLifeXorUnder)
				return Battle.Server.Ability.Ability_Condition.XPlayerLifeXorUnder;
			//	XプレイヤーのライフがY以上
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.XPlayerLifeXorMore)
				return Battle.Server.Ability.Ability_Condition.XPlayerLifeXorMore;
			//	Xプレイヤーの準備ゾーンが合わせてY枚以下
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.XPlayer_ReserveYUnder)
				return Battle.Server.Ability.Ability_Condition.XPlayer_ReserveYUnder;
			//	発動要因のレベルがXY
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.TriggerMonsterLevelIsXY)
				return Battle.Server.Ability.Ability_Condition.TriggerMonsterLevelIsXY;
			//	Xユニットの行動権がY
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.XMonsterActIsY)
				return Battle.Server.Ability.Ability_Condition.XMonsterActIsY;
			//	相手フィールドにレベルX以下のユニットがY体以上いる
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistRivalMonsterY_LevelXorUnder)
				return Battle.Server.Ability.Ability_Condition.ExistRivalMonsterY_LevelXorUnder;
			//	相手フィールドにレベルX以上のユニットがY体以上いる
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistRivalMonsterY_LevelXorMore)
				return Battle.Server.Ability.Ability_Condition.ExistRivalMonsterY_LevelXorMore;
			//	自身がX状態の場合
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyStateIsX)
				return Battle.Server.Ability.Ability_Condition.MyStateIsX;
			//	自身がX状態でない場合
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyStateIsNotX)
				return Battle.Server.Ability.Ability_Condition.MyStateIsNotX;
			//	自ユニット数よりも相手ユニット数がX体以上多いとき
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.RivalMonsterNumIsXorMoreThanMine)
				return Battle.Server.Ability.Ability_Condition.RivalMonsterNumIsXorMoreThanMine;
			//	効果XがYプレイヤーに適用されたとき
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.EffectXApplyY)
				return Battle.Server.Ability.Ability_Condition.EffectXApplyY;
			//	相手プレイヤーの発動した効果XがYプレイヤーに適用されたとき
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.RivalPlayerEffectXApplyY)
				return Battle.Server.Ability.Ability_Condition.RivalPlayerEffectXApplyY;
			//	XプレイヤーのYカテゴリーのカード効果が適用されたとき
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.XPlayerYCategoryCardEffectApply)
				return Battle.Server.Ability.Ability_Condition.XPlayerYCategoryCardEffectApply;
			//	Xフィールドに行動済みユニットがY体以上いるとき
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistXField_NonActiveMonsterYorMore)
				return Battle.Server.Ability.Ability_Condition.ExistXField_NonActiveMonsterYorMore;
			//	戦闘相手とBPが同じだったとき
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.DuelMonsterEqualBp)
				return Battle.Server.Ability.Ability_Condition.DuelMonsterEqualBp;
			//	Xプレイヤーの発動したダメージ効果がYプレイヤーに適用されたとき
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.XPlayerDamageEffectApplyY)
				return Battle.Server.Ability.Ability_Condition.XPlayerDamageEffectApplyY;
			//	自フィールドに種族XとYが合わせてZ体以上いる
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistMyMonsterZ_RaceXorY)
				return Battle.Server.Ability.Ability_Condition.ExistMyMonsterZ_RaceXorY;
			//	相手フィールドに種族XとYが合わせてZ体以上いる
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistRivalMonsterZ_RaceXorY)
				return Battle.Server.Ability.Ability_Condition.ExistRivalMonsterZ_RaceXorY;
			//	XプレイヤーのCPがYZ
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.XPlayerCpIsYZ)
				return Battle.Server.Ability.Ability_Condition.XPlayerCpIsYZ;
			//	自フィールドに自身以外にコストXYの色の違うユニットがZ体いる
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistDifferentColorMonsterZ_CostXY)
				return Battle.Server.Ability.Ability_Condition.ExistDifferentColorMonsterZ_CostXY;
			//	Xフィールドに四聖獣がそろっている
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistMyMonster_FourHolyBeast)
				return Battle.Server.Ability.Ability_Condition.ExistMyMonster_FourHolyBeast;
			//	発動要因のコストがXY
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.TriggerMonsterCostIsXY)
				return Battle.Server.Ability.Ability_Condition.TriggerMonsterCostIsXY;
			//	相手フィールドにレベルX以上のユニットがYZ
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistRivalMonsterYZ_LevelXorMore)
				return Battle.Server.Ability.Ability_Condition.ExistRivalMonsterYZ_LevelXorMore;
			//	効果による自身の召喚時
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyAbilitySummon)
				return Battle.Server.Ability.Ability_Condition.MyAbilitySummon;
			//	現在のラウンドが偶数/奇数
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.RoundEvenOrOdd)
				return Battle.Server.Ability.Ability_Condition.RoundEvenOrOdd;
			//	現在のラウンドがXY
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.RoundXisY)
				return Battle.Server.Ability.Ability_Condition.RoundXisY;
			//	戦闘相手のBPがXY
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.DuelMonster_BpXY)
				return Battle.Server.Ability.Ability_Condition.DuelMonster_BpXY;
			//	発動要因のBPがXY
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.TriggerMonster_BpXY)
				return Battle.Server.Ability.Ability_Condition.TriggerMonster_BpXY;
			//	戦闘相手のコストが自分側と比べてX
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.DuelMonster_CostIsX_ComparedToMine)
				return Battle.Server.Ability.Ability_Condition.DuelMonster_CostIsX_ComparedToMine;
			//	XフィールドのY種族ではないユニットはZ体以下
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistXFieldZorUnder_NotYRace)
				return Battle.Server.Ability.Ability_Condition.ExistXFieldZorUnder_NotYRace;
			//	Xフィールドの属性の数がY種類以上
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistXFieldElementNumIsYorMore)
				return Battle.Server.Ability.Ability_Condition.ExistXFieldElementNumIsYorMore;
			//	Xプレイヤーの捨て札にY属性のカードがZ枚以上ある
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistXPlayerTrashCardZ_YElement)
				return Battle.Server.Ability.Ability_Condition.ExistXPlayerTrashCardZ_YElement;
			//	戦闘相手のコストがXY
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.DuelMonster_CostXY)
				return Battle.Server.Ability.Ability_Condition.DuelMonster_CostXY;
			//	Xプレイヤーの発動した効果YがZフィールドユニットに適用されたとき
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.XPlayerEffectYApplyZFieldMonster)
				return Battle.Server.Ability.Ability_Condition.XPlayerEffectYApplyZFieldMonster;
			//	Xフィールドに発動要因と同様の種族がY体いるとき
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistTriggerRaceOnXField_YCount)
				return Battle.Server.Ability.Ability_Condition.ExistTriggerRaceOnXField_YCount;
			//	Xプレイヤーの特殊召喚時
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.XPlayerAbilitySummon)
				return Battle.Server.Ability.Ability_Condition.XPlayerAbilitySummon;
			//	Xプレイヤーの手札がY以上Z以下のとき
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.XPlayerHand_YOver_ZBelow)
				return Battle.Server.Ability.Ability_Condition.XPlayerHand_YOver_ZBelow;
			//	Xプレイヤーの捨て札にYカテゴリーのカードがZ枚以上ある
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistXPlayerTrashCardZ_YCategory)
				return Battle.Server.Ability.Ability_Condition.ExistXPlayerTrashCardZ_YCategory;
			//	自フィールドにX種族のユニットがYZ
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.ExistMyField_XRace_CountYZ)
				return Battle.Server.Ability.Ability_Condition.ExistMyField_XRace_CountYZ;
			//	自プレイヤーのX属性Y種族ユニットがアタックした時
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.MyMonsterDirectAttack_XElement_YRace)
				return Battle.Server.Ability.Ability_Condition.MyMonsterDirectAttack_XElement_YRace;
			//	相手プレイヤーよりライフがXY
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.DifferenceLife_MyLife_XY_EnemyLife)
				return Battle.Server.Ability.Ability_Condition.DifferenceLife_MyLife_XY_EnemyLife;
			//	Xプレイヤーの捨て山にY種族が存在するとき
			if (condition == Alralin.Modules.StaticData.Types.AbilityCondition.XPlayerTrash_YRace)
				return Battle.Server.Ability.Ability_Condition.XPlayerTrash_YRace;
			// Reached when the StaticData AbilityCondition value matches none of the branches
			// above. Those branches pair each StaticData member with the Ability_Condition member
			// of the same name and return on the first match. A condition added to the enums needs
			// a branch here as well as a key in Str2AbilityCondition; otherwise this path logs and
			// yields NotPass.
			Debug.Log("Error !!! Not Found Ability Condition Type [" + condition	+ "] ID[" + AbilityId + "] " + AbilityName);
			// This fallback equals the NotPass branch at the top and the string method's fallback,
			// so both input paths fail to the same value.
			return Battle.Server.Ability.Ability_Condition.NotPass;
		}
		// -------------------------------------------------------------
		// アビリティターゲット
		// -------------------------------------------------------------

		public static Battle.Server.Ability.Ability_Target Str2AbilitTarget(string str)
		{
			// Target labels are compared one by one, and the first equal key returns. "なし" yields
			// No, which is also the fallback at the end, so a misspelled target label produces the
			// same value as an explicit "none". This key has the same text as the field-effect key
			// in StrToAbilityFieldEffectType but returns a different enum.
			if (str == "なし")
				return Battle.Server.Ability.Ability_Target.No;
			// "自分自身" yields Myself; the later key "カード自体" yields the separate member
			// MySelfVerCard.
			if (str == "自分自身")
				return  Battle.Server.Ability.Ability_Target.Myself;
			// The label "ターゲット" yields TriggerMonster, while "ターゲットカード" further down yields
			// TargetCard. Equality is whole-string, so the shorter key never matches the longer
			// label.
			if (str == "ターゲット")
				return Battle.Server.Ability.Ability_Target.TriggerMonster;
			// From this key on, many tests have a space between the string literal and the closing
			// parenthesis. That space is outside the quotes and plays no part in the comparison,
			// so data labels must not include it.
			if (str == "両プレイヤー" )
				return Battle.Server.Ability.Ability_Target.BothPlayer;
			if (str == "自プレイヤー" )
				return Battle.Server.Ability.Ability_Target.MyPlayer;
			if (str == "相手プレイヤー" )
				return Battle.Server.Ability.Ability_Target.RivalPlayer;
			// "場のすべてのユニット" yields AllFieldMonster, whereas keys beginning with 全体フィールド further
			// down yield other members. The two phrasings for the whole field are not
			// interchangeable.
			if (str == "場のすべてのユニット" )
				return Battle.Server.Ability.Ability_Target.AllFieldMonster;
			if (str == "自フィールド全体" ) 
				return Battle.Server.Ability.Ability_Target.MyField;
			if (str == "相手フィールド全体" )
				return Battle.Server.Ability.Ability_Target.RivalField;
			if (str == "自分の戦闘ユニット" )
				return Battle.Server.Ability.Ability_Target.MyBattleMonster;
			if (str == "相手の戦闘ユニット" )
				return Battle.Server.Ability.Ability_Target.RivalBattleMonster;
			if (str == "自フィールドのX属性ユニット" ) 
				return Battle.Server.Ability.Ability_Target.MyField_ElementX;
			// "相手フィールドのユニットをランダムでX体" and the next key, the same text with 重複あり appended, yield
			// RivalField_RandomX and RivalField_RandomXOverlap.
			if (str == "相手フィールドのユニットをランダムでX体" )
				return Battle.Server.Ability.Ability_Target.RivalField_RandomX;
			if (str == "相手フィールドのユニットをランダムでX体重複あり" )
				return Battle.Server.Ability.Ability_Target.RivalField_RandomXOverlap;
			if (str == "相手フィールドの行動権を持つユニット" )
				return Battle.Server.Ability.Ability_Target.RivalField_ActiveMonster;
			if (str == "相手フィールドの行動権のあるユニットランダムX体" )
				return Battle.Server.Ability.Ability_Target.RivalField_ActiveMonster_RandomX;
			if (str == "相手フィールドの行動済みユニット" ) 
				return Battle.Server.Ability.Ability_Target.RivalField_NonActiveMonster;
			// X and Y in "XフィールドのBPが一番Yなユニット" are literal letters; the returned member
			// SelectXFieldMonster_HighAndLowBp names no letters.
			if (str == "XフィールドのBPが一番Yなユニット" )
				return Battle.Server.Ability.Ability_Target.SelectXFieldMonster_HighAndLowBp;
			// The BP pair is not named symmetrically. "相手フィールドのBPX以上のユニット" yields
			// ChoiceRivalMonster_BpXorMore, while the 以下 form yields RivalMonster_BpXorUnder, so
			// each mapping must be read from its own branch.
			if (str == "相手フィールドのBPX以上のユニット")
				return Battle.Server.Ability.Ability_Target.ChoiceRivalMonster_BpXorMore;
			if (str == "相手フィールドのBPX以下のユニット" )
				return Battle.Server.Ability.Ability_Target.RivalMonster_BpXorUnder;
			if (str == "相手フィールドのレベルX以上のユニット" )
				return Battle.Server.Ability.Ability_Target.RivalField_LevelXorMore;
			if (str == "相手フィールドのレベルX以下のユニット" )
				return Battle.Server.Ability.Ability_Target.RivalField_LevelXorUnder;
			// "相手フィールドのコストX以上の行動権を持つユニット" yields RivalActiveMonster_CostXorMore. The same text
			// with 選択 appended further down yields ChoiceRivalActiveMonster_CostXorMore, so that
			// one-word suffix decides between the two.
			if (str == "相手フィールドのコストX以上の行動権を持つユニット" )
				return Battle.Server.Ability.Ability_Target.RivalActiveMonster_CostXorMore;
			if (str == "相手フィールドのコストX以下の行動権を持つユニット" )
				return Battle.Server.Ability.Ability_Target.RivalActiveMonster_CostXorUnder;
			


			if (str == "自身以外の全ユニット" )
				return Battle.Server.Ability.Ability_Target.OtherMonster;
			if (str == "自ユニットをX体選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceMyMonsterX;
			if (str == "自フィールドのX属性ユニットを1体選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceMyField_ElementX;
			if (str == "自ユニットor自プレイヤーをX体選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceMyMonsterOrMyPlayerX;
			// The three hand-selection keys differ only in their count wording, "X枚選択", "X枚まで選択"
			// and "好きなだけ選択". They yield ChoiceMyHandX, ChoiceMyHandUpToX and ChoiceMyHandLikeNum.
			if (str == "自分の手札X枚選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceMyHandX;
			if (str == "自分の手札X枚まで選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceMyHandUpToX;
			if (str == "自分の手札好きなだけ選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceMyHandLikeNum;
			// "自分の捨て山からX枚選択" yields ChoiceMyTrashX. "自分の捨て山からユニットをX枚選択" further down is a separate
			// key that yields ChoiceMyTrash_UnitX.
			if (str == "自分の捨て山からX枚選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceMyTrashX;
			if (str == "相手ユニットをX体選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceRivalMonsterX;
			if (str == "相手フィールドの行動済みユニット選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceRivalNonActiveMonster;
			if (str == "相手フィールドのレベルX以上のユニット1体選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceRivalMonsterLevelXorMore;
			if (str == "相手フィールドのレベルX以下のユニット1体選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceRivalMonsterLevelXorUnder;
			if (str == "相手フィールドのコストX以上の行動権を持つユニット選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceRivalActiveMonster_CostXorMore;
			if (str == "相手フィールドのコストX以下の行動権を持つユニット選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceRivalActiveMonster_CostXorUnder;
			// This key ends in 選ぶ, whereas many neighbours end in 選択. Both verbs appear among the
			// keys, and each label must use the same verb as its key.
			if (str == "自身のX種族のユニットをY体選ぶ" )
				return Battle.Server.Ability.Ability_Target.ChoiceMyField_RaceXSelectY;
			if (str == "自身の効果を持たないユニットをX体選ぶ" )
				return Battle.Server.Ability.Ability_Target.ChoiceMyNonAbilityMonsterX;
			if (str == "相手のX種族のユニットをY体選ぶ" )
				return Battle.Server.Ability.Ability_Target.ChoiceRivalField_RaceXSelectY;
			if (str == "X属性以外のユニットをY体選ぶ" )
				return Battle.Server.Ability.Ability_Target.ChoiceField_ElementXOutsideSelectY;
			if (str == "X種族以外のユニットをY体選ぶ" )
				return Battle.Server.Ability.Ability_Target.ChoiceField_RaceXOutsideSelectY;
			if (str == "自分フィールドのBPがXのユニットをY体選ぶ" ) 
				return Battle.Server.Ability.Ability_Target.ChoiceMyField_BpXSelectY;
			if (str == "相手フィールドのBPがXのユニットをY体選ぶ" )
				return Battle.Server.Ability.Ability_Target.ChoiceRivalField_BpXSelectY;
			if (str == "全体フィールドのBPがXのユニットをY体選ぶ" )
				return Battle.Server.Ability.Ability_Target.ChoiceField_BpXSelectY;
			if (str == "自分の捨て山からユニットをX枚選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceMyTrash_UnitX;
			if (str == "相手の手札をX枚選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceRivalHandX;
			if (str == "自分のデッキからX枚選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceMyDeckX;
			if (str == "相手フィールドのコストX以下をY体選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceRivalField_CostXUnderSelectY;
			if (str == "全体フィールドのコストX以下をY体選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceAllField_CostXUnderSelectY;
			// This key is the next key's text with Zユニット以外の inserted. Both include the half-width
			// "(重複あり)", and both are matched as whole strings.
			if (str == "XフィールドのZユニット以外のユニットをランダムでY回選択(重複あり)" )
				return Battle.Server.Ability.Ability_Target.RandomChoice_XFiled_SelectY_ZOutside;
			if (str == "XフィールドのユニットをランダムでY回選択(重複あり)" )
				return Battle.Server.Ability.Ability_Target.RandomChoice_XFiled_SelectY;
			if (str == "Xフィールドの自身以外のユニットをY体選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceXfiled_SelectY_OtherMonster;
			if (str == "攻撃したユニット以外のXフィールドのユニットをY体選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceXField_SelectY_AttackMonsterOutside;
			if (str == "発動要因のユニットとXフィールドのユニットをY体選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceXField_SelectY_AndTriggerMonster;
			if (str == "XフィールドのユニットをY体選ぶ" )
				return Battle.Server.Ability.Ability_Target.ChoiceXField_SelectY;
			if (str == "Xフィールドの行動権を持たないユニットをY体選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceXField_SelectY_NonActiveMonster;
			if (str == "全体フィールドのレベルX以下のユニットをY体選択" ) 
				return Battle.Server.Ability.Ability_Target.ChoiceAllField_LevelXUnder_SelectY;
			if (str == "全体フィールドのレベルX以上のユニットをY体選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceAllField_LevelXMore_SelectY;
			if (str == "自分の戦闘中のユニット以外のXフィールドのユニットをY体選択" ) 
				return Battle.Server.Ability.Ability_Target.ChoiceXField_MyBattleMonsterOutside_SelectY;
			if (str == "相手フィールドのX属性以外のユニットをY体選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceRivalField_ExeptXElement_SelectY;
			if (str == "相手フィールドのレベルX以上の行動権を持たないユニットをY体選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceRivalField_LevelXMoreAndNonActiveMonsterSelectY;
			if (str == "攻撃したユニット以外のXフィールドの行動権を持つユニットをY体選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceXField_SelectY_ActiveMonster_AttackMonsterOutside;
			
			// "XフィールドのレベルY以上のユニット" has no selection verb and yields XField_LevelYorMore. It is
			// distinct from the selection key "全体フィールドのレベルX以上のユニットをY体選択" above.
			if (str == "XフィールドのレベルY以上のユニット" )
				return Battle.Server.Ability.Ability_Target.XField_LevelYorMore;
			if (str == "XフィールドのレベルY以下のユニット" )
				return Battle.Server.Ability.Ability_Target.XField_LevelYorUnder;
			if (str == "全体フィールドのX属性Y種族のユニット" ) 
				return Battle.Server.Ability.Ability_Target.AllField_ElementXRaceY;
			if (str == "全体フィールドのX属性以外のY種族のユニット" )
				return Battle.Server.Ability.Ability_Target.AllField_RaceYMonsterExceptElementX;
			if (str == "自フィールドのユニットをランダムでX体" )
				return Battle.Server.Ability.Ability_Target.MyField_RandomX;
			if (str == "自フィールドのX種族Yレベルのユニット" ) 
				return Battle.Server.Ability.Ability_Target.MyField_RaceXLevelY;
			if (str == "相手の捨て山をX枚選択" ) 
				return Battle.Server.Ability.Ability_Target.ChoiceRivalTrashX;
			if (str == "カード自体" )
				return Battle.Server.Ability.Ability_Target.MySelfVerCard;
			if (str == "自フィールドのX種族の数だけYプレイヤーのユニットを選択" ) 
				return Battle.Server.Ability.Ability_Target.ChoiceYPlayerMonster_NumOfMyFieldXRace;
			if (str == "相手フィールドのコストX以上をY体選択" ) 
				return Battle.Server.Ability.Ability_Target.ChoiceRivalField_CostXorMoreSelectY;
			if (str == "自分の消滅カードからX枚選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceMyExclusionX;
			if (str == "自分の捨て山のコストX以下のY属性ユニットを1枚選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceMyTrash_CostXorUnderYElement;
			if (str == "自分の捨て山のコストX以下のY属性ユニットを1枚ランダム選択" ) 
				return Battle.Server.Ability.Ability_Target.RandomChoiceMyTrash_CostXorUnderYElement;
			if (str == "ターゲットカード" )
				return Battle.Server.Ability.Ability_Target.TargetCard;
			if (str == "XフィールドのYZ状態のユニット" )
				return Battle.Server.Ability.Ability_Target.XField_YZStatusMonster;
			// The label says トリガーゾーン, while the returned member is ChoiceXPlayerReserveY. The
			// efficacy method likewise maps "トリガーゾーンの対象カードを捨てる" to ReserveTargetToTrash, whereas
			// other keys use 準備ゾーン for Reserve members.
			if (str == "XプレイヤーのトリガーゾーンをY枚選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceXPlayerReserveY;
			if (str == "自分の捨て山のコストXYのZ種族ユニットを1枚ランダム選択" )
				return Battle.Server.Ability.Ability_Target.RandomChoiceMyTrash_CostXYAndZRace;
			if (str == "相手の捨て山のコストXYのZ種族ユニットを1枚ランダム選択" )
				return Battle.Server.Ability.Ability_Target.RandomChoiceRivalTrash_CostXYAndZRace;
			if (str == "Xプレイヤーの手札のYカテゴリーのカードをZ枚ランダム選択" )
				return Battle.Server.Ability.Ability_Target.XPlayerHandYCategory_RandomZ;
			if (str == "XプレイヤーのデッキトップからY枚の中からZ枚選ぶ" )
				return Battle.Server.Ability.Ability_Target.ChoiceXPlayerDeckTopY_SelectZ;
			if (str == "自フィールドのX種族の数だけYプレイヤーのユニットをランダム選択" ) 
				return Battle.Server.Ability.Ability_Target.RandomChoiceYPlayerMonster_NumOfMyFieldXRace;
			// This key ends with フィールドの余剰分. The next two keys are the own-trash and opponent-trash
			// forms ending in ランダムでB枚選択. The letters X, Y, Z, A and B all stay literal in the
			// labels.
			if (str == "自分の捨て山のX属性Y種族のコストZAのユニットカードをフィールドの余剰分ランダム選択" ) 
				return Battle.Server.Ability.Ability_Target.RandomChoiceMyTrash_XElement_YRace_ZCostA_FromRestOfField;
			if (str == "自分の捨て山からX属性Y種族コストZAのユニットカードをランダムでB枚選択" ) 
				return Battle.Server.Ability.Ability_Target.RandomChoiceMyTrashB_XElement_YRace_ZCostA;
			if (str == "相手の捨て山からX属性Y種族コストZAのユニットカードをランダムでB枚選択" )
				return Battle.Server.Ability.Ability_Target.RandomChoiceRivalTrashB_XElement_YRace_ZCostA;
			if (str == "XフィールドのコストYZユニットをA体選択" ) 
				return Battle.Server.Ability.Ability_Target.ChoiceXFieldMonsterA_YCostZ;
			if (str == "XフィールドのコストYZユニットをA体ランダム選択" )
				return Battle.Server.Ability.Ability_Target.RandomChoiceXFieldMonsterA_YCostZ;
			if (str == "Xプレイヤーの捨て山からY枚ランダムで選択" ) 
				return Battle.Server.Ability.Ability_Target.RandomChoiceXPlayerTrashY;
			// Keys of the form "XプレイヤーがYプレイヤーの…からZ枚選択" take two player placeholders. Their hand,
			// trash and field forms yield XPlayerChoiceYPlayerHandZ, XPlayerChoiceYPlayerTrashZ
			// and XPlayerChoiceYPlayerFieldMonsterZ.
			if (str == "XプレイヤーがYプレイヤーの手札からZ枚選択" ) 
				return Battle.Server.Ability.Ability_Target.XPlayerChoiceYPlayerHandZ;
			if (str == "XプレイヤーがYプレイヤーの捨て山からZ枚選択" )
				return Battle.Server.Ability.Ability_Target.XPlayerChoiceYPlayerTrashZ;
			if (str == "XプレイヤーがYプレイヤーのユニットをZ体選択" )
				return Battle.Server.Ability.Ability_Target.XPlayerChoiceYPlayerFieldMonsterZ;
			if (str == "Xプレイヤーのデッキから発動要因と同じカードをY枚対象にする" )
				return Battle.Server.Ability.Ability_Target.RandomChoiceSameTriggerCardY_FromXPlayerDeck;
			// This key is the key for RandomChoiceMyTrashB_XElement_YRace_ZCostA with "_特殊召喚"
			// appended. Because matching is whole-string, the shorter key never captures it, and
			// the relative order of the two tests does not matter.
			if (str == "自分の捨て山からX属性Y種族コストZAのユニットカードをランダムでB枚選択_特殊召喚" )
				return Battle.Server.Ability.Ability_Target.RandomChoiceMyTrashB_XElement_YRace_ZCostA_AbilitySummon;
			// The deck key includes the half-width "(進化を含まない)" and "コストZA". The related keys
			// further down, one with "コストZ以上A以下" and one with "_特殊召喚" appended, are separate
			// entries.
			if (str == "ランダムに自分のデッキからX属性Y種族コストZAのユニット(進化を含まない)をB枚選択") 
				return Battle.Server.Ability.Ability_Target.RandomChoiceMyDeck_XElement_YRace_ZCostA;
			if (str == "XプレイヤーのライフYのコストのユニットをZ体選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceZMonster_XPlayerLifeYConst;
			if (str == "自分のデッキからX種族コストYZのユニットをA体選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceMyDeck_XRace_YZCost_ASelect;
			if (str == "XフィールドのBPYZのユニットを選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceXFieldMonster_BpYZ;
			// This key writes "Xプレイヤ" without the long-vowel mark that other keys have in プレイヤー,
			// so data must spell it the same way to match.
			if (str == "Xプレイヤの捨て山からYカテゴリーのカードをZ枚選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceXPlayerTrash_YCategory_ZCount;
			if (str == "XフィールドのY属性ユニットをZ体選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceXField_YElement_ZSelect;
			if (str == "Xフィールドから発動要因と同様の種族のコストYZユニットをA体選択" )
				return Battle.Server.Ability.Ability_Target.ChoiceXField_SameTriggerCard_CostYZ_ASelect;
			if (str == "Xプレイヤーのデッキから発動要因と同様の種族をランダムにY体選択" )
				return Battle.Server.Ability.Ability_Target.RandomChoiceXPlayerDeck_SameTriggerCard_YSelect;
			if (str == "Xフィールドの選択したY体以外を対象にする" )
				return Battle.Server.Ability.Ability_Target.ChoiceXFieldMonster_YSelect_Mismatch;
			// The leading X in this key is the full-width letter Ｘ, unlike the half-width X
			// elsewhere. A label with a half-width X does not match and ends as No.
			if (str == "Ｘプレイヤーの捨て山から発動要因と同じカードをY枚選択する" )
				return Battle.Server.Ability.Ability_Target.ChoiceXPlayerTrash_SameTriggerCard_YSelect;
			if (str == "Xプレイヤーの手札のY種族のカードをZ枚ランダム選択" )
				return Battle.Server.Ability.Ability_Target.RandomChoiceXPlayerHand_YRace_ZSelect;
			if (str == "ランダムに自分のデッキからX属性Y種族コストZ以上A以下のユニット(進化を含まない)をB枚選択" )
				return Battle.Server.Ability.Ability_Target.RandomChoiceMyDeck_XElement_YRace_CostZOverAUnder;
			if (str == "XプレイヤーのデッキからY枚ランダムで選択" )
				return Battle.Server.Ability.Ability_Target.RandomChoiceXPlayerDeck_YSelect;
			// This is the ranged-cost deck key above with "_特殊召喚" appended. It returns the
			// _AbilitySummon member of that family, and, like the trash pair, neither key can
			// match the other.
			if (str == "ランダムに自分のデッキからX属性Y種族コストZ以上A以下のユニット(進化を含まない)をB枚選択_特殊召喚" )
				return Battle.Server.Ability.Ability_Target.RandomChoiceMyDeck_XElement_YRace_CostZOveraUnder_AbilitySummon;
			// Reached after every target key fails, including null and empty input. It logs the
			// label with the static AbilityId and AbilityName and returns No, the same value as
			// "なし".
			Debug.Log("Error !!! Not Found Ability Target [" + str	+ "] ID[" + AbilityId + "] " + AbilityName);
			return Battle.Server.Ability.Ability_Target.No;
		}

		/// <summary>
		/// Alralin.Modules.StaticData.Types.AbilityTarget
		/// to
		/// Battle.Server.Ability.Ability_Target
		/// </summary>
		/// <param name="target"></param>
		/// <returns></returns>
		public static Battle.Server.Ability.Ability_Target ConvertAbilityTarget(Alralin.Modules.StaticData.Types.AbilityTarget target)
		{
			//	なし
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.No)
				return Battle.Server.Ability.Ability_Target.No;
			//	自分自身
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.Myself)
				return Battle.Server.Ability.Ability_Target.Myself;
			//	ターゲット
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.TriggerMonster)
				return Battle.Server.Ability.Ability_Target.TriggerMonster;
			//	両プレイヤー
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.BothPlayer)
				return Battle.Server.Ability.Ability_Target.BothPlayer;
			//	自プレイヤー
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.MyPlayer)
				return Battle.Server.Ability.Ability_Target.MyPlayer;
			//	相手プレイヤー
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RivalPlayer)
				return Battle.Server.Ability.Ability_Target.RivalPlayer;
			//	場のすべてのユニット
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.AllFieldMonster)
				return Battle.Server.Ability.Ability_Target.AllFieldMonster;
			//	自フィールド全体
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.MyField)
				return Battle.Server.Ability.Ability_Target.MyField;
			//	相手フィールド全体
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RivalField)
				return Battle.Server.Ability.Ability_Target.RivalField;
			//	自分の戦闘ユニット
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.MyBattleMonster)
				return Battle.Server.Ability.Ability_Target.MyBattleMonster;
			//	相手の戦闘ユニット
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RivalBattleMonster)
				return Battle.Server.Ability.Ability_Target.RivalBattleMonster;
			//	自フィールドのX属性ユニット
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.MyField_ElementX)
				return Battle.Server.Ability.Ability_Target.MyField_ElementX;
			//	相手フィールドのユニットをランダムでX体
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RivalField_RandomX)
				return Battle.Server.Ability.Ability_Target.RivalField_RandomX;
			//	相手フィールドのユニットをランダムでX体重複あり
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RivalField_RandomXOverlap)
				return Battle.Server.Ability.Ability_Target.RivalField_RandomXOverlap;
			//	相手フィールドの行動権を持つユニット
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RivalField_ActiveMonster)
				return Battle.Server.Ability.Ability_Target.RivalField_ActiveMonster;
			//	相手フィールドの行動権のあるユニットランダムX体
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RivalField_ActiveMonster_RandomX)
				return Battle.Server.Ability.Ability_Target.RivalField_ActiveMonster_RandomX;
			//	相手フィールドの行動済みユニット
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RivalField_NonActiveMonster)
				return Battle.Server.Ability.Ability_Target.RivalField_NonActiveMonster;
			//	XフィールドのBPが一番Yなユニット
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.SelectXFieldMonster_HighAndLowBp)
				return Battle.Server.Ability.Ability_Target.SelectXFieldMonster_HighAndLowBp;
			//	相手フィールドのBPX以上のユニット
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceRivalMonster_BpXorMore)
				return Battle.Server.Ability.Ability_Target.ChoiceRivalMonster_BpXorMore;
			//	相手フィールドのBPX以下のユニット
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RivalMonster_BpXorUnder)
				return Battle.Server.Ability.Ability_Target.RivalMonster_BpXorUnder;
			//	相手フィールドのレベルX以上のユニット
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RivalField_LevelXorMore)
				return Battle.Server.Ability.Ability_Target.RivalField_LevelXorMore;
			//	相手フィールドのレベルX以下のユニット
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RivalField_LevelXorUnder)
				return Battle.Server.Ability.Ability_Target.RivalField_LevelXorUnder;
			//	相手フィールドのコストX以上の行動権を持つユニット
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RivalActiveMonster_CostXorMore)
				return Battle.Server.Ability.Ability_Target.RivalActiveMonster_CostXorMore;
			//	相手フィールドのコストX以下の行動権を持つユニット
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RivalActiveMonster_CostXorUnder)
				return Battle.Server.Ability.Ability_Target.RivalActiveMonster_CostXorUnder;
			//	自身以外の全ユニット
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.OtherMonster)
				return Battle.Server.Ability.Ability_Target.OtherMonster;
			//	自ユニットをX体選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceMyMonsterX)
				return Battle.Server.Ability.Ability_Target.ChoiceMyMonsterX;
			//	自フィールドのX属性ユニットを1体選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceMyField_ElementX)
				return Battle.Server.Ability.Ability_Target.ChoiceMyField_ElementX;
			//	自ユニットor自プレイヤーをX体選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceMyMonsterOrMyPlayerX)
				return Battle.Server.Ability.Ability_Target.ChoiceMyMonsterOrMyPlayerX;
			//	自分の手札X枚選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceMyHandX)
				return Battle.Server.Ability.Ability_Target.ChoiceMyHandX;
			//	自分の手札X枚まで選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceMyHandUpToX)
				return Battle.Server.Ability.Ability_Target.ChoiceMyHandUpToX;
			//	自分の手札好きなだけ選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceMyHandLikeNum)
				return Battle.Server.Ability.Ability_Target.ChoiceMyHandLikeNum;
			//	自分の捨て山からX枚選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceMyTrashX)
				return Battle.Server.Ability.Ability_Target.ChoiceMyTrashX;
			//	相手ユニットをX体選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceRivalMonsterX)
				return Battle.Server.Ability.Ability_Target.ChoiceRivalMonsterX;
			//	相手フィールドの行動済みユニット選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceRivalNonActiveMonster)
				return Battle.Server.Ability.Ability_Target.ChoiceRivalNonActiveMonster;
			//	相手フィールドのレベルX以上のユニット1体選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceRivalMonsterLevelXorMore)
				return Battle.Server.Ability.Ability_Target.ChoiceRivalMonsterLevelXorMore;
			//	相手フィールドのレベルX以下のユニット1体選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceRivalMonsterLevelXorUnder)
				return Battle.Server.Ability.Ability_Target.ChoiceRivalMonsterLevelXorUnder;
			//	相手フィールドのコストX以上の行動権を持つユニット選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceRivalActiveMonster_CostXorMore)
				return Battle.Server.Ability.Ability_Target.ChoiceRivalActiveMonster_CostXorMore;
			//	相手フィールドのコストX以下の行動権を持つユニット選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceRivalActiveMonster_CostXorUnder)
				return Battle.Server.Ability.Ability_Target.ChoiceRivalActiveMonster_CostXorUnder;
			//	自身のX種族のユニットをY体選ぶ
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceMyField_RaceXSelectY)
				return Battle.Server.Ability.Ability_Target.ChoiceMyField_RaceXSelectY;
			//	自身の効果を持たないユニットをX体選ぶ
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceMyNonAbilityMonsterX)
				return Battle.Server.Ability.Ability_Target.ChoiceMyNonAbilityMonsterX;
			//	相手のX種族のユニットをY体選ぶ
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceRivalField_RaceXSelectY)
				return Battle.Server.Ability.Ability_Target.ChoiceRivalField_RaceXSelectY;
			//	X属性以外のユニットをY体選ぶ
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceField_ElementXOutsideSelectY)
				return Battle.Server.Ability.Ability_Target.ChoiceField_ElementXOutsideSelectY;
			//	X種族以外のユニットをY体選ぶ
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceField_RaceXOutsideSelectY)
				return Battle.Server.Ability.Ability_Target.ChoiceField_RaceXOutsideSelectY;
			//	自分フィールドのBPがXのユニットをY体選ぶ
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceMyField_BpXSelectY)
				return Battle.Server.Ability.Ability_Target.ChoiceMyField_BpXSelectY;
			//	相手フィールドのBPがXのユニットをY体選ぶ
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceRivalField_BpXSelectY)
				return Battle.Server.Ability.Ability_Target.ChoiceRivalField_BpXSelectY;
			//	全体フィールドのBPがXのユニットをY体選ぶ
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceField_BpXSelectY)
				return Battle.Server.Ability.Ability_Target.ChoiceField_BpXSelectY;
			//	自分の捨て山からユニットをX枚選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceMyTrash_UnitX)
				return Battle.Server.Ability.Ability_Target.ChoiceMyTrash_UnitX;
			//	相手の手札をX枚選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceRivalHandX)
				return Battle.Server.Ability.Ability_Target.ChoiceRivalHandX;
			//	自分のデッキからX枚選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceMyDeckX)
				return Battle.Server.Ability.Ability_Target.ChoiceMyDeckX;
			//	相手フィールドのコストX以下をY体選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceRivalField_CostXUnderSelectY)
				return Battle.Server.Ability.Ability_Target.ChoiceRivalField_CostXUnderSelectY;
			//	全体フィールドのコストX以下をY体選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceAllField_CostXUnderSelectY)
				return Battle.Server.Ability.Ability_Target.ChoiceAllField_CostXUnderSelectY;
			//	XフィールドのZユニット以外のユニットをランダムでY回選択(重複あり)
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RandomChoice_XFiled_SelectY_ZOutside)
				return Battle.Server.Ability.Ability_Target.RandomChoice_XFiled_SelectY_ZOutside;
			//	XフィールドのユニットをランダムでY回選択(重複あり)
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RandomChoice_XFiled_SelectY)
				return Battle.Server.Ability.Ability_Target.RandomChoice_XFiled_SelectY;
			//	Xフィールドの自身以外のユニットをY体選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceXfiled_SelectY_OtherMonster)
				return Battle.Server.Ability.Ability_Target.ChoiceXfiled_SelectY_OtherMonster;
			//	攻撃したユニット以外のXフィールドのユニットをY体選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceXField_SelectY_AttackMonsterOutside)
				return Battle.Server.Ability.Ability_Target.ChoiceXField_SelectY_AttackMonsterOutside;
			//	発動要因のユニットとXフィールドのユニットをY体選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceXField_SelectY_AndTriggerMonster)
				return Battle.Server.Ability.Ability_Target.ChoiceXField_SelectY_AndTriggerMonster;
			//	XフィールドのユニットをY体選ぶ
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceXField_SelectY)
				return Battle.Server.Ability.Ability_Target.ChoiceXField_SelectY;
			//	Xフィールドの行動権を持たないユニットをY体選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceXField_SelectY_NonActiveMonster)
				return Battle.Server.Ability.Ability_Target.ChoiceXField_SelectY_NonActiveMonster;
			//	全体フィールドのレベルX以下のユニットをY体選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceAllField_LevelXUnder_SelectY)
				return Battle.Server.Ability.Ability_Target.ChoiceAllField_LevelXUnder_SelectY;
			//	全体フィールドのレベルX以上のユニットをY体選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceAllField_LevelXMore_SelectY)
				return Battle.Server.Ability.Ability_Target.ChoiceAllField_LevelXMore_SelectY;
			//	自分の戦闘中のユニット以外のXフィールドのユニットをY体選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceXField_MyBattleMonsterOutside_SelectY)
				return Battle.Server.Ability.Ability_Target.ChoiceXField_MyBattleMonsterOutside_SelectY;
			//	相手フィールドのX属性以外のユニットをY体選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceRivalField_ExeptXElement_SelectY)
				return Battle.Server.Ability.Ability_Target.ChoiceRivalField_ExeptXElement_SelectY;
			//	相手フィールドのレベルX以上の行動権を持たないユニットをY体選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceRivalField_LevelXMoreAndNonActiveMonsterSelectY)
				return Battle.Server.Ability.Ability_Target.ChoiceRivalField_LevelXMoreAndNonActiveMonsterSelectY;
			//	攻撃したユニット以外のXフィールドの行動権を持つユニットをY体選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceXField_SelectY_ActiveMonster_AttackMonsterOutside)
				return Battle.Server.Ability.Ability_Target.ChoiceXField_SelectY_ActiveMonster_AttackMonsterOutside;
			//	XフィールドのレベルY以上のユニット
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.XField_LevelYorMore)
				return Battle.Server.Ability.Ability_Target.XField_LevelYorMore;
			//	XフィールドのレベルY以下のユニット
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.XField_LevelYorUnder)
				return Battle.Server.Ability.Ability_Target.XField_LevelYorUnder;
			//	全体フィールドのX属性Y種族のユニット
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.AllField_ElementXRaceY)
				return Battle.Server.Ability.Ability_Target.AllField_ElementXRaceY;
			//	全体フィールドのX属性以外のY種族のユニット
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.AllField_RaceYMonsterExceptElementX)
				return Battle.Server.Ability.Ability_Target.AllField_RaceYMonsterExceptElementX;
			//	自フィールドのユニットをランダムでX体
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.MyField_RandomX)
				return Battle.Server.Ability.Ability_Target.MyField_RandomX;
			//	自フィールドのX種族Yレベルのユニット
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.MyField_RaceXLevelY)
				return Battle.Server.Ability.Ability_Target.MyField_RaceXLevelY;
			//	相手の捨て山をX枚選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceRivalTrashX)
				return Battle.Server.Ability.Ability_Target.ChoiceRivalTrashX;
			//	カード自体
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.MySelfVerCard)
				return Battle.Server.Ability.Ability_Target.MySelfVerCard;
			//	自フィールドのX種族の数だけYプレイヤーのユニットを選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceYPlayerMonster_NumOfMyFieldXRace)
				return Battle.Server.Ability.Ability_Target.ChoiceYPlayerMonster_NumOfMyFieldXRace;
			//	相手フィールドのコストX以上をY体選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceRivalField_CostXorMoreSelectY)
				return Battle.Server.Ability.Ability_Target.ChoiceRivalField_CostXorMoreSelectY;
			//	自分の消滅カードからX枚選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceMyExclusionX)
				return Battle.Server.Ability.Ability_Target.ChoiceMyExclusionX;
			//	自分の捨て山のコストX以下のY属性ユニットを1枚選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceMyTrash_CostXorUnderYElement)
				return Battle.Server.Ability.Ability_Target.ChoiceMyTrash_CostXorUnderYElement;
			//	自分の捨て山のコストX以下のY属性ユニットを1枚ランダム選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RandomChoiceMyTrash_CostXorUnderYElement)
				return Battle.Server.Ability.Ability_Target.RandomChoiceMyTrash_CostXorUnderYElement;
			//	ターゲットカード
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.TargetCard)
				return Battle.Server.Ability.Ability_Target.TargetCard;
			//	XフィールドのYZ状態のユニット
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.XField_YZStatusMonster)
				return Battle.Server.Ability.Ability_Target.XField_YZStatusMonster;
			//	XプレイヤーのトリガーゾーンをY枚選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceXPlayerReserveY)
				return Battle.Server.Ability.Ability_Target.ChoiceXPlayerReserveY;
			//	自分の捨て山のコストXYのZ種族ユニットを1枚ランダム選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RandomChoiceMyTrash_CostXYAndZRace)
				return Battle.Server.Ability.Ability_Target.RandomChoiceMyTrash_CostXYAndZRace;
			//	相手の捨て山のコストXYのZ種族ユニットを1枚ランダム選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RandomChoiceRivalTrash_CostXYAndZRace)
				return Battle.Server.Ability.Ability_Target.RandomChoiceRivalTrash_CostXYAndZRace;
			//	Xプレイヤーの手札のYカテゴリーのカードをZ枚ランダム選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.XPlayerHandYCategory_RandomZ)
				return Battle.Server.Ability.Ability_Target.XPlayerHandYCategory_RandomZ;
			//	XプレイヤーのデッキトップからY枚の中からZ枚選ぶ
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceXPlayerDeckTopY_SelectZ)
				return Battle.Server.Ability.Ability_Target.ChoiceXPlayerDeckTopY_SelectZ;
			//	自フィールドのX種族の数だけYプレイヤーのユニットをランダム選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RandomChoiceYPlayerMonster_NumOfMyFieldXRace)
				return Battle.Server.Ability.Ability_Target.RandomChoiceYPlayerMonster_NumOfMyFieldXRace;
			//	自分の捨て山のX属性Y種族のコストZAのユニットカードをフィールドの余剰分ランダム選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RandomChoiceMyTrash_XElement_YRace_ZCostA_FromRestOfField)
				return Battle.Server.Ability.Ability_Target.RandomChoiceMyTrash_XElement_YRace_ZCostA_FromRestOfField;
			//	自分の捨て山からX属性Y種族コストZAのユニットカードをランダムでB枚選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RandomChoiceMyTrashB_XElement_YRace_ZCostA)
				return Battle.Server.Ability.Ability_Target.RandomChoiceMyTrashB_XElement_YRace_ZCostA;
			//	相手の捨て山からX属性Y種族コストZAのユニットカードをランダムでB枚選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RandomChoiceRivalTrashB_XElement_YRace_ZCostA)
				return Battle.Server.Ability.Ability_Target.RandomChoiceRivalTrashB_XElement_YRace_ZCostA;
			//	XフィールドのコストYZユニットをA体選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceXFieldMonsterA_YCostZ)
				return Battle.Server.Ability.Ability_Target.ChoiceXFieldMonsterA_YCostZ;
			//	XフィールドのコストYZユニットをA体ランダム選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RandomChoiceXFieldMonsterA_YCostZ)
				return Battle.Server.Ability.Ability_Target.RandomChoiceXFieldMonsterA_YCostZ;
			//	Xプレイヤーの捨て山からY枚ランダムで選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RandomChoiceXPlayerTrashY)
				return Battle.Server.Ability.Ability_Target.RandomChoiceXPlayerTrashY;
			//	XプレイヤーがYプレイヤーの手札からZ枚選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.XPlayerChoiceYPlayerHandZ)
				return Battle.Server.Ability.Ability_Target.XPlayerChoiceYPlayerHandZ;
			//	XプレイヤーがYプレイヤーの捨て山からZ枚選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.XPlayerChoiceYPlayerTrashZ)
				return Battle.Server.Ability.Ability_Target.XPlayerChoiceYPlayerTrashZ;
			//	XプレイヤーがYプレイヤーのユニットをZ体選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.XPlayerChoiceYPlayerFieldMonsterZ)
				return Battle.Server.Ability.Ability_Target.XPlayerChoiceYPlayerFieldMonsterZ;

			//	Xプレイヤーのデッキから発動要因と同じカードをY枚対象にする
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RandomChoiceSameTriggerCardY_FromXPlayerDeck)
				return Battle.Server.Ability.Ability_Target.RandomChoiceSameTriggerCardY_FromXPlayerDeck;
			//	自分の捨て山からX属性Y種族コストZAのユニットカードをランダムでB枚選択_特殊召喚
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RandomChoiceMyTrashB_XElement_YRace_ZCostA_AbilitySummon)
				return Battle.Server.Ability.Ability_Target.RandomChoiceMyTrashB_XElement_YRace_ZCostA_AbilitySummon;
			//	ランダムに自分のデッキからX属性Y種族コストZAのユニット(進化を含まない)をB枚選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RandomChoiceMyDeck_XElement_YRace_ZCostA)
				return Battle.Server.Ability.Ability_Target.RandomChoiceMyDeck_XElement_YRace_ZCostA;
			//	XプレイヤーのライフYのコストのユニットをZ体選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceZMonster_XPlayerLifeYConst)
				return Battle.Server.Ability.Ability_Target.ChoiceZMonster_XPlayerLifeYConst;
			//	自分のデッキからX種族コストYZのユニットをA体選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceMyDeck_XRace_YZCost_ASelect)
				return Battle.Server.Ability.Ability_Target.ChoiceMyDeck_XRace_YZCost_ASelect;
			//	XフィールドのBPYZのユニットを選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceXFieldMonster_BpYZ)
				return Battle.Server.Ability.Ability_Target.ChoiceXFieldMonster_BpYZ;
			//	Xプレイヤの捨て山からYカテゴリーのカードをZ枚選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceXPlayerTrash_YCategory_ZCount)
				return Battle.Server.Ability.Ability_Target.ChoiceXPlayerTrash_YCategory_ZCount;
			//	XフィールドのY属性ユニットをZ体選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceXField_YElement_ZSelect)
				return Battle.Server.Ability.Ability_Target.ChoiceXField_YElement_ZSelect;
			//	Xフィールドから発動要因と同様の種族のコストYZユニットをA体選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceXField_SameTriggerCard_CostYZ_ASelect)
				return Battle.Server.Ability.Ability_Target.ChoiceXField_SameTriggerCard_CostYZ_ASelect;
			//	Xプレイヤーのデッキから発動要因と同様の種族をランダムにY体選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RandomChoiceXPlayerDeck_SameTriggerCard_YSelect)
				return Battle.Server.Ability.Ability_Target.RandomChoiceXPlayerDeck_SameTriggerCard_YSelect;
			//	Xフィールドの選択したY体以外を対象にする
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceXFieldMonster_YSelect_Mismatch)
				return Battle.Server.Ability.Ability_Target.ChoiceXFieldMonster_YSelect_Mismatch;
			//	Ｘプレイヤーの捨て山から発動要因と同じカードをY枚選択する
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.ChoiceXPlayerTrash_SameTriggerCard_YSelect)
				return Battle.Server.Ability.Ability_Target.ChoiceXPlayerTrash_SameTriggerCard_YSelect;
			//	Xプレイヤーの手札のY種族のカードをZ枚ランダム選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RandomChoiceXPlayerHand_YRace_ZSelect)
				return Battle.Server.Ability.Ability_Target.RandomChoiceXPlayerHand_YRace_ZSelect;
			//	ランダムに自分のデッキからX属性Y種族コストZ以上A以下のユニット(進化を含まない)をB枚選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RandomChoiceMyDeck_XElement_YRace_CostZOverAUnder)
				return Battle.Server.Ability.Ability_Target.RandomChoiceMyDeck_XElement_YRace_CostZOverAUnder;

			//	XプレイヤーのデッキからY枚ランダムで選択
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RandomChoiceXPlayerDeck_YSelect)
				return Battle.Server.Ability.Ability_Target.RandomChoiceXPlayerDeck_YSelect;

			
			//	ランダムに自分のデッキからX属性Y種族コストZ以上A以下のユニット(進化を含まない)をB枚選択_特殊召喚
			if (target == Alralin.Modules.StaticData.Types.AbilityTarget.RandomChoiceMyDeck_XElement_YRace_CostZOveraUnder_AbilitySummon)
				return Battle.Server.Ability.Ability_Target.RandomChoiceMyDeck_XElement_YRace_CostZOveraUnder_AbilitySummon;
			
			// Reached when the StaticData AbilityTarget value has no branch above; each branch
			// there pairs a member with the same-named Ability_Target member. A target added to
			// the enums needs a branch here and a key in Str2AbilitTarget, or this path logs and
			// yields No.
			Debug.Log("Error !!! Not Found Ability Target [" + target + "] ID[" + AbilityId + "] " + AbilityName);
			// No matches the string method's fallback, so text data and enum data fail to the same
			// value.
			return Battle.Server.Ability.Ability_Target.No;
		}
		// -------------------------------------------------------------
		// アビリティエフェクト
		// -------------------------------------------------------------
		public static Battle.Server.Ability.Ability_Efficacy Str2AbilityEfficacy(string str)
		{
			// Efficacy labels are compared in order, and the first equal key returns. "効果なし"
			// yields NoEffect, which is also the fallback at the end. A misspelled efficacy label
			// therefore gives the same value as an explicit "no effect" and is reported only
			// through the log.
			if (str == "効果なし")
				return Battle.Server.Ability.Ability_Efficacy.NoEffect;
			if (str == "ターゲットの召喚酔い消し")
				return Battle.Server.Ability.Ability_Efficacy.SpeedAttackTgt;
			// The four arithmetic keys "ターゲットのBP加算", "…減算", "…乗算" and "…除算" differ only in their
			// final two characters. They yield AddBpTgt, SubBpTgt, MulBpTgt and DivBpTgt. Longer
			// keys that start with the same text, such as "ターゲットのBP加算、ターンエンド", are separate
			// entries.
			if (str == "ターゲットのBP加算")
				return Battle.Server.Ability.Ability_Efficacy.AddBpTgt;
			if (str == "ターゲットのBP減算")
				return Battle.Server.Ability.Ability_Efficacy.SubBpTgt;
			if (str == "ターゲットのBP乗算")
				return Battle.Server.Ability.Ability_Efficacy.MulBpTgt;
			if (str == "ターゲットのBP除算") 
				return Battle.Server.Ability.Ability_Efficacy.DivBpTgt;
			// "XorYorZ" in this key is literal half-width text; the method reads no values for X,
			// Y or Z.
			if (str == "ターゲットのBPXorYorZ加算")
				return Battle.Server.Ability.Ability_Efficacy.AddBpXorYorZ;

			
			// The asterisk in "手札*X分BP加算" is a literal half-width character. Some keys use * and
			// others use × for the same idea, for example "捨て札の特定の種族Xのカード枚数×Y分BP上昇", so labels
			// cannot be reduced to one symbol.
			if (str == "手札*X分BP加算")
				return Battle.Server.Ability.Ability_Efficacy.AddHandXBp;
			if (str == "捨て山*X分BP加算")
				return Battle.Server.Ability.Ability_Efficacy.AddTrashXBp;
			if (str == "捨て山のX属性カード数*Y分BP加算")
				return Battle.Server.Ability.Ability_Efficacy.AddBp_TrashXElementMulY;
			if (str == "捨て山のユニット数*X分BP加算")
				return Battle.Server.Ability.Ability_Efficacy.AddBp_TrashMonsterMulX;
			if (str == "プレイヤーの減少ライフ*X分BP加算")
				return Battle.Server.Ability.Ability_Efficacy.AddBp_LostLifeMulX;
			if (str == "Xプレイヤーダメージ後YBP加算")
				return Battle.Server.Ability.Ability_Efficacy.PlayerDamageX_AndAddBpY;
			if (str == "手札ランダムX枚捨て、BPY加算")
				return Battle.Server.Ability.Ability_Efficacy.DisCardRandomX_AndAddBpY;
			if (str == "手札をすべて捨て、対象のBPX加算")
				return Battle.Server.Ability.Ability_Efficacy.DisCardAll_AndAddBpXTgt;
			if (str == "手札を選んでX枚捨て、自身のBPY加算")
				return Battle.Server.Ability.Ability_Efficacy.DisCardX_AndAddBpY;
			if (str == "選択したカードのBP分BP加算")
				return Battle.Server.Ability.Ability_Efficacy.AddBp_ChoiceCardBp;
			// Keys from "ターゲットのBP加算、" onward attach a second clause after the ideographic comma 、,
			// which is part of each key.
			if (str == "ターゲットのBP加算、一時能力Y追加")
				return Battle.Server.Ability.Ability_Efficacy.AddBpAndAddAbilityY;
			if (str == "ターゲットのBP加算、行動権もちも選択できる")
				return Battle.Server.Ability.Ability_Efficacy.AddBp_AndCanSelectActiveMonster;
			if (str == "ターゲットのBP加算、ターンエンド")
				return Battle.Server.Ability.Ability_Efficacy.AddBpTgt_AndTurnEnd;
			if (str == "ターゲットのBP加算、タクティクスフェイズ終了")
				return Battle.Server.Ability.Ability_Efficacy.AddBpAndEndTactics;
			if (str == "ターゲットのBP減算、行動権消費")
				return Battle.Server.Ability.Ability_Efficacy.SubBp_AndSetNonActive;
			if (str == "ターゲットのBP減算、行動権は消費しない")
				return Battle.Server.Ability.Ability_Efficacy.SubBpTgt_NoUseActRight;
			if (str == "自フィールドにいるX属性ユニットの数*Y分BP減算")
				return Battle.Server.Ability.Ability_Efficacy.SubBp_MyFieldXElementMonsterMulY;
			// The action-right keys are distinct: "行動権復活" yields ReActive, "行動権消費" yields
			// DeleteActRight and "行動権を復活し、攻撃可能になる" yields ReActiveReAttackable. The later
			// "行動権を反転させる" yields ReverseActRight.
			if (str == "行動権復活")
				return Battle.Server.Ability.Ability_Efficacy.ReActive;
			if (str == "行動権消費") 
				return Battle.Server.Ability.Ability_Efficacy.DeleteActRight;
			if (str == "行動権もちも選択できる")
				return Battle.Server.Ability.Ability_Efficacy.CanSelectActiveMonster;
			if (str == "行動権を復活し、攻撃可能になる")
				return Battle.Server.Ability.Ability_Efficacy.ReActiveReAttackable;
			if (str == "レベルX上昇")
				return Battle.Server.Ability.Ability_Efficacy.LevelUpX;
			if (str == "貫通")
				return Battle.Server.Ability.Ability_Efficacy.Trample;
			if (str == "攻撃対象に選ばれない")
				return Battle.Server.Ability.Ability_Efficacy.NotSelectedAtkTgt;
			// The digit in "能力１の書き換え" is the full-width １, so a half-width 1 does not match. The
			// returned member is OverWriteAbility0param, whose name counts from 0 while the label
			// counts from 1. Other keys that mention 能力１, such as "能力１で対象にとった数分Xプレイヤーにライフダメージ",
			// also use the full-width digit.
			if (str == "能力１の書き換え")
				return Battle.Server.Ability.Ability_Efficacy.OverWriteAbility0param;
			if (str == "能力X追加") 
				return Battle.Server.Ability.Ability_Efficacy.AddAbilityX;
			// The removal keys are distinct: "ターゲットを撃破" yields KillTgt, "対象を消滅" yields DeleteTgt,
			// "対象を手札に戻す" yields BounceTgt, and later "対象を捨札に送る" yields TargetToTrash. Both 撃破 and
			// 破壊 appear in different keys.
			if (str == "ターゲットを撃破")
				return Battle.Server.Ability.Ability_Efficacy.KillTgt;
			if (str == "対象を消滅")
				return Battle.Server.Ability.Ability_Efficacy.DeleteTgt;
			if (str == "対象を手札に戻す")
				return Battle.Server.Ability.Ability_Efficacy.BounceTgt;
			if (str == "対象を防御不能にする")
				return Battle.Server.Ability.Ability_Efficacy.NotSelectBlock;
			if (str == "攻撃行動を行う")
				return Battle.Server.Ability.Ability_Efficacy.ForceActDuel;
			if (str == "攻撃可能であれば攻撃する")
				return Battle.Server.Ability.Ability_Efficacy.ForceAttack;
			if (str == "SPアビリティを発動する")
				return Battle.Server.Ability.Ability_Efficacy.UseSpAbility;
			if (str == "マナ増加")
				return Battle.Server.Ability.Ability_Efficacy.AddMana;
			// "カードドロー" yields DrawCard. "カードをX枚ドロー" near the end yields DrawCard_XSelect, and
			// "カードドロー、トリガーカード時もう一枚ドロー" yields CardDrawAndExDrawTrigger; all three are separate
			// whole-string keys.
			if (str == "カードドロー")
				return Battle.Server.Ability.Ability_Efficacy.DrawCard;
			if (str == "ユニットカードをドロー")
				return Battle.Server.Ability.Ability_Efficacy.DrawMonsterOrEvoCard;
			if (str == "進化カードをX枚ドロー")
				return Battle.Server.Ability.Ability_Efficacy.DrawEvoX;
			if (str == "トリガーカードをX枚ドロー")
				return Battle.Server.Ability.Ability_Efficacy.DrawTriggerX;
			if (str == "インターセプトカードをX枚ドロー")
				return Battle.Server.Ability.Ability_Efficacy.DrawInterceptX;
			if (str == "タクティクスカードをX枚ドロー")
				return Battle.Server.Ability.Ability_Efficacy.DrawTacticsX;
			if (str == "手札をX枚入れ替え")
				return Battle.Server.Ability.Ability_Efficacy.DisCardXDrawX;
			if (str == "カードドロー、トリガーカード時もう一枚ドロー")
				return Battle.Server.Ability.Ability_Efficacy.CardDrawAndExDrawTrigger;
			if (str == "カードドロー、進化カード時もう一枚ドロー")
				return Battle.Server.Ability.Ability_Efficacy.CardDrawAndExDrawEvo;
			if (str == "X属性のインターセプトカードをY枚ドロー") 
				return Battle.Server.Ability.Ability_Efficacy.DrawXElementInterceptY;
			if (str == "X属性のユニットカードをY枚ドロー")
				return Battle.Server.Ability.Ability_Efficacy.DrawXElementMonsterY;
			if (str == "捨て山からランダムX枚手札に戻す")
				return Battle.Server.Ability.Ability_Efficacy.Back2HandTrashRandomX;
			if (str == "捨て山の上からX枚手札へ移動")
				return Battle.Server.Ability.Ability_Efficacy.TrashToHandTopOfX;
			if (str == "捨て山からX枚選び、手札に戻す")
				return Battle.Server.Ability.Ability_Efficacy.TrashToHandX;
			if (str == "捨て山からユニットカードをランダムX枚手札に戻す") 
				return Battle.Server.Ability.Ability_Efficacy.TrashToHandMonsterRandomX;
			if (str == "捨て山からトリガーカードをランダムX枚手札に戻す")
				return Battle.Server.Ability.Ability_Efficacy.TrashToHandTriggerRandomX;
			if (str == "捨て山からインターセプトカードをランダムX枚手札に戻す")
				return Battle.Server.Ability.Ability_Efficacy.TrashToHandInterceptRandomX;
			// "プレイヤーにダメージ" yields PlayerDamage, and the same text with "、行動権消費" appended yields
			// PlayerDamage_AndSetNonActive.
			if (str == "プレイヤーにダメージ")
				return Battle.Server.Ability.Ability_Efficacy.PlayerDamage;
			if (str == "プレイヤーにダメージ、行動権消費")
				return Battle.Server.Ability.Ability_Efficacy.PlayerDamage_AndSetNonActive;
			// "X枚ハンデス" yields DisCardX. Other discard keys such as "対象の手札をすべて捨てる" and
			// "準備ゾーンのカードをX枚ランダムで捨てる" yield DisCardAllHand and DisCardReserveRandomX.
			if (str == "X枚ハンデス")
				return Battle.Server.Ability.Ability_Efficacy.DisCardX;
			if (str == "対象の手札をすべて捨てる")
				return Battle.Server.Ability.Ability_Efficacy.DisCardAllHand;
			if (str == "準備ゾーンのカードをX枚ランダムで捨てる")
				return Battle.Server.Ability.Ability_Efficacy.DisCardReserveRandomX;
			if (str == "相手のデッキからカードをX枚盗む")
				return Battle.Server.Ability.Ability_Efficacy.StealX_RivalDeck;
			if (str == "対象プレイヤーの手札ランダムX枚をコピー")
				return Battle.Server.Ability.Ability_Efficacy.CopyTgtHandRandomX;
			// The slashes in "X属性/Y種族/Zカテゴリー" are literal half-width characters inside one key.
			if (str == "X属性/Y種族/ZカテゴリーのカードをA枚手札に加える")
				return Battle.Server.Ability.Ability_Efficacy.DrawXElementYRaceZCategoryCardsA;
			
			if (str == "種族X、Y、ZのどれかからA枚手札に加える")
				return Battle.Server.Ability.Ability_Efficacy.DrawXYZRaceCardsA;

			
			if (str == "捨て札の特定の種族Xのカード枚数×Y分BP上昇")
				return Battle.Server.Ability.Ability_Efficacy.AddBp_TrashXRaceMulY;
			// This key and the next are nearly identical but differ in character width. Here Ｙ, Ｚ
			// and Ａ are full-width while X is half-width; the next key uses half-width Y and Z
			// with full-width ＡＢＰ. Each must be reproduced exactly in the data, or the lookup
			// falls back to NoEffect.
			if (str == "あなたのフィールドにいるX、Ｙ、Ｚ種族のユニット×Ａダメージ")
				return Battle.Server.Ability.Ability_Efficacy.SubBp_MyFieldXYZRaceMonstersMulA;
			if (str == "あなたのフィールドにいるX、Y、Z種族のユニット×ＡＢＰ上昇")
				return Battle.Server.Ability.Ability_Efficacy.AddBp_MyFieldXYZRaceMonstersMulA;
			if (str == "XYZAB属性の効果の対象にならない")
				return Battle.Server.Ability.Ability_Efficacy.ElementBLessXYZAB;
			// "Xプレイヤーの効果によって行動権を消費しない" yields ActiveGuardX. Similar guard keys further down yield
			// BounceGuardX, DeathGuardX, ExcludeGuardX and DestroyGuardX.
			if (str == "Xプレイヤーの効果によって行動権を消費しない")
				return Battle.Server.Ability.Ability_Efficacy.ActiveGuardX;
			
			if (str == "対象はXの値がYの値と比べZのユニットにブロックされない")
				return Battle.Server.Ability.Ability_Efficacy.UnBlockAbleXYZ;
			if (str == "対象はターン開始時に行動権を回復しない")
				return Battle.Server.Ability.Ability_Efficacy.NoTurnStartActiveRefresh;
			if (str == "プレイヤーのライフ*X分BP加算")
				return Battle.Server.Ability.Ability_Efficacy.AddBp_LifeMulX;
			if (str == "各属性の種族XのカードをY枚ずつ、最大Z枚までランダムでデッキから手札に加える") 
				return Battle.Server.Ability.Ability_Efficacy.DrawXRaceYCountMaxZ;
			if (str == "対象のCPをX減少させる")
				return Battle.Server.Ability.Ability_Efficacy.DecNowMana;
			if (str == "Xプレイヤーに対象のコスト分ライフダメージを与える")
				return Battle.Server.Ability.Ability_Efficacy.XPlayerDamage_TargetCost;
			if (str == "対象はブロックしなければいけない")
				return Battle.Server.Ability.Ability_Efficacy.ForceBlock;
			if (str == "対象は自身のBPと比べてXのダメージを受けない")
				return Battle.Server.Ability.Ability_Efficacy.BpGuardX;
			if (str == "対象以外のあなたのフィールドにいる種族XYZのユニット*ABP加算") 
				return Battle.Server.Ability.Ability_Efficacy.AddBp_MyFieldXYZRaceMonstersMulA_TargetOutside;
			if (str == "対象をフィールドに召喚する")
				return Battle.Server.Ability.Ability_Efficacy.Summon;
			if (str == "Xプレイヤーの効果によって手札に戻らない")
				return Battle.Server.Ability.Ability_Efficacy.BounceGuardX;
			// Two destruction-guard keys differ only by "の効果". "Xプレイヤーによって破壊されない" yields
			// DeathGuardX, while "Xプレイヤーの効果によって破壊されない" further down yields DestroyGuardX, so
			// adding or omitting those words changes the returned member.
			if (str == "Xプレイヤーによって破壊されない")
				return Battle.Server.Ability.Ability_Efficacy.DeathGuardX;
			if (str == "対象を捨札に送る")
				return Battle.Server.Ability.Ability_Efficacy.TargetToTrash;
			if (str == "戦闘をスキップする")
				return Battle.Server.Ability.Ability_Efficacy.DuelSkip;
			if (str == "トリガーと対象にそれぞれお互いのBP分のダメージを与える")
				return Battle.Server.Ability.Ability_Efficacy.TriggerAndTargetEachBpDamage;
			if (str == "戦闘中の自身のモンスターのBPを相手と同じBPにしXBP加算") 
				return Battle.Server.Ability.Ability_Efficacy.DuelMonsterSameBpAndAddXBp;
			if (str == "レベルをX下げる")
				return Battle.Server.Ability.Ability_Efficacy.LevelDownX;
			if (str == "対象をデッキからドローする")
				return Battle.Server.Ability.Ability_Efficacy.DeckDraw;
			if (str == "対象と同じカードをXプレイヤーのデッキから消滅させる")
				return Battle.Server.Ability.Ability_Efficacy.TargetCardId_XPlayerDeckDelete;
			// The label lists five keyword names in 【】 brackets and yields the single member
			// Musashi. The whole list, bracket characters included, is one key.
			if (str == "対象に【不屈】【貫通】【スピードムーブ】【無我の境地】【固着】を与える")
				return Battle.Server.Ability.Ability_Efficacy.Musashi;
			// "対象はBPダメージを受けない" yields BpDamageGuard. The longer "対象は効果によるBPダメージを受けない" further down
			// yields BpDamageByEffectGuard, where the words 効果による decide the member.
			if (str == "対象はBPダメージを受けない")
				return Battle.Server.Ability.Ability_Efficacy.BpDamageGuard;
			if (str == "対象に不屈を与える")
				return Battle.Server.Ability.Ability_Efficacy.Fortitude;
			if (str == "相手フィールドにいる行動権消費済みユニット*XBP加算") 
				return Battle.Server.Ability.Ability_Efficacy.AddBp_RivalFieldNonActiveMonstersMulX;
			if (str == "手札をすべて捨て、捨てた枚数ドロー") 
				return Battle.Server.Ability.Ability_Efficacy.DisCardAll_AndDrawSameNum;
			if (str == "対象をX枚選んで捨て、捨て山から捨てた枚数分Yカテゴリーのカードを回収") 
				return Battle.Server.Ability.Ability_Efficacy.DisCardX_AndTrashToHandYCategory;
			if (str == "発動対象の種族と同種族カードをX枚ドロー")
				return Battle.Server.Ability.Ability_Efficacy.DrawTargetRaceCardX;
			if (str == "対象の能力を無効化する")
				return Battle.Server.Ability.Ability_Efficacy.DisableAbility;
			if (str == "対象は効果によるBPダメージを受けない")
				return Battle.Server.Ability.Ability_Efficacy.BpDamageByEffectGuard;
			if (str == "XCPのユニットカードをY枚ドロー")
				return Battle.Server.Ability.Ability_Efficacy.DrawXCpMonsterY;
			if (str == "消滅エリアからX枚選び、手札に戻す")
				return Battle.Server.Ability.Ability_Efficacy.ExclusionToHandX;
			if (str == "Xフィールドにいる色*YBP加算")
				return Battle.Server.Ability.Ability_Efficacy.AddBp_XFieldColorNumY;
			if (str == "対象プレイヤーのジョーカーゲージをX分減らす")
				return Battle.Server.Ability.Ability_Efficacy.JokerGaugeSubX_TargetPlayer;
			if (str == "対象プレイヤーのジョーカーゲージをX分増やす") 
				return Battle.Server.Ability.Ability_Efficacy.JokerGaugeAddX_TargetPlayer;
			if (str == "トリガーゾーンの対象カードを捨てる")
				return Battle.Server.Ability.Ability_Efficacy.ReserveTargetToTrash;
			if (str == "Xプレイヤーの効果によって消滅しない") 
				return Battle.Server.Ability.Ability_Efficacy.ExcludeGuardX;
			if (str == "Xプレイヤーの効果によって破壊されない")
				return Battle.Server.Ability.Ability_Efficacy.DestroyGuardX;
			if (str == "対象プレイヤーのライフをX回復する")
				return Battle.Server.Ability.Ability_Efficacy.PlayerLifeRecovery;
			if (str == "対象カードをデッキに戻す")
				return Battle.Server.Ability.Ability_Efficacy.BackToDeck;
			if (str == "手札と捨て札を全てデッキに戻し手札の数だけドロー") 
				return Battle.Server.Ability.Ability_Efficacy.BackToDeckHandAndAllDiscard_DrawHandNum;
			if (str == "対象カードを手札に入れ、それ以外のデッキトップからX枚までのカードを消滅させる") 
				return Battle.Server.Ability.Ability_Efficacy.DrawTarget_DeleteCardFromOtherDeckTopX;
			if (str == "対象に攻撃不能を与える")
				return Battle.Server.Ability.Ability_Efficacy.NotSelectAttack;
			// "デッキ*X分BP加算" and "デッキ*X分BP減算" differ only in 加算 versus 減算 and yield AddDeckXBp and
			// SubDeckXBp. "捨て山*X分BP減算" yields SubTrashXBp, the counterpart of AddTrashXBp above.
			if (str == "デッキ*X分BP加算")
				return Battle.Server.Ability.Ability_Efficacy.AddDeckXBp;
			if (str == "デッキ*X分BP減算")
				return Battle.Server.Ability.Ability_Efficacy.SubDeckXBp;
			if (str == "捨て山*X分BP減算")
				return Battle.Server.Ability.Ability_Efficacy.SubTrashXBp;
			if (str == "対象はXの値が発動要因の値と比べYのユニットにブロックされない") 
				return Battle.Server.Ability.Ability_Efficacy.UnBlockableXTriggerY;
			if (str == "能力１で対象にとった数分Xプレイヤーにライフダメージ") 
				return Battle.Server.Ability.Ability_Efficacy.LifeDamageNumberOfAbility1Target;
			if (str == "CPXYのZカテゴリーのカードをA枚手札に加える")
				return Battle.Server.Ability.Ability_Efficacy.DrawXYCpZCategoryCardsA;
			if (str == "行動権を反転させる") 
				return Battle.Server.Ability.Ability_Efficacy.ReverseActRight;
			if (str == "能力１のXフィールドでの成功数分メフィストダメージ")
				return Battle.Server.Ability.Ability_Efficacy.LifeDamageOfMephisto;
			// "Xウィルスをフィールドに召喚する" yields Summon_Virus, and "対象のウィルスを即時除外する" later yields AntiVirus.
			// Both spell ウィルス with a small ィ, which the data must match.
			if (str == "Xウィルスをフィールドに召喚する") 
				return Battle.Server.Ability.Ability_Efficacy.Summon_Virus;
			if (str == "Xフィールドのユニット数×Yダメージ")
				return Battle.Server.Ability.Ability_Efficacy.Damage_NumberOfXField;
			if (str == "Xプレイヤーのデッキ*Y分Zダメージ")
				return Battle.Server.Ability.Ability_Efficacy.Damage_XPlayerDeckNum;
			if (str == "消滅しているカード*XBP加算")
				return Battle.Server.Ability.Ability_Efficacy.AddBp_XExclusion;
			if (str == "対象にトリガーのBP分ダメージを与える")
				return Battle.Server.Ability.Ability_Efficacy.Damage_TriggerBp;
			if (str == "準備ゾーンのカードをX枚ランダムで手札に戻す")
				return Battle.Server.Ability.Ability_Efficacy.RandomBounce_XReserveZoneCard;
			// "XプレイヤーのY分対象のCPをZ" ends in the literal Z with no verb and yields AddMana_XPlayersY.
			if (str == "XプレイヤーのY分対象のCPをZ") 
				return Battle.Server.Ability.Ability_Efficacy.AddMana_XPlayersY;
			// This key ends with a half-width space inside the quotes, so the label must carry
			// that trailing space to match. Without it the lookup falls through to NoEffect.
			if (str == "対象プレイヤーの手札からXレベル以上のカードをランダムでY枚捨てる ")
				return Battle.Server.Ability.Ability_Efficacy.RandomYDisCard_OverLevelOfX;
			if (str == "対象に【進化できない】を与える")
				return Battle.Server.Ability.Ability_Efficacy.NotEvolve;
			if (str == "対象を捨て山から回収する")
				return Battle.Server.Ability.Ability_Efficacy.SalvageTarget;
			if (str == "発動要因と同様のカードをデッキからX枚ドロー")
				return Battle.Server.Ability.Ability_Efficacy.DrawSameTriggerCard;
			if (str == "対象のウィルスを即時除外する")
				return Battle.Server.Ability.Ability_Efficacy.AntiVirus;
			if (str == "準備ゾーンのカードをX枚手札に戻す")
				return Battle.Server.Ability.Ability_Efficacy.Bounce_XReserveZoneCard;
			if (str == "Xプレイヤーの捨て山のY種族*Zダメージ")
				return Battle.Server.Ability.Ability_Efficacy.Damage_XTrashYRace;
			if (str == "Xプレイヤーの手札*Yダメージ")
				return Battle.Server.Ability.Ability_Efficacy.Damage_XPlayerHand;
			if (str == "Xプレイヤーの捨て山にあるY属性のカード枚数*Zダメージ")
				return Battle.Server.Ability.Ability_Efficacy.Damage_XPlayerTrashYElementZ;
			if (str == "Xフィールドの種族Yユニット数*ZBP加算")
				return Battle.Server.Ability.Ability_Efficacy.AddBp_XFieldYRaceMonsterCount;
			if (str == "対象に【避雷針】を与える")
				return Battle.Server.Ability.Ability_Efficacy.SelectorHack;
			if (str == "対象のユニットをXフィールドにコピーする")
				return Battle.Server.Ability.Ability_Efficacy.TargetCopy;
			if (str == "発動要因のBPを対象にコピーする")
				return Battle.Server.Ability.Ability_Efficacy.CopyTriggerMonsterBp;
			if (str == "手札がX枚になるまでドローする")
				return Battle.Server.Ability.Ability_Efficacy.DrawCard_XCountSuccession;
			if (str == "Xフィールド上にいる対象のBPYのユニットに【防御禁止】を与える") 
				return Battle.Server.Ability.Ability_Efficacy.NotSelectBlock_XField_TargetBpY;
			if (str == "Xフィールドの種族数*YBP加算")
				return Battle.Server.Ability.Ability_Efficacy.AddBp_XFieldRaceNumY;
			if (str == "対象を破壊してXプレイヤーにYダメージ")
				return Battle.Server.Ability.Ability_Efficacy.TargetKill_XPlayer_YLifeDamage;
			if (str == "XフィールドのLvYZのユニット分CPをA")
				return Battle.Server.Ability.Ability_Efficacy.AddMana_XFieldLvYZ;
			// The "*2" in this key is literal text; this method performs no arithmetic and only
			// returns TargetKill_AddMana_TargetCost.
			if (str == "対象を破壊し、破壊したユニットのCP分*2のCPを増加")
				return Battle.Server.Ability.Ability_Efficacy.TargetKill_AddMana_TargetCost;
			if (str == "戦闘ユニットのBPが入れ替わるようBPを増加/弱体化")
				return Battle.Server.Ability.Ability_Efficacy.SwitchBp;
			if (str == "Xプレイヤーの捨て山にあるYカード枚数*ZBP加算")
				return Battle.Server.Ability.Ability_Efficacy.AddBp_XPlayer_YCard_ZValue;
			// This is the last key in the chain. A new efficacy needs another test before the
			// fallback below, plus a matching branch in ConvertAbilityEfficacy.
			if (str == "カードをX枚ドロー")
				return Battle.Server.Ability.Ability_Efficacy.DrawCard_XSelect;
			// Reached after every efficacy key fails, including null and empty input. It logs the
			// label with the static AbilityId and AbilityName and returns NoEffect, the same value
			// as "効果なし".
			Debug.Log("Error !!! Not Found Ability Efficacy [" + str	+ "] ID[" + AbilityId + "] " + AbilityName);
			return Battle.Server.Ability.Ability_Efficacy.NoEffect;
		}

		/// <summary>
		/// Alralin.Modules.StaticData.Types.AbilityEfficacy
		/// to
		/// Battle.Server.Ability.Ability_Efficacy
		/// </summary>
		/// <param name="efficacy"></param>
		/// <returns></returns>
		public static Battle.Server.Ability.Ability_Efficacy ConvertAbilityEfficacy(Alralin.Modules.StaticData.Types.AbilityEfficacy efficacy)
		{
			//	効果なし
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.NoEffect)
				return Battle.Server.Ability.Ability_Efficacy.NoEffect;
			//	ターゲットの召喚酔い消し
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.SpeedAttackTgt)
				return Battle.Server.Ability.Ability_Efficacy.SpeedAttackTgt;
			//	ターゲットのBP加算
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.AddBpTgt)
				return Battle.Server.Ability.Ability_Efficacy.AddBpTgt;
			//	ターゲットのBP減算
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.SubBpTgt)
				return Battle.Server.Ability.Ability_Efficacy.SubBpTgt;
			//	ターゲットのBP乗算
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.MulBpTgt)
				return Battle.Server.Ability.Ability_Efficacy.MulBpTgt;
			//	ターゲットのBP除算
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DivBpTgt)
				return Battle.Server.Ability.Ability_Efficacy.DivBpTgt;
			//	ターゲットのBPXorYorZ加算
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.AddBpXorYorZ)
				return Battle.Server.Ability.Ability_Efficacy.AddBpXorYorZ;
			//	手札*X分BP加算
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.AddHandXBp)
				return Battle.Server.Ability.Ability_Efficacy.AddHandXBp;
			//	捨て山*X分BP加算
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.AddTrashXBp)
				return Battle.Server.Ability.Ability_Efficacy.AddTrashXBp;
			//	捨て山のX属性カード数*Y分BP加算
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.AddBp_TrashXElementMulY)
				return Battle.Server.Ability.Ability_Efficacy.AddBp_TrashXElementMulY;
			//	捨て山のユニット数*X分BP加算
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.AddBp_TrashMonsterMulX)
				return Battle.Server.Ability.Ability_Efficacy.AddBp_TrashMonsterMulX;
			//	プレイヤーの減少ライフ*X分BP加算
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.AddBp_LostLifeMulX)
				return Battle.Server.Ability.Ability_Efficacy.AddBp_LostLifeMulX;
			//	Xプレイヤーダメージ後YBP加算
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.PlayerDamageX_AndAddBpY)
				return Battle.Server.Ability.Ability_Efficacy.PlayerDamageX_AndAddBpY;
			//	手札ランダムX枚捨て、BPY加算
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DisCardRandomX_AndAddBpY)
				return Battle.Server.Ability.Ability_Efficacy.DisCardRandomX_AndAddBpY;
			//	手札をすべて捨て、対象のBPX加算
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DisCardAll_AndAddBpXTgt)
				return Battle.Server.Ability.Ability_Efficacy.DisCardAll_AndAddBpXTgt;
			//	手札を選んでX枚捨て、自身のBPY加算
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DisCardX_AndAddBpY)
				return Battle.Server.Ability.Ability_Efficacy.DisCardX_AndAddBpY;
			//	選択したカードのBP分BP加算
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.AddBp_ChoiceCardBp)
				return Battle.Server.Ability.Ability_Efficacy.AddBp_ChoiceCardBp;
			//	ターゲットのBP加算、一時能力Y追加
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.AddBpAndAddAbilityY)
				return Battle.Server.Ability.Ability_Efficacy.AddBpAndAddAbilityY;
			//	ターゲットのBP加算、行動権もちも選択できる
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.AddBp_AndCanSelectActiveMonster)
				return Battle.Server.Ability.Ability_Efficacy.AddBp_AndCanSelectActiveMonster;
			//	ターゲットのBP加算、ターンエンド
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.AddBpTgt_AndTurnEnd)
				return Battle.Server.Ability.Ability_Efficacy.AddBpTgt_AndTurnEnd;
			//	ターゲットのBP加算、タクティクスフェイズ終了
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.AddBpAndEndTactics)
				return Battle.Server.Ability.Ability_Efficacy.AddBpAndEndTactics;
			//	ターゲットのBP減算、行動権消費
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.SubBp_AndSetNonActive)
				return Battle.Server.Ability.Ability_Efficacy.SubBp_AndSetNonActive;
			//	ターゲットのBP減算、行動権は消費しない
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.SubBpTgt_NoUseActRight)
				return Battle.Server.Ability.Ability_Efficacy.SubBpTgt_NoUseActRight;
			//	自フィールドにいるX属性ユニットの数*Y分BP減算
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.SubBp_MyFieldXElementMonsterMulY)
				return Battle.Server.Ability.Ability_Efficacy.SubBp_MyFieldXElementMonsterMulY;
			//	行動権復活
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.ReActive)
				return Battle.Server.Ability.Ability_Efficacy.ReActive;
			//	行動権消費
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DeleteActRight)
				return Battle.Server.Ability.Ability_Efficacy.DeleteActRight;
			//	行動権もちも選択できる
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.CanSelectActiveMonster)
				return Battle.Server.Ability.Ability_Efficacy.CanSelectActiveMonster;
			//	行動権を復活し、攻撃可能になる
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.ReActiveReAttackable)
				return Battle.Server.Ability.Ability_Efficacy.ReActiveReAttackable;
			//	レベルX上昇
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.LevelUpX)
				return Battle.Server.Ability.Ability_Efficacy.LevelUpX;
			//	貫通
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.Trample)
				return Battle.Server.Ability.Ability_Efficacy.Trample;
			//	攻撃対象に選ばれない
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.NotSelectedAtkTgt)
				return Battle.Server.Ability.Ability_Efficacy.NotSelectedAtkTgt;
			//	能力１の書き換え
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.OverWriteAbility0param)
				return Battle.Server.Ability.Ability_Efficacy.OverWriteAbility0param;
			//	能力X追加
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.AddAbilityX)
				return Battle.Server.Ability.Ability_Efficacy.AddAbilityX;
			//	ターゲットを撃破
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.KillTgt)
				return Battle.Server.Ability.Ability_Efficacy.KillTgt;
			//	対象を消滅
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DeleteTgt)
				return Battle.Server.Ability.Ability_Efficacy.DeleteTgt;
			//	対象を手札に戻す
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.BounceTgt)
				return Battle.Server.Ability.Ability_Efficacy.BounceTgt;
			//	対象を防御不能にする
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.NotSelectBlock)
				return Battle.Server.Ability.Ability_Efficacy.NotSelectBlock;
			//	攻撃行動を行う
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.ForceActDuel)
				return Battle.Server.Ability.Ability_Efficacy.ForceActDuel;
			//	攻撃可能であれば攻撃する
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.ForceAttack)
				return Battle.Server.Ability.Ability_Efficacy.ForceAttack;
			//	SPアビリティを発動する
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.UseSpAbility)
				return Battle.Server.Ability.Ability_Efficacy.UseSpAbility;
			//	マナ増加
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.AddMana)
				return Battle.Server.Ability.Ability_Efficacy.AddMana;
			//	カードドロー
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DrawCard)
				return Battle.Server.Ability.Ability_Efficacy.DrawCard;
			//	ユニットカードをドロー
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DrawMonsterOrEvoCard)
				return Battle.Server.Ability.Ability_Efficacy.DrawMonsterOrEvoCard;
			//	進化カードをX枚ドロー
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DrawEvoX)
				return Battle.Server.Ability.Ability_Efficacy.DrawEvoX;
			//	トリガーカードをX枚ドロー
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DrawTriggerX)
				return Battle.Server.Ability.Ability_Efficacy.DrawTriggerX;
			//	インターセプトカードをX枚ドロー
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DrawInterceptX)
				return Battle.Server.Ability.Ability_Efficacy.DrawInterceptX;
			//	タクティクスカードをX枚ドロー
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DrawTacticsX)
				return Battle.Server.Ability.Ability_Efficacy.DrawTacticsX;
			//	手札をX枚入れ替え
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DisCardXDrawX)
				return Battle.Server.Ability.Ability_Efficacy.DisCardXDrawX;
			//	カードドロー、トリガーカード時もう一枚ドロー
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.CardDrawAndExDrawTrigger)
				return Battle.Server.Ability.Ability_Efficacy.CardDrawAndExDrawTrigger;
			//	カードドロー、進化カード時もう一枚ドロー
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.CardDrawAndExDrawEvo)
				return Battle.Server.Ability.Ability_Efficacy.CardDrawAndExDrawEvo;
			//	X属性のインターセプトカードをY枚ドロー
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DrawXElementInterceptY)
				return Battle.Server.Ability.Ability_Efficacy.DrawXElementInterceptY;
			//	X属性のユニットカードをY枚ドロー
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DrawXElementMonsterY)
				return Battle.Server.Ability.Ability_Efficacy.DrawXElementMonsterY;
			//	捨て山からランダムX枚手札に戻す
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.Back2HandTrashRandomX)
				return Battle.Server.Ability.Ability_Efficacy.Back2HandTrashRandomX;
			//	捨て山の上からX枚手札へ移動
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.TrashToHandTopOfX)
				return Battle.Server.Ability.Ability_Efficacy.TrashToHandTopOfX;
			//	捨て山からX枚選び、手札に戻す
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.TrashToHandX)
				return Battle.Server.Ability.Ability_Efficacy.TrashToHandX;
			//	捨て山からユニットカードをランダムX枚手札に戻す
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.TrashToHandMonsterRandomX)
				return Battle.Server.Ability.Ability_Efficacy.TrashToHandMonsterRandomX;
			//	捨て山からトリガーカードをランダムX枚手札に戻す
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.TrashToHandTriggerRandomX)
				return Battle.Server.Ability.Ability_Efficacy.TrashToHandTriggerRandomX;
			//	捨て山からインターセプトカードをランダムX枚手札に戻す
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.TrashToHandInterceptRandomX)
				return Battle.Server.Ability.Ability_Efficacy.TrashToHandInterceptRandomX;
			//	プレイヤーにダメージ
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.PlayerDamage)
				return Battle.Server.Ability.Ability_Efficacy.PlayerDamage;
			//	プレイヤーにダメージ、行動権消費
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.PlayerDamage_AndSetNonActive)
				return Battle.Server.Ability.Ability_Efficacy.PlayerDamage_AndSetNonActive;
			//	X枚ハンデス
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DisCardX)
				return Battle.Server.Ability.Ability_Efficacy.DisCardX;
			//	対象の手札をすべて捨てる
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DisCardAllHand)
				return Battle.Server.Ability.Ability_Efficacy.DisCardAllHand;
			//	準備ゾーンのカードをX枚ランダムで捨てる
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DisCardReserveRandomX)
				return Battle.Server.Ability.Ability_Efficacy.DisCardReserveRandomX;
			//	相手のデッキからカードをX枚盗む
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.StealX_RivalDeck)
				return Battle.Server.Ability.Ability_Efficacy.StealX_RivalDeck;
			//	対象プレイヤーの手札ランダムX枚をコピー
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.CopyTgtHandRandomX)
				return Battle.Server.Ability.Ability_Efficacy.CopyTgtHandRandomX;
			//	X属性/Y種族/ZカテゴリーのカードをA枚手札に加える
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DrawXElementYRaceZCategoryCardsA)
				return Battle.Server.Ability.Ability_Efficacy.DrawXElementYRaceZCategoryCardsA;
			//	種族X、Y、ZのどれかからA枚手札に加える
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DrawXYZRaceCardsA)
				return Battle.Server.Ability.Ability_Efficacy.DrawXYZRaceCardsA;
			//	捨て札の特定の種族Xのカード枚数×Y分BP上昇
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.AddBp_TrashXRaceMulY)
				return Battle.Server.Ability.Ability_Efficacy.AddBp_TrashXRaceMulY;
			//	あなたのフィールドにいるX、Ｙ、Ｚ種族のユニット×Ａダメージ	
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.SubBp_MyFieldXYZRaceMonstersMulA)
				return Battle.Server.Ability.Ability_Efficacy.SubBp_MyFieldXYZRaceMonstersMulA;
			//	あなたのフィールドにいるX、Y、Z種族のユニット×ＡＢＰ上昇
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.AddBp_MyFieldXYZRaceMonstersMulA)
				return Battle.Server.Ability.Ability_Efficacy.AddBp_MyFieldXYZRaceMonstersMulA;
			//	XYZAB属性の効果の対象にならない
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.ElementBLessXYZAB)
				return Battle.Server.Ability.Ability_Efficacy.ElementBLessXYZAB;
			//	Xプレイヤーの効果によって行動権を消費しない
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.ActiveGuardX)
				return Battle.Server.Ability.Ability_Efficacy.ActiveGuardX;
			//	対象はXの値がYの値と比べZのユニットにブロックされない
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.UnBlockAbleXYZ)
				return Battle.Server.Ability.Ability_Efficacy.UnBlockAbleXYZ;
			//	対象はターン開始時に行動権を回復しない
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.NoTurnStartActiveRefresh)
				return Battle.Server.Ability.Ability_Efficacy.NoTurnStartActiveRefresh;
			//	プレイヤーのライフ*X分BP加算
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.AddBp_LifeMulX)
				return Battle.Server.Ability.Ability_Efficacy.AddBp_LifeMulX;
			//	各属性の種族XのカードをY枚ずつ、最大Z枚までランダムでデッキから手札に加える
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DrawXRaceYCountMaxZ)
				return Battle.Server.Ability.Ability_Efficacy.DrawXRaceYCountMaxZ;
			//	対象のCPをX減少させる
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DecNowMana)
				return Battle.Server.Ability.Ability_Efficacy.DecNowMana;
			//	Xプレイヤーに対象のコスト分ライフダメージを与える
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.XPlayerDamage_TargetCost)
				return Battle.Server.Ability.Ability_Efficacy.XPlayerDamage_TargetCost;
			//	対象はブロックしなければいけない
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.ForceBlock)
				return Battle.Server.Ability.Ability_Efficacy.ForceBlock;
			//	対象は自身のBPと比べてXのダメージを受けない
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.BpGuardX)
				return Battle.Server.Ability.Ability_Efficacy.BpGuardX;
			//	対象以外のあなたのフィールドにいる種族XYZのユニット*ABP加算
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.AddBp_MyFieldXYZRaceMonstersMulA_TargetOutside)
				return Battle.Server.Ability.Ability_Efficacy.AddBp_MyFieldXYZRaceMonstersMulA_TargetOutside;
			//	対象をフィールドに召喚する
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.Summon)
				return Battle.Server.Ability.Ability_Efficacy.Summon;
			//	Xプレイヤーの効果によって手札に戻らない
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.BounceGuardX)
				return Battle.Server.Ability.Ability_Efficacy.BounceGuardX;
			//	Xプレイヤーによって破壊されない
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DeathGuardX)
				return Battle.Server.Ability.Ability_Efficacy.DeathGuardX;
			//	対象を捨札に送る
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.TargetToTrash)
				return Battle.Server.Ability.Ability_Efficacy.TargetToTrash;
			//	戦闘をスキップする
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DuelSkip)
				return Battle.Server.Ability.Ability_Efficacy.DuelSkip;
			//	トリガーと対象にそれぞれお互いのBP分のダメージを与える
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.TriggerAndTargetEachBpDamage)
				return Battle.Server.Ability.Ability_Efficacy.TriggerAndTargetEachBpDamage;
			//	戦闘中の自身のモンスターのBPを相手と同じBPにしXBP加算
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DuelMonsterSameBpAndAddXBp)
				return Battle.Server.Ability.Ability_Efficacy.DuelMonsterSameBpAndAddXBp;
			//	レベルをX下げる
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.LevelDownX)
				return Battle.Server.Ability.Ability_Efficacy.LevelDownX;
			//	対象をデッキからドローする
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DeckDraw)
				return Battle.Server.Ability.Ability_Efficacy.DeckDraw;
			//	対象と同じカードをXプレイヤーのデッキから消滅させる
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.TargetCardId_XPlayerDeckDelete)
				return Battle.Server.Ability.Ability_Efficacy.TargetCardId_XPlayerDeckDelete;
			//	対象に【不屈】【貫通】【スピードムーブ】【無我の境地】【固着】を与える
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.Musashi)
				return Battle.Server.Ability.Ability_Efficacy.Musashi;
			//	対象はBPダメージを受けない
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.BpDamageGuard)
				return Battle.Server.Ability.Ability_Efficacy.BpDamageGuard;
			//	対象に不屈を与える
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.Fortitude)
				return Battle.Server.Ability.Ability_Efficacy.Fortitude;
			//	相手フィールドにいる行動権消費済みユニット*XBP加算
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.AddBp_RivalFieldNonActiveMonstersMulX)
				return Battle.Server.Ability.Ability_Efficacy.AddBp_RivalFieldNonActiveMonstersMulX;
			//	手札をすべて捨て、捨てた枚数ドロー
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DisCardAll_AndDrawSameNum)
				return Battle.Server.Ability.Ability_Efficacy.DisCardAll_AndDrawSameNum;
			//	対象をX枚選んで捨て、捨て山から捨てた枚数分Yカテゴリーのカードを回収
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DisCardX_AndTrashToHandYCategory)
				return Battle.Server.Ability.Ability_Efficacy.DisCardX_AndTrashToHandYCategory;
			//	発動対象の種族と同種族カードをX枚ドロー
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DrawTargetRaceCardX)
				return Battle.Server.Ability.Ability_Efficacy.DrawTargetRaceCardX;
			//	対象の能力を無効化する
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DisableAbility)
				return Battle.Server.Ability.Ability_Efficacy.DisableAbility;
			//	対象は効果によるBPダメージを受けない
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.BpDamageByEffectGuard)
				return Battle.Server.Ability.Ability_Efficacy.BpDamageByEffectGuard;
			//	XCPのユニットカードをY枚ドロー
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DrawXCpMonsterY)
				return Battle.Server.Ability.Ability_Efficacy.DrawXCpMonsterY;
			//	消滅エリアからX枚選び、手札に戻す
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.ExclusionToHandX)
				return Battle.Server.Ability.Ability_Efficacy.ExclusionToHandX;
			//	Xフィールドにいる色*YBP加算
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.AddBp_XFieldColorNumY)
				return Battle.Server.Ability.Ability_Efficacy.AddBp_XFieldColorNumY;
			//	対象プレイヤーのジョーカーゲージをX分減らす
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.JokerGaugeSubX_TargetPlayer)
				return Battle.Server.Ability.Ability_Efficacy.JokerGaugeSubX_TargetPlayer;
			//	対象プレイヤーのジョーカーゲージをX分増やす
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.JokerGaugeAddX_TargetPlayer)
				return Battle.Server.Ability.Ability_Efficacy.JokerGaugeAddX_TargetPlayer;
			//	トリガーゾーンの対象カードを捨てる
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.ReserveTargetToTrash)
				return Battle.Server.Ability.Ability_Efficacy.ReserveTargetToTrash;
			//	Xプレイヤーの効果によって消滅しない
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.ExcludeGuardX)
				return Battle.Server.Ability.Ability_Efficacy.ExcludeGuardX;
			//	Xプレイヤーの効果によって破壊されない
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DestroyGuardX)
				return Battle.Server.Ability.Ability_Efficacy.DestroyGuardX;
			//	対象プレイヤーのライフをX回復する
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.PlayerLifeRecovery)
				return Battle.Server.Ability.Ability_Efficacy.PlayerLifeRecovery;
			//	対象カードをデッキに戻す
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.BackToDeck)
				return Battle.Server.Ability.Ability_Efficacy.BackToDeck;
			//	手札と捨て札を全てデッキに戻し手札の数だけドロー
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.BackToDeckHandAndAllDiscard_DrawHandNum)
				return Battle.Server.Ability.Ability_Efficacy.BackToDeckHandAndAllDiscard_DrawHandNum;
			//	対象カードを手札に入れ、それ以外のデッキトップからX枚までのカードを消滅させる
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DrawTarget_DeleteCardFromOtherDeckTopX)
				return Battle.Server.Ability.Ability_Efficacy.DrawTarget_DeleteCardFromOtherDeckTopX;
			//	対象に攻撃不能を与える
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.NotSelectAttack)
				return Battle.Server.Ability.Ability_Efficacy.NotSelectAttack;
			//	デッキ*X分BP加算
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.AddDeckXBp)
				return Battle.Server.Ability.Ability_Efficacy.AddDeckXBp;
			//	デッキ*X分BP減算
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.SubDeckXBp)
				return Battle.Server.Ability.Ability_Efficacy.SubDeckXBp;
			//	捨て山*X分BP減算
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.SubTrashXBp)
				return Battle.Server.Ability.Ability_Efficacy.SubTrashXBp;
			//	対象はXの値が発動要因の値と比べYのユニットにブロックされない
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.UnBlockableXTriggerY)
				return Battle.Server.Ability.Ability_Efficacy.UnBlockableXTriggerY;
			//	能力１で対象にとった数分Xプレイヤーにライフダメージ
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.LifeDamageNumberOfAbility1Target)
				return Battle.Server.Ability.Ability_Efficacy.LifeDamageNumberOfAbility1Target;
			//	CPXYのZカテゴリーのカードをA枚手札に加える
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DrawXYCpZCategoryCardsA)
				return Battle.Server.Ability.Ability_Efficacy.DrawXYCpZCategoryCardsA;
			//	行動権を反転させる
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.ReverseActRight)
				return Battle.Server.Ability.Ability_Efficacy.ReverseActRight;
			//	能力１のXフィールドでの成功数分メフィストダメージ
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.LifeDamageOfMephisto)
				return Battle.Server.Ability.Ability_Efficacy.LifeDamageOfMephisto;
			//	Xウィルスをフィールドに召喚する
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.Summon_Virus)
				return Battle.Server.Ability.Ability_Efficacy.Summon_Virus;
			//	Xフィールドのユニット数×Yダメージ
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.Damage_NumberOfXField)
				return Battle.Server.Ability.Ability_Efficacy.Damage_NumberOfXField;
			//	Xプレイヤーのデッキ*Y分Zダメージ
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.Damage_XPlayerDeckNum)
				return Battle.Server.Ability.Ability_Efficacy.Damage_XPlayerDeckNum;
			//	消滅しているカード*XBP加算
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.AddBp_XExclusion)
				return Battle.Server.Ability.Ability_Efficacy.AddBp_XExclusion;
			//	対象にトリガーのBP分ダメージを与える
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.Damage_TriggerBp)
				return Battle.Server.Ability.Ability_Efficacy.Damage_TriggerBp;
			//	準備ゾーンのカードをX枚ランダムで手札に戻す
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.RandomBounce_XReserveZoneCard)
				return Battle.Server.Ability.Ability_Efficacy.RandomBounce_XReserveZoneCard;
			//	XプレイヤーのY分対象のCPをZ
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.AddMana_XPlayersY)
				return Battle.Server.Ability.Ability_Efficacy.AddMana_XPlayersY;
			//	対象プレイヤーの手札からXレベル以上のカードをランダムでY枚捨てる 
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.RandomYDisCard_OverLevelOfX)
				return Battle.Server.Ability.Ability_Efficacy.RandomYDisCard_OverLevelOfX;
			//	対象に【進化できない】を与える
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.NotEvolve)
				return Battle.Server.Ability.Ability_Efficacy.NotEvolve;
			//	対象を捨て山から回収する
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.SalvageTarget)
				return Battle.Server.Ability.Ability_Efficacy.SalvageTarget;
			//	発動要因と同様のカードをデッキからX枚ドロー
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DrawSameTriggerCard)
				return Battle.Server.Ability.Ability_Efficacy.DrawSameTriggerCard;
			//	対象のウィルスを即時除外する
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.AntiVirus)
				return Battle.Server.Ability.Ability_Efficacy.AntiVirus;
			//	準備ゾーンのカードをX枚手札に戻す
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.Bounce_XReserveZoneCard)
				return Battle.Server.Ability.Ability_Efficacy.Bounce_XReserveZoneCard;
			//	Xプレイヤーの捨て山のY種族*Zダメージ
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.Damage_XTrashYRace)
				return Battle.Server.Ability.Ability_Efficacy.Damage_XTrashYRace;
			//	Xプレイヤーの手札*Yダメージ
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.Damage_XPlayerHand)
				return Battle.Server.Ability.Ability_Efficacy.Damage_XPlayerHand;
			//	Xプレイヤーの捨て山にあるY属性のカード枚数*Zダメージ
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.Damage_XPlayerTrashYElementZ)
				return Battle.Server.Ability.Ability_Efficacy.Damage_XPlayerTrashYElementZ;
			//	Xフィールドの種族Yユニット数*ZBP加算
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.AddBp_XFieldYRaceMonsterCount)
				return Battle.Server.Ability.Ability_Efficacy.AddBp_XFieldYRaceMonsterCount;
			//	対象に【避雷針】を与える
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.SelectorHack)
				return Battle.Server.Ability.Ability_Efficacy.SelectorHack;
			//	対象のユニットをXフィールドにコピーする
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.TargetCopy)
				return Battle.Server.Ability.Ability_Efficacy.TargetCopy;
			//	発動要因のBPを対象にコピーする
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.CopyTriggerMonsterBp)
				return Battle.Server.Ability.Ability_Efficacy.CopyTriggerMonsterBp;
			//	手札がX枚になるまでドローする
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DrawCard_XCountSuccession)
				return Battle.Server.Ability.Ability_Efficacy.DrawCard_XCountSuccession;
			//	Xフィールド上にいる対象のBPYのユニットに【防御禁止】を与える
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.NotSelectBlock_XField_TargetBpY)
				return Battle.Server.Ability.Ability_Efficacy.NotSelectBlock_XField_TargetBpY;
			//	Xフィールドの種族数*YBP加算
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.AddBp_XFieldRaceNumY)
				return Battle.Server.Ability.Ability_Efficacy.AddBp_XFieldRaceNumY;
			//	対象を破壊してXプレイヤーにYダメージ
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.TargetKill_XPlayer_YLifeDamage)
				return Battle.Server.Ability.Ability_Efficacy.TargetKill_XPlayer_YLifeDamage;
			//	XフィールドのLvYZのユニット分CPをA
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.AddMana_XFieldLvYZ)
				return Battle.Server.Ability.Ability_Efficacy.AddMana_XFieldLvYZ;
			//	対象を破壊し、破壊したユニットのCP分*2のCPを増加
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.TargetKill_AddMana_TargetCost)
				return Battle.Server.Ability.Ability_Efficacy.TargetKill_AddMana_TargetCost;
			//	戦闘ユニットのBPが入れ替わるようBPを増加/弱体化
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.SwitchBp)
				return Battle.Server.Ability.Ability_Efficacy.SwitchBp;
			//	Xプレイヤーの捨て山にあるYカード枚数*ZBP加算
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.AddBp_XPlayer_YCard_ZValue)
				return Battle.Server.Ability.Ability_Efficacy.AddBp_XPlayer_YCard_ZValue;
			//	カードをX枚ドロー
			if (efficacy == Alralin.Modules.StaticData.Types.AbilityEfficacy.DrawCard_XSelect)
				return Battle.Server.Ability.Ability_Efficacy.DrawCard_XSelect;


			
			
			// Reached when the StaticData AbilityEfficacy value has no branch above; each branch
			// there pairs a member with the same-named Ability_Efficacy member and returns on the
			// first match. An undefined value prints as its number in this log.
			Debug.Log("Error !!! Not Found Ability Efficacy [" + efficacy + "] ID[" + AbilityId + "] " + AbilityName);
			// NoEffect matches both the explicit NoEffect branch at the top and the string
			// method's fallback, so text data and enum data fail to the same value.
			return Battle.Server.Ability.Ability_Efficacy.NoEffect;
		}
	}
}
