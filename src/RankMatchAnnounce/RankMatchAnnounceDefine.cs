/*
 * Constant strings for the rank match announcement: asset path and sprite name patterns, a
 * PlayerPrefs key, a BGM name and display formats. The {0:D4} patterns pad the background id to
 * four digits, so id 7 gives RankMatchStart_bg_0007.
 */
using UnityEngine;

namespace RankMatchAnnounce
{
    /// <summary>
    /// All members are static readonly and are read through the class name by the controller and
    /// RankMatchAnnounceInfo, with no instance needed.
    /// </summary>
    public class RankMatchAnnounceDefine : MonoBehaviour
    {
        /** ランクマッチ報酬部のアニメ名 */
        public static readonly string ANIM_NAME_RANK_MATCH_REWARD = "RankReward";

        /** Atlasのパス */
        public static readonly string TEXTURE_ATLAS_PATH = "Textures/RankMatchStart/RankMatchStart_bg_{0:D4}";
        /** SpriteのPrefix */
        public static readonly string SPRITE_NAME = "RankMatchStart_bg_{0:D4}";

        /** ランクマッチアナウンスのkey */
        public static readonly string KEY_RANK_MATCH_ANNNOUNCE = "KeyRankMatchAnnounce";

        /** BGM ランクマッチのお知らせ */
        public static readonly string BGM_RANK_MATCH_ANNOUNCE = "bgm_023";

        /** ランキング情報：開催期間タイトル */
        public static readonly string TEXT_AP_RANKING_PERIOD_TITLE = "開催期間";
        /** ランキング情報：開催期間表示メッセージ */
        public static readonly string TEXT_AP_RANKING_PERIOD = "{0:yyyy/MM/dd HH:mm}～{1:yyyy/MM/dd HH:mm}";

        /** ランキング情報：累計APタイトル */
        public static readonly string TEXT_AP_RANKING_AP_TITLE = "累計AP";
        /** ランキング情報：累計APメッセージ */
        public static readonly string TEXT_AP_RANKING_AP_VALUE = "{0:#,0}";

        /** ランキング報酬：獲得RP */
        public static readonly string TEXT_AP_RANKING_REWARD_RP = "RP";
        /** ランキング報酬：タイトル */
        public static readonly string TEXT_AP_RANKING_REWARD_TITLE = "{0}報酬";
    }
}
