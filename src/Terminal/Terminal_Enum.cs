namespace Terminal
{
    /// <summary>
    /// 端末のモード
    /// </summary>
    public enum eTerminalMenu
    {
        /// <summary>
        /// EXIT is -1, so TOP becomes 0, and MAX is 4, which counts the menus without EXIT.
        /// </summary>
        EXIT = -1,      //終了する
        TOP,            //トップ
        PLAYER_FILE,    //プレイヤーファイル
        RANKING,        //ランキング
        REPLAY,         //リプレイ

        MAX
    }

    /// <summary>
    /// トップ画面の状態
    /// </summary>
    public enum eSubMode
    {
        /// <summary>
        /// Values restart at 0 in each group, so TOP_MAIN, FILE_BATTLE_DB, RANKING_CARD and
        /// REPLAY_PLAYER are equal. A value only has meaning next to its eTerminalMenu, and these
        /// members cannot be case labels in one switch.
        /// </summary>
        TOP_MAIN = 0,       // console topに戻る
        TOP_NAME,           // プレイヤー名入力
        TOP_MESSAGE,        // プレイヤーメッセージ入力
        TOP_AVATER,         // 自己紹介アバター変更
        TOP_MAX,

        FILE_BATTLE_DB = 0, // 端末「獲得ファイル(対戦データベース)」
        FILE_ITEM_DB,       // 端末「獲得ファイル(アイテムデータベース)」
        FILE_BATTLE_LOG,    // 端末「戦歴ログ」
        FILE_USER_DETAIL,   // 端末「詳細」
        FILE_MAX,

        RANKING_CARD = 0,   // 端末「ランキング」(使用回数)
        RANKING_JOKER,      // 端末「ランキング」(人気度)
        RANKING_AGENT,      // 端末「ランキング」(世界最強)
        RANKING_WIN,        // 端末「ランキング」(勝利数)
        RANKING_MAX,

        REPLAY_PLAYER = 0,  // 端末「リプレイ」プレイヤーリスト
        REPLAY_TOP,         // 端末「リプレイ」ファイルリストトップ
        REPLAY_RANKER_LIST, // 端末「リプレイ」ランカーリスト
        REPLAY_FRIEND_LIST, // 端末「リプレイ」フレンドリスト
        REPLAY_RANKER,      // 端末「リプレイ」ランカーファイルリスト
        REPLAY_FRIEND,      // 端末「リプレイ」フレンドファイルリスト
        REPLAY_RANKING_AGENT,   // 端末「リプレイ」ランキング世界一覧
        REPLAY_RANKING_WIN,     // 端末「リプレイ」ランキング勝利一覧
        REPLAY_DECK,        // 端末「リプレイ」デッキ詳細
        REPLAY_MAX,
    }

    /// <summary>
    /// ランキング変動種別
    /// </summary>
    public enum eFluctuationType
    {
        UP,     // アップ
        STAY,   // とくになし
        DOWN,   // ダウン
        NEW,    // 新規参入
        
        /// <summary>
        /// MAX is 4, the number of fluctuation types above it.
        /// </summary>
        MAX
    }
}
