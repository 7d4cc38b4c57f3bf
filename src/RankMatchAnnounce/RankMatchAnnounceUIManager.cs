/*
 * Holds the scene's reward animation, announcement panel and tap prompt, wired in the inspector,
 * and hands them to RankMatchAnnounceController through getters.
 */
using UnityEngine;

namespace RankMatchAnnounce
{
    public class RankMatchAnnounceUIManager : MonoBehaviour
    {
        /** ランク報酬演出オブジェクト */
        [SerializeField, Tooltip("ランク報酬演出")]
        RankReward m_rankReward;
        /** エージェントランキング詳細情報 */
        [SerializeField, Tooltip("エージェントランキング詳細情報")]
        RankMatchAnnounceInfo m_rankMatchAnnounceInfo;
        /** タッチ促しUI */
        [SerializeField, Tooltip("タップ促しUI")]
        GameObject m_touchScreen;

        /// <summary>
        /// [Method] ランク報酬オブジェクトを取得
        /// </summary>
        /// <returns>The rank reward.</returns>
        public RankReward GetRankReward()
        {
            return m_rankReward;
        }

        /// <summary>
        /// [Method] ランキング情報オブジェクトを取得
        /// </summary>
        /// <returns>The rank match announce info.</returns>
        public RankMatchAnnounceInfo GetRankMatchAnnounceInfo()
        {
            return m_rankMatchAnnounceInfo;
        }

        /// <summary>
        /// Returns null if no prompt is assigned; the controller checks for null before toggling
        /// it.
        /// </summary>
        public GameObject GetTouchScreen()
        {
            return m_touchScreen;
        }
    }
}
