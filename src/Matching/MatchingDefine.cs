/*
 * Constants for the matching screen: format strings for texture paths and displayed texts,
 * animator names, and timings in seconds. The {0} and {1} placeholders are filled by
 * string.Format; TEXT_LATENCY takes the remaining seconds from MatchingStatusViewer.
 */
namespace Matching
{
    //Script's constant definition
    public class MatchingDefine
    {
        public static readonly string  TEXTURE_AGENT_ATLAS_PATH   = "Textures/Charactor/bustup/{0}/atlas_bustup_{1}_00_00";
        public static readonly string  TEXTURE_PATH_TIPS          = "Textures/tips/tips_image_{0}_{1}";
        public static readonly string  TEXTURE_NAME_DUMMY_TIPS    = "tips_img_dummy_00_{0}";
        public static readonly string  TEXTURE_NAME_TIPS          = "tips_image_{0}_{1}";
        public static readonly string  STATUS_COMPLETE_ANIMATION_TRIGGER = "matching";
        public static readonly string  OUT_ANIMATION_NAME         = "matching_out";
        public static readonly int     TIPS_NUM                   = 3;
        /// <summary>
        /// Seconds the waiting dialog stays up before MatchingStatusViewer restarts the countdown.
        /// </summary>
        public static readonly float   DIALOG_DISP_TIME           = 3.0f;

        /// <summary>
        /// Seconds between showing the found status and fading to the Versus scene.
        /// </summary>
        public static readonly float   STATUS_COMPLETE_WAIT_TIME   = 3f;
        public static readonly string  TEXT_STATUS_SEARCHING      = "対戦相手を探しています";
        public static readonly string  TEXT_STATUS_COMPLETE       = "対戦相手が見つかりました";
        public static readonly string  TEXT_LATENCY               = "待ち時間 およそ{0} 秒";
    }
}
