using UnityEngine;

namespace RankMatchAnnounce
{
    /// <summary>
    /// Rank reward animation: rebuilds the rank icon, then plays the animator once until IsAnimEnd
    /// reports done.
    /// </summary>
    public class RankReward : MonoBehaviour
    {
        /** ランクプレハブオブジェクトの親 */
        [SerializeField, Tooltip("ランクプレハブオブジェクトの親")]
        GameObject m_RankParentObj;
        /** ランク報酬演出アニメータ */
        [SerializeField, Tooltip("ランク報酬演出アニメータ")]
        Animator m_animRankReward;

        /// <summary>
        /// [Method] ランク報酬演出を再生
        /// </summary>
        public void PlayAnim(int i_rank)
        {
            // ランク報酬演出のランクアイコンを更新
            foreach (Transform child in m_RankParentObj.transform)
            {
                // Old icons are removed so each playback shows only the requested rank.
                Destroy(child.gameObject);
            }

            General.RankPrefabManger.SetRank(m_RankParentObj, i_rank);
            // 表示して、アニメーション
            m_animRankReward.gameObject.SetActive(true);
            // The animator object is activated before Play, because an inactive Animator does not
            // run.
            m_animRankReward.Play(RankMatchAnnounceDefine.ANIM_NAME_RANK_MATCH_REWARD);
        }

        /// <summary>
        /// [Method] ランク報酬演出を停止
        /// </summary>
        public void StopAnim()
        {
            // はい停止
            m_animRankReward.Stop();
            // Hidden after stopping so the animation stays off screen until PlayAnim runs again.
            m_animRankReward.gameObject.SetActive(false);
        }

        /// <summary>
        /// [Method] 再生終わったらTrue
        /// </summary>
        /// <returns><c>true</c> if this instance is animation end; otherwise, <c>false</c>.</returns>
        public bool IsAnimEnd()
        {
            return UnityEx.IsAnimationEnd(m_animRankReward);
        }
    }
}
