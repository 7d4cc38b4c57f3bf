/*
 * Displays the season announcement panel: a background sprite loaded from an atlas by id, title
 * and message texts, a rank icon and a days-left counter. RankMatchAnnounceController drives it,
 * loading the background with SetBg, then filling the texts with SetRankingMatchAnnounceInfo and
 * toggling visibility.
 */
using UnityEngine;
using UnityEngine.UI;
using General;

namespace RankMatchAnnounce
{
    public class RankMatchAnnounceInfo : MonoBehaviour
    {
        /** 背景 */
        [SerializeField, Tooltip("背景")]
        Image m_bg;
        /** 看板表示部親 */
        [Tooltip("詳細情報")]
        [SerializeField] GameObject m_infomationObject;
        /** エージェントランキング期間タイトル */
        [SerializeField, Tooltip("エージェントランキングタイトル")]
        Text m_textApRankingTitle;
        /** 開催期間タイトル */
        [SerializeField, Tooltip("開催期間タイトル")]
        Text m_textDaysTitle;
        /** 開催期間 */
        [Tooltip("開催期間メッセージ")]
        [SerializeField] Text m_textDaysMessage;
        /** エージェントランキング期間タイトル */
        [SerializeField, Tooltip("累計APタイトル")]
        Text m_textApTitle;
        /** エージェントランキング期間メッセージ */
        [SerializeField, Tooltip("累計APメッセージ")]
        Text m_textApMessage;
        /** ランク */
        [SerializeField, Tooltip("ランクアイコン親")]
        GameObject m_rankParentObj;
        /** 期限 */
        [SerializeField, Tooltip("期限")]
        GameObject m_limitObj;
        /** あと◯日 */
        [SerializeField, Tooltip("あと○日のSimpleNumberViewer")]
        SimpleNumberViewer m_simpleNumberViewer;

        /// <summary>
        /// [Method] 背景をセット
        /// </summary>
        /// <returns>The background.</returns>
        /// <param name="i_bgId">Background id.</param>
        public System.Collections.IEnumerator SetBg(int i_bgId)
        {
            // The same id fills both patterns, e.g. id 12 gives the atlas path
            // Textures/RankMatchStart/RankMatchStart_bg_0012 and the sprite
            // RankMatchStart_bg_0012.
            string atlasName = string.Format(RankMatchAnnounceDefine.TEXTURE_ATLAS_PATH, i_bgId);
            string spriteName = string.Format(RankMatchAnnounceDefine.SPRITE_NAME, i_bgId);

            // Yields whatever TextureAtlasManager.SetSprite returns; the sprite is assigned to
            // m_bg in its callback.
            yield return TextureAtlasManager.Instance.SetSprite(atlasName, spriteName, (sp) => m_bg.sprite = sp);
        }

        public void SetVisibleInfomation(bool i_visible)
        {
            m_infomationObject.SetActive(i_visible);
        }

        public void SetVisibleLimit(bool i_visible)
        {
            // The controller's reward path hides this, and SetRankingMatchAnnounceInfo sets it
            // from the day count.
            m_limitObj.SetActive(i_visible);
        }

        /// <summary>
        /// [Method] ランキング表示情報設定
        /// </summary>
        /// <param name="i_title">「タイトル」ランキング</param>
        /// <param name="i_daysTitle">「タイトル」開催期間</param>
        /// <param name="i_daysMessage">開催期間文言</param>
        /// <param name="i_apTitle">「タイトル」累積AP</param>
        /// <param name="i_apMessage">累積AP文言</param>
        /// <param name="i_rank">自分のランクID</param>
        /// <param name="i_limitDays">期限日数あと◯日</param>
        public void SetRankingMatchAnnounceInfo(
            string i_title,
            string i_daysTitle, string i_daysMessage,
            string i_apTitle, string i_apMessage,
            int i_rank,
            int i_limitDays
        )
        {
            m_textApRankingTitle.text = i_title;
            m_textDaysTitle.text = i_daysTitle;
            m_textDaysMessage.text = i_daysMessage;
            m_textApTitle.text = i_apTitle;
            m_textApMessage.text = i_apMessage;

            // The counter is shown and updated only for a positive day count, so the -1 that
            // GetLimitDays returns outside the season hides it.
            SetVisibleLimit(i_limitDays > 0);
            if(i_limitDays > 0)
            {
                m_simpleNumberViewer.OnValueChange(i_limitDays);
            }

            SetRank(i_rank);
        }

        /// <summary>
        /// [Method] ランクアイコン表示処理
        /// </summary>
        /// <param name="i_rank">ランク</param>
        void SetRank(int i_rank)
        {
            // 子オブジェクトを削除
            foreach (Transform child in m_rankParentObj.transform)
            {
                // Existing icons are destroyed first so repeated calls do not stack them; Unity's
                // Destroy takes effect at the end of the frame.
                Destroy(child.gameObject);
            }

            // The emptied parent and the rank id are passed to RankPrefabManger.SetRank.
            General.RankPrefabManger.SetRank(m_rankParentObj, i_rank);
        }
    }
}
