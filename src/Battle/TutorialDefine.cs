/*
 * Defines the tutorial's vocabulary. It covers which side's turn an event applies to, the kinds of
 * scripted event, and the text labels that event files use for each kind. It also holds six
 * practice cards with their display names. TutorialDataLoader turns each event row into a
 * BaseEventInfo using EventName and the ViewTurn rule. GetDummyData pairs a practice card from
 * DummyList with its text from DummyCardTextLocalized.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.StaticData.Data;

namespace Battle
{
    /// <summary>
    /// チュートリアル設定
    /// </summary>
    public class TutorialDefine
    {
        /// <summary>
        /// Chosen by CreateEvent from the turn field: the label 自分 gives Self, and anything else
        /// gives Opponent.
        /// </summary>
        public enum ViewTurn
        {
            Self,       //自分のターン
            Opponent,   //相手のターン
        }

        /// <summary>
        /// Every member has exactly one label in EventName, and PerseEvent reaches a member only
        /// through that label. A new member therefore needs a new label there before event files
        /// can select it.
        /// </summary>
        public enum Event
        {
            /// <summary>
            /// Also the value PerseEvent returns for an unknown label.
            /// </summary>
            TextOnly,                   //テキストのみ

            /// <summary>
            /// The EventName labels for Texture through Result are 画像, 待機, タイマー開始, タイマー停止 and
            /// リザルトテキスト.
            /// </summary>
            Texture,                    //テクスチャ表示
            Wait,                       //一定時間処理をとめる
            TimerStart,                 //タイマーを開始する。二回目以降は点滅させる
            TimerStop,                  //タイマーを停止する。
            Result,                     //勝敗表示

            /// <summary>
            /// The labels for these two end in lowercase on and off, and the lookup is
            /// case-sensitive.
            /// </summary>
            CardDetailOn,               //カード詳細可能
            CardDetailOff,              //カード詳細不可能

            CardDetailOpen,             //カード詳細を開く
            CardDetailClose,            //カード詳細を閉じる
            JokerGaugeMax,              //Joker値を最大にする
            JokerCostDown,              //Joker使用Cost値を0の状態にする

            //指定表示関連
            UrgedSmallHandToLarge,      //縮小表示の手札から拡大表示を促す
            /// <summary>
            /// Every member in this group has an EventName label starting with 促し_; for example,
            /// UrgedSummonsCp is 促し_CP強調召喚.
            /// </summary>
            UrgedAttack,                //攻撃を促す
            UrgedBlock,                 //ブロックを促す
            UrgedSummons,               //召喚を促す
            UrgedSummonsCp,             //召喚を促す。CP枯渇専用
            UrgedEvolve,                //進化を促す
            UrgedTriggerSet,            //トリガーセットを促す。
            UrgedOverride,              //オーバーライドを促す
            UrgedIntercept,             //インターセプトを促す
            UrgedSelectTarget,          //ターゲットの選択を促す
            UrgedHandCardDetail,        //手札カードの詳細を促す
            UrgedUnitCardDetail,        //ユニットカードの詳細を促す
            UrgedCardDetailClose,       //カード詳細を閉じるように促す
            UrgedMulligan,              //マリガンで引き直しを促す
            UrgedTurnEnd,               //行動終了を促す

            //アクティス表示系
            EmphasisHandWindowSmall,    //縮小表示の手札カードを強調する
            /// <summary>
            /// Every Emphasis label in EventName starts with 強調_. For example, EmphasisLife is
            /// 強調_LP and EmphasisUnitNoAttack is 強調_ユニット攻撃制限.
            /// </summary>
            EmphasisHand,               //手札カードを強調する
            EmphasisHandBp,             //手札カードのBPを強調する
            EmphasisHandLv,             //手札カードのLvを強調する
            EmphasisHandCp,             //手札カードのCP強調
            EmphasisUnit,               //ユニットカードを強調する
            EmphasisUnitBp,             //ユニットカードのBPを強調する
            EmphasisUnitLv,             //ユニットカードのLvを強調する
            EmphasisUnitNoAttack,       //ユニットの攻撃不能を強調する。
            EmphasisUnitActive,         //行動権を強調する。
            EmphasisUnitBpAndHandBp,    //手札とユニットの両方の場合のバトルBP強調
            EmphasisTurnEndButton,      //行動終了ボタンを強調する
            EmphasisIntercept,          //使用可能なインターセプトを強調する
            EmphasisCp,                 //CPを強調する
            EmphasisLife,               //LPを強調する
            EmphasisTurnTimer,          //制限時間を強調する
            EmphasisJokerCard,          //ジョーカーカードを強調する
            EmphasisJokerGauge,         //ジョーカーゲージを強調する
            EmphasisCemeteryButton,     //捨て札ボタンを強調する
            EmphasisTriggerZone,        //トリガーゾーンを強調する。
            EmphasisTriggerZoneLargeCard,//拡大表示されたトリガーゾーンを強調する
			EmphasisTurn,               //先攻後攻を強調する
        };

        /// <summary>
        /// Keys must match the data text exactly, because the default string comparer is ordinal
        /// and case-sensitive. A duplicate key would make the initializer's Add throw when the
        /// class is first used. Labels not listed here load as TextOnly.
        /// </summary>
        public static readonly Dictionary<string, Event> EventName = new Dictionary<string, Event>()
        {
            {"テキストのみ", Event.TextOnly},
            
            {"画像", Event.Texture},
            {"待機", Event.Wait},
            {"タイマー開始", Event.TimerStart},
            {"タイマー停止", Event.TimerStop},
            {"リザルトテキスト", Event.Result},

            {"カード詳細機能on", Event.CardDetailOn},
            {"カード詳細機能off", Event.CardDetailOff},
            {"カード詳細開く", Event.CardDetailOpen},
            {"カード詳細閉じる", Event.CardDetailClose},
            {"ジョーカーゲージMAX", Event.JokerGaugeMax},
            {"ジョーカーコスト0", Event.JokerCostDown},

            {"促し_縮小手札タップ", Event.UrgedSmallHandToLarge},
            {"促し_攻撃", Event.UrgedAttack},
            {"促し_ブロック", Event.UrgedBlock},
            {"促し_召喚", Event.UrgedSummons},
            {"促し_CP強調召喚", Event.UrgedSummonsCp},
            {"促し_進化", Event.UrgedEvolve},
            {"促し_トリガーセット", Event.UrgedTriggerSet},
            {"促し_オーバーライド", Event.UrgedOverride},
            {"促し_インターセプト", Event.UrgedIntercept},
            {"促し_ターゲット選択", Event.UrgedSelectTarget},
            {"促し_手札カード詳細", Event.UrgedHandCardDetail},
            {"促し_ユニット詳細", Event.UrgedUnitCardDetail},
            {"促し_カード詳細閉じる", Event.UrgedCardDetailClose},
            {"促し_マリガン引き直し", Event.UrgedMulligan},
            {"促し_行動終了", Event.UrgedTurnEnd},

            {"強調_縮小手札", Event.EmphasisHandWindowSmall},
            {"強調_手札", Event.EmphasisHand},
            {"強調_手札BP", Event.EmphasisHandBp},
            {"強調_手札Lv", Event.EmphasisHandLv},
            {"強調_手札CP", Event.EmphasisHandCp},
            {"強調_ユニット", Event.EmphasisUnit},
            {"強調_ユニットBP", Event.EmphasisUnitBp},
            {"強調_ユニットLv", Event.EmphasisUnitLv},
            {"強調_ユニット攻撃制限", Event.EmphasisUnitNoAttack},
            {"強調_ユニット行動権", Event.EmphasisUnitActive},
            {"強調_ユニットBPと手札BP", Event.EmphasisUnitBpAndHandBp},
            {"強調_行動終了ボタン", Event.EmphasisTurnEndButton},
            {"強調_使用インターセプト", Event.EmphasisIntercept},
            {"強調_CP", Event.EmphasisCp},
            {"強調_LP", Event.EmphasisLife},
            {"強調_制限時間", Event.EmphasisTurnTimer},
            {"強調_ジョーカーカード", Event.EmphasisJokerCard},
            {"強調_ジョーカーゲージ", Event.EmphasisJokerGauge},
            {"強調_捨て札ボタン", Event.EmphasisCemeteryButton},
            {"強調_トリガーゾーン", Event.EmphasisTriggerZone},
            {"強調_拡大トリガーゾーンカード", Event.EmphasisTriggerZoneLargeCard},
			{"強調_先攻後攻", Event.EmphasisTurn},
        };

        // ダミーID
        public static readonly Dictionary<int, Card> DummyList = new Dictionary<int, Card>()
        {
            {8001, new Card(8001, new CardData()
                {
                    cardId = 8001,
                    releaseVer = "Ver1.1",
                    releasedAt = 0L,
                    dischargeVer = "第一弾",
                    category = "モンスター",
                    color = "赤",
                    race = "亜竜",
                    rarity = "C",
                    cp = 3,
                    id = "8001",
                    cardTexture = "monster_r0001",
                    artChangeTexture = "monster_r0001",
                    battlePoint = new List<int> {  2000, 3000, 4000 },
                    abilityIds = new List<string> { "0", "0", "0", "0", "0" }
                })
            },
            {8002, new Card(8002, new CardData()
                {
                    cardId = 8002,
                    releaseVer = "Ver1.1",
                    releasedAt = 0L,
                    dischargeVer = "第一弾",
                    category = "モンスター",
                    color = "赤",
                    race = "珍獣",
                    rarity = "C",
                    cp = 1,
                    id = "8002",
                    cardTexture = "monster_r0003",
                    artChangeTexture = "monster_r0003",
                    battlePoint = new List<int> {  1000, 2000, 3000 },
                    abilityIds = new List<string> { "0", "0", "0", "0", "0" }
                })
            },
            {8003, new Card(8003, new CardData()
                {
                    cardId = 8003,
                    releaseVer = "Ver1.1",
                    releasedAt = 0L,
                    dischargeVer = "第一弾",
                    category = "モンスター",
                    color = "黄",
                    race = "亜竜",
                    rarity = "C",
                    cp = 4,
                    id = "8003",
                    cardTexture = "monster_y0013",
                    artChangeTexture = "monster_y0013",
                    battlePoint = new List<int> {  3000, 4000, 5000 },
                    abilityIds = new List<string> { "0", "0", "0", "0", "0" }
                })
            },
            {8004, new Card(8004, new CardData()
                {
                    cardId = 8004,
                    releaseVer = "Ver1.1",
                    releasedAt = 0L,
                    dischargeVer = "第一弾",
                    category = "モンスター",
                    color = "黄",
                    race = "珍獣",
                    rarity = "C",
                    cp = 1,
                    id = "8004",
                    cardTexture = "monster_y0004",
                    artChangeTexture = "monster_y0004",
                    battlePoint = new List<int> {  500, 1000, 1500 },
                    abilityIds = new List<string> { "0", "0", "0", "0", "0" }
                })
            },
            {8005, new Card(8005, new CardData()
                {
                    cardId = 8005,
                    releaseVer = "Ver1.1",
                    releasedAt = 0L,
                    dischargeVer = "第一弾",
                    category = "モンスター",
                    color = "緑",
                    race = "珍獣",
                    rarity = "C",
                    cp = 1,
                    id = "8005",
                    cardTexture = "monster_g0001",
                    artChangeTexture = "monster_g0001",
                    battlePoint = new List<int> {  500, 1000, 1500 },
                    abilityIds = new List<string> { "0", "0", "0", "0", "0" }
                })
            },
            {8006, new Card(8006, new CardData()
                {
                    cardId = 8006,
                    releaseVer = "Ver1.1",
                    releasedAt = 0L,
                    dischargeVer = "第一弾",
                    category = "モンスター",
                    color = "青",
                    race = "珍獣",
                    rarity = "C",
                    cp = 3,
                    id = "8006",
                    cardTexture = "monster_b0003",
                    artChangeTexture = "monster_b0003",
                    battlePoint = new List<int> {  1000, 2000, 3000 },
                    abilityIds = new List<string> { "0", "0", "0", "0", "0" }
                })
            },
        };

        // ダミー翻訳
        static readonly Dictionary<int, CardTextLocalized> DummyCardTextLocalized = new Dictionary<int, CardTextLocalized>()
        {
            {8001, new CardTextLocalized()
                {
                    name = "訓練用リトルドラコ",
                    description = string.Empty,
                    flavorText = string.Empty,
                }
            },
            {8002, new CardTextLocalized()
                {
                    name = "訓練用デビルウィンナー",
                    description = string.Empty,
                    flavorText = string.Empty,
                }
            },
            {8003, new CardTextLocalized()
                {
                    name = "訓練用ガンスネーク",
                    description = string.Empty,
                    flavorText = string.Empty,
                }
            },
            {8004, new CardTextLocalized()
                {
                    name = "訓練用カパエル",
                    description = string.Empty,
                    flavorText = string.Empty,
                }
            },
            {8005, new CardTextLocalized()
                {
                    name = "訓練用ブロックナイト",
                    description = string.Empty,
                    flavorText = string.Empty,
                }
            },
            {8006, new CardTextLocalized()
                {
                    name = "訓練用ダークテイマー",
                    description = string.Empty,
                    flavorText = string.Empty,
                }
            },
        };

        /// <summary>
        /// Returns one of the practice cards 8001 to 8006 after setting its translation from
        /// DummyCardTextLocalized, whose description and flavor text are empty. Any other id makes
        /// a dictionary indexer throw KeyNotFoundException. Each DummyList key matches its card's
        /// cardId, and each card has three battlePoint values and five ability ids of "0". Adding a
        /// card means adding the same id to both tables.
        /// </summary>
        public static ICard GetDummyData(int id)
        {
            Card card = DummyList[id];
            card.SetTranslation(DummyCardTextLocalized[id]);
            return card;
        }

        /// <summary>
        /// Describes one scripted tutorial step. Every property has a private setter and is
        /// assigned only by the two constructors.
        /// </summary>
        [Serializable]
        public class BaseEventInfo
        {
            /// <summary>
            /// The loader passes Text already turned from null into an empty string, but this
            /// constructor does not check it.
            /// </summary>
            public BaseEventInfo(Event e, EventDefine.Timing timing, ViewTurn turn, int round, int count, bool prevTextClear, string text, bool cursorClear, int param1, int param2)
            {
                Event = e;
                Timing = timing;
                ViewTurn = turn;
                Round = round;
                Count = count;
                PrevTextClear = prevTextClear;
                Text = text;
                CursorClear = cursorClear;
                Param1 = param1;
                Param2 = param2;
            }

            /// <summary>
            /// Copies all ten properties from src; a null src throws NullReferenceException.
            /// </summary>
            public BaseEventInfo(BaseEventInfo src)
            {
                Event = src.Event;
                Timing = src.Timing;
                ViewTurn = src.ViewTurn;
                Round = src.Round;
                Count = src.Count;
                PrevTextClear = src.PrevTextClear;
                Text = src.Text;
                CursorClear = src.CursorClear;
                Param1 = src.Param1;
                Param2 = src.Param2;
            }

            /// <summary>
            /// Holds TextOnly when the data label was unknown.
            /// </summary>
            public Event Event               { get; private set; }  //  イベント
            /// <summary>
            /// Holds BattleStart when the data label was unknown.
            /// </summary>
            public EventDefine.Timing Timing { get; private set; }  //  タイミング
            public ViewTurn ViewTurn         { get; private set; }  //  ターン
            /// <summary>
            /// Round and Count come straight from the ラウンド and 必要回数 columns as integers, with no
            /// range check.
            /// </summary>
            public int Round                 { get; private set; }  //  ラウンド
            public int Count                 { get; private set; }  //  必要回数
            /// <summary>
            /// True only when the アクティス column read 消す.
            /// </summary>
            public bool PrevTextClear        { get; private set; }  //  前回テキストクリア
            public string Text               { get; private set; }  //  テキスト
            /// <summary>
            /// True only when the カーソル column read 消す.
            /// </summary>
            public bool CursorClear          { get; private set; }  //  カーソルOFF
            /// <summary>
            /// Read from the Param1 and Param2 columns and stored here without interpretation.
            /// </summary>
            public int Param1                { get; private set; }  //  固有用の引数
            public int Param2                { get; private set; }  //  固有用の引数
        }
    }
}
