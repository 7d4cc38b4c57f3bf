/*
 * Coordinates the four result panels: score, event, agent rank and joker growth. Initialize runs
 * their set-up one after another, and each Start method waits for the other three panels'
 * EndResult before opening its own. The skip methods raise IsNextSequence when a panel reports it
 * has nothing left to skip. The remaining queries pass through to single panels.
 */
using UnityEngine;

namespace Result
{
    public class ResultPanelController : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("スコアリザルト")]
        ResultPanelScore m_ScoreResult = null;

        [Tooltip("イベントリザルト")]
        [SerializeField]
        ResultPanelEvent m_EventResult = null;

        [Tooltip("エージェントランクリザルト")]
        [SerializeField]
        ResultPanelAgentRank m_AgentRankResult = null;

        [SerializeField]
        [Tooltip("ジョーカー成長リザルト")]
        ResultPanelJokerGrowth m_JokerGrowthResult = null;

        /// <summary>
        /// Set when a panel's Skip returns false, meaning its playback is waiting. Cleared by
        /// Initialize and by every Start and End method.
        /// </summary>
        public bool IsNextSequence { get; set; }

        /// <summary>
        /// 非同期で処理する必要のある初期化.
        /// </summary>
        /// <returns></returns>
        public System.Collections.IEnumerator Initialize()
        {
            // Panels are initialized in order, each finishing before the next starts; the
            // agent-rank panel hides itself at the end of its own set-up.
            IsNextSequence = false;
            yield return m_ScoreResult.Initialize();
            yield return m_EventResult.Initialize();
            yield return m_AgentRankResult.Initialize();
            yield return m_JokerGrowthResult.Initialize();
        }

        /// <summary>
        /// スコアリザルト開始.
        /// </summary>
        public System.Collections.IEnumerator StartScoreResult()
        {
            IsNextSequence = false;
            // The EndResult calls run one after another; the agent-rank panel's returns at once
            // when inactive.
            yield return m_EventResult.EndResult();
            yield return m_AgentRankResult.EndResult();
            yield return m_JokerGrowthResult.EndResult();
            m_ScoreResult.StartResult();
        }

        /// <summary>
        /// イベントリザルト開始.
        /// </summary>
        public System.Collections.IEnumerator StartEventResult()
        {
            IsNextSequence = false;
            yield return m_ScoreResult.EndResult();
            yield return m_AgentRankResult.EndResult();
            yield return m_JokerGrowthResult.EndResult();
            m_EventResult.StartResult();
        }

        /// <summary>
        /// エージェントランクリザルト開始.
        /// </summary>
        public System.Collections.IEnumerator StartAgentRankResult()
        {
            IsNextSequence = false;
            yield return m_ScoreResult.EndResult();
            yield return m_EventResult.EndResult();
            yield return m_JokerGrowthResult.EndResult();
            // StartResult is not awaited; the agent-rank panel plays its animation on its own
            // coroutine.
            m_AgentRankResult.StartResult();
        }

        /// <summary>
        /// ジョーカー成長リザルト開始.
        /// </summary>
        public System.Collections.IEnumerator StartJokerGrowthResult()
        {
            IsNextSequence = false;
            yield return m_ScoreResult.EndResult();
            yield return m_EventResult.EndResult();
            yield return m_AgentRankResult.EndResult();
            m_JokerGrowthResult.StartResult();
        }

        /// <summary>
        /// リザルト終了.
        /// </summary>
        public System.Collections.IEnumerator EndResult()
        {
            IsNextSequence = false;
            // Closes every panel in turn.
            yield return m_ScoreResult.EndResult();
            yield return m_EventResult.EndResult();
            yield return m_AgentRankResult.EndResult();
            yield return m_JokerGrowthResult.EndResult();
        }

        /// <summary>
        /// スキップ制御: スコア.
        /// </summary>
        public void GotoSkipPointScore()
        {
            // Skip returns false once the panel has reached its final waiting phase (WAIT for the
            // agent-rank panel). A tap then moves the flow on instead of shortening an animation.
            if (!m_ScoreResult.Skip())
            {
                IsNextSequence = true;
            }
        }

        /// <summary>
        /// スキップ制御: イベント.
        /// </summary>
        public void GotoSkipPointEvent()
        {
            if (!m_EventResult.Skip())
            {
                IsNextSequence = true;
            }
        }

        /// <summary>
        /// スキップ制御: エージェントランク.
        /// </summary>
        public void GotoSkipPointAgentRank()
        {
            if (!m_AgentRankResult.Skip())
            {
                IsNextSequence = true;
            }
        }

        /// <summary>
        /// スキップ制御: ジョーカー成長.
        /// </summary>
        public void GotoSkipPointJokerGrowth()
        {
            if (!m_JokerGrowthResult.Skip())
            {
                IsNextSequence = true;
            }
        }

        /// <summary>
        /// AP獲得したかのフラグ表示
        /// </summary>
        /// <returns></returns>
        public bool IsUpDownAp()
        {
            // True when the base AP change, without the DOB bonus, was nonzero.
            return m_AgentRankResult.IsGetAp();
        }

        /// <summary>
        /// ジョーカー成長レベル最大かどうか
        /// </summary>
        /// <returns></returns>
        public bool IsJokerLevelMax()
        {
            return m_JokerGrowthResult.IsLevelMax();
        }

        /// <summary>
        /// エラーかどうか判定
        /// </summary>
        /// <returns></returns>
        public bool IsError()
        {
            // Reports true if the score, agent-rank or joker-growth panel has set its flag.
            if (m_ScoreResult.IsError) return true;
            if (m_AgentRankResult.IsError) return true;
            if (m_JokerGrowthResult.IsError) return true;

            return false;
        }

        /// <summary>
        /// 次のランクまでカウント獲得用の座標取得.
        /// </summary>
        /// <returns></returns>
        public Vector3 GetUntilNextRankPos()
        {
            // Marker offset along the agent-rank gauge, measured from its lower bound.
            return m_AgentRankResult.GetUntilNextRankPos();
        }
    }
}
