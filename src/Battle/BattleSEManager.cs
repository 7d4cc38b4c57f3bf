/*
 * Registers the battle sound-effect table for the generic SEManager base, keyed by this class's
 * CueId enum. OnInitialize maps each id to a bank name and a full cue name. It builds each cue
 * name from a fixed prefix plus a three-digit suffix. Ordinary battle effects use one bank and
 * navigation voice lines use another. Callers such as button listeners then play effects by
 * passing a CueId to the SEManager singleton.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle
{
	/// <summary>
	/// Passes its own nested enum as the type argument, so all calls on this manager are typed by
	/// CueId.
	/// </summary>
	public class BattleSEManager : SEManager<BattleSEManager.CueId>
	{
		// 再生情報
		public enum CueId
		{
			/// <summary>
			/// kNone is never registered in OnInitialize, so it has no bank or cue entry.
			/// </summary>
			kNone,                      //None

            // 共通処理
            kTouch,                     //タッチ音
			kDecide,                    //決定音
			kCancele,                   //キャンセル音
			kCPGain,                    //CP増減音 増
			kCPDecrease,                //CP増減音 減
			kTimeInterval,              //制限時間音 　定期
			kTimeWarning,               //制限時間音		警告
			kTimeAlert,                 //制限時間音		警告２
			kTurnChange,                //ターン交代
			kGameSetKO,                 //ゲームセットSE KO
			kGameSetWin,                //ゲームセットSE 勝利
			kGameSetLose,               //ゲームセットSE 負けた
			kGameSelectSurrender,       //ゲームセットSE 降参

			// 状態変化
			kBPGain,                    //BP増減音 増
			kBPDecrease,                //BP増減音 減
			kLifeDecrease,              //ライフ減少音
			kLifeCure,                  //ライフ回復音
			kActionRightErase,          //行動権権利消失音
			kActionRightGive,           //行動権権利付与音
			kHitCardEffectDamage,       //ダメージヒット音 
			kHitBlock,                  //ブロック音
			kHitKnockDamage,            //ノックダメージ音
			kUnitPlay,                  //ユニット召喚音
			kUnitEvolvePlay,            //ユニット進化
			kUnitWithdrawal,            //ユニット撤退音
			kUnitDestroy,               //ユニット破壊音
			kUnitClockUp,               //ユニットクロックアップ音

			kCardEffectAbility,         //発動SE：アビリティ
			kCardEffectOverClock,       //発動SE：オーバークロック
			kCardEffectTrigger,         //発動SE：トリガー
			kCardEffectIntercept,       //発動SE：インターセプト

			// 特殊効果
			kSpEffectTrample,           //<<速攻>>音
			kSpEffectSpeedMove,         //<<疾走>>音
			kSpEffectFortitude,         //<<堅牢>>音
			kSpEffectUnBlockable,       //<<先制必殺>>音

			// 華々しい
			kGorgeousEffectThunderbolt, //華SE：アテナ
			kGorgeousEffectHellfire,    //華SE：のぞみ
			kGorgeousEffectBarrierCommon, //華SE：のどか
			kGorgeousEffectAamuletfire, //華SE：こより
			kGorgeousEffectMisfortune,  //華SE：なつき
			kGorgeousEffectHellJudgement, //華SE：一凛
			kGorgeousEffectSwordmaster, //華SE：クラーム
			kGorgeousEffectDeathsickle, //華SE：秀子
			kGorgeousEffectSamuraiSeries, //華SE：クズハ
			kGorgeousEffectGrandsword,  //華SE：ロム

			// ハンド関連
			kHandDraw,                  //ドローSE
			kHandDiscard,               //捨てるSE
			kHandBreak,                 //消えるSE
			kHandOverride,              //交換SE
			kHandSetTriggerZone,        //トリガーゾーンに静止SE

			// ジョーカー関連
			kJokerDraw,                 //召喚レースに登場
			kJokerPlay,                 //召喚レースに到達
			kJokerGaugeGain,            //ゲージゲイン
			kJokerGaugeFull,            //ゲージMAX


			// ナビ
			kActisBoot,                 //起動
			kActisSelfTurn,             //自分のターン
			kActisTimeOver,             //制限時間オーバー
			kActisTurnEnd,              //ターンエンド
			kActisAutoAttack,           //自動攻撃
			kActisSelfDamage1,          //自分にダメージ LV1
			kActisSelfDamage2,          //自分にダメージ LV2
			kActisSelfDamage3,          //自分にダメージ LV3
			kActisOpponentDamage1,      //相手にダメージ LV1
			kActisOpponentDamage2,      //相手にダメージ LV2
			kActisOpponentDamage3,      //相手にダメージ LV3
			kActisWin,                  //ナビ：敵からライフを1枚でも先にゼロにした
			kActisLose,                 //ナビ：自分からライフを1枚でも先にゼロにした
			kActisClockUp,              //ナビ：クロックアップ
			kActisClockDown,            //ナビ：クロックダウン
			kActisOverClockBattle,      //ナビ：オーバークロック発動(SVCカードの場合はバトル前で明示的に発動させる場合)
			kActisOverClockUnitPlay,    //ナビ：オーバークロック発動(SVCカードの場合はバトル後で勝手に発動する場合)
			kActisOverrideLv3,          //オーバーライド LV3
			kActisOverrideLv2,          //オーバーライド LV2
		}

        /// <summary>
        /// Builds the table in two stages. AddDictionary joins prefix and suffix and calls
        /// AddCueID, while bat and nav fix the bank and prefix, so each line below gives only an id
        /// and a suffix.
        /// </summary>
        protected override void OnInitialize()
        {
            // ディクショナリの追加
            System.Action<CueId, string, string, string> AddDictionary = (id, bankName, prefix, cueName) =>
            {
                // The cue name is a plain concatenation, so prefix "se_bat_" and suffix "001" give
                // "se_bat_001".
                AddCueID(id, bankName, prefix + cueName);
            };

            // バトル
            System.Action<CueId, string> bat = (id, cueName) =>
            {
                // For example, bat(CueId.kTouch, "001") registers kTouch in BANK_BATTLE as
                // "se_bat_001".
                AddDictionary(id, "BANK_BATTLE", "se_bat_", cueName);
            };
            bat(CueId.kTouch, "001");
            bat(CueId.kDecide, "069");
            bat(CueId.kCancele, "068");
            bat(CueId.kCPGain, "008");
            bat(CueId.kCPDecrease, "009");
            bat(CueId.kTimeInterval, "075");
            // kTimeWarning takes 077 and kTimeAlert takes 076, so the suffix order here runs
            // opposite to the enum order.
            bat(CueId.kTimeWarning, "077");
            bat(CueId.kTimeAlert, "076");
            bat(CueId.kTurnChange, "021");
            bat(CueId.kGameSetKO, "024");
            bat(CueId.kGameSetWin, "025");
            bat(CueId.kGameSetLose, "026");
            bat(CueId.kGameSelectSurrender, "112");
            bat(CueId.kBPGain, "106");
            // kBPDecrease and kLifeDecrease both take suffix 010, so the two ids map to the same
            // cue. Editing one line leaves the other unchanged.
            bat(CueId.kBPDecrease, "010");
            bat(CueId.kLifeDecrease, "010");
            bat(CueId.kLifeCure, "062");
            bat(CueId.kActionRightErase, "105");
            bat(CueId.kActionRightGive, "104");
            bat(CueId.kHitCardEffectDamage, "017");
            bat(CueId.kHitBlock, "018");
            bat(CueId.kHitKnockDamage, "016");
            bat(CueId.kUnitPlay, "003");
            bat(CueId.kUnitEvolvePlay, "022");
            bat(CueId.kUnitWithdrawal, "097");
            bat(CueId.kUnitDestroy, "007");
            bat(CueId.kUnitClockUp, "098");
            // Ability, Trigger and Intercept all take suffix 004 and play one shared cue, while
            // OverClock has its own suffix 058.
            bat(CueId.kCardEffectAbility, "004");
            bat(CueId.kCardEffectOverClock, "058");
            bat(CueId.kCardEffectTrigger, "004");
            bat(CueId.kCardEffectIntercept, "004");

            // The special-effect suffixes 120, 121, 125 and 126 fall between and after the
            // gorgeous-effect suffixes 113 to 124. Suffix order says nothing about which group an
            // id belongs to.
            bat(CueId.kSpEffectTrample, "120");
            bat(CueId.kSpEffectSpeedMove, "121");
            bat(CueId.kSpEffectFortitude, "125");
            bat(CueId.kSpEffectUnBlockable, "126");
            
            bat(CueId.kGorgeousEffectThunderbolt, "113");
            bat(CueId.kGorgeousEffectHellfire, "114");
            bat(CueId.kGorgeousEffectBarrierCommon, "115");
            bat(CueId.kGorgeousEffectAamuletfire, "116");
            bat(CueId.kGorgeousEffectMisfortune, "117");
            bat(CueId.kGorgeousEffectHellJudgement, "118");
            bat(CueId.kGorgeousEffectSwordmaster, "119");
            bat(CueId.kGorgeousEffectDeathsickle, "122");
            bat(CueId.kGorgeousEffectSamuraiSeries, "123");
            bat(CueId.kGorgeousEffectGrandsword, "124");
            bat(CueId.kHandDraw, "011");
            bat(CueId.kHandDiscard, "059");
            bat(CueId.kHandBreak, "060");
            bat(CueId.kHandOverride, "079");
            bat(CueId.kHandSetTriggerZone, "012");
            // The joker cues use 080, 081 and 082 in sequence, but the full-gauge cue jumps to
            // 110.
            bat(CueId.kJokerDraw, "080");
            bat(CueId.kJokerPlay, "081");
            bat(CueId.kJokerGaugeGain, "082");
            bat(CueId.kJokerGaugeFull, "110");
            

            // バトルナビ
            System.Action<CueId, string> nav = (id, cueName) =>
            {
                // Suffix numbering restarts at 001 in this bank, so nav(kActisBoot, "001") gives
                // "bk_bat_navi_001" in BANK_BATTLE_NAVI. That does not collide with "se_bat_001"
                // in BANK_BATTLE.
                AddDictionary(id, "BANK_BATTLE_NAVI", "bk_bat_navi_", cueName);
            };
            nav(CueId.kActisBoot, "001");
            nav(CueId.kActisSelfTurn, "002");
            nav(CueId.kActisTimeOver, "003");
            nav(CueId.kActisTurnEnd, "004");
            nav(CueId.kActisAutoAttack, "005");
            nav(CueId.kActisSelfDamage1, "006");
            nav(CueId.kActisSelfDamage2, "007");
            nav(CueId.kActisSelfDamage3, "008");
            nav(CueId.kActisOpponentDamage1, "009");
            nav(CueId.kActisOpponentDamage2, "010");
            nav(CueId.kActisOpponentDamage3, "011");
            nav(CueId.kActisWin, "012");
            nav(CueId.kActisLose, "013");
            nav(CueId.kActisClockUp, "014");
            nav(CueId.kActisClockDown, "015");
            nav(CueId.kActisOverClockBattle, "016");
            nav(CueId.kActisOverClockUnitPlay, "017");
            // Lv3 takes 018 and Lv2 takes 019, following the enum order in which Lv3 comes first.
            nav(CueId.kActisOverrideLv3, "018");
            nav(CueId.kActisOverrideLv2, "019");
        }
    } 
}
