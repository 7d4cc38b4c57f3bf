/*
 * Holds the setup for one tutorial battle. TutorialData bundles an ID, the rules in
 * InitializeSettings, one InitializePlayer for each side and the ordered list of scripted events.
 * TutorialDataLoader creates an entry with the default constructor and then fills its properties
 * in separate passes, so those properties stay settable. The two settings classes are written
 * through their constructors and are read-only afterwards.
 */
using System.Collections.Generic;

namespace Battle
{
    public class TutorialData
    {
        /// <summary>
        /// A default entry has ID -1, null settings and players, and an empty, non-null event list.
        /// An entry whose event file is missing therefore still yields an empty list.
        /// </summary>
        public TutorialData()
        {
            ID = -1;
            InitializeSetting = null;
            EventList = new List<TutorialDefine.BaseEventInfo>();
        }

        public TutorialData(
            int id,
            InitializeSettings setting,
            InitializePlayer self,
            InitializePlayer oppo,
            List<TutorialDefine.BaseEventInfo> events)
        {
            ID = id;
            InitializeSetting = setting;
            // Stores the caller's list itself rather than a copy, so later changes to that list
            // show through EventList.
            EventList = events;
            MyPlayer = self;
            OpPlayer = oppo;
        }
        public int ID { get; set; }

        // 初期設定
        public InitializeSettings InitializeSetting { get; set; }

        // プレイヤー情報
        public InitializePlayer MyPlayer { get; set; }

        // 対戦相手情報
        public InitializePlayer OpPlayer { get; set; }

        // チュートリアルイベント
        public List<TutorialDefine.BaseEventInfo> EventList { get; set; }
    }

    public class InitializeSettings
    {
        public InitializeSettings(
            Turn myTurn,
            int drawNum,
            bool useMulligan,
            bool useTriggerZone,
            bool useTimeLimit,
            bool useUnitEvacuation,
            bool useHandDiscard,
            bool useOverride,
            bool cardDetail)
        {
            // The Use flags turn tutorial features on or off for the whole battle. DrawNum and
            // MyTurn are stored as given, with no range check.
            MyTurn = myTurn;
            DrawNum = drawNum;
            UseMulligan = useMulligan;
            UseTriggerZone = useTriggerZone;
            UseTimeLimit = useTimeLimit;
            UseUnitaEvacuation = useUnitEvacuation;
            UseHandDiscard = useHandDiscard;
            UseOverride = useOverride;
            UseCardDetail = cardDetail;
        }

        // 自分のターン(先行か後行か)
        public Turn MyTurn { get; private set; }
        // ドロー数
        public int DrawNum { get; private set; }
        
        // <使用用途>

        // マリガン使用
        public bool UseMulligan { get; private set; }
        // トリガーゾーン使用
        public bool UseTriggerZone { get; private set; }
        // 制限時間使用
        public bool UseTimeLimit { get; private set; }
        // ユニットの撤退使用
        public bool UseUnitaEvacuation { get; private set; }
        // 手札破棄使用
        public bool UseHandDiscard { get; private set; }
        // オーバーライド使用
        public bool UseOverride { get; private set; }
        // カード詳細機能
        public bool UseCardDetail { get; private set; }
    }

    public class InitializePlayer
    {
        public InitializePlayer(
            int firstHundNum,
            int cp,
            int lp,
            int jokerGauge,
            int jokerGaugeUpVal,
            int deckNo,
            List<int> stowageCard)
        {
            // No count is range-checked here, so zero or negative values pass through unchanged.
            FirstHundNum = firstHundNum;
            FirstCp = cp;
            FirstLp = lp;
            JokerGauge = jokerGauge;
            JokerGaugeUpVal = jokerGaugeUpVal;
            UseDeckNo = deckNo;
            // The stowage cards are copied into a new list, so later changes to the caller's list
            // don't reach this player. A null argument makes AddRange throw ArgumentNullException.
            StowageCard = new List<int>();
            StowageCard.AddRange(stowageCard);
        }
        
        // 初期手札数
        public int FirstHundNum { get; private set; }
        // 初期CP値
        public int FirstCp { get; private set; }
        // 初期LP値
        public int FirstLp { get; private set; }
        // 初期Joker値
        public int JokerGauge { get; private set; }
        // Joker値上昇量
        public int JokerGaugeUpVal { get; private set; }
        // 使用デッキ番号
        public int UseDeckNo { get; private set; }
        // デッキ以外のカード
        // 戦闘開始時にここのカードは全て手札に加わる。
        public List<int> StowageCard { get; private set; }
        
    }

}
