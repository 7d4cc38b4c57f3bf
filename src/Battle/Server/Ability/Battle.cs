/*
 * Turns ability effect, efficacy and target enum values into numbered Japanese labels through
 * three static string tables, and defines the serializable action-info messages that the battle
 * server produces. Each message derives from BaseActionInfo: its constructor captures the values
 * of one event, building new info objects from the ones passed in, and its Call hands the finished
 * object to a matching method on BattleServer.Instance.Sender. The tutorial message works
 * differently: its Call turns the stored event description into a battle action and queues it on
 * the BattleActionManager singleton. Properties are read-only, but the lists and info objects they
 * return are the stored instances themselves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Battle.Server.Ability
{
    /// <summary>
    /// Instances hold no state; labels are read through the static GetString, so nothing needs to
    /// be constructed first.
    /// </summary>
    public class AbilityEffectTypeName
    {
        /// <summary>
        /// The label at position n begins with the number n. The table therefore matches
        /// Ability_EffectType only while that enum's values run 0, 1, 2 and so on without gaps; the
        /// 46 entries cover 0 through 45. A new effect type needs its string appended at the
        /// matching position, and existing entries must not be reordered or every later label
        /// shifts.
        /// </summary>
        protected static readonly string[] EffectType_Name =
        {
              "0【効果なし】"
            , "1【手札を捨てる】"
            , "2【ターゲットのBP上昇】"
            , "3【ターゲットのBP減少】"
            , "4【ターゲットにBPダメージ】"
            , "5【プレイヤーにダメージ】"
            , "6【行動権復活】"
            , "7【行動権消費】"
            , "8【レベル上昇】"
            , "9【レベル減少】"
            , "10【撃破】"
            , "11【消滅】"
            , "12【手札に戻す】"
            , "13【準備ゾーンのカードを破壊】"
            , "14【CP増加】"
            , "15【CP減少】"
            , "16【デッキからドロー】"
            , "17【捨札からドロー】"
            , "18【スピードムーブ】"
            , "19【貫通】"
            , "20【不屈】"
            , "21【対象にならない】"
            , "22【ブロック不能】"
            , "23【ブロックされない】"
            , "24【強制ブロック】"
            , "25【無我の境地（対戦相手の効果によって行動権を消費しない）】"
            , "26【ターン開始時に行動権を回復しない】"
            , "27【BPダメージを受けない】"
            , "28【固着（対戦相手の効果によって手札に戻らない）】"
            , "29【破壊されない】"
            , "30【効果によるBPダメージを受けない】"
            , "31【能力を無効化する】"
            , "32【プレイヤーのジョーカーゲージ加算】"
            , "33【プレイヤーのジョーカーゲージ減少】"
            , "34【消滅エリアからドロー】"
            , "35【対戦相手の効果によって消滅しない】"
            , "36【対戦相手の効果によって破壊されない】"
            , "37【デッキに戻される】"
            , "38【プレイヤーのライフ回復】"
            , "39【アタック不能】"
            , "40【準備ゾーンのカードを戻す】"
            , "41【進化できない】"
            , "42【墓地から回収】"
            , "43【避雷針】"
            , "44【対象をコピー】"
            , "45【ターゲットの召喚酔い消し】"
        };

        /// <summary>
        /// Empty constructor; GetString is static and works without an instance.
        /// </summary>
        public AbilityEffectTypeName()
        {
        }

        /// <summary>
        /// Finds the display label by using the enum's integer value directly as the array index.
        /// </summary>
        public static string GetString(Ability_EffectType type)
        {
            // No range check is done. For example, type value 10 returns the entry that starts
            // with "10". A value outside 0 to 45, such as 46 or a negative cast, throws
            // IndexOutOfRangeException rather than returning a fallback label.
            return EffectType_Name[(int)type];
        }
    }
}

namespace Battle.Server.Ability
{
    /// <summary>
    /// Same lookup pattern as the effect-type table, applied to Ability_Efficacy.
    /// </summary>
    public class AbilityEfficacyName
    {
        /// <summary>
        /// 150 entries, 0 through 149. Each one is prefixed with its own index padded to three
        /// characters ("  7", " 42", "149"), so labels line up when printed in a column. The
        /// position must equal the Ability_Efficacy integer value, so a new efficacy needs its
        /// string appended at the matching index.
        /// </summary>
        protected static readonly string[] Efficacy_Name =
        {
              "  0【効果なし】"
            , "  1【ターゲットの召喚酔い消し】"
            , "  2【ターゲットのBP加算】"
            , "  3【ターゲットのBP減算】"
            , "  4【ターゲットのBP乗算】"
            , "  5【ターゲットのBP除算】"
            , "  6【ターゲットのBPXorYorZ加算】"
            , "  7【手札*X分BP加算】"
            , "  8【捨て山*X分BP加算】"
            , "  9【捨て山のX属性カード数*Y分BP加算】"
            , " 10【捨て山のユニット数*X分BP加算】"
            , " 11【プレイヤーの減少ライフ*X分BP加算】"
            , " 12【Xプレイヤーダメージ後YBP加算】"
            , " 13【手札ランダムX枚捨て、BPY加算】"
            , " 14【手札をすべて捨て、対象のBPX加算】"
            , " 15【手札を選んでX枚捨て、自身のBPY加算】"
            , " 16【選択したカードのBP分BP加算】"
            , " 17【ターゲットのBP加算、一時能力Y追加】"
            , " 18【ターゲットのBP加算、行動権もちも選択できる】"
            , " 19【ターゲットのBP加算、ターンエンド】"
            , " 20【ターゲットのBP加算、タクティクスフェイズ終了】"
            , " 21【ターゲットのBP減算、行動権消費】"
            , " 22【ターゲットのBP減算、行動権は消費しない】"
            , " 23【自フィールドにいるX属性ユニットの数*Y分BP減算】"
            , " 24【行動権復活】"
            , " 25【行動権消費】"
            , " 26【行動権もちも選択できる】"
            , " 27【行動権を復活し、攻撃可能になる】"
            , " 28【レベルX上昇】"
            , " 29【貫通】"
            , " 30【攻撃対象に選ばれない】"
            , " 31【能力１の書き換え】"
            , " 32【能力X追加】"
            , " 33【ターゲットを撃破】"
            , " 34【対象を消滅】"
            , " 35【対象を手札に戻す】"
            , " 36【対象を防御不能にする】"
            , " 37【攻撃行動を行う】"
            , " 38【攻撃可能であれば攻撃する】"
            , " 39【SPアビリティを発動する】"
            , " 40【マナ増加】"
            , " 41【カードドロー】"
            , " 42【ユニットカードをドロー】"
            , " 43【進化カードをX枚ドロー】"
            , " 44【トリガーカードをX枚ドロー】"
            , " 45【インターセプトカードをX枚ドロー】"
            , " 46【タクティクスカードをX枚ドロー】"
            , " 47【手札をX枚入れ替え】"
            , " 48【カードドロー、トリガーカード時もう一枚ドロー】"
            , " 49【カードドロー、進化カード時もう一枚ドロー】"
            , " 50【X属性のインターセプトカードをY枚ドロー】"
            , " 51【X属性のユニットカードをY枚ドロー】"
            , " 52【捨て山からランダムX枚手札に戻す】"
            , " 53【捨て山の上からX枚手札へ移動】"
            , " 54【捨て山からX枚選び、手札に戻す】"
            , " 55【捨て山からユニットカードをランダムX枚手札に戻す】"
            , " 56【捨て山からトリガーカードをランダムX枚手札に戻す】"
            , " 57【捨て山からインターセプトカードをランダムX枚手札に戻す】"
            , " 58【プレイヤーにダメージ】"
            , " 59【プレイヤーにダメージ、行動権消費】"
            , " 60【X枚ハンデス】"
            , " 61【対象の手札をすべて捨てる】"
            , " 62【準備ゾーンのカードをX枚ランダムで捨てる】"
            , " 63【相手のデッキからカードをX枚盗む】"
            , " 64【対象プレイヤーの手札ランダムX枚をコピー】"
            , " 65【X属性/Y種族/ZカテゴリーのカードをA枚手札に加える】"
            , " 66【種族X、Y、ZのどれかからA枚手札に加える】"
            , " 67【捨て札の特定の種族Xのカード枚数×Y分BP上昇】"
            , " 68【あなたのフィールドにいるX、Ｙ、Ｚ種族のユニット×Ａダメージ】"
            , " 69【あなたのフィールドにいるX、Y、Z種族のユニット×ＡＢＰ上昇】"
            , " 70【XYZAB属性の効果の対象にならない】"
            , " 71【Xプレイヤーの効果によって行動権を消費しない】"
            , " 72【対象はXの値がYの値と比べZのユニットにブロックされない】"
            , " 73【対象はターン開始時に行動権を回復しない】"
            , " 74【プレイヤーのライフ*X分BP加算】"
            , " 75【各属性の種族XのカードをY枚ずつ、最大Z枚までランダムでデッキから手札に加える】"
            , " 76【対象のCPをX減少させる】"
            , " 77【Xプレイヤーに対象のコスト分ライフダメージを与える】"
            , " 78【対象はブロックしなければいけない】"
            , " 79【対象は自身のBPと比べてXのダメージを受けない】"
            , " 80【対象以外のあなたのフィールドにいる種族XYZのユニット*ABP加算】"
            , " 81【対象をフィールドに召喚する】"
            , " 82【Xプレイヤーの効果によって手札に戻らない】"
            , " 83【Xプレイヤーによって破壊されない】"
            , " 84【対象を捨札に送る】"
            , " 85【戦闘をスキップする】"
            , " 86【トリガーと対象にそれぞれお互いのBP分のダメージを与える】"
            , " 87【戦闘中の自身のモンスターのBPを相手と同じBPにしXBP加算】"
            , " 88【レベルをX下げる】"
            , " 89【対象をデッキからドローする】"
            , " 90【対象と同じカードをXプレイヤーのデッキから消滅させる】"
            , " 91【対象に【不屈】【貫通】【スピードムーブ】【無我の境地】【固着】を与える】"
            , " 92【対象はBPダメージを受けない】"
            , " 93【対象に不屈を与える】"
            , " 94【相手フィールドにいる行動権消費済みユニット*XBP加算】"
            , " 95【手札をすべて捨て、捨てた枚数ドロー】"
            , " 96【対象をX枚選んで捨て、捨て山から捨てた枚数分Yカテゴリーのカードを回収】"
            , " 97【発動対象の種族と同種族カードをX枚ドロー】"
            , " 98【対象の能力を無効化する】"
            , " 99【対象は効果によるBPダメージを受けない】"
            , "100【XCPのユニットカードをY枚ドロー】"
            , "101【消滅エリアからX枚選び、手札に戻す】"
            , "102【Xフィールドにいる色*YBP加算】"
            , "103【対象プレイヤーのジョーカーゲージをX分減らす】"
            , "104【対象プレイヤーのジョーカーゲージをX分増やす】"
            , "105【トリガーゾーンの対象カードを捨てる】"
            , "106【Xプレイヤーの効果によって消滅しない】"
            , "107【Xプレイヤーの効果によって破壊されない】"
            , "108【対象プレイヤーのライフをX回復する】"
            , "109【対象カードをデッキに戻す】"
            , "110【手札と捨て札を全てデッキに戻し手札の数だけドロー】"
            , "111【対象カードを手札に入れ、それ以外のデッキトップからX枚までのカードを消滅させる】"
            , "112【対象に攻撃不能を与える】"
            , "113【デッキ*X分BP加算】"
            , "114【デッキ*X分BP減算】"
            , "115【捨て山*X分BP減算】"
            , "116【対象はXの値が発動要因の値と比べYのユニットにブロックされない】"
            , "117【能力１で対象にとった数分Xプレイヤーにライフダメージ】"
            , "118【CPXYのZカテゴリーのカードをA枚手札に加える】"
            , "119【行動権を反転させる】"
            , "120【能力１のXフィールドでの成功数分メフィストダメージ】"
            , "121【Xウィルスをフィールドに召喚する】"
            , "122【Xフィールドのユニット数×Yダメージ】"
            , "123【Xプレイヤーのデッキ*Y分Zダメージ】"
            , "124【消滅しているカード*XBP加算】"
            , "125【対象にトリガーのBP分ダメージを与える】"
            , "126【準備ゾーンのカードをX枚ランダムで手札に戻す】"
            , "127【XプレイヤーのY分対象のCPをZ】"
            , "128【対象プレイヤーの手札からXレベル以上のカードをランダムでY枚捨てる 】"
            , "129【対象に【進化できない】を与える】"
            , "130【対象を捨て山から回収する】"
            , "131【発動要因と同様のカードをデッキからX枚ドロー】"
            , "132【対象のウィルスを即時除外する】"
            , "133【準備ゾーンのカードをX枚手札に戻す】"
            , "134【Xプレイヤーの捨て山のY種族*Zダメージ】"
            , "135【Xプレイヤーの手札*Yダメージ】"
            , "136【Xプレイヤーの捨て山にあるY属性のカード枚数*Zダメージ】"
            , "137【Xフィールドの種族Yユニット数*ZBP加算】"
            , "138【対象に【避雷針】を与える】"
            , "139【対象のユニットをXフィールドにコピーする】"
            , "140【発動要因のBPを対象にコピーする】"
            , "141【手札がX枚になるまでドローする】"
            , "142【Xフィールド上にいる対象のBPYのユニットに【防御禁止】を与える】"
            , "143【Xフィールドの種族数*YBP加算】"
            , "144【対象を破壊してXプレイヤーにYダメージ】"
            , "145【XフィールドのLvYZのユニット分CPをA】"
            , "146【対象を破壊し、破壊したユニットのCP分*2のCPを増加】"
            , "147【戦闘ユニットのBPが入れ替わるようBPを増加/弱体化】"
            , "148【Xプレイヤーの捨て山にあるYカード枚数*ZBP加算】"
            , "149【カードをX枚ドロー】"
        };

        /// <summary>
        /// Empty constructor; the table and GetString are static.
        /// </summary>
        public AbilityEfficacyName()
        {
        }

        /// <summary>
        /// Casts the efficacy to int and reads that slot. For example, an efficacy whose value is
        /// 41 yields the entry at index 41, the one prefixed " 41".
        /// </summary>
        public static string GetString(Ability_Efficacy type)
        {
            // Values below 0 or above 149 throw IndexOutOfRangeException; no fallback label is
            // returned.
            return Efficacy_Name[(int)type];
        }
    }
}

namespace Battle.Server.Ability
{
    /// <summary>
    /// Same lookup pattern again, this time for Ability_Target.
    /// </summary>
    public class AbilityTargetName
    {
        /// <summary>
        /// 110 entries, 0 through 109, padded to three characters in the same way as the efficacy
        /// table. The index of each string must equal the Ability_Target integer value it
        /// describes.
        /// </summary>
        protected static readonly string[] Target_Name =
        {
              "  0【なし】"
            , "  1【自分自身】"
            , "  2【ターゲット】"
            , "  3【両プレイヤー】"
            , "  4【自プレイヤー】"
            , "  5【相手プレイヤー】"
            , "  6【場のすべてのユニット】"
            , "  7【自フィールド全体】"
            , "  8【相手フィールド全体】"
            , "  9【自分の戦闘ユニット】"
            , " 10【相手の戦闘ユニット】"
            , " 11【自フィールドのX属性ユニット】"
            , " 12【相手フィールドのユニットをランダムでX体】"
            , " 13【相手フィールドのユニットをランダムでX体重複あり】"
            , " 14【相手フィールドの行動権を持つユニット】"
            , " 15【相手フィールドの行動権のあるユニットランダムX体】"
            , " 16【相手フィールドの行動済みユニット】"
            , " 17【XフィールドのBPが一番Yなユニット】"
            , " 18【相手フィールドのBPX以上のユニット】"
            , " 19【相手フィールドのBPX以下のユニット】"
            , " 20【相手フィールドのレベルX以上のユニット】"
            , " 21【相手フィールドのレベルX以下のユニット】"
            , " 22【相手フィールドのコストX以上の行動権を持つユニット】"
            , " 23【相手フィールドのコストX以下の行動権を持つユニット】"
            , " 24【自身以外の全ユニット】"
            , " 25【自ユニットをX体選択】"
            , " 26【自フィールドのX属性ユニットを1体選択】"
            , " 27【自ユニットor自プレイヤーをX体選択】"
            , " 28【自分の手札X枚選択】"
            , " 29【自分の手札X枚まで選択】"
            , " 30【自分の手札好きなだけ選択】"
            , " 31【自分の捨て山からX枚選択】"
            , " 32【相手ユニットをX体選択】"
            , " 33【相手フィールドの行動済みユニット選択】"
            , " 34【相手フィールドのレベルX以上のユニット1体選択】"
            , " 35【相手フィールドのレベルX以下のユニット1体選択】"
            , " 36【相手フィールドのコストX以上の行動権を持つユニット選択】"
            , " 37【相手フィールドのコストX以下の行動権を持つユニット選択】"
            , " 38【自身のX種族のユニットをY体選ぶ】"
            , " 39【自身の効果を持たないユニットをX体選ぶ】"
            , " 40【相手のX種族のユニットをY体選ぶ】"
            , " 41【X属性以外のユニットをY体選ぶ】"
            , " 42【X種族以外のユニットをY体選ぶ】"
            , " 43【自分フィールドのBPがXのユニットをY体選ぶ】"
            , " 44【相手フィールドのBPがXのユニットをY体選ぶ】"
            , " 45【全体フィールドのBPがXのユニットをY体選ぶ】"
            , " 46【自分の捨て山からユニットをX枚選択】"
            , " 47【相手の手札をX枚選択】"
            , " 48【自分のデッキからX枚選択】"
            , " 49【相手フィールドのコストX以下をY体選択】"
            , " 50【全体フィールドのコストX以下をY体選択】"
            , " 51【XフィールドのZユニット以外のユニットをランダムでY回選択(重複あり)】"
            , " 52【XフィールドのユニットをランダムでY回選択(重複あり)】"
            , " 53【Xフィールドの自身以外のユニットをY体選択】"
            , " 54【攻撃したユニット以外のXフィールドのユニットをY体選択】"
            , " 55【発動要因のユニットとXフィールドのユニットをY体選択】"
            , " 56【XフィールドのユニットをY体選ぶ】"
            , " 57【Xフィールドの行動権を持たないユニットをY体選択】"
            , " 58【全体フィールドのレベルX以下のユニットをY体選択】"
            , " 59【全体フィールドのレベルX以上のユニットをY体選択】"
            , " 60【自分の戦闘中のユニット以外のXフィールドのユニットをY体選択】"
            , " 61【相手フィールドのX属性以外のユニットをY体選択】"
            , " 62【相手フィールドのレベルX以上の行動権を持たないユニットをY体選択】"
            , " 63【攻撃したユニット以外のXフィールドの行動権を持つユニットをY体選択】"
            , " 64【XフィールドのレベルY以上のユニット】"
            , " 65【XフィールドのレベルY以下のユニット】"
            , " 66【全体フィールドのX属性Y種族のユニット】"
            , " 67【全体フィールドのX属性以外のY種族のユニット】"
            , " 68【自フィールドのユニットをランダムでX体】"
            , " 69【自フィールドのX種族Yレベルのユニット】"
            , " 70【相手の捨て山をX枚選択】"
            , " 71【カード自体】"
            , " 72【自フィールドのX種族の数だけYプレイヤーのユニットを選択】"
            , " 73【相手フィールドのコストX以上をY体選択】"
            , " 74【自分の消滅カードからX枚選択】"
            , " 75【自分の捨て山のコストX以下のY属性ユニットを1枚選択】"
            , " 76【自分の捨て山のコストX以下のY属性ユニットを1枚ランダム選択】"
            , " 77【ターゲットカード】"
            , " 78【XフィールドのYZ状態のユニット】"
            , " 79【XプレイヤーのトリガーゾーンをY枚選択】"
            , " 80【自分の捨て山のコストXYのZ種族ユニットを1枚ランダム選択】"
            , " 81【相手の捨て山のコストXYのZ種族ユニットを1枚ランダム選択】"
            , " 82【Xプレイヤーの手札のYカテゴリーのカードをZ枚ランダム選択】"
            , " 83【XプレイヤーのデッキトップからY枚の中からZ枚選ぶ】"
            , " 84【自フィールドのX種族の数だけYプレイヤーのユニットをランダム選択】"
            , " 85【自分の捨て山のX属性Y種族のコストZAのユニットカードをフィールドの余剰分ランダム選択】"
            , " 86【自分の捨て山からX属性Y種族コストZAのユニットカードをランダムでB枚選択】"
            , " 87【相手の捨て山からX属性Y種族コストZAのユニットカードをランダムでB枚選択】"
            , " 88【XフィールドのコストYZユニットをA体選択】"
            , " 89【XフィールドのコストYZユニットをA体ランダム選択】"
            , " 90【Xプレイヤーの捨て山からY枚ランダムで選択】"
            , " 91【XプレイヤーがYプレイヤーの手札からZ枚選択】"
            , " 92【XプレイヤーがYプレイヤーの捨て山からZ枚選択】"
            , " 93【XプレイヤーがYプレイヤーのユニットをZ体選択】"
            , " 94【Xプレイヤーのデッキから発動要因と同じカードをY枚対象にする】"
            , " 95【自分の捨て山からX属性Y種族コストZAのユニットカードをランダムでB枚選択_特殊召喚】"
            , " 96【ランダムに自分のデッキからX属性Y種族コストZAのユニット(進化を含まない)をB枚選択】"
            , " 97【XプレイヤーのライフYのコストのユニットをZ体選択】"
            , " 98【自分のデッキからX種族コストYZのユニットをA体選択】"
            , " 99【XフィールドのBPYZのユニットを選択】"
            , "100【Xプレイヤの捨て山からYカテゴリーのカードをZ枚選択】"
            , "101【XフィールドのY属性ユニットをZ体選択】"
            , "102【Xフィールドから発動要因と同様の種族のコストYZユニットをA体選択】"
            , "103【Xプレイヤーのデッキから発動要因と同様の種族をランダムにY体選択】"
            , "104【Xフィールドの選択したY体以外を対象にする】"
            , "105【Ｘプレイヤーの捨て山から発動要因と同じカードをY枚選択する】"
            , "106【Xプレイヤーの手札のY種族のカードをZ枚ランダム選択】"
            , "107【ランダムに自分のデッキからX属性Y種族コストZ以上A以下のユニット(進化を含まない)をB枚選択】"
            , "108【XプレイヤーのデッキからY枚ランダムで選択】"
            , "109【ランダムに自分のデッキからX属性Y種族コストZ以上A以下のユニット(進化を含まない)をB枚選択_特殊召喚】"
        };

        /// <summary>
        /// Empty constructor; only the static members are used.
        /// </summary>
        public AbilityTargetName()
        {
        }

        /// <summary>
        /// Returns the label whose array position equals the target's integer value.
        /// </summary>
        public static string GetString(Ability_Target type)
        {
            // A target value of 25 returns the entry prefixed " 25". Anything outside 0 to 109
            // throws IndexOutOfRangeException.
            return Target_Name[(int)type];
        }
    }
}
namespace Battle.Server
{
    /// <summary>
    /// エラー通知
    /// </summary>
    [System.Serializable]
    public class ActionInfoError : BaseActionInfo
    {

        /// <summary>
        /// エラータイプ
        /// </summary>
        public enum EErrorType
        {
            Parameter,      // パラメータが不正
            CommandReject,  // コマンドが拒否された
            NonCard,        // 対象カードが見つからない
            NonUnit,        // 対象ユニットが見つからない
        }

        /// <summary>エラータイプ</summary>
        private EErrorType m_Type;
        /// <summary>エラータスク名</summary>
        private string m_ErrorTaskName;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ActionInfoError(EErrorType type, string errorTask)
        {
            // The category and the failing task's name are set only here and read back only
            // through the two properties below.
            m_Type = type;
            m_ErrorTaskName = errorTask;
        }

        /// <summary>エラータイプ参照プロパティ</summary>
        public EErrorType ErrorType { get { return m_Type; } }
        /// <summary>エラータスク名参照プロパティ</summary>
        public string ErrorTaskName { get { return m_ErrorTaskName; } }

        /// <summary>
        /// 実行関数
        /// </summary>
        public override void Call()
        {
            // Sends this object itself, so the sender reads ErrorType and ErrorTaskName from it
            // rather than receiving separate values.
            BattleServer.Instance.Sender.ActionError(this);
        }
    }

    /// <summary>
    /// チュートリアルイベント用クラス
    /// </summary>
    [System.Serializable]
    public class ActionInfoTutorial : BaseActionInfo
    {
        /// <summary>イベント情報</summary>
        private TutorialDefine.BaseEventInfo m_Info;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="info"></param>
        public ActionInfoTutorial(TutorialDefine.BaseEventInfo info)
        {
            // Stores a new BaseEventInfo built from the argument instead of the caller's
            // reference, so Info returns this message's own instance.
            m_Info = new TutorialDefine.BaseEventInfo(info);
        }

        /// <summary>
        /// イベント情報参照プロパティ
        /// </summary>
        public TutorialDefine.BaseEventInfo Info { get { return m_Info; } }

        /// <summary>
        /// 実行関数
        /// </summary>
        public override void Call()
        {
            // Chooses the concrete tutorial action class from m_Info.Event; the result is null for
            // events the switch does not handle.
            BaseBattleAction action = CreateActoin(m_Info);

            // Unhandled events produce null. They are dropped here so that nothing null reaches
            // the action queue.
            if (action != null)
            {
                // Queues the action rather than running it; when it actually executes depends on
                // BattleActionManager.
                SingletonMonoBehaviour<BattleActionManager>.Instance.AddAction(action);
            }
        }

        /// <summary>
        /// アクション生成
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private BaseBattleAction CreateActoin(TutorialDefine.BaseEventInfo info)
        {
            // Each case passes the same info into the new action's constructor. An event value
            // with no case falls through to the log call and null below. Adding a tutorial event
            // therefore needs a case here, or it is skipped with only a log line as a trace.
            switch (info.Event)
            {
                // メッセージ
                case TutorialDefine.Event.TextOnly: return new TutorialEventTextOnly(info);
                case TutorialDefine.Event.Texture: return new TutorialEventTexture(info);

                // 特殊演出
                case TutorialDefine.Event.Wait: return new TutorialEventWait(info);
                // Starting and stopping the timer are separate events, each mapped to its own
                // action class.
                case TutorialDefine.Event.TimerStart: return new TutorialEventTimerStart(info);
                case TutorialDefine.Event.TimerStop: return new TutorialEventTimerStop(info);
                case TutorialDefine.Event.Result: return new TutorialEventResult(info);

                // カード
                case TutorialDefine.Event.CardDetailOn: return new TutorialEventCardDetailOn(info);
                case TutorialDefine.Event.CardDetailOff: return new TutorialEventCardDetailOff(info);
                case TutorialDefine.Event.CardDetailOpen: return new TutorialEventCardDetailOpen(info);
                case TutorialDefine.Event.CardDetailClose: return new TutorialEventCardDetailClose(info);

                // ジョーカー系
                case TutorialDefine.Event.JokerGaugeMax:
                    // The two joker events are mapped the same way as the other cases, only
                    // written over two lines.
                    return new TutorialEventJokerGaugeMax(info);
                case TutorialDefine.Event.JokerCostDown:
                    return new TutorialEventJokerCostDown(info);

                // 強制力
                case TutorialDefine.Event.UrgedSmallHandToLarge: return new TutorialEventUrgedSmallHandToLarge(info);
                case TutorialDefine.Event.UrgedAttack: return new TutorialEventUrgedAttack(info);
                case TutorialDefine.Event.UrgedBlock: return new TutorialEventUrgedBlock(info);
                case TutorialDefine.Event.UrgedSummons: return new TutorialEventUrgedSummons(info);
                case TutorialDefine.Event.UrgedSummonsCp: return new TutorialEventUrgedSummonsCp(info);
                case TutorialDefine.Event.UrgedEvolve: return new TutorialEventUrgedEvolve(info);
                case TutorialDefine.Event.UrgedTriggerSet: return new TutorialEventUrgedTriggerSet(info);
                case TutorialDefine.Event.UrgedOverride: return new TutorialEventUrgedOverride(info);
                case TutorialDefine.Event.UrgedIntercept: return new TutorialEventUrgedIntercept(info);
                case TutorialDefine.Event.UrgedSelectTarget: return new TutorialEventUrgedSelectTarget(info);
                case TutorialDefine.Event.UrgedHandCardDetail: return new TutorialEventUrgedHandCardDetail(info);
                case TutorialDefine.Event.UrgedUnitCardDetail: return new TutorialEventUrgedUnitCardDetail(info);
                case TutorialDefine.Event.UrgedCardDetailClose: return new TutorialEventUrgedCardDetailClose(info);
                case TutorialDefine.Event.UrgedMulligan: return new TutorialEventUrgedMulligan(info);
                case TutorialDefine.Event.UrgedTurnEnd: return new TutorialEventUrgedTurnEnd(info);

                // 強調
                case TutorialDefine.Event.EmphasisHandWindowSmall: return new TutorialEventEmphasisHandWindowSmall(info);
                case TutorialDefine.Event.EmphasisHand: return new TutorialEventEmphasisHand(info);
                case TutorialDefine.Event.EmphasisHandBp: return new TutorialEventEmphasisHandBp(info);
                case TutorialDefine.Event.EmphasisHandLv: return new TutorialEventEmphasisHandLv(info);
                case TutorialDefine.Event.EmphasisHandCp: return new TutorialEventEmphasisHandCp(info);
                case TutorialDefine.Event.EmphasisUnit: return new TutorialEventEmphasisUnit(info);
                case TutorialDefine.Event.EmphasisUnitBp: return new TutorialEventEmphasisUnitBp(info);
                case TutorialDefine.Event.EmphasisUnitLv: return new TutorialEventEmphasisUnitLv(info);
                case TutorialDefine.Event.EmphasisUnitNoAttack: return new TutorialEventEmphasisUnitNoAttack(info);
                case TutorialDefine.Event.EmphasisUnitActive: return new TutorialEventEmphasisUnitActive(info);
                case TutorialDefine.Event.EmphasisUnitBpAndHandBp: return new TutorialEventEmphasisUnitBpAndHandBp(info);
                case TutorialDefine.Event.EmphasisTurnEndButton: return new TutorialEventEmphasisTurnEndButton(info);
                case TutorialDefine.Event.EmphasisIntercept: return new TutorialEventEmphasisIntercept(info);
                case TutorialDefine.Event.EmphasisCp: return new TutorialEventEmphasisCp(info);
                case TutorialDefine.Event.EmphasisLife: return new TutorialEventEmphasisLife(info);
                case TutorialDefine.Event.EmphasisTurnTimer: return new TutorialEventEmphasisTurnTimer(info);
                case TutorialDefine.Event.EmphasisJokerCard: return new TutorialEventEmphasisJokerCard(info);
                case TutorialDefine.Event.EmphasisJokerGauge: return new TutorialEventEmphasisJokerGauge(info);
                case TutorialDefine.Event.EmphasisCemeteryButton: return new TutorialEventEmphasisCemeteryButton(info);
                case TutorialDefine.Event.EmphasisTriggerZone: return new TutorialEventEmphasisTriggerZone(info);
                case TutorialDefine.Event.EmphasisTriggerZoneLargeCard: return new TutorialEventEmphasisTriggerZoneLargeCard(info);
                case TutorialDefine.Event.EmphasisTurn: return new TutorialEventEmphasisTurn(info);

            }

            // Logs the unmatched event value to the Unity console so that a missing mapping can be
            // seen. Call then skips queuing.
            UnityEngine.Debug.Log("登録されてない:" + info.Event);
            // Null is the "no action" result that Call checks for before adding to the queue.
            return null;
        }
    }
}


namespace Battle.Server
{
    /// <summary>
    ///  ActionInfoBaseアクションインフォベースクラス
    /// </summary>
    [System.Serializable]
    public abstract class BaseActionInfo
    {
        /// 実行処理
        public abstract void Call();
    }

    /// <summary>
    /// アビリティUI通知
    /// </summary>
    [System.Serializable]
    public class ActionInfoAbilityUi : BaseActionInfo
    {
        /// <summary>プレイヤーインデックス</summary>
        private int m_PlayerIndex;
        /// <summary>ユニットインデックス</summary>
        private int m_UnitIndex;
        /// <summary>アビリティID</summary>
        private int m_AbilityId;
        /// <summary>カードID</summary>
        private int m_CardId;
        /// <summary>カードインデックス</summary>
        private int m_CardIndex;
        /// <summary>カウント</summary>
        private int m_ActionCount;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ActionInfoAbilityUi(int playerIndex, int abilityId, int unitIndex, int cardId, int cardIndex, int actionCount)
        {
            // The parameter order is player, ability, unit, card id, card index, count, which
            // differs from the field declaration order (unit before ability). A call such as new
            // ActionInfoAbilityUi(0, 1201, 3, ...) stores ability 1201 and unit 3, so arguments
            // must follow the constructor signature, not the field list.
            m_PlayerIndex = playerIndex;
            m_AbilityId = abilityId;
            m_UnitIndex = unitIndex;
            m_CardId = cardId;
            m_CardIndex = cardIndex;
            // The count is stored as given; nothing here checks or changes it.
            m_ActionCount = actionCount;
        }

        /// <summary>プレイヤーインデックス参照プロパティ</summary>
        public int PlayerIndex { get { return m_PlayerIndex; } }
        /// <summary>ユニットインデックス参照プロパティ</summary>
        public int UnitIndex { get { return m_UnitIndex; } }
        /// <summary>アビリティID参照プロパティ</summary>
        public int AbilityId { get { return m_AbilityId; } }
        /// <summary>カードID参照プロパティ</summary>
        public int CardId { get { return m_CardId; } }
        /// <summary>カードインデックス参照プロパティ</summary>
        public int CardIndex { get { return m_CardIndex; } }
        /// <summary>カウント参照プロパティ</summary>
        public int ActionCount { get { return m_ActionCount; } }

        /// <summary>
        /// 実行関数
        /// </summary>
        public override void Call()
        {
            // Passes itself to the sender's ability-UI handler, which reads the six values through
            // the properties.
            BattleServer.Instance.Sender.ActionAbilityUi(this);
        }
    }

    /// <summary>
    /// バトル開始通知
    /// </summary>
    [System.Serializable]
    public class ActionInfoBattleStart : BaseActionInfo
    {
        /// <summary>プログレス情報</summary>
        private ServerProgressInfo m_ProgressInfo;
        /// <summary>自プレイヤー</summary>
        private ServerPlayerInfo m_SelfPlayerInfo;
        /// <summary>対戦相手プレイヤー</summary>
        private ServerPlayerInfo m_OpponentPlayerInfo;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ActionInfoBattleStart(ServerProgressInfo progress, ServerPlayerInfo self, ServerPlayerInfo opponent)
        {
            // All three inputs are wrapped in new info objects built from the arguments, so the
            // properties return these instances rather than the caller's. Nothing here checks for
            // null before those constructors run.
            m_ProgressInfo = new ServerProgressInfo(progress);
            m_SelfPlayerInfo = new ServerPlayerInfo(self);
            m_OpponentPlayerInfo = new ServerPlayerInfo(opponent);
        }

        /// <summary>プログレス情報参照プロパティ</summary>
        public ServerProgressInfo ProgressInfo { get { return m_ProgressInfo; } }
        /// <summary>自プレイヤー参照プロパティ</summary>
        public ServerPlayerInfo SelfPlayerInfo { get { return m_SelfPlayerInfo; } }
        /// <summary>対戦相手プレイヤー参照プロパティ</summary>
        public ServerPlayerInfo OpponentPlayerInfo { get { return m_OpponentPlayerInfo; } }

        /// <summary>
        /// 実行処理
        /// </summary>
        public override void Call()
        {
            // Sends the start notice with the progress state and both players' information
            // together in one object.
            BattleServer.Instance.Sender.ActionBattleStart(this);
        }
    }

    /// <summary>
    /// CP変更通知
    /// </summary>
    [System.Serializable]
    public class ActionInfoCpChange : BaseActionInfo
    {
        /// <summary>プレイヤーインデックス</summary>
        private int m_PlayerIndex;
        /// <summary>変更前CP</summary>
        private int m_BeforeCP;
        /// <summary>変更後CP</summary>
        private int m_AfterCP;
        /// <summary>変更前MaxCP</summary>
        private int m_BeforeMaxCP;
        /// <summary>変更後MaxCP</summary>
        private int m_AfterMaxCP;
        /// <summary>ハンドゾーン情報</summary>
        private ServerHandInfo m_HandInfo;
        /// <summary>トリガーゾーン情報</summary>
        private ServerTriggerZoneInfo m_TriggerZoneInfo;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ActionInfoCpChange(int player, int before, int after, int beforeMax, int afterMax, ServerHandInfo handInfo, ServerTriggerZoneInfo triggerZoneInfo)
        {
            // Both the before and after values of CP and of max CP are kept, so a receiver can
            // work out the change without earlier state. For example, BeforeCP 3 and AfterCP 5
            // give +2, while equal max values mean the cap did not move.
            m_PlayerIndex = player;
            m_BeforeCP = before;
            m_AfterCP = after;
            m_BeforeMaxCP = beforeMax;
            m_AfterMaxCP = afterMax;
            // The hand and trigger-zone snapshots are built as new objects from the arguments,
            // alongside the CP numbers in the same message.
            m_HandInfo = new ServerHandInfo(handInfo);
            m_TriggerZoneInfo = new ServerTriggerZoneInfo(triggerZoneInfo);
        }

        /// <summary>プレイヤー参照インデックス</summary>
        public int PlayerIndex { get { return m_PlayerIndex; } }
        /// <summary>変更前CP</summary>
        public int BeforeCP { get { return m_BeforeCP; } }
        /// <summary>変更後CP</summary>
        public int AfterCP { get { return m_AfterCP; } }
        /// <summary>変更前MaxCP</summary>
        public int BeforeMaxCP { get { return m_BeforeMaxCP; } }
        /// <summary>変更後MaxCP</summary>
        public int AfterMaxCP { get { return m_AfterMaxCP; } }
        /// <summary>ハンド情報参照プロパティ</summary>
        public ServerHandInfo HandInfo { get { return m_HandInfo; } }
        /// <summary>トリガーゾーン情報参照プロパティ</summary>
        public ServerTriggerZoneInfo TriggerZoneInfo { get { return m_TriggerZoneInfo; } }

        /// <summary>
        /// 実行関数
        /// </summary>
        public override void Call()
        {
            // Hands the whole CP change, including the zone snapshots, to the sender in one call.
            BattleServer.Instance.Sender.ActionCpChange(this);
        }
    }

    /// <summary>
    /// 山札のカードを差し替えた時の通知
    /// </summary>
    [System.Serializable]
    public class ActionInfoDeckCard : BaseActionInfo
    {
        /// <summary>プレイヤー情報</summary>
        private ServerPlayerInfo m_PlayerInfo1;
        /// <summary>対象カードがあるプレイヤー情報</summary>
        private ServerPlayerInfo m_PlayerInfo2;
        /// <summary>対象カードIDリスト</summary>
        private List<CardID> m_CardIndexes = new List<CardID>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ActionInfoDeckCard(ServerPlayerInfo playerInfo1, ServerPlayerInfo playerInfo2, List<CardID> cardList)
        {
            // Either player may be null. A null argument stays null instead of being passed to the
            // ServerPlayerInfo constructor, so receivers must check PlayerInfo1 and PlayerInfo2
            // for null.
            m_PlayerInfo1 = playerInfo1 != null ? new ServerPlayerInfo(playerInfo1) : null;
            m_PlayerInfo2 = playerInfo2 != null ? new ServerPlayerInfo(playerInfo2) : null;
            // Copies the ids into this message's own list. A null cardList throws
            // ArgumentNullException, and an empty one leaves the list empty.
            m_CardIndexes.AddRange(cardList);
        }

        /// <summary>プレイヤー情報参照プロパティ</summary>
        public ServerPlayerInfo PlayerInfo1 { get { return m_PlayerInfo1; } }
        /// <summary>
        /// Second player information, the owner of the listed cards; it may be null, as the
        /// constructor allows.
        /// </summary>
        public ServerPlayerInfo PlayerInfo2 { get { return m_PlayerInfo2; } }
        /// <summary>カードIDリスト参照プロパティ</summary>
        public List<CardID> CardIndexes { get { return m_CardIndexes; } }

        /// <summary>
        /// 実行関数
        /// </summary>
        public override void Call()
        {
            // Passes the deck-card notice to the sender, including any null player entries.
            BattleServer.Instance.Sender.ActionDeckCard(this);
        }
    }

    /// <summary>
    /// ハンドカード破壊通知
    /// </summary>
    [System.Serializable]
    public class ActionInfoHandBreak : BaseActionInfo
    {
        /// <summary>プレイヤーIndex</summary>
        private int m_PlayerIndex;
        /// <summary>プレイヤー情報</summary>
        private ServerPlayerInfo m_PlayerInfo;
        /// <summary>
        /// Hand positions of the broken cards, filled once by the constructor. The property returns
        /// this list itself, so changes made through it alter what the sender reads.
        /// </summary>
        private List<int> m_BreakCardHandIndexes = new List<int>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ActionInfoHandBreak(ServerPlayerInfo playerInfo, List<int> breakCardList)
        {
            // Reads Index from the argument before the copy is built, so a null playerInfo fails
            // here with NullReferenceException.
            m_PlayerIndex = playerInfo.Index;
            // Positions are added in the caller's order, with duplicates kept as given. A null
            // list throws ArgumentNullException.
            m_BreakCardHandIndexes.AddRange(breakCardList);
            // Stored apart from m_PlayerIndex, which was taken from the argument rather than from
            // this new object.
            m_PlayerInfo = new ServerPlayerInfo(playerInfo);
        }

        /// <summary>プレイヤーインデックス参照プロパティ</summary>
        public int PlayerIndex { get { return m_PlayerIndex; } }
        /// <summary>ハンドカードインデックス参照プロパティ</summary>
        public List<int> BreakCardHandIndexes { get { return m_BreakCardHandIndexes; } }
        /// <summary>プレイヤー情報参照プロパティ</summary>
        public ServerPlayerInfo PlayerInfo { get { return m_PlayerInfo; } }

        /// <summary>
        /// 実行関数
        /// </summary>
        public override void Call()
        {
            // Passes the hand-break notice to the sender, which reads the player index, the
            // positions and the player information from it.
            BattleServer.Instance.Sender.ActionHandBreak(this);
        }
    }
}
