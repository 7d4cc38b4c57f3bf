/*
 * Converts the Japanese ability labels in card data into enum values for six kinds of value:
 * timing, effect span, condition, target, field and effect. Each Parse method first compares the
 * whole string against its own list of labels, using exact, case-sensitive matching. If nothing
 * matches, it falls back to Enum.Parse with case ignored, so the enum member's own name or its
 * number is also accepted. Any failure there is caught and replaced by a fixed default member, so
 * no parser throws. The parsers share no state and can be called in any order. Beside each parser
 * sits a private dictionary that pairs the same labels with integer codes; the parsers themselves
 * never read it.
 */
using System;
using System.Collections.Generic;
using Alralin.Modules.StaticData.Types;

namespace Alralin.Modules.StaticData.Data
{
    /// <summary>
    /// A static class whose only state is the six label tables. The static initializer builds them
    /// once, before any member of the class is first used. No method here writes to them
    /// afterwards. Every Parse method depends only on its argument, so the same string gives the
    /// same result on every call, whatever was parsed before.
    /// </summary>
    public static class AbilityHelpers
    {
        #region Timing

        /// <summary>
        /// Pairs each timing label with an integer code, from 0 for the dummy label up to 19, with
        /// no gaps. The collection initializer calls Add for each entry, so a repeated label would
        /// throw while the class is being initialized. Every later use of AbilityHelpers would then
        /// fail with a TypeInitializationException. ParseTiming does not look anything up here, so
        /// a label added only to this table is not recognized; it also needs its own case in the
        /// switch below.
        /// </summary>
        private static Dictionary<string, int> AbilityTimingNumDic = new Dictionary<string, int>()
        {
            { "ダミー",0 },
            { "ターン開始時",1 },
            { "ドローフェイズ",2 },
            { "召喚",3 },
            { "進化",4 },
            { "コマンド入力時",5 },
            { "能力死亡時",6 },
            { "アタック決定時",7 },
            { "攻撃シーン前",8 },
            { "戦闘死亡時",9 },
            { "レベルアップ",10 },
            { "オーバークロック発動時",11 },
            { "攻撃シーン後",12 },
            { "ターン終了時",13 },
            { "効果解決前",14 },
            { "効果解決後",15 },
            { "ユニット消滅時",16 },
            { "ユニット登場時",17 },
            { "ユニット死亡時",18 },
            { "効果による召喚",19 }
        };

        /// <summary>
        /// Returns the timing for a label. Example: "攻撃シーン前" hits its case and gives PreDuel, whose
        /// label has code 8 in the table above. Any string that is not one of the twenty labels is
        /// passed to Enum.Parse. Whatever still cannot be read, including null and the empty
        /// string, becomes Dummy. Callers therefore never get an exception from this method, and
        /// cannot tell an unknown label from the dummy label by the result alone.
        /// </summary>
        public static AbilityTiming ParseTiming(string str)
        {
            // A string switch uses ordinal equality, so case, full-width versus half-width
            // characters and trailing spaces all count. A null argument matches no case and goes
            // straight to the default branch.
            switch (str)
            {
                // Dummy is returned both for this label and by the fallback in the default branch,
                // so a Dummy result does not prove the input was this label.
                case "ダミー":
                    return AbilityTiming.Dummy;
                // The same text is also a label in ParseEffectSpan, where it gives
                // AbilityEffectSpan.TurnStart. The result depends on which parser the caller
                // picks, not on the string alone.
                case "ターン開始時":
                    return AbilityTiming.TurnStart;
                case "ドローフェイズ":
                    return AbilityTiming.DrawPhase;
                // Only the bare label matches here. The longer "効果による召喚" further down contains
                // this text but is a separate case returning AbilitySummon, because switch cases
                // never match by substring.
                case "召喚":
                    return AbilityTiming.Summon;
                case "進化":
                    return AbilityTiming.Evolution;
                case "コマンド入力時":
                    return AbilityTiming.CommandAbility;
                case "能力死亡時":
                    return AbilityTiming.AbilityDeath;
                case "アタック決定時":
                    return AbilityTiming.AttackDecide;
                case "攻撃シーン前":
                    return AbilityTiming.PreDuel;
                case "戦闘死亡時":
                    return AbilityTiming.BattleDeath;
                case "レベルアップ":
                    return AbilityTiming.LevelUp;
                case "オーバークロック発動時":
                    return AbilityTiming.OverClock;
                case "攻撃シーン後":
                    return AbilityTiming.PostDuel;
                case "ターン終了時":
                    return AbilityTiming.TurnEnd;
                case "効果解決前":
                    return AbilityTiming.AbilityBefore;
                case "効果解決後":
                    return AbilityTiming.AbilityAfter;
                case "ユニット消滅時":
                    return AbilityTiming.Delete;
                // The same label is also accepted by ParseCondition, where it gives
                // AbilityCondition.MonsterAppear instead.
                case "ユニット登場時":
                    return AbilityTiming.MonsterAppear;
                case "ユニット死亡時":
                    return AbilityTiming.MonsterDeath;
                case "効果による召喚":
                    return AbilityTiming.AbilitySummon;
                // Reached for null and for every string that is not one of the twenty labels
                // above.
                default:
                    try {
                    // Member names are matched with case ignored, so "turnend" and "TURNEND" both
                    // give TurnEnd. A string of digits is turned into that number even when no
                    // member has it: "13" gives the value 13, and "99" gives (AbilityTiming)99
                    // rather than an error. As Enum.Parse does for any enum, a comma-separated
                    // list of names is combined by bitwise OR.
                    return (AbilityTiming)Enum.Parse(typeof(AbilityTiming), str, true);
                    }catch{
                        // The bare catch absorbs every failure from Enum.Parse and turns it into
                        // Dummy. That covers ArgumentNullException for null, ArgumentException for
                        // an empty or unknown name, and OverflowException for a number outside the
                        // enum's underlying type.
                        return AbilityTiming.Dummy;
                    }
            }
        }

        #endregion

        #region EffectSpan

        /// <summary>
        /// Integer codes for the eleven effect-span labels, 0 to 10 with no gaps. As with the
        /// timing table, a duplicate key would break static initialization for the whole class.
        /// ParseEffectSpan keeps its own copy of these labels in its switch, so the two lists have
        /// to be edited together.
        /// </summary>
        private static Dictionary<string, int> AbilityEffectSpanNumDic = new Dictionary<string, int>()
        {
            { "ダミー",0 },
            { "寿命なし",1 },
            { "ダメージ回復の設定タイミング",2 },
            { "次の自分のターン開始時",3 },
            { "ターン開始時",4 },
            { "ターン終了時",5 },
            { "戦闘終了時",6 },
            { "対象のレベルアップ時",7 },
            { "オーバークロック解除時",8 },
            { "レベルリセット時",9 },
            { "オーバークロック後",10 }
        };

        /// <summary>
        /// Maps a label for when an effect's span ends to AbilityEffectSpan. Example: "戦闘終了時"
        /// returns DuelEnd, the member paired with code 6 above. Unmatched input goes through
        /// Enum.Parse by member name or number, and a string that cannot be read falls back to
        /// Dummy.
        /// </summary>
        public static AbilityEffectSpan ParseEffectSpan(string str)
        {
            // Exact ordinal comparison, as in the other parsers. These labels form a separate set
            // from the timing labels even where the text is identical.
            switch (str)
            {
                case "ダミー":
                    return AbilityEffectSpan.Dummy;
                case "寿命なし":
                    return AbilityEffectSpan.All;
                case "ダメージ回復の設定タイミング":
                    return AbilityEffectSpan.DamageRefreshTiming;
                case "次の自分のターン開始時":
                    return AbilityEffectSpan.NextMyTurnStart;
                // The text is identical to a timing label. Here it yields
                // AbilityEffectSpan.TurnStart, while ParseTiming yields AbilityTiming.TurnStart
                // for the same string.
                case "ターン開始時":
                    return AbilityEffectSpan.TurnStart;
                case "ターン終了時":
                    return AbilityEffectSpan.TurnEnd;
                case "戦闘終了時":
                    return AbilityEffectSpan.DuelEnd;
                case "対象のレベルアップ時":
                    return AbilityEffectSpan.LevelUpOrTurnEnd;
                case "オーバークロック解除時":
                    return AbilityEffectSpan.ReleaseOverClock;
                case "レベルリセット時":
                    return AbilityEffectSpan.RestLevel;
                // Only the exact text matches. "オーバークロック解除時" above is a different label with a
                // different result, even though both mention the same term.
                case "オーバークロック後":
                    return AbilityEffectSpan.OverClockAfter;
                default:
                    try {
                    // Member names are matched with case ignored, so "duelend" gives DuelEnd. A
                    // digit string such as "4" becomes the value 4, whether or not
                    // AbilityEffectSpan defines a member with that value.
                    return (AbilityEffectSpan)Enum.Parse(typeof(AbilityEffectSpan), str, true);
                    }catch{
                        // Null, empty, unknown or overflowing input yields Dummy, the same member
                        // that the code-0 label maps to.
                        return AbilityEffectSpan.Dummy;
                    }
            }
        }

        #endregion
        #region Condition

        /// <summary>
        /// Integer codes for the condition labels, 0 to 140. The sequence skips 107: the entry
        /// after code 106 has code 108. Counting entries therefore does not give a label's code,
        /// and the table holds 140 entries for 141 possible codes. A duplicate label would throw
        /// during static initialization. ParseCondition does not read this table, so each new label
        /// also needs a case in its switch.
        /// </summary>
        private static Dictionary<string, int> AbilityConditionNumDic = new Dictionary<string, int>()
        {
            { "発動しない",0 },
            { "無条件",1 },
            { "自身の召喚時",2 },
            { "自身の進化時",3 },
            { "自身の攻撃時",4 },
            { "自身の迎撃時",5 },
            { "自身の戦闘時(行動権有り)",6 },
            { "自身の戦闘時（行動権不問）",7 },
            { "自身が戦闘勝利",8 },
            { "自身のダイレクトアタック",9 },
            { "自身のレベルがX",10 },
            { "自身が最大レベル",11 },
            { "自身のオーバークロック",12 },
            { "自身のコマンド入力時",13 },
            { "自身が行動済み",14 },
            { "自身の死亡時",15 },
            { "自分以外の死亡時",16 },
            { "自身以外のユニットが居る",17 },
            { "自分のターン",18 },
            { "自ユニットの召喚時",19 },
            { "自ユニットの進化時",20 },
            { "自ユニットの攻撃時",21 },
            { "自ユニットの迎撃時",22 },
            { "自ユニットの戦闘時",23 },
            { "自ユニットの戦闘勝利時",24 },
            { "自ユニットのダイレクトアタック",25 },
            { "自ユニットの死亡時",26 },
            { "攻撃している自ユニットがX属性",27 },
            { "戦闘参加した自ユニットがX属性",28 },
            { "オーバーキルした",29 },
            { "自フィールドにユニットがX体以上居る",30 },
            { "自フィールドにBPX以下のユニットがいる",31 },
            { "自フィールドにBPX以上のユニットがいる",32 },
            { "自フィールドにXコスト以下のユニットがいる",33 },
            { "自フィールドにXコスト以上のユニットがいる",34 },
            { "赤属性ユニットがX体以上いる",35 },
            { "黄属性ユニットがX体以上いる",36 },
            { "青属性ユニットがX体以上いる",37 },
            { "緑属性ユニットがX体以上いる",38 },
            { "自フィールドに行動済みユニットがいる",39 },
            { "自フィールドにX属性の行動済みユニットがいる",40 },
            { "自デッキにユニットまたは進化カードがある",41 },
            { "自分の手札がX枚以上",42 },
            { "自分の手札がX枚以下",43 },
            { "自分の捨て札がX枚以上ある",44 },
            { "自プレイヤーのライフがX以下",45 },
            { "相手より残りライフが低い",46 },
            { "相手のターン",47 },
            { "相手の場の召喚時",48 },
            { "相手の場の進化時",49 },
            { "ダイレクトアタックされている",50 },
            { "相手フィールドにユニットがX体以上居る",51 },
            { "相手フィールドに行動権があるユニットがX体以上いる",52 },
            { "相手フィールドに行動済みユニットが居る",53 },
            { "相手フィールドにBPX以下のユニットがいる",54 },
            { "相手フィールドにBPX以上のユニットがいる",55 },
            { "相手フィールドにコストX以下のユニットがいる",56 },
            { "相手フィールドにコストX以上のユニットがいる",57 },
            { "相手フィールドにレベルX以下のユニットがいる",58 },
            { "相手フィールドにレベルX以上のユニットがいる",59 },
            { "相手プレイヤーの手札がX枚以上",60 },
            { "相手準備ゾーンにカードがある",61 },
            { "戦闘相手がユニット",62 },
            { "戦闘相手よりBPが低い",63 },
            { "トリガーがBPX以下",64 },
            { "トリガーがBPX以上",65 },
            { "トリガーがX属性",66 },
            { "X%の確率",67 },
            { "相打ち",68 },
            { "コストX以上の相手を撃破している",69 },
            { "このターン初能力発動",70 },
            { "ターン中ダメージを受けていない",71 },
            { "防御側のライフダメージがX以上",72 },
            { "全体フィールドでユニットがX体以上居る",73 },
            { "X種族のユニットが自分フィールドにY体以上いる",74 },
            { "Xプレイヤーが発動した効果がYの場合",75 },
            { "Xプレイヤーが発動した効果の対象がYプレイヤーだった場合",76 },
            { "発動要因がXプレイヤーユニットでY種族",77 },
            { "発動要因がXプレイヤーユニットでY属性",78 },
            { "ユニット登場時",79 },
            { "Xプレイヤーの手札がY枚以下",80 },
            { "戦闘相手のレベルがXYの場合",81 },
            { "発動要因が効果を持たないユニット",82 },
            { "戦闘中のXプレイヤーのユニットが効果を持たないユニット",83 },
            { "Xフィールド上にレベルがY以下のユニットがいる",84 },
            { "Xフィールド上にレベルがY以上のユニットがいる",85 },
            { "発動要因がXプレイヤーのユニット",86 },
            { "Xフィールド上にユニットがY体以下",87 },
            { "どちらかのプレイヤーの手札がX枚以上",88 },
            { "どちらかのプレイヤーの準備ゾーンがX枚以上",89 },
            { "戦闘中のXプレイヤーのユニットがY種族",90 },
            { "自身のアビリティXが原因で死亡した",91 },
            { "Xプレイヤーの手札と準備ゾーンが合わせてY枚以上",92 },
            { "自プレイヤーの発動した効果XがYプレイヤーに対して適用された場合",93 },
            { "発動要因がXプレイヤーユニットでY種族以外",94 },
            { "戦闘によってXプレイヤーのユニットが破壊された時",95 },
            { "Xプレイヤーの準備ゾーンが合わせてY枚以上",96 },
            { "自身のレベルがXY",97 },
            { "XプレイヤーのライフがY以下",98 },
            { "XプレイヤーのライフがY以上",99 },
            { "Xプレイヤーの準備ゾーンが合わせてY枚以下",100 },
            { "発動要因のレベルがXY",101 },
            { "Xユニットの行動権がY",102 },
            { "相手フィールドにレベルX以下のユニットがY体以上いる",103 },
            { "相手フィールドにレベルX以上のユニットがY体以上いる",104 },
            { "自身がX状態の場合",105 },
            { "自身がX状態でない場合",106 },
            { "自ユニット数よりも相手ユニット数がX体以上多いとき",108 },
            { "効果XがYプレイヤーに適用されたとき",109 },
            { "相手プレイヤーの発動した効果XがYプレイヤーに適用されたとき",110 },
            { "XプレイヤーのYカテゴリーのカード効果が適用されたとき",111 },
            { "Xフィールドに行動済みユニットがY体以上いるとき",112 },
            { "戦闘相手とBPが同じだったとき",113 },
            { "Xプレイヤーの発動したダメージ効果がYプレイヤーに適用されたとき",114 },
            { "自フィールドに種族XとYが合わせてZ体以上いる",115 },
            { "相手フィールドに種族XとYが合わせてZ体以上いる",116 },
            { "XプレイヤーのCPがYZ",117 },
            { "自フィールドに自身以外にコストXYの色の違うユニットがZ体いる",118 },
            { "Xフィールドに四聖獣がそろっている",119 },
            { "発動要因のコストがXY",120 },
            { "相手フィールドにレベルX以上のユニットがYZ",121 },
            { "効果による自身の召喚時",122 },
            { "現在のラウンドが偶数/奇数",123 },
            { "現在のラウンドがXY",124 },
            { "戦闘相手のBPがXY",125 },
            { "発動要因のBPがXY",126 },
            { "戦闘相手のコストが自分側と比べてX",127 },
            { "XフィールドのY種族ではないユニットはZ体以下",128 },
            { "Xフィールドの属性の数がY種類以上",129 },
            { "Xプレイヤーの捨て札にY属性のカードがZ枚以上ある",130 },
            { "戦闘相手のコストがXY",131 },
            { "Xプレイヤーの発動した効果YがZフィールドユニットに適用されたとき",132 },
            { "Xフィールドに発動要因と同様の種族がY体いるとき",133 },
            { "Xプレイヤーの特殊召喚時",134 },
            { "Xプレイヤーの手札がY以上Z以下のとき",135 },
            { "Xプレイヤーの捨て札にYカテゴリーのカードがZ枚以上ある",136 },
            { "自フィールドにX種族のユニットがYZ",137 },
            { "自プレイヤーのX属性Y種族ユニットがアタックした時",138 },
            { "相手プレイヤーよりライフがXY",139 },
            { "Xプレイヤーの捨て山にY種族が存在するとき",140 },
        };

        /// <summary>
        /// Returns the activation condition for a label. Many labels contain placeholder letters X,
        /// Y and Z as literal characters, so the caller must pass the template text itself, not a
        /// version with numbers filled in. When nothing matches and Enum.Parse also fails, the
        /// result is NotPass, the member that the code-0 label maps to.
        /// </summary>
        public static AbilityCondition ParseCondition(string str)
        {
            switch (str)
            {
                case "発動しない":
                    return AbilityCondition.NotPass;
                case "無条件":
                    return AbilityCondition.UnConditional;
                case "自身の召喚時":
                    return AbilityCondition.MySummon;
                case "自身の進化時":
                    return AbilityCondition.MyEvolution;
                case "自身の攻撃時":
                    return AbilityCondition.MyAttack;
                case "自身の迎撃時":
                    return AbilityCondition.MyBlock;
                // This label uses half-width parentheses, while the next one uses full-width （）.
                // Each matches only with its own width; swapping them sends the string to the
                // default branch.
                case "自身の戦闘時(行動権有り)":
                    return AbilityCondition.MyActiveBattle;
                // The parentheses here are full width. Written half width, the string
                // "自身の戦闘時(行動権不問)" matches no case, fails Enum.Parse and becomes NotPass.
                case "自身の戦闘時（行動権不問）":
                    return AbilityCondition.MyBattle;
                case "自身が戦闘勝利":
                    return AbilityCondition.MyWin;
                case "自身のダイレクトアタック":
                    return AbilityCondition.MyDirectAttack;
                // Differs from "自身のレベルがXY" further down only by the final Y, and returns MyLevelX
                // rather than MyLevelXY. Trailing placeholder letters are part of the key.
                case "自身のレベルがX":
                    return AbilityCondition.MyLevelX;
                case "自身が最大レベル":
                    return AbilityCondition.MyLevelUpMax;
                case "自身のオーバークロック":
                    return AbilityCondition.MyOverClock;
                case "自身のコマンド入力時":
                    return AbilityCondition.MyCommandAbility;
                case "自身が行動済み":
                    return AbilityCondition.MyActisDone;
                case "自身の死亡時":
                    return AbilityCondition.MyDeath;
                case "自分以外の死亡時":
                    return AbilityCondition.OtherDeath;
                case "自身以外のユニットが居る":
                    return AbilityCondition.ExistOtherMonster;
                case "自分のターン":
                    return AbilityCondition.MyTurn;
                case "自ユニットの召喚時":
                    return AbilityCondition.MyFieldSummon;
                case "自ユニットの進化時":
                    return AbilityCondition.MyFieldEvolution;
                case "自ユニットの攻撃時":
                    return AbilityCondition.MyMonsterAttack;
                case "自ユニットの迎撃時":
                    return AbilityCondition.MyMonsterBlock;
                case "自ユニットの戦闘時":
                    return AbilityCondition.MyMonsterBattle;
                case "自ユニットの戦闘勝利時":
                    return AbilityCondition.MyMonsterWin;
                case "自ユニットのダイレクトアタック":
                    return AbilityCondition.MyMonsterDirectAttack;
                case "自ユニットの死亡時":
                    return AbilityCondition.MyMonsterDeath;
                case "攻撃している自ユニットがX属性":
                    return AbilityCondition.MyAttackMonsterIsElementX;
                case "戦闘参加した自ユニットがX属性":
                    return AbilityCondition.MyBattleMonsterIsElementX;
                case "オーバーキルした":
                    return AbilityCondition.MyMonsterOverKill;
                case "自フィールドにユニットがX体以上居る":
                    return AbilityCondition.ExistMyFieldMonster;
                case "自フィールドにBPX以下のユニットがいる":
                    return AbilityCondition.ExistMyMonsterBpXorUnder;
                case "自フィールドにBPX以上のユニットがいる":
                    return AbilityCondition.ExistMyMonsterBpXorMore;
                case "自フィールドにXコスト以下のユニットがいる":
                    return AbilityCondition.ExistMyMonsterCostXorUnder;
                case "自フィールドにXコスト以上のユニットがいる":
                    return AbilityCondition.ExistMyMonsterCostXorMore;
                case "赤属性ユニットがX体以上いる":
                    return AbilityCondition.ExistMyRedMonsterX;
                case "黄属性ユニットがX体以上いる":
                    return AbilityCondition.ExistMyYellowMonsterX;
                case "青属性ユニットがX体以上いる":
                    return AbilityCondition.ExistMyBlueMonsterX;
                case "緑属性ユニットがX体以上いる":
                    return AbilityCondition.ExistMyGreenMonsterX;
                case "自フィールドに行動済みユニットがいる":
                    return AbilityCondition.ExistMyMonsterNonActive;
                case "自フィールドにX属性の行動済みユニットがいる":
                    return AbilityCondition.ExistMyMonsterNonActiveXElem;
                case "自デッキにユニットまたは進化カードがある":
                    return AbilityCondition.ExistMonsterInMyDeck;
                case "自分の手札がX枚以上":
                    return AbilityCondition.ExistMyHandX;
                case "自分の手札がX枚以下":
                    return AbilityCondition.ExistMyHandXorUnder;
                case "自分の捨て札がX枚以上ある":
                    return AbilityCondition.ExistMyTrashX;
                case "自プレイヤーのライフがX以下":
                    return AbilityCondition.PlayerLifeXorUnder;
                case "相手より残りライフが低い":
                    return AbilityCondition.MyLifeLessThanRivalLife;
                case "相手のターン":
                    return AbilityCondition.RivalTurn;
                case "相手の場の召喚時":
                    return AbilityCondition.RivalFieldSummon;
                case "相手の場の進化時":
                    return AbilityCondition.RivalFieldEvolution;
                case "ダイレクトアタックされている":
                    return AbilityCondition.RivalDirectAttack;
                case "相手フィールドにユニットがX体以上居る":
                    return AbilityCondition.ExistRivalFieldMonster;
                case "相手フィールドに行動権があるユニットがX体以上いる":
                    return AbilityCondition.ExistRivalActiveMonsterX;
                case "相手フィールドに行動済みユニットが居る":
                    return AbilityCondition.ExistRivalNonActiveMonster;
                case "相手フィールドにBPX以下のユニットがいる":
                    return AbilityCondition.ExistRivalMonsterBpXorUnder;
                case "相手フィールドにBPX以上のユニットがいる":
                    return AbilityCondition.ExistRivalMonsterBpXorMore;
                case "相手フィールドにコストX以下のユニットがいる":
                    return AbilityCondition.ExistRivalMonsterCostXorUnder;
                case "相手フィールドにコストX以上のユニットがいる":
                    return AbilityCondition.ExistRivalMonsterCostXorMore;
                case "相手フィールドにレベルX以下のユニットがいる":
                    return AbilityCondition.ExistRivalMonsterLevelXorUnder;
                case "相手フィールドにレベルX以上のユニットがいる":
                    return AbilityCondition.ExistRivalMonsterLevelXorMore;
                case "相手プレイヤーの手札がX枚以上":
                    return AbilityCondition.ExistRivalHandX;
                case "相手準備ゾーンにカードがある":
                    return AbilityCondition.ExistRivalReserveCard;
                case "戦闘相手がユニット":
                    return AbilityCondition.MonsterBattle;
                case "戦闘相手よりBPが低い":
                    return AbilityCondition.BpIsLowerThanRivalMonster;
                case "トリガーがBPX以下":
                    return AbilityCondition.TrigerMonsterBpXorUnder;
                case "トリガーがBPX以上":
                    return AbilityCondition.TrigerMonsterBpXorMore;
                case "トリガーがX属性":
                    return AbilityCondition.TriggerIsElementX;
                // Matching is literal, so "X%の確率" matches. "30%の確率", with a number in place of X,
                // matches no case and is not a member name, so Enum.Parse throws and the result is
                // NotPass.
                case "X%の確率":
                    return AbilityCondition.XPercent;
                case "相打ち":
                    return AbilityCondition.DeathSameTime;
                case "コストX以上の相手を撃破している":
                    return AbilityCondition.KillCostXorMore;
                case "このターン初能力発動":
                    return AbilityCondition.FirstUseInThisTurn;
                case "ターン中ダメージを受けていない":
                    return AbilityCondition.NoDamageInThisTurn;
                case "防御側のライフダメージがX以上":
                    return AbilityCondition.BlockPlayerDamageX;
                case "全体フィールドでユニットがX体以上居る":
                    return AbilityCondition.ExistSomeonesMonsterX;
                case "X種族のユニットが自分フィールドにY体以上いる":
                    return AbilityCondition.ExistMyRaceXMonstersYorMore;
                case "Xプレイヤーが発動した効果がYの場合":
                    return AbilityCondition.XPlayerPlayEffectY;
                case "Xプレイヤーが発動した効果の対象がYプレイヤーだった場合":
                    return AbilityCondition.XPlayerPlayEffectTargetYPlayer;
                // This label and the "Y属性" and "Y種族以外" labels nearby share the same opening text.
                // Each is a separate exact key returning its own member, and none matches by
                // prefix.
                case "発動要因がXプレイヤーユニットでY種族":
                    return AbilityCondition.TriggerMonsterIsXPlayersYRace;
                case "発動要因がXプレイヤーユニットでY属性":
                    return AbilityCondition.TriggerMonsterIsXPlayersYElement;
                case "ユニット登場時":
                    return AbilityCondition.MonsterAppear;
                case "Xプレイヤーの手札がY枚以下":
                    return AbilityCondition.XPlayer_HandCardYUnder;
                case "戦闘相手のレベルがXYの場合":
                    return AbilityCondition.DuelMonsterLevelXY;
                case "発動要因が効果を持たないユニット":
                    return AbilityCondition.TriggerMonsterIsVanilla;
                case "戦闘中のXプレイヤーのユニットが効果を持たないユニット":
                    return AbilityCondition.XPlayerDuelMonsterIsVanilla;
                case "Xフィールド上にレベルがY以下のユニットがいる":
                    return AbilityCondition.XField_LevelYUnder;
                case "Xフィールド上にレベルがY以上のユニットがいる":
                    return AbilityCondition.XField_LevelYMore;
                // This is a shorter label than "発動要因がXプレイヤーユニットでY種族" above and returns
                // TriggerMonsterX. A string carrying extra words after it matches neither case.
                case "発動要因がXプレイヤーのユニット":
                    return AbilityCondition.TriggerMonsterX;
                case "Xフィールド上にユニットがY体以下":
                    return AbilityCondition.XField_MonsterYUnder;
                case "どちらかのプレイヤーの手札がX枚以上":
                    return AbilityCondition.SomeonePlayer_HandXMore;
                case "どちらかのプレイヤーの準備ゾーンがX枚以上":
                    return AbilityCondition.SomeonePlayer_ReserveXMore;
                case "戦闘中のXプレイヤーのユニットがY種族":
                    return AbilityCondition.XPlayerDuelMonsterYRace;
                case "自身のアビリティXが原因で死亡した":
                    return AbilityCondition.MyAbilityXDeath;
                case "Xプレイヤーの手札と準備ゾーンが合わせてY枚以上":
                    return AbilityCondition.XPlayer_HandAndReserveYMore;
                case "自プレイヤーの発動した効果XがYプレイヤーに対して適用された場合":
                    return AbilityCondition.MyPlayerEffectXApplyY;
                case "発動要因がXプレイヤーユニットでY種族以外":
                    return AbilityCondition.TriggerMonsterIsXPlayersYRaceOutside;
                case "戦闘によってXプレイヤーのユニットが破壊された時":
                    return AbilityCondition.DuelXPlayerMonsterDeath;
                case "Xプレイヤーの準備ゾーンが合わせてY枚以上":
                    return AbilityCondition.XPlayer_ReserveYMore;
                case "自身のレベルがXY":
                    return AbilityCondition.MyLevelXY;
                case "XプレイヤーのライフがY以下":
                    return AbilityCondition.XPlayerLifeXorUnder;
                case "XプレイヤーのライフがY以上":
                    return AbilityCondition.XPlayerLifeXorMore;
                case "Xプレイヤーの準備ゾーンが合わせてY枚以下":
                    return AbilityCondition.XPlayer_ReserveYUnder;
                case "発動要因のレベルがXY":
                    return AbilityCondition.TriggerMonsterLevelIsXY;
                case "Xユニットの行動権がY":
                    return AbilityCondition.XMonsterActIsY;
                case "相手フィールドにレベルX以下のユニットがY体以上いる":
                    return AbilityCondition.ExistRivalMonsterY_LevelXorUnder;
                case "相手フィールドにレベルX以上のユニットがY体以上いる":
                    return AbilityCondition.ExistRivalMonsterY_LevelXorMore;
                case "自身がX状態の場合":
                    return AbilityCondition.MyStateIsX;
                case "自身がX状態でない場合":
                    return AbilityCondition.MyStateIsNotX;
                case "自ユニット数よりも相手ユニット数がX体以上多いとき":
                    return AbilityCondition.RivalMonsterNumIsXorMoreThanMine;
                case "効果XがYプレイヤーに適用されたとき":
                    return AbilityCondition.EffectXApplyY;
                case "相手プレイヤーの発動した効果XがYプレイヤーに適用されたとき":
                    return AbilityCondition.RivalPlayerEffectXApplyY;
                case "XプレイヤーのYカテゴリーのカード効果が適用されたとき":
                    return AbilityCondition.XPlayerYCategoryCardEffectApply;
                case "Xフィールドに行動済みユニットがY体以上いるとき":
                    return AbilityCondition.ExistXField_NonActiveMonsterYorMore;
                case "戦闘相手とBPが同じだったとき":
                    return AbilityCondition.DuelMonsterEqualBp;
                case "Xプレイヤーの発動したダメージ効果がYプレイヤーに適用されたとき":
                    return AbilityCondition.XPlayerDamageEffectApplyY;
                case "自フィールドに種族XとYが合わせてZ体以上いる":
                    return AbilityCondition.ExistMyMonsterZ_RaceXorY;
                case "相手フィールドに種族XとYが合わせてZ体以上いる":
                    return AbilityCondition.ExistRivalMonsterZ_RaceXorY;
                // The label ends in two placeholder letters, Y then Z, with no separator. The text
                // must contain both, exactly as written.
                case "XプレイヤーのCPがYZ":
                    return AbilityCondition.XPlayerCpIsYZ;
                case "自フィールドに自身以外にコストXYの色の違うユニットがZ体いる":
                    return AbilityCondition.ExistDifferentColorMonsterZ_CostXY;
                case "Xフィールドに四聖獣がそろっている":
                    return AbilityCondition.ExistMyMonster_FourHolyBeast;
                case "発動要因のコストがXY":
                    return AbilityCondition.TriggerMonsterCostIsXY;
                case "相手フィールドにレベルX以上のユニットがYZ":
                    return AbilityCondition.ExistRivalMonsterYZ_LevelXorMore;
                // Distinct from "自身の召喚時" near the top of the switch. This longer label returns
                // MyAbilitySummon, and a string containing extra words matches neither case.
                case "効果による自身の召喚時":
                    return AbilityCondition.MyAbilitySummon;
                // The slash is part of the label, so both words and the slash must appear exactly
                // as written.
                case "現在のラウンドが偶数/奇数":
                    return AbilityCondition.RoundEvenOrOdd;
                case "現在のラウンドがXY":
                    return AbilityCondition.RoundXisY;
                case "戦闘相手のBPがXY":
                    return AbilityCondition.DuelMonster_BpXY;
                case "発動要因のBPがXY":
                    return AbilityCondition.TriggerMonster_BpXY;
                case "戦闘相手のコストが自分側と比べてX":
                    return AbilityCondition.DuelMonster_CostIsX_ComparedToMine;
                case "XフィールドのY種族ではないユニットはZ体以下":
                    return AbilityCondition.ExistXFieldZorUnder_NotYRace;
                case "Xフィールドの属性の数がY種類以上":
                    return AbilityCondition.ExistXFieldElementNumIsYorMore;
                case "Xプレイヤーの捨て札にY属性のカードがZ枚以上ある":
                    return AbilityCondition.ExistXPlayerTrashCardZ_YElement;
                case "戦闘相手のコストがXY":
                    return AbilityCondition.DuelMonster_CostXY;
                case "Xプレイヤーの発動した効果YがZフィールドユニットに適用されたとき":
                    return AbilityCondition.XPlayerEffectYApplyZFieldMonster;
                case "Xフィールドに発動要因と同様の種族がY体いるとき":
                    return AbilityCondition.ExistTriggerRaceOnXField_YCount;
                case "Xプレイヤーの特殊召喚時":
                    return AbilityCondition.XPlayerAbilitySummon;
                case "Xプレイヤーの手札がY以上Z以下のとき":
                    return AbilityCondition.XPlayerHand_YOver_ZBelow;
                case "Xプレイヤーの捨て札にYカテゴリーのカードがZ枚以上ある":
                    return AbilityCondition.ExistXPlayerTrashCardZ_YCategory;
                case "自フィールドにX種族のユニットがYZ":
                    return AbilityCondition.ExistMyField_XRace_CountYZ;
                case "自プレイヤーのX属性Y種族ユニットがアタックした時":
                    return AbilityCondition.MyMonsterDirectAttack_XElement_YRace;
                case "相手プレイヤーよりライフがXY":
                    return AbilityCondition.DifferenceLife_MyLife_XY_EnemyLife;
                case "Xプレイヤーの捨て山にY種族が存在するとき":
                    return AbilityCondition.XPlayerTrash_YRace;
                // Reached for null and for every string not listed above. The two-way lookup below
                // is attempted only for those strings.
                default:
                    try {
                        // Member names are matched with case ignored, so "myturn" gives MyTurn. A
                        // digit string such as "107", whose code has no label in the table above,
                        // still parses to the value 107 whether or not AbilityCondition defines
                        // it.
                        return (AbilityCondition)Enum.Parse(typeof(AbilityCondition), str, true);
                    }catch{
                        // Unknown, null or overflowing input becomes NotPass instead of an
                        // exception.
                        return AbilityCondition.NotPass;
                    }
            }
        }

        #endregion

        #region Target

        /// <summary>
        /// Integer codes for the target labels, 0 to 110, with 85 absent: code 84 is followed
        /// directly by 86. As with the other tables, keys must be unique for the class to
        /// initialize. ParseTarget keeps its own label list in its switch.
        /// </summary>
        private static Dictionary<string, int> AbilityTargetNumDic = new Dictionary<string, int>()
        {
            { "なし",0 },
            { "自分自身",1 },
            { "ターゲット",2 },
            { "両プレイヤー",3 },
            { "自プレイヤー",4 },
            { "相手プレイヤー",5 },
            { "場のすべてのユニット",6 },
            { "自フィールド全体",7 },
            { "相手フィールド全体",8 },
            { "自分の戦闘ユニット",9 },
            { "相手の戦闘ユニット",10 },
            { "自フィールドのX属性ユニット",11 },
            { "相手フィールドのユニットをランダムでX体",12 },
            { "相手フィールドのユニットをランダムでX体重複あり",13 },
            { "相手フィールドの行動権を持つユニット",14 },
            { "相手フィールドの行動権のあるユニットランダムX体",15 },
            { "相手フィールドの行動済みユニット",16 },
            { "XフィールドのBPが一番Yなユニット",17 },
            { "相手フィールドのBPX以上のユニット",18 },
            { "相手フィールドのBPX以下のユニット",19 },
            { "相手フィールドのレベルX以上のユニット",20 },
            { "相手フィールドのレベルX以下のユニット",21 },
            { "相手フィールドのコストX以上の行動権を持つユニット",22 },
            { "相手フィールドのコストX以下の行動権を持つユニット",23 },
            { "自身以外の全ユニット",24 },
            { "自ユニットをX体選択",25 },
            { "自フィールドのX属性ユニットを1体選択",26 },
            { "自ユニットor自プレイヤーをX体選択",27 },
            { "自分の手札X枚選択",28 },
            { "自分の手札X枚まで選択",29 },
            { "自分の手札好きなだけ選択",30 },
            { "自分の捨て山からX枚選択",31 },
            { "相手ユニットをX体選択",32 },
            { "相手フィールドの行動済みユニット選択",33 },
            { "相手フィールドのレベルX以上のユニット1体選択",34 },
            { "相手フィールドのレベルX以下のユニット1体選択",35 },
            { "相手フィールドのコストX以上の行動権を持つユニット選択",36 },
            { "相手フィールドのコストX以下の行動権を持つユニット選択",37 },
            { "自身のX種族のユニットをY体選ぶ",38 },
            { "自身の効果を持たないユニットをX体選ぶ",39 },
            { "相手のX種族のユニットをY体選ぶ",40 },
            { "X属性以外のユニットをY体選ぶ",41 },
            { "X種族以外のユニットをY体選ぶ",42 },
            { "自分フィールドのBPがXのユニットをY体選ぶ",43 },
            { "相手フィールドのBPがXのユニットをY体選ぶ",44 },
            { "全体フィールドのBPがXのユニットをY体選ぶ",45 },
            { "自分の捨て山からユニットをX枚選択",46 },
            { "相手の手札をX枚選択",47 },
            { "自分のデッキからX枚選択",48 },
            { "相手フィールドのコストX以下をY体選択",49 },
            { "全体フィールドのコストX以下をY体選択",50 },
            { "XフィールドのZユニット以外のユニットをランダムでY回選択(重複あり)",51 },
            { "XフィールドのユニットをランダムでY回選択(重複あり)",52 },
            { "Xフィールドの自身以外のユニットをY体選択",53 },
            { "攻撃したユニット以外のXフィールドのユニットをY体選択",54 },
            { "発動要因のユニットとXフィールドのユニットをY体選択",55 },
            { "XフィールドのユニットをY体選ぶ",56 },
            { "Xフィールドの行動権を持たないユニットをY体選択",57 },
            { "全体フィールドのレベルX以下のユニットをY体選択",58 },
            { "全体フィールドのレベルX以上のユニットをY体選択",59 },
            { "自分の戦闘中のユニット以外のXフィールドのユニットをY体選択",60 },
            { "相手フィールドのX属性以外のユニットをY体選択",61 },
            { "相手フィールドのレベルX以上の行動権を持たないユニットをY体選択",62 },
            { "攻撃したユニット以外のXフィールドの行動権を持つユニットをY体選択",63 },
            { "XフィールドのレベルY以上のユニット",64 },
            { "XフィールドのレベルY以下のユニット",65 },
            { "全体フィールドのX属性Y種族のユニット",66 },
            { "全体フィールドのX属性以外のY種族のユニット",67 },
            { "自フィールドのユニットをランダムでX体",68 },
            { "自フィールドのX種族Yレベルのユニット",69 },
            { "相手の捨て山をX枚選択",70 },
            { "カード自体",71 },
            { "自フィールドのX種族の数だけYプレイヤーのユニットを選択",72 },
            { "相手フィールドのコストX以上をY体選択",73 },
            { "自分の消滅カードからX枚選択",74 },
            { "自分の捨て山のコストX以下のY属性ユニットを1枚選択",75 },
            { "自分の捨て山のコストX以下のY属性ユニットを1枚ランダム選択",76 },
            { "ターゲットカード",77 },
            { "XフィールドのYZ状態のユニット",78 },
            { "XプレイヤーのトリガーゾーンをY枚選択",79 },
            { "自分の捨て山のコストXYのZ種族ユニットを1枚ランダム選択",80 },
            { "相手の捨て山のコストXYのZ種族ユニットを1枚ランダム選択",81 },
            { "Xプレイヤーの手札のYカテゴリーのカードをZ枚ランダム選択",82 },
            { "XプレイヤーのデッキトップからY枚の中からZ枚選ぶ",83 },
            { "自フィールドのX種族の数だけYプレイヤーのユニットをランダム選択",84 },
            { "自分の捨て山のX属性Y種族のコストZAのユニットカードをフィールドの余剰分ランダム選択",86 },
            { "自分の捨て山からX属性Y種族コストZAのユニットカードをランダムでB枚選択",87 },
            { "相手の捨て山からX属性Y種族コストZAのユニットカードをランダムでB枚選択",88 },
            { "XフィールドのコストYZユニットをA体選択",89 },
            { "XフィールドのコストYZユニットをA体ランダム選択",90 },
            { "Xプレイヤーの捨て山からY枚ランダムで選択",91 },
            { "XプレイヤーがYプレイヤーの手札からZ枚選択",92 },
            { "XプレイヤーがYプレイヤーの捨て山からZ枚選択",93 },
            { "XプレイヤーがYプレイヤーのユニットをZ体選択",94 },
            { "Xプレイヤーのデッキから発動要因と同じカードをY枚対象にする",95 },
            { "自分の捨て山からX属性Y種族コストZAのユニットカードをランダムでB枚選択_特殊召喚",96 },
            { "ランダムに自分のデッキからX属性Y種族コストZAのユニット(進化を含まない)をB枚選択",97 },
            { "XプレイヤーのライフYのコストのユニットをZ体選択",98 },
            { "自分のデッキからX種族コストYZのユニットをA体選択",99 },
            { "XフィールドのBPYZのユニットを選択",100 },
            { "Xプレイヤの捨て山からYカテゴリーのカードをZ枚選択",101 },
            { "XフィールドのY属性ユニットをZ体選択",102 },
            { "Xフィールドから発動要因と同様の種族のコストYZユニットをA体選択",103 },
            { "Xプレイヤーのデッキから発動要因と同様の種族をランダムにY体選択",104 },
            { "Xフィールドの選択したY体以外を対象にする",105 },
            { "Ｘプレイヤーの捨て山から発動要因と同じカードをY枚選択する",106 },
            { "Xプレイヤーの手札のY種族のカードをZ枚ランダム選択",107 },
            { "ランダムに自分のデッキからX属性Y種族コストZ以上A以下のユニット(進化を含まない)をB枚選択",108 },
            { "XプレイヤーのデッキからY枚ランダムで選択",109 },
            { "ランダムに自分のデッキからX属性Y種族コストZ以上A以下のユニット(進化を含まない)をB枚選択_特殊召喚",110 },
        };

        /// <summary>
        /// Returns the target selector for a label. Long labels must match character for character,
        /// including literal placeholder letters and parentheses. Some labels differ from another
        /// only by a trailing "_特殊召喚" suffix, and that suffix must be present too. Anything
        /// unmatched goes to Enum.Parse, and a failure there yields No.
        /// </summary>
        public static AbilityTarget ParseTarget(string str)
        {
            switch (str)
            {
                case "なし":
                    return AbilityTarget.No;
                case "自分自身":
                    return AbilityTarget.Myself;
                // Only the exact string matches. "ターゲットカード" further down begins with the same text
                // but is a separate label returning TargetCard.
                case "ターゲット":
                    return AbilityTarget.TriggerMonster;
                case "両プレイヤー":
                    return AbilityTarget.BothPlayer;
                case "自プレイヤー":
                    return AbilityTarget.MyPlayer;
                case "相手プレイヤー":
                    return AbilityTarget.RivalPlayer;
                case "場のすべてのユニット":
                    return AbilityTarget.AllFieldMonster;
                case "自フィールド全体":
                    return AbilityTarget.MyField;
                case "相手フィールド全体":
                    return AbilityTarget.RivalField;
                case "自分の戦闘ユニット":
                    return AbilityTarget.MyBattleMonster;
                case "相手の戦闘ユニット":
                    return AbilityTarget.RivalBattleMonster;
                case "自フィールドのX属性ユニット":
                    return AbilityTarget.MyField_ElementX;
                case "相手フィールドのユニットをランダムでX体":
                    return AbilityTarget.RivalField_RandomX;
                // This label has no parentheses around its final words. The later labels ending in
                // "(重複あり)" use half-width parentheses, so each form is a distinct key.
                case "相手フィールドのユニットをランダムでX体重複あり":
                    return AbilityTarget.RivalField_RandomXOverlap;
                case "相手フィールドの行動権を持つユニット":
                    return AbilityTarget.RivalField_ActiveMonster;
                case "相手フィールドの行動権のあるユニットランダムX体":
                    return AbilityTarget.RivalField_ActiveMonster_RandomX;
                case "相手フィールドの行動済みユニット":
                    return AbilityTarget.RivalField_NonActiveMonster;
                case "XフィールドのBPが一番Yなユニット":
                    return AbilityTarget.SelectXFieldMonster_HighAndLowBp;
                case "相手フィールドのBPX以上のユニット":
                    return AbilityTarget.ChoiceRivalMonster_BpXorMore;
                case "相手フィールドのBPX以下のユニット":
                    return AbilityTarget.RivalMonster_BpXorUnder;
                case "相手フィールドのレベルX以上のユニット":
                    return AbilityTarget.RivalField_LevelXorMore;
                case "相手フィールドのレベルX以下のユニット":
                    return AbilityTarget.RivalField_LevelXorUnder;
                case "相手フィールドのコストX以上の行動権を持つユニット":
                    return AbilityTarget.RivalActiveMonster_CostXorMore;
                case "相手フィールドのコストX以下の行動権を持つユニット":
                    return AbilityTarget.RivalActiveMonster_CostXorUnder;
                case "自身以外の全ユニット":
                    return AbilityTarget.OtherMonster;
                case "自ユニットをX体選択":
                    return AbilityTarget.ChoiceMyMonsterX;
                case "自フィールドのX属性ユニットを1体選択":
                    return AbilityTarget.ChoiceMyField_ElementX;
                case "自ユニットor自プレイヤーをX体選択":
                    return AbilityTarget.ChoiceMyMonsterOrMyPlayerX;
                case "自分の手札X枚選択":
                    return AbilityTarget.ChoiceMyHandX;
                case "自分の手札X枚まで選択":
                    return AbilityTarget.ChoiceMyHandUpToX;
                case "自分の手札好きなだけ選択":
                    return AbilityTarget.ChoiceMyHandLikeNum;
                case "自分の捨て山からX枚選択":
                    return AbilityTarget.ChoiceMyTrashX;
                case "相手ユニットをX体選択":
                    return AbilityTarget.ChoiceRivalMonsterX;
                case "相手フィールドの行動済みユニット選択":
                    return AbilityTarget.ChoiceRivalNonActiveMonster;
                case "相手フィールドのレベルX以上のユニット1体選択":
                    return AbilityTarget.ChoiceRivalMonsterLevelXorMore;
                case "相手フィールドのレベルX以下のユニット1体選択":
                    return AbilityTarget.ChoiceRivalMonsterLevelXorUnder;
                case "相手フィールドのコストX以上の行動権を持つユニット選択":
                    return AbilityTarget.ChoiceRivalActiveMonster_CostXorMore;
                case "相手フィールドのコストX以下の行動権を持つユニット選択":
                    return AbilityTarget.ChoiceRivalActiveMonster_CostXorUnder;
                case "自身のX種族のユニットをY体選ぶ":
                    return AbilityTarget.ChoiceMyField_RaceXSelectY;
                case "自身の効果を持たないユニットをX体選ぶ":
                    return AbilityTarget.ChoiceMyNonAbilityMonsterX;
                case "相手のX種族のユニットをY体選ぶ":
                    return AbilityTarget.ChoiceRivalField_RaceXSelectY;
                case "X属性以外のユニットをY体選ぶ":
                    return AbilityTarget.ChoiceField_ElementXOutsideSelectY;
                case "X種族以外のユニットをY体選ぶ":
                    return AbilityTarget.ChoiceField_RaceXOutsideSelectY;
                case "自分フィールドのBPがXのユニットをY体選ぶ":
                    return AbilityTarget.ChoiceMyField_BpXSelectY;
                case "相手フィールドのBPがXのユニットをY体選ぶ":
                    return AbilityTarget.ChoiceRivalField_BpXSelectY;
                case "全体フィールドのBPがXのユニットをY体選ぶ":
                    return AbilityTarget.ChoiceField_BpXSelectY;
                case "自分の捨て山からユニットをX枚選択":
                    return AbilityTarget.ChoiceMyTrash_UnitX;
                case "相手の手札をX枚選択":
                    return AbilityTarget.ChoiceRivalHandX;
                case "自分のデッキからX枚選択":
                    return AbilityTarget.ChoiceMyDeckX;
                case "相手フィールドのコストX以下をY体選択":
                    return AbilityTarget.ChoiceRivalField_CostXUnderSelectY;
                case "全体フィールドのコストX以下をY体選択":
                    return AbilityTarget.ChoiceAllField_CostXUnderSelectY;
                // Differs from the next label only by the "Zユニット以外の" phrase, and returns a
                // different member. The "(重複あり)" ending uses half-width parentheses.
                case "XフィールドのZユニット以外のユニットをランダムでY回選択(重複あり)":
                    return AbilityTarget.RandomChoice_XFiled_SelectY_ZOutside;
                case "XフィールドのユニットをランダムでY回選択(重複あり)":
                    return AbilityTarget.RandomChoice_XFiled_SelectY;
                case "Xフィールドの自身以外のユニットをY体選択":
                    return AbilityTarget.ChoiceXfiled_SelectY_OtherMonster;
                case "攻撃したユニット以外のXフィールドのユニットをY体選択":
                    return AbilityTarget.ChoiceXField_SelectY_AttackMonsterOutside;
                case "発動要因のユニットとXフィールドのユニットをY体選択":
                    return AbilityTarget.ChoiceXField_SelectY_AndTriggerMonster;
                case "XフィールドのユニットをY体選ぶ":
                    return AbilityTarget.ChoiceXField_SelectY;
                case "Xフィールドの行動権を持たないユニットをY体選択":
                    return AbilityTarget.ChoiceXField_SelectY_NonActiveMonster;
                case "全体フィールドのレベルX以下のユニットをY体選択":
                    return AbilityTarget.ChoiceAllField_LevelXUnder_SelectY;
                case "全体フィールドのレベルX以上のユニットをY体選択":
                    return AbilityTarget.ChoiceAllField_LevelXMore_SelectY;
                case "自分の戦闘中のユニット以外のXフィールドのユニットをY体選択":
                    return AbilityTarget.ChoiceXField_MyBattleMonsterOutside_SelectY;
                case "相手フィールドのX属性以外のユニットをY体選択":
                    return AbilityTarget.ChoiceRivalField_ExeptXElement_SelectY;
                case "相手フィールドのレベルX以上の行動権を持たないユニットをY体選択":
                    return AbilityTarget.ChoiceRivalField_LevelXMoreAndNonActiveMonsterSelectY;
                case "攻撃したユニット以外のXフィールドの行動権を持つユニットをY体選択":
                    return AbilityTarget.ChoiceXField_SelectY_ActiveMonster_AttackMonsterOutside;
                case "XフィールドのレベルY以上のユニット":
                    return AbilityTarget.XField_LevelYorMore;
                case "XフィールドのレベルY以下のユニット":
                    return AbilityTarget.XField_LevelYorUnder;
                case "全体フィールドのX属性Y種族のユニット":
                    return AbilityTarget.AllField_ElementXRaceY;
                case "全体フィールドのX属性以外のY種族のユニット":
                    return AbilityTarget.AllField_RaceYMonsterExceptElementX;
                case "自フィールドのユニットをランダムでX体":
                    return AbilityTarget.MyField_RandomX;
                case "自フィールドのX種族Yレベルのユニット":
                    return AbilityTarget.MyField_RaceXLevelY;
                case "相手の捨て山をX枚選択":
                    return AbilityTarget.ChoiceRivalTrashX;
                case "カード自体":
                    return AbilityTarget.MySelfVerCard;
                case "自フィールドのX種族の数だけYプレイヤーのユニットを選択":
                    return AbilityTarget.ChoiceYPlayerMonster_NumOfMyFieldXRace;
                case "相手フィールドのコストX以上をY体選択":
                    return AbilityTarget.ChoiceRivalField_CostXorMoreSelectY;
                case "自分の消滅カードからX枚選択":
                    return AbilityTarget.ChoiceMyExclusionX;
                case "自分の捨て山のコストX以下のY属性ユニットを1枚選択":
                    return AbilityTarget.ChoiceMyTrash_CostXorUnderYElement;
                case "自分の捨て山のコストX以下のY属性ユニットを1枚ランダム選択":
                    return AbilityTarget.RandomChoiceMyTrash_CostXorUnderYElement;
                case "ターゲットカード":
                    return AbilityTarget.TargetCard;
                case "XフィールドのYZ状態のユニット":
                    return AbilityTarget.XField_YZStatusMonster;
                case "XプレイヤーのトリガーゾーンをY枚選択":
                    return AbilityTarget.ChoiceXPlayerReserveY;
                case "自分の捨て山のコストXYのZ種族ユニットを1枚ランダム選択":
                    return AbilityTarget.RandomChoiceMyTrash_CostXYAndZRace;
                case "相手の捨て山のコストXYのZ種族ユニットを1枚ランダム選択":
                    return AbilityTarget.RandomChoiceRivalTrash_CostXYAndZRace;
                case "Xプレイヤーの手札のYカテゴリーのカードをZ枚ランダム選択":
                    return AbilityTarget.XPlayerHandYCategory_RandomZ;
                case "XプレイヤーのデッキトップからY枚の中からZ枚選ぶ":
                    return AbilityTarget.ChoiceXPlayerDeckTopY_SelectZ;
                case "自フィールドのX種族の数だけYプレイヤーのユニットをランダム選択":
                    return AbilityTarget.RandomChoiceYPlayerMonster_NumOfMyFieldXRace;
                case "自分の捨て山のX属性Y種族のコストZAのユニットカードをフィールドの余剰分ランダム選択":
                    return AbilityTarget.RandomChoiceMyTrash_XElement_YRace_ZCostA_FromRestOfField;
                case "自分の捨て山からX属性Y種族コストZAのユニットカードをランダムでB枚選択":
                    return AbilityTarget.RandomChoiceMyTrashB_XElement_YRace_ZCostA;
                case "相手の捨て山からX属性Y種族コストZAのユニットカードをランダムでB枚選択":
                    return AbilityTarget.RandomChoiceRivalTrashB_XElement_YRace_ZCostA;
                case "XフィールドのコストYZユニットをA体選択":
                    return AbilityTarget.ChoiceXFieldMonsterA_YCostZ;
                case "XフィールドのコストYZユニットをA体ランダム選択":
                    return AbilityTarget.RandomChoiceXFieldMonsterA_YCostZ;
                case "Xプレイヤーの捨て山からY枚ランダムで選択":
                    return AbilityTarget.RandomChoiceXPlayerTrashY;
                case "XプレイヤーがYプレイヤーの手札からZ枚選択":
                    return AbilityTarget.XPlayerChoiceYPlayerHandZ;
                case "XプレイヤーがYプレイヤーの捨て山からZ枚選択":
                    return AbilityTarget.XPlayerChoiceYPlayerTrashZ;
                case "XプレイヤーがYプレイヤーのユニットをZ体選択":
                    return AbilityTarget.XPlayerChoiceYPlayerFieldMonsterZ;
                case "Xプレイヤーのデッキから発動要因と同じカードをY枚対象にする":
                    return AbilityTarget.RandomChoiceSameTriggerCardY_FromXPlayerDeck;
                // Differs from the label two cases above only by the "_特殊召喚" suffix. If the suffix
                // is dropped from the input, the string matches the plain variant instead.
                case "自分の捨て山からX属性Y種族コストZAのユニットカードをランダムでB枚選択_特殊召喚":
                    return AbilityTarget.RandomChoiceMyTrashB_XElement_YRace_ZCostA_AbilitySummon;
                case "ランダムに自分のデッキからX属性Y種族コストZAのユニット(進化を含まない)をB枚選択":
                    return AbilityTarget.RandomChoiceMyDeck_XElement_YRace_ZCostA;
                case "XプレイヤーのライフYのコストのユニットをZ体選択":
                    return AbilityTarget.ChoiceZMonster_XPlayerLifeYConst;
                case "自分のデッキからX種族コストYZのユニットをA体選択":
                    return AbilityTarget.ChoiceMyDeck_XRace_YZCost_ASelect;
                case "XフィールドのBPYZのユニットを選択":
                    return AbilityTarget.ChoiceXFieldMonster_BpYZ;
                // This label is written with "プレイヤ", where the labels around it have "プレイヤー". Only
                // the spelling shown here matches.
                case "Xプレイヤの捨て山からYカテゴリーのカードをZ枚選択":
                    return AbilityTarget.ChoiceXPlayerTrash_YCategory_ZCount;
                case "XフィールドのY属性ユニットをZ体選択":
                    return AbilityTarget.ChoiceXField_YElement_ZSelect;
                case "Xフィールドから発動要因と同様の種族のコストYZユニットをA体選択":
                    return AbilityTarget.ChoiceXField_SameTriggerCard_CostYZ_ASelect;
                case "Xプレイヤーのデッキから発動要因と同様の種族をランダムにY体選択":
                    return AbilityTarget.RandomChoiceXPlayerDeck_SameTriggerCard_YSelect;
                case "Xフィールドの選択したY体以外を対象にする":
                    return AbilityTarget.ChoiceXFieldMonster_YSelect_Mismatch;
                // Begins with a full-width Ｘ, unlike the half-width X in the other labels. With a
                // half-width X, the string falls through to default and yields No.
                case "Ｘプレイヤーの捨て山から発動要因と同じカードをY枚選択する":
                    return AbilityTarget.ChoiceXPlayerTrash_SameTriggerCard_YSelect;
                case "Xプレイヤーの手札のY種族のカードをZ枚ランダム選択":
                    return AbilityTarget.RandomChoiceXPlayerHand_YRace_ZSelect;
                case "ランダムに自分のデッキからX属性Y種族コストZ以上A以下のユニット(進化を含まない)をB枚選択":
                    return AbilityTarget.RandomChoiceMyDeck_XElement_YRace_CostZOverAUnder;
                case "XプレイヤーのデッキからY枚ランダムで選択":
                    return AbilityTarget.RandomChoiceXPlayerDeck_YSelect;
                // Differs from the label two cases above only by the "_特殊召喚" suffix, and returns
                // the separate summon variant.
                case "ランダムに自分のデッキからX属性Y種族コストZ以上A以下のユニット(進化を含まない)をB枚選択_特殊召喚":
                    return AbilityTarget.RandomChoiceMyDeck_XElement_YRace_CostZOveraUnder_AbilitySummon;
                default:
                    try {
                        // Member names are matched with case ignored, so "myself" gives Myself.
                        // Digit strings are converted to their numeric value.
                        return (AbilityTarget)Enum.Parse(typeof(AbilityTarget), str, true);
                    }catch{
                        // Null, empty, unknown or overflowing input gives No, the member paired
                        // with code 0.
                        return AbilityTarget.No;
                    }
            }
        }
        #endregion

        #region Field

        /// <summary>
        /// Codes 0 to 2 for the three field labels. ParseField does not consult this table.
        /// </summary>
        private static Dictionary<string, int> AbilityFieldNumDic = new Dictionary<string, int>()
        {
            { "なし",0 },
            { "フィールド",1 },
            { "自己強化(アイコンなし)",2 }
        };

        /// <summary>
        /// Maps a field label to AbilityField. For example, "フィールド" gives Field. Member names such
        /// as "selfenhance" also work through Enum.Parse, and any other string, null included,
        /// returns None.
        /// </summary>
        public static AbilityField ParseField(string str)
        {
            switch (str)
            {
                case "なし":
                    return AbilityField.None;
                case "フィールド":
                    return AbilityField.Field;
                // The parentheses are half width and are matched exactly, as part of the label.
                case "自己強化(アイコンなし)":
                    return AbilityField.SelfEnhance;
                default:
                    try {
                        // Member names are matched with case ignored; digit strings are converted
                        // to their number.
                        return (AbilityField)Enum.Parse(typeof(AbilityField), str, true);
                    }catch{
                        // None is both the result of the "なし" label and the fallback for any
                        // failure.
                        return AbilityField.None;
                    }
            }
        }

        #endregion

        #region Effect

        /// <summary>
        /// Codes for the effect labels, 0 to 151, with 5 and 6 absent: code 4 is followed by 7. One
        /// key ends in a trailing space, which is part of that key. ParseEffect does not read this
        /// table, so a label must be added to both.
        /// </summary>
        private static Dictionary<string, int> AbilityEffectNumDic = new Dictionary<string, int>()
        {
            {"効果なし" , 0},
            {"ターゲットの召喚酔い消し" , 1},
            {"ターゲットのBP加算" , 2},
            {"ターゲットのBP減算" , 3},
            {"ターゲットのBP乗算" , 4},
            {"ターゲットのBP除算" , 7},
            {"ターゲットのBPXorYorZ加算" , 8},
            {"手札*X分BP加算" , 9},
            {"捨て山*X分BP加算" , 10},
            {"捨て山のX属性カード数*Y分BP加算" , 11},
            {"捨て山のユニット数*X分BP加算" , 12},
            {"プレイヤーの減少ライフ*X分BP加算" , 13},
            {"Xプレイヤーダメージ後YBP加算" , 14},
            {"手札ランダムX枚捨て、BPY加算" , 15},
            {"手札をすべて捨て、対象のBPX加算" , 16},
            {"手札を選んでX枚捨て、自身のBPY加算" , 17},
            {"選択したカードのBP分BP加算" , 18},
            {"ターゲットのBP加算、一時能力Y追加" , 19},
            {"ターゲットのBP加算、行動権もちも選択できる" , 20},
            {"ターゲットのBP加算、ターンエンド" , 21},
            {"ターゲットのBP加算、タクティクスフェイズ終了" , 22},
            {"ターゲットのBP減算、行動権消費" , 23},
            {"ターゲットのBP減算、行動権は消費しない" , 24},
            {"自フィールドにいるX属性ユニットの数*Y分BP減算" , 25},
            {"行動権復活" , 26},
            {"行動権消費" , 27},
            {"行動権もちも選択できる" , 28},
            {"行動権を復活し、攻撃可能になる" , 29},
            {"レベルX上昇" , 30},
            {"貫通" , 31},
            {"攻撃対象に選ばれない" , 32},
            {"能力１の書き換え" , 33},
            {"能力X追加" , 34},
            {"ターゲットを撃破" , 35},
            {"対象を消滅" , 36},
            {"対象を手札に戻す" , 37},
            {"対象を防御不能にする" , 38},
            {"攻撃行動を行う" , 39},
            {"攻撃可能であれば攻撃する" , 40},
            {"SPアビリティを発動する" , 41},
            {"マナ増加" , 42},
            {"カードドロー" , 43},
            {"ユニットカードをドロー" , 44},
            {"進化カードをX枚ドロー" , 45},
            {"トリガーカードをX枚ドロー" , 46},
            {"インターセプトカードをX枚ドロー" , 47},
            {"タクティクスカードをX枚ドロー" , 48},
            {"手札をX枚入れ替え" , 49},
            {"カードドロー、トリガーカード時もう一枚ドロー" , 50},
            {"カードドロー、進化カード時もう一枚ドロー" , 51},
            {"X属性のインターセプトカードをY枚ドロー" , 52},
            {"X属性のユニットカードをY枚ドロー" , 53},
            {"捨て山からランダムX枚手札に戻す" , 54},
            {"捨て山の上からX枚手札へ移動" , 55},
            {"捨て山からX枚選び、手札に戻す" , 56},
            {"捨て山からユニットカードをランダムX枚手札に戻す" , 57},
            {"捨て山からトリガーカードをランダムX枚手札に戻す" , 58},
            {"捨て山からインターセプトカードをランダムX枚手札に戻す" , 59},
            {"プレイヤーにダメージ" , 60},
            {"プレイヤーにダメージ、行動権消費" , 61},
            {"X枚ハンデス" , 62},
            {"対象の手札をすべて捨てる" , 63},
            {"準備ゾーンのカードをX枚ランダムで捨てる" , 64},
            {"相手のデッキからカードをX枚盗む" , 65},
            {"対象プレイヤーの手札ランダムX枚をコピー" , 66},
            {"X属性/Y種族/ZカテゴリーのカードをA枚手札に加える" , 67},
            {"種族X、Y、ZのどれかからA枚手札に加える" , 68},
            {"捨て札の特定の種族Xのカード枚数×Y分BP上昇" , 69},
            {"あなたのフィールドにいるX、Ｙ、Ｚ種族のユニット×Ａダメージ" , 70},
            {"あなたのフィールドにいるX、Y、Z種族のユニット×ＡＢＰ上昇" , 71},
            {"XYZAB属性の効果の対象にならない" , 72},
            {"Xプレイヤーの効果によって行動権を消費しない" , 73},
            {"対象はXの値がYの値と比べZのユニットにブロックされない" , 74},
            {"対象はターン開始時に行動権を回復しない" , 75},
            {"プレイヤーのライフ*X分BP加算" , 76},
            {"各属性の種族XのカードをY枚ずつ、最大Z枚までランダムでデッキから手札に加える" , 77},
            {"対象のCPをX減少させる" , 78},
            {"Xプレイヤーに対象のコスト分ライフダメージを与える" , 79},
            {"対象はブロックしなければいけない" , 80},
            {"対象は自身のBPと比べてXのダメージを受けない" , 81},
            {"対象以外のあなたのフィールドにいる種族XYZのユニット*ABP加算" , 82},
            {"対象をフィールドに召喚する" , 83},
            {"Xプレイヤーの効果によって手札に戻らない" , 84},
            {"Xプレイヤーによって破壊されない" , 85},
            {"対象を捨札に送る" , 86},
            {"戦闘をスキップする" , 87},
            {"トリガーと対象にそれぞれお互いのBP分のダメージを与える" , 88},
            {"戦闘中の自身のモンスターのBPを相手と同じBPにしXBP加算" , 89},
            {"レベルをX下げる" , 90},
            {"対象をデッキからドローする" , 91},
            {"対象と同じカードをXプレイヤーのデッキから消滅させる" , 92},
            {"対象に【不屈】【貫通】【スピードムーブ】【無我の境地】【固着】を与える" , 93},
            {"対象はBPダメージを受けない" , 94},
            {"対象に不屈を与える" , 95},
            {"相手フィールドにいる行動権消費済みユニット*XBP加算" , 96},
            {"手札をすべて捨て、捨てた枚数ドロー" , 97},
            {"対象をX枚選んで捨て、捨て山から捨てた枚数分Yカテゴリーのカードを回収" , 98},
            {"発動対象の種族と同種族カードをX枚ドロー" , 99},
            {"対象の能力を無効化する" , 100},
            {"対象は効果によるBPダメージを受けない" , 101},
            {"XCPのユニットカードをY枚ドロー" , 102},
            {"消滅エリアからX枚選び、手札に戻す" , 103},
            {"Xフィールドにいる色*YBP加算" , 104},
            {"対象プレイヤーのジョーカーゲージをX分減らす" , 105},
            {"対象プレイヤーのジョーカーゲージをX分増やす" , 106},
            {"トリガーゾーンの対象カードを捨てる" , 107},
            {"Xプレイヤーの効果によって消滅しない" , 108},
            {"Xプレイヤーの効果によって破壊されない" , 109},
            {"対象プレイヤーのライフをX回復する" , 110},
            {"対象カードをデッキに戻す" , 111},
            {"手札と捨て札を全てデッキに戻し手札の数だけドロー" , 112},
            {"対象カードを手札に入れ、それ以外のデッキトップからX枚までのカードを消滅させる" , 113},
            {"対象に攻撃不能を与える" , 114},
            {"デッキ*X分BP加算" , 115},
            {"デッキ*X分BP減算" , 116},
            {"捨て山*X分BP減算" , 117},
            {"対象はXの値が発動要因の値と比べYのユニットにブロックされない" , 118},
            {"能力１で対象にとった数分Xプレイヤーにライフダメージ" , 119},
            {"CPXYのZカテゴリーのカードをA枚手札に加える" , 120},
            {"行動権を反転させる" , 121},
            {"能力１のXフィールドでの成功数分メフィストダメージ" , 122},
            {"Xウィルスをフィールドに召喚する" , 123},
            {"Xフィールドのユニット数×Yダメージ" , 124},
            {"Xプレイヤーのデッキ*Y分Zダメージ" , 125},
            {"消滅しているカード*XBP加算" , 126},
            {"対象にトリガーのBP分ダメージを与える" , 127},
            {"準備ゾーンのカードをX枚ランダムで手札に戻す" , 128},
            {"XプレイヤーのY分対象のCPをZ" , 129},
            {"対象プレイヤーの手札からXレベル以上のカードをランダムでY枚捨てる " , 130},
            {"対象に【進化できない】を与える" , 131},
            {"対象を捨て山から回収する" , 132},
            {"発動要因と同様のカードをデッキからX枚ドロー" , 133},
            {"対象のウィルスを即時除外する" , 134},
            {"準備ゾーンのカードをX枚手札に戻す" , 135},
            {"Xプレイヤーの捨て山のY種族*Zダメージ" , 136},
            {"Xプレイヤーの手札*Yダメージ" , 137},
            {"Xプレイヤーの捨て山にあるY属性のカード枚数*Zダメージ" , 138},
            {"Xフィールドの種族Yユニット数*ZBP加算" , 139},
            {"対象に【避雷針】を与える" , 140},
            {"対象のユニットをXフィールドにコピーする" , 141},
            {"発動要因のBPを対象にコピーする" , 142},
            {"手札がX枚になるまでドローする" , 143},
            {"Xフィールド上にいる対象のBPYのユニットに【防御禁止】を与える" , 144},
            {"Xフィールドの種族数*YBP加算" , 145},
            {"対象を破壊してXプレイヤーにYダメージ" , 146},
            {"XフィールドのLvYZのユニット分CPをA" , 147},
            {"対象を破壊し、破壊したユニットのCP分*2のCPを増加" , 148},
            {"戦闘ユニットのBPが入れ替わるようBPを増加/弱体化" , 149},
            {"Xプレイヤーの捨て山にあるYカード枚数*ZBP加算" , 150},
            {"カードをX枚ドロー" , 151},
        };


        /// <summary>
        /// Returns the effect for a label. Example: "ターゲットのBP除算" returns DivBpTgt, which has code 7
        /// in the table, directly after MulBpTgt at code 4. Unmatched strings are tried as member
        /// names or numbers, and any failure yields NoEffect.
        /// </summary>
        public static AbilityEfficacy ParseEffect(string str)
        {
            // Ordinal match, so full-width letters, the Japanese comma 、, the brackets 【】 and the
            // asterisks in the labels below are all significant.
            switch (str)
            {
                case "効果なし":
                    return AbilityEfficacy.NoEffect;
                case "ターゲットの召喚酔い消し":
                    return AbilityEfficacy.SpeedAttackTgt;
                case "ターゲットのBP加算":
                    return AbilityEfficacy.AddBpTgt;
                case "ターゲットのBP減算":
                    return AbilityEfficacy.SubBpTgt;
                case "ターゲットのBP乗算":
                    return AbilityEfficacy.MulBpTgt;
                case "ターゲットのBP除算":
                    return AbilityEfficacy.DivBpTgt;
                case "ターゲットのBPXorYorZ加算":
                    return AbilityEfficacy.AddBpXorYorZ;
                case "手札*X分BP加算":
                    return AbilityEfficacy.AddHandXBp;
                case "捨て山*X分BP加算":
                    return AbilityEfficacy.AddTrashXBp;
                case "捨て山のX属性カード数*Y分BP加算":
                    return AbilityEfficacy.AddBp_TrashXElementMulY;
                case "捨て山のユニット数*X分BP加算":
                    return AbilityEfficacy.AddBp_TrashMonsterMulX;
                case "プレイヤーの減少ライフ*X分BP加算":
                    return AbilityEfficacy.AddBp_LostLifeMulX;
                case "Xプレイヤーダメージ後YBP加算":
                    return AbilityEfficacy.PlayerDamageX_AndAddBpY;
                case "手札ランダムX枚捨て、BPY加算":
                    return AbilityEfficacy.DisCardRandomX_AndAddBpY;
                case "手札をすべて捨て、対象のBPX加算":
                    return AbilityEfficacy.DisCardAll_AndAddBpXTgt;
                case "手札を選んでX枚捨て、自身のBPY加算":
                    return AbilityEfficacy.DisCardX_AndAddBpY;
                case "選択したカードのBP分BP加算":
                    return AbilityEfficacy.AddBp_ChoiceCardBp;
                case "ターゲットのBP加算、一時能力Y追加":
                    return AbilityEfficacy.AddBpAndAddAbilityY;
                case "ターゲットのBP加算、行動権もちも選択できる":
                    return AbilityEfficacy.AddBp_AndCanSelectActiveMonster;
                case "ターゲットのBP加算、ターンエンド":
                    return AbilityEfficacy.AddBpTgt_AndTurnEnd;
                case "ターゲットのBP加算、タクティクスフェイズ終了":
                    return AbilityEfficacy.AddBpAndEndTactics;
                // This label and the next share their opening text and differ only in their second
                // clause. Each returns its own member, and a string cut off after the comma
                // matches neither.
                case "ターゲットのBP減算、行動権消費":
                    return AbilityEfficacy.SubBp_AndSetNonActive;
                case "ターゲットのBP減算、行動権は消費しない":
                    return AbilityEfficacy.SubBpTgt_NoUseActRight;
                case "自フィールドにいるX属性ユニットの数*Y分BP減算":
                    return AbilityEfficacy.SubBp_MyFieldXElementMonsterMulY;
                // Only this exact short label matches. "行動権を復活し、攻撃可能になる" further down begins with
                // related text but is a separate case returning ReActiveReAttackable.
                case "行動権復活":
                    return AbilityEfficacy.ReActive;
                case "行動権消費":
                    return AbilityEfficacy.DeleteActRight;
                case "行動権もちも選択できる":
                    return AbilityEfficacy.CanSelectActiveMonster;
                case "行動権を復活し、攻撃可能になる":
                    return AbilityEfficacy.ReActiveReAttackable;
                case "レベルX上昇":
                    return AbilityEfficacy.LevelUpX;
                case "貫通":
                    return AbilityEfficacy.Trample;
                case "攻撃対象に選ばれない":
                    return AbilityEfficacy.NotSelectedAtkTgt;
                case "能力１の書き換え":
                    return AbilityEfficacy.OverWriteAbility0param;
                case "能力X追加":
                    return AbilityEfficacy.AddAbilityX;
                case "ターゲットを撃破":
                    return AbilityEfficacy.KillTgt;
                case "対象を消滅":
                    return AbilityEfficacy.DeleteTgt;
                case "対象を手札に戻す":
                    return AbilityEfficacy.BounceTgt;
                case "対象を防御不能にする":
                    return AbilityEfficacy.NotSelectBlock;
                case "攻撃行動を行う":
                    return AbilityEfficacy.ForceActDuel;
                case "攻撃可能であれば攻撃する":
                    return AbilityEfficacy.ForceAttack;
                case "SPアビリティを発動する":
                    return AbilityEfficacy.UseSpAbility;
                case "マナ増加":
                    return AbilityEfficacy.AddMana;
                // Different from "カードをX枚ドロー" at the end of the switch. That label returns
                // DrawCard_XSelect, while this one returns DrawCard.
                case "カードドロー":
                    return AbilityEfficacy.DrawCard;
                case "ユニットカードをドロー":
                    return AbilityEfficacy.DrawMonsterOrEvoCard;
                case "進化カードをX枚ドロー":
                    return AbilityEfficacy.DrawEvoX;
                case "トリガーカードをX枚ドロー":
                    return AbilityEfficacy.DrawTriggerX;
                case "インターセプトカードをX枚ドロー":
                    return AbilityEfficacy.DrawInterceptX;
                case "タクティクスカードをX枚ドロー":
                    return AbilityEfficacy.DrawTacticsX;
                case "手札をX枚入れ替え":
                    return AbilityEfficacy.DisCardXDrawX;
                case "カードドロー、トリガーカード時もう一枚ドロー":
                    return AbilityEfficacy.CardDrawAndExDrawTrigger;
                case "カードドロー、進化カード時もう一枚ドロー":
                    return AbilityEfficacy.CardDrawAndExDrawEvo;
                case "X属性のインターセプトカードをY枚ドロー":
                    return AbilityEfficacy.DrawXElementInterceptY;
                case "X属性のユニットカードをY枚ドロー":
                    return AbilityEfficacy.DrawXElementMonsterY;
                case "捨て山からランダムX枚手札に戻す":
                    return AbilityEfficacy.Back2HandTrashRandomX;
                case "捨て山の上からX枚手札へ移動":
                    return AbilityEfficacy.TrashToHandTopOfX;
                case "捨て山からX枚選び、手札に戻す":
                    return AbilityEfficacy.TrashToHandX;
                case "捨て山からユニットカードをランダムX枚手札に戻す":
                    return AbilityEfficacy.TrashToHandMonsterRandomX;
                case "捨て山からトリガーカードをランダムX枚手札に戻す":
                    return AbilityEfficacy.TrashToHandTriggerRandomX;
                case "捨て山からインターセプトカードをランダムX枚手札に戻す":
                    return AbilityEfficacy.TrashToHandInterceptRandomX;
                case "プレイヤーにダメージ":
                    return AbilityEfficacy.PlayerDamage;
                case "プレイヤーにダメージ、行動権消費":
                    return AbilityEfficacy.PlayerDamage_AndSetNonActive;
                case "X枚ハンデス":
                    return AbilityEfficacy.DisCardX;
                case "対象の手札をすべて捨てる":
                    return AbilityEfficacy.DisCardAllHand;
                case "準備ゾーンのカードをX枚ランダムで捨てる":
                    return AbilityEfficacy.DisCardReserveRandomX;
                case "相手のデッキからカードをX枚盗む":
                    return AbilityEfficacy.StealX_RivalDeck;
                case "対象プレイヤーの手札ランダムX枚をコピー":
                    return AbilityEfficacy.CopyTgtHandRandomX;
                case "X属性/Y種族/ZカテゴリーのカードをA枚手札に加える":
                    return AbilityEfficacy.DrawXElementYRaceZCategoryCardsA;
                case "種族X、Y、ZのどれかからA枚手札に加える":
                    return AbilityEfficacy.DrawXYZRaceCardsA;
                case "捨て札の特定の種族Xのカード枚数×Y分BP上昇":
                    return AbilityEfficacy.AddBp_TrashXRaceMulY;
                // This label writes Ｙ, Ｚ and Ａ in full width but X in half width. The next label
                // mixes half-width Y and Z with full-width ＡＢＰ. Input must reproduce each exact
                // mix, because a string with uniform letter widths matches neither case.
                case "あなたのフィールドにいるX、Ｙ、Ｚ種族のユニット×Ａダメージ":
                    return AbilityEfficacy.SubBp_MyFieldXYZRaceMonstersMulA;
                case "あなたのフィールドにいるX、Y、Z種族のユニット×ＡＢＰ上昇":
                    return AbilityEfficacy.AddBp_MyFieldXYZRaceMonstersMulA;
                case "XYZAB属性の効果の対象にならない":
                    return AbilityEfficacy.ElementBLessXYZAB;
                case "Xプレイヤーの効果によって行動権を消費しない":
                    return AbilityEfficacy.ActiveGuardX;
                case "対象はXの値がYの値と比べZのユニットにブロックされない":
                    return AbilityEfficacy.UnBlockAbleXYZ;
                case "対象はターン開始時に行動権を回復しない":
                    return AbilityEfficacy.NoTurnStartActiveRefresh;
                case "プレイヤーのライフ*X分BP加算":
                    return AbilityEfficacy.AddBp_LifeMulX;
                case "各属性の種族XのカードをY枚ずつ、最大Z枚までランダムでデッキから手札に加える":
                    return AbilityEfficacy.DrawXRaceYCountMaxZ;
                case "対象のCPをX減少させる":
                    return AbilityEfficacy.DecNowMana;
                case "Xプレイヤーに対象のコスト分ライフダメージを与える":
                    return AbilityEfficacy.XPlayerDamage_TargetCost;
                case "対象はブロックしなければいけない":
                    return AbilityEfficacy.ForceBlock;
                case "対象は自身のBPと比べてXのダメージを受けない":
                    return AbilityEfficacy.BpGuardX;
                case "対象以外のあなたのフィールドにいる種族XYZのユニット*ABP加算":
                    return AbilityEfficacy.AddBp_MyFieldXYZRaceMonstersMulA_TargetOutside;
                case "対象をフィールドに召喚する":
                    return AbilityEfficacy.Summon;
                case "Xプレイヤーの効果によって手札に戻らない":
                    return AbilityEfficacy.BounceGuardX;
                // Close to "Xプレイヤーの効果によって破壊されない" further down, but this label lacks "の効果" and
                // returns DeathGuardX. The longer one returns DestroyGuardX, so the two are not
                // interchangeable.
                case "Xプレイヤーによって破壊されない":
                    return AbilityEfficacy.DeathGuardX;
                case "対象を捨札に送る":
                    return AbilityEfficacy.TargetToTrash;
                case "戦闘をスキップする":
                    return AbilityEfficacy.DuelSkip;
                case "トリガーと対象にそれぞれお互いのBP分のダメージを与える":
                    return AbilityEfficacy.TriggerAndTargetEachBpDamage;
                case "戦闘中の自身のモンスターのBPを相手と同じBPにしXBP加算":
                    return AbilityEfficacy.DuelMonsterSameBpAndAddXBp;
                case "レベルをX下げる":
                    return AbilityEfficacy.LevelDownX;
                case "対象をデッキからドローする":
                    return AbilityEfficacy.DeckDraw;
                case "対象と同じカードをXプレイヤーのデッキから消滅させる":
                    return AbilityEfficacy.TargetCardId_XPlayerDeckDelete;
                // The bracketed keywords and their order are part of the key. Any change to the
                // list of 【】 terms makes the string fall through to Enum.Parse.
                case "対象に【不屈】【貫通】【スピードムーブ】【無我の境地】【固着】を与える":
                    return AbilityEfficacy.Musashi;
                case "対象はBPダメージを受けない":
                    return AbilityEfficacy.BpDamageGuard;
                case "対象に不屈を与える":
                    return AbilityEfficacy.Fortitude;
                case "相手フィールドにいる行動権消費済みユニット*XBP加算":
                    return AbilityEfficacy.AddBp_RivalFieldNonActiveMonstersMulX;
                case "手札をすべて捨て、捨てた枚数ドロー":
                    return AbilityEfficacy.DisCardAll_AndDrawSameNum;
                case "対象をX枚選んで捨て、捨て山から捨てた枚数分Yカテゴリーのカードを回収":
                    return AbilityEfficacy.DisCardX_AndTrashToHandYCategory;
                case "発動対象の種族と同種族カードをX枚ドロー":
                    return AbilityEfficacy.DrawTargetRaceCardX;
                case "対象の能力を無効化する":
                    return AbilityEfficacy.DisableAbility;
                case "対象は効果によるBPダメージを受けない":
                    return AbilityEfficacy.BpDamageByEffectGuard;
                case "XCPのユニットカードをY枚ドロー":
                    return AbilityEfficacy.DrawXCpMonsterY;
                case "消滅エリアからX枚選び、手札に戻す":
                    return AbilityEfficacy.ExclusionToHandX;
                case "Xフィールドにいる色*YBP加算":
                    return AbilityEfficacy.AddBp_XFieldColorNumY;
                case "対象プレイヤーのジョーカーゲージをX分減らす":
                    return AbilityEfficacy.JokerGaugeSubX_TargetPlayer;
                case "対象プレイヤーのジョーカーゲージをX分増やす":
                    return AbilityEfficacy.JokerGaugeAddX_TargetPlayer;
                case "トリガーゾーンの対象カードを捨てる":
                    return AbilityEfficacy.ReserveTargetToTrash;
                case "Xプレイヤーの効果によって消滅しない":
                    return AbilityEfficacy.ExcludeGuardX;
                case "Xプレイヤーの効果によって破壊されない":
                    return AbilityEfficacy.DestroyGuardX;
                case "対象プレイヤーのライフをX回復する":
                    return AbilityEfficacy.PlayerLifeRecovery;
                case "対象カードをデッキに戻す":
                    return AbilityEfficacy.BackToDeck;
                case "手札と捨て札を全てデッキに戻し手札の数だけドロー":
                    return AbilityEfficacy.BackToDeckHandAndAllDiscard_DrawHandNum;
                case "対象カードを手札に入れ、それ以外のデッキトップからX枚までのカードを消滅させる":
                    return AbilityEfficacy.DrawTarget_DeleteCardFromOtherDeckTopX;
                case "対象に攻撃不能を与える":
                    return AbilityEfficacy.NotSelectAttack;
                case "デッキ*X分BP加算":
                    return AbilityEfficacy.AddDeckXBp;
                case "デッキ*X分BP減算":
                    return AbilityEfficacy.SubDeckXBp;
                case "捨て山*X分BP減算":
                    return AbilityEfficacy.SubTrashXBp;
                case "対象はXの値が発動要因の値と比べYのユニットにブロックされない":
                    return AbilityEfficacy.UnBlockableXTriggerY;
                case "能力１で対象にとった数分Xプレイヤーにライフダメージ":
                    return AbilityEfficacy.LifeDamageNumberOfAbility1Target;
                case "CPXYのZカテゴリーのカードをA枚手札に加える":
                    return AbilityEfficacy.DrawXYCpZCategoryCardsA;
                case "行動権を反転させる":
                    return AbilityEfficacy.ReverseActRight;
                case "能力１のXフィールドでの成功数分メフィストダメージ":
                    return AbilityEfficacy.LifeDamageOfMephisto;
                case "Xウィルスをフィールドに召喚する":
                    return AbilityEfficacy.Summon_Virus;
                case "Xフィールドのユニット数×Yダメージ":
                    return AbilityEfficacy.Damage_NumberOfXField;
                case "Xプレイヤーのデッキ*Y分Zダメージ":
                    return AbilityEfficacy.Damage_XPlayerDeckNum;
                case "消滅しているカード*XBP加算":
                    return AbilityEfficacy.AddBp_XExclusion;
                case "対象にトリガーのBP分ダメージを与える":
                    return AbilityEfficacy.Damage_TriggerBp;
                case "準備ゾーンのカードをX枚ランダムで手札に戻す":
                    return AbilityEfficacy.RandomBounce_XReserveZoneCard;
                case "XプレイヤーのY分対象のCPをZ":
                    return AbilityEfficacy.AddMana_XPlayersY;
                // The label ends with a space. Without it, the string misses this case, fails
                // Enum.Parse and becomes NoEffect.
                case "対象プレイヤーの手札からXレベル以上のカードをランダムでY枚捨てる ":
                    return AbilityEfficacy.RandomYDisCard_OverLevelOfX;
                case "対象に【進化できない】を与える":
                    return AbilityEfficacy.NotEvolve;
                case "対象を捨て山から回収する":
                    return AbilityEfficacy.SalvageTarget;
                case "発動要因と同様のカードをデッキからX枚ドロー":
                    return AbilityEfficacy.DrawSameTriggerCard;
                case "対象のウィルスを即時除外する":
                    return AbilityEfficacy.AntiVirus;
                case "準備ゾーンのカードをX枚手札に戻す":
                    return AbilityEfficacy.Bounce_XReserveZoneCard;
                case "Xプレイヤーの捨て山のY種族*Zダメージ":
                    return AbilityEfficacy.Damage_XTrashYRace;
                case "Xプレイヤーの手札*Yダメージ":
                    return AbilityEfficacy.Damage_XPlayerHand;
                case "Xプレイヤーの捨て山にあるY属性のカード枚数*Zダメージ":
                    return AbilityEfficacy.Damage_XPlayerTrashYElementZ;
                case "Xフィールドの種族Yユニット数*ZBP加算":
                    return AbilityEfficacy.AddBp_XFieldYRaceMonsterCount;
                case "対象に【避雷針】を与える":
                    return AbilityEfficacy.SelectorHack;
                case "対象のユニットをXフィールドにコピーする":
                    return AbilityEfficacy.TargetCopy;
                case "発動要因のBPを対象にコピーする":
                    return AbilityEfficacy.CopyTriggerMonsterBp;
                case "手札がX枚になるまでドローする":
                    return AbilityEfficacy.DrawCard_XCountSuccession;
                case "Xフィールド上にいる対象のBPYのユニットに【防御禁止】を与える":
                    return AbilityEfficacy.NotSelectBlock_XField_TargetBpY;
                case "Xフィールドの種族数*YBP加算":
                    return AbilityEfficacy.AddBp_XFieldRaceNumY;
                case "対象を破壊してXプレイヤーにYダメージ":
                    return AbilityEfficacy.TargetKill_XPlayer_YLifeDamage;
                case "XフィールドのLvYZのユニット分CPをA":
                    return AbilityEfficacy.AddMana_XFieldLvYZ;
                case "対象を破壊し、破壊したユニットのCP分*2のCPを増加":
                    return AbilityEfficacy.TargetKill_AddMana_TargetCost;
                case "戦闘ユニットのBPが入れ替わるようBPを増加/弱体化":
                    return AbilityEfficacy.SwitchBp;
                case "Xプレイヤーの捨て山にあるYカード枚数*ZBP加算":
                    return AbilityEfficacy.AddBp_XPlayer_YCard_ZValue;
                // Only this exact text gives DrawCard_XSelect. "手札がX枚になるまでドローする" and the other
                // draw labels above are separate keys.
                case "カードをX枚ドロー":
                    return AbilityEfficacy.DrawCard_XSelect;
                // Reached for null and for every string that is not one of the labels above.
                default:
                    try {
                        // Member names are matched with case ignored, so "drawcard" gives
                        // DrawCard. "151" gives the numeric value 151 whether or not a member has
                        // it, and a comma-separated list of names is combined by bitwise OR.
                        return (AbilityEfficacy)Enum.Parse(typeof(AbilityEfficacy), str, true);
                    }catch{
                        // Any exception from the parse becomes NoEffect, whether from null input,
                        // an unknown name or overflow. NoEffect is also what the code-0 label maps
                        // to.
                        return AbilityEfficacy.NoEffect;
                    }
            } 
        }
        #endregion
    }
}
