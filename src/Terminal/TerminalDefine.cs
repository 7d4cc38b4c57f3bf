/*
 * Shared static values for the terminal screens. They cover master-data limits, the state names
 * that TerminalControllerBase.Out plays, resource paths, sprite-name tables indexed by screen or
 * result, and string.Format patterns for counts, percentages, opponents and dates. The date
 * patterns use .NET custom date format specifiers such as yyyy/MM/dd HH:mm. RANKING_BOARDER is the
 * cut-off TerminalTopController uses: an AP rank above it is shown as TEXT_RANK_OUT.
 * ElementToString turns a card colour into its display label.
 */
using UnityEngine;
using Alralin;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData.Types;

namespace Terminal
{
    /// <summary>
    /// ターミナルのディファイン
    /// </summary>
    public class TerminalDefine
    {
        #region マスターデータ
        /// <summary>
        /// These are static readonly rather than const, so other code reads the value at run time
        /// instead of compiling it in as a literal.
        /// </summary>
        public static readonly int RARITY_MAX = 5;      //　レアリティ最大値
        public static readonly int CARD_TYPE_MAX = 4;   //　カード種類数

        /// <summary>属性数</summary>
        public static readonly int ELEMENT_MAX = 5;

        /// <summary>金枠カードタイトル数</summary>
        public static readonly int GOLD_FRAME_MAX = 6;

        /// <summary>ランキングの集計対象となるサービス開始直後３０日間の人数</summary>
        public static readonly int RANKING_BOARDER = 10000;

        /// <summary>ランキング割合上限</summary>
        public static readonly float RANKING_RATE_UPPER = 20f;
        
        /// <summary>ランキング割合中位</summary>
        public static readonly float RANKING_RATE_MIDDLE = 60f;

        /// <summary>ターミナルテキスト：ランク外</summary>
        public static readonly string TEXT_RANK_OUT = "ランク外";
        

        /// <summary>トランジションアニメーション名：ウィンドウ系：消す</summary>
        public static readonly string ANIM_NAME_WINDOW_OUT = "window_out";

        /// <summary>トランジションアニメーション名：ボタン系：消す</summary>
        public static readonly string ANIM_NAME_BUTTON_OUT = "button_out";

        #endregion マスターデータ

        #region Texture
        /// <summary>テクスチャパス：エージェント背景画像</summary>
        public static readonly string TEXTURE_PATH_TERMINAL_WINDOW = "Textures/Terminal/PlayerFile/terminal_window_00";
        
        /// <summary>テクスチャパス：プレイヤーファイル</summary>
        public static readonly string TEXTURE_PATH_PLAYER_FILE = "Textures/Terminal/PlayerFile/player_file_00";
        
        /// <summary>テクスチャパス：ランキング</summary>
        public static readonly string TEXTURE_PATH_RANKING = "Textures/Terminal/Ranking/ranking_00";

        /// <summary>テクスチャパス：リプレイ</summary>
        public static readonly string TEXTURE_PATH_REPLAY = "Textures/Terminal/Replay/replay_00";

        /// <summary>テクスチャの名前ベース</summary>
        public static readonly string TEXTURE_NAME_BASE = "agent_{0}";

        /// <summary>スプライト名：プレイヤーファイル：タイトル部</summary>
        public static readonly string[] SPRITE_NAME_TITLE_PLAYER_FILE = {
            "battle_title",
            "item_title",
            "battle_history_title"
        };

        /// <summary>スプライト名：プレイヤーファイル：対戦ログの種類</summary>
        public static readonly string[] SPRITE_NAME_BATTLE_LOG_TITLE = {
            "casual_title_txt",
            "rank_title_txt",
            "friend_title_txt",
            "room_title_txt",
            "event_title_txt",
        };

        /// <summary>スプライト名：プレイヤーファイル：対戦ログの結果</summary>
        public static readonly string[] SPRITE_NAME_BATTLE_LOG_RESULT = {
            "WIN",
            "LOSE"
        };

        /// <summary>スプライト名：ランキング：タイトル指定</summary>
        public static readonly string[] SPRITE_NAME_RANKING_TITLE = {
            "card_ranking_title",
            "joker_ranking_title",
            "agent_ranking_title",
            "win_ranking_title",
        };

        /// <summary>スプライト名：ランキング：変動</summary>
        public static readonly string[] SPRITE_NAME_FLUCTUATION = {
            "UP",
            "DOWN",
            "STAY",
            "NEW",
        };

        /// <summary>スプライト名：リプレイ：タイトル部</summary>
        public static readonly string[] SPRITE_NAME_REPLAY_TITLE = {
            "player_title",
            "top_title",
            "ranker_title",
            "friend_title",
            "ranker_title",
            "friend_title",
            "player_title",
            "player_title",
            "friend_title",
        };

        /// <summary>スプライト名：リプレイ：勝者敗者</summary>
        public static readonly string[] SPRITE_NAME_REPLAY_BASE = {
            "user_info_1st",
            "user_info_2nd",
        };

        /// <summary>スプライト名：リプレイ：勝者敗者</summary>
        public static readonly string[] SPRITE_NAME_REPLAY_ORDER = {
            "1st",
            "2nd",
        };

        /// <summary>スプライト名：リプレイ：詳細画面での勝者敗者</summary>
        public static readonly string[] SPRITE_NAME_REPLAY_DETAIL_RESULT = {
            "WINNER",
            "LOSER",
        };

        /// <summary>スプライト名：リプレイ：一覧画面での勝者敗者</summary>
        public static readonly string[][] SPRITE_NAME_REPLAY_LIST_RESULT = {
            new string[]    { 
                "win_l",
                "lose_l",
            },
            new string[]    {
                "win_r",
                "lose_r",
            },
        };

        /// <summary>スプライト名：リプレイ：ランク</summary>
        public static readonly string SPRITE_NAME_REPLAY_DECK_RANK_BASE = "DeckRank_{0}";

        /// <summary>スプライト名：リプレイ：ランク</summary>
        public static readonly string[] SPRITE_NAME_REPLAY_DECK_RANK = {
            "DeckRank_E",
            "DeckRank_D",
            "DeckRank_C",
            "DeckRank_B",
            "DeckRank_A",
            "DeckRank_S",
        };
        #endregion Texture

        #region 文字列フォーマット

        /// <summary>文字表示：フォーマット1</summary>
        public static readonly string COUNT_FORMAT_1 = "{0}";

        /// <summary>文字表示：フォーマット2</summary>
        public static readonly string COUNT_FORMAT_2 = "{0}/{1}";

        /// <summary>文字表示：パーセント</summary>
        public static readonly string PERCENT_FORMAT = "({0}%)";

        /// <summary>文字表示：対戦相手名</summary>
        public static readonly string BATTLE_LOG_USERNAME_FORMAT = "VS {0}";

        /// <summary>文字表示：対戦相手名：CPU</summary>
        public static readonly string BATTLE_LOG_CPUNAME_FORMAT = "VS {0} <color=#8aff00ff>(CPU)</color>";

        /// <summary>文字表示：日付</summary>
        public static readonly string BEST_RANKING_DATE_FORMAT = "({0:yyyy/MM/dd HH:mm})";

        /// <summary>文字表示：対戦ログ：日付</summary>
        public static readonly string BATTLE_LOG_DATE_FORMAT = "{0:yyyy/MM/dd HH:mm}";

        /// <summary>文字表示：ランキング：表示日</summary>
        public static readonly string RANKING_PERIOD_FORMAT = "{0:yyyy/MM/dd}～{1:yyyy/MM/dd}";

        /// <summary>文字表示：対戦ログ：対戦日</summary>
        public static readonly string REPLAY_DATE_FORMAT = "{0:yyyy/MM/dd}";
        #endregion 文字列フォーマット

        #region 文字列変換
        /// <summary>
        /// 属性を文字列に変換する
        /// </summary>
        /// <param name="elem">属性</param>
        /// <returns></returns>
        public static string ElementToString(CardColor elem)
        {
            // Each known colour, including Dummy, has a fixed Japanese display label.
            switch (elem)
            {
                case CardColor.Dummy: return "ダミー";
                case CardColor.Red: return "赤属性";
                case CardColor.Yellow: return "黄属性";
                case CardColor.Blue: return "青属性";
                case CardColor.Green: return "緑属性";
                case CardColor.Colorless: return "無属性";
                default: break;
            }

            // Any colour not listed above falls through the default case and yields an empty
            // string rather than an exception.
            return string.Empty;
        }
        #endregion 文字列変換
    }
}
