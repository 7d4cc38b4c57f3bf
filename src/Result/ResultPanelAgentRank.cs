/*
 * Drives the agent-rank panel of the result screen. Initialize reads the match's AP result and
 * works out how far the AP gauge, the total-AP counter and the remaining-AP counter must move. It
 * queues one rank width per gauge segment in m_NextRankApList and leaves the panel hidden.
 * StartResult shows the panel and starts PlayAnimation, which animates the first segment and then
 * alternates rank-up or rank-down effects with further segments while UpdateRank re-arms IsRetry;
 * it then replays the same cycle for any deck-originality (DOB) bonus. StartGaugeAnimation
 * consumes one queued width per segment and PlayAnimationRankUpDown calls UpdateRank mid-effect,
 * so all three share m_Ap, the queue and the from/to fields and must run in that order.
 */
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Game.Results;
using Alralin.Modules.Managers;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using General;

namespace Result
{
    /// <summary>
    /// エージェントランクパネル.
    /// </summary>
    public class ResultPanelAgentRank : MonoBehaviour
    {
        /// <summary>
        /// 進行状態.
        /// </summary>
        public enum eSequence
        {
            /// <summary>
            /// NONE is the state before StartResult. STEP1 covers the intro and gauge fills, STEP2
            /// the rank effects, STEP3 the DOB bonus effect, WAIT the end of playback and OUT the
            /// exit animation. Skip reads this to decide what a tap does.
            /// </summary>
            NONE = 0,
            STEP1,
            STEP2,
            STEP3,
            WAIT,
            OUT,
        }

        /// <summary>
        /// Current phase of PlayAnimation or EndResult, read by Skip.
        /// </summary>
        eSequence m_Sequence = eSequence.NONE;

        [Tooltip("エージェントランクアイコン")]
        [SerializeField]
        GameObject m_RankArea = default;

        [Tooltip("次のエージェントランクアイコン")]
        [SerializeField]
        GameObject m_NextRankArea = default;

        [Tooltip("前のエージェントランクアイコン")]
        [SerializeField]
        GameObject m_PrevRankArea = default;

        [Tooltip("ゲージ")]
        [SerializeField]
        ResultGauge m_Gauge = null;

        [Tooltip("上昇用ゲージ")]
        [SerializeField]
        ResultGauge m_GaugeUp = null;

        [Tooltip("下降用ゲージ")]
        [SerializeField]
        ResultGauge m_GaugeDown = null;

        [Tooltip("累計AP")]
        [SerializeField]
        SimpleNumberViewer m_TotalAp = null;

        [Tooltip("獲得AP")]
        [SerializeField]
        SimpleNumberViewer m_GetAp = null;

        [Tooltip("次のランクまでに必要なAP")]
        [SerializeField]
        SimpleNumberViewer m_NextRank = null;

        [Tooltip("次のランク表示オブジェクト")]
        [SerializeField]
        GameObject m_NextRankObject = null;

        [Tooltip("次のランク表示位置下限値")]
        [SerializeField]
        Vector3 m_LowerPos = new Vector3();

        [Tooltip("次のランク表示位置上限値")]
        [SerializeField]
        Vector3 m_UpperPos = new Vector3();

        [Tooltip("昇格（通常）演出オブジェクト")]
        [SerializeField]
        GameObject m_RankUp = null;

        [Tooltip("昇格（通常）演出エージェントランクアイコン")]
        [SerializeField]
        GameObject m_RankUpRankArea = null;

        [Tooltip("昇格（豪華）演出オブジェクト")]
        [SerializeField]
        GameObject m_RankUpSp = null;

        [Tooltip("昇格（豪華）演出エージェントランクアイコン")]
        [SerializeField]
        GameObject m_RankUpSpRankArea = null;

        [Tooltip("降格演出オブジェクト")]
        [SerializeField]
        GameObject m_RankDown = null;

        [Tooltip("デッキオリジナリティ")]
        [SerializeField]
        ResultDeckOriginality m_DeckOriginality = null;

        [Tooltip("タイトル")]
        [SerializeField]
        GameObject m_Title = null;

        [Tooltip("アニメーター")]
        [SerializeField]
        Animator m_Animator = null;

        [Tooltip("リザルトコントローラー")]
        [SerializeField]
        ResultController m_Controller = null;

        /// <summary>
        /// True when the base AP change is zero or positive. It selects the up gauge and rank-up
        /// path, otherwise the base gauge and rank-down path; the DOB phase forces it back to true.
        /// </summary>
        bool IsAdd = true;
        // 現在量開始位置
        float m_GaugeFromValue = 0f;
        // 現在量終了位置
        float m_GaugeToValue = 0f;
        // 今回獲得したAP
        int m_Ap = 0;
        /// <summary>
        /// Width of the rank just entered on a drop. StartGaugeAnimation sets it, and UpdateRank
        /// uses it as the divisor for the refilled gauge.
        /// </summary>
        int m_ApNext = 0;

        /// <summary>
        /// Rank shown on the panel. It starts at the clamped RankFrom and moves by one each time a
        /// rank effect plays.
        /// </summary>
        int m_Rank = 0;

        /// <summary>
        /// Queue of rank widths, one per gauge segment still to animate. StartGaugeAnimation
        /// removes the head after each segment, and a non-empty queue after that means a rank
        /// change must be shown. Initialize adds at least one entry, which the first segment's
        /// removal requires.
        /// </summary>
        List<int> m_NextRankApList = new List<int>();
        /// <summary>
        /// Sorted MinAp values of all ranks. The code indexes it as if entry r-1 held the minimum
        /// AP of rank r, so with ranks 1 to 35 it needs 35 entries.
        /// </summary>
        List<int> m_ApTable = new List<int>();

        /// <summary>
        /// Start and end of the total-AP counter for the segment now animating; each new segment
        /// starts where the previous one ended.
        /// </summary>
        int m_TotalApFromValue = 0;
        int m_TotalApToValue = 0;

        /// <summary>
        /// Start and end of the remaining-AP-to-next-rank counter for the current segment.
        /// </summary>
        int m_NextApFromValue = 0;
        int m_NextApToValue = 0;

        /// <summary>
        /// スキップしたかどうか
        /// </summary>
        bool IsSkip { get; set; }

        /// <summary>
        /// Set by UpdateRank when the gauge must move again inside the newly reached rank, and
        /// cleared by StartGaugeAnimation once that segment has played. PlayAnimation loops on it.
        /// </summary>
        bool IsRetry = false;

        /// <summary>
        /// Whether the base AP change, without the DOB bonus, was nonzero; read through IsGetAp.
        /// </summary>
        bool m_IsGetAp = false;

        /// <summary>
        /// DOB bonus AP, shown as a separate phase after the base change. It is zero on a loss, and
        /// in friend battles it is scaled and rounded up by the rank's FriendMultiplier.
        /// </summary>
        int m_DobBonus = 0;

        /// <summary>
        /// Id of the DOB rank passed to the deck-originality display.
        /// </summary>
        string m_DobRank = string.Empty;

        /// <summary>
        /// Reset by Initialize and read by ResultPanelController.IsError.
        /// </summary>
        public bool IsError { get; set; }

        /// <summary>
        /// 非同期で処理する必要のある初期化.
        /// </summary>
        /// <returns></returns>
        public IEnumerator Initialize()
        {
            // The only yield is the early exit, so the whole computation runs in the first step of
            // the iterator.
            IsError = false;

            // Without an AP result the panel and its title are hidden and IsGetAp stays false.
            // EndResult then returns at once, because the panel is inactive.
            if (GameManager.Instance.GameResult == null
                || GameManager.Instance.GameResult.ApResult == null)
            {
                Debug.Log("エージェントランクリザルトスキップ");
                gameObject.SetActive(false);
                m_Title.SetActive(false);
                m_IsGetAp = false;
                yield break;
            }
            ApResult apResult = GameManager.Instance.GameResult.ApResult;

            // Ranks run from 1 to 35, matching IsLowestRank and IsHighestRank; an icon rank of -1
            // clears the slot at either end.
            m_Rank = Mathf.Clamp(apResult.RankFrom, 1, 35);
            SetRankIcon(m_RankArea, m_Rank);
            if (!IsHighestRank(m_Rank))
            {
                SetRankIcon(m_NextRankArea, m_Rank + 1);
            }
            else
            {
                SetRankIcon(m_NextRankArea, -1);
            }
            if (!IsLowestRank(m_Rank))
            {
                SetRankIcon(m_PrevRankArea, m_Rank - 1);
            }
            else
            {
                SetRankIcon(m_PrevRankArea, -1);
            }

            // ランクの必要ポイント表作成
            m_ApTable = new List<int>();
            var ranks = StaticDataManager.Instance.GetRanks();
            foreach (IRank rank in ranks)
            {
                m_ApTable.Add(rank.MinAp);
            }
            // Sorting puts the thresholds in ascending order, so the index arithmetic below can
            // take the difference of neighbours as a rank's width.
            m_ApTable.Sort();

            // DOBボーナス確定
            m_DobBonus = GameManager.Instance.GameResult.Won ? apResult.DobBonus : 0;
            // フレンドの場合はランク補正倍率掛け算
            if (SingletonMonoBehaviour<GameDataManager>.Instance.BattleMode == GameDataManager.eBattleMode.FRIEND)
            {
                // The multiplier comes from the rank held before the match. CeilToInt rounds up,
                // so a bonus of 15 with multiplier 1.5 becomes 23.
                var rankInfo = ranks.FirstOrDefault(x => x.Id == m_Rank);
                if (rankInfo != null)
                {
                    m_DobBonus = Mathf.CeilToInt(m_DobBonus * rankInfo.FriendMultiplier);
                }
                else
                {
                    Debug.LogError("Not find rank info");
                    m_DobBonus = 0;
                }
            }

            // DOBランク確定
            if (0 < m_DobBonus)
            {
                // DOB is the sum of each card's op value times the number held, plus the joker's
                // value. It is computed only when there is a bonus to show.
                var data = m_Controller.DeckData;
                int jop = DeckEdit.DeckEditHelper.GetJokerJop(data.agentID, data.customID);
                int dob = data.DeckCardInfos.Sum(info => DeckEdit.DeckEditHelper.GetCardOp(info.UserCard.CardId) * info.PossesionCount) + jop;
                var DobRanks = DeckEdit.DeckEditHelper.GetDOBRank();
                var DobRanksBase = StaticDataManager.Instance.GetDobRank();
                // The first entry in the helper's list whose MinPoint is at or below DOB wins, so
                // the list order decides the rank. If none matches, m_DobRank stays unchanged.
                for (var i = 0; i < DobRanks.Count; i++)
                {
                    var rank = DobRanks[i];
                    // MinPointが-1の場合はエラー値
                    if (rank.MinPoint != -1
                        && rank.MinPoint <= dob)
                    {
                        m_DobRank = rank.Id;
                        break;
                    }
                }
                Debug.Log(string.Format("DobBonus:{0} JOP:{1} DOB:{2} DobRank:{3}", m_DobBonus, jop, dob, m_DobRank));
            }

            // The bonus is taken out here because PlayAnimation adds it in its own phase. For
            // example, ApFrom 130, ApTo 300 and bonus 20 give a base change of 150.
            int getAp = (apResult.ApTo - apResult.ApFrom) - m_DobBonus;
            IsAdd = (0 <= getAp);
            m_IsGetAp = (getAp != 0);

            // Example used below: thresholds 0, 100, 250 and 450 for ranks 1 to 4, rank 2, ApFrom
            // 130 and a base gain of 150 give a total counter of 130 to 280 before any capping.
            m_TotalApFromValue = apResult.ApFrom;
            m_TotalApToValue = m_TotalApFromValue + getAp;

            // 次のランクアップまでに必要な値
            int nextRank = 0;
            // ランクが下がったときポップアップで表示する次のランクアップしたときに必要な値
            int prevRank = 0;
            // 35の場合は34と35の差で上限計算
            if (!IsHighestRank(m_Rank))
            {
                // Width of the current rank, 250 - 100 = 150 in the example. At rank 35 there is
                // no next threshold, so the width of rank 34 is reused.
                nextRank = m_ApTable[m_Rank] - m_ApTable[m_Rank - 1];
            }
            else
            {
                nextRank = m_ApTable[m_Rank - 1] - m_ApTable[m_Rank - 2];
            }
            // Width of the rank below, used when dropping; at rank 1 there is none, so the current
            // width is used instead.
            if (!IsLowestRank(m_Rank))
            {
                prevRank = m_ApTable[m_Rank - 1] - m_ApTable[m_Rank - 2];
            }
            else
            {
                prevRank = m_ApTable[m_Rank] - m_ApTable[m_Rank - 1];
            }
            // 今のポイント
            int nowAp = m_TotalApFromValue - m_ApTable[m_Rank-1];
            // In the example nowAp is 30, so 120 AP remain to rank 3. The counter would end at
            // -30, but the branch below sets its end to 0.
            m_NextApFromValue = nextRank - nowAp;
            m_NextApToValue = m_NextApFromValue - getAp;

            int ap = nowAp + getAp;
            m_Ap = ap;
            // On a drop, the total counter stops at the current rank's floor (ApFrom - nowAp) and
            // the remaining counter at a full width. The rest of the fall plays after the
            // rank-down effect. At rank 1 the total is not capped.
            if (ap < 0)
            {
                if (!IsLowestRank(m_Rank))
                {
                    m_TotalApToValue = m_TotalApToValue - ap;
                }
                m_NextApToValue = nextRank;
                m_NextRankApList.Add(prevRank);
            }
            else if (nextRank <= ap)
            {
                // EndResultでゲージが上にいって下がる
                if (!IsHighestRank(m_Rank+1))
                {
                    // Caps the total at the next threshold, 280 - (180 - 150) = 250 in the
                    // example, leaving the overflow for the segment after the rank-up effect. When
                    // the next rank is 35 the full total is kept, because no segment follows it.
                    m_TotalApToValue = m_TotalApToValue - (ap - nextRank);
                }
                m_NextApToValue = 0;
                m_NextRankApList.Add(nextRank);
            }
            else
            {
                // No rank change: the single queued width is consumed by the only gauge segment.
                // That leaves the queue empty, so no rank effect plays.
                m_NextRankApList.Add(nextRank);
            }
            // ゲージ始端
            m_GaugeFromValue = Mathf.Clamp01((float)nowAp / (float)nextRank);
            // 初期ゲージ表示
            m_Gauge.SetFillAmount(m_GaugeFromValue);
            // Only one overlay gauge is shown. PlayAnimation animates m_GaugeUp on gains and the
            // base gauge on losses.
            if (IsAdd)
            {
                m_GaugeUp.SetFillAmount(m_GaugeFromValue);
                m_GaugeDown.gameObject.SetActive(false);
            }
            else
            {
                m_GaugeDown.SetFillAmount(m_GaugeFromValue);
                m_GaugeUp.gameObject.SetActive(false);
            }
            // ゲージ終端
            m_GaugeToValue = Mathf.Clamp01((float)ap / (float)nextRank);
            // 次のエージェントランクまで
            m_NextRankObject.transform.localPosition = Vector3.Lerp(m_LowerPos, m_UpperPos, m_GaugeFromValue);

            // ランクアップ回数
            int rankChangeCount = 0;
            // Walks the rank boundaries the change crosses, queuing the width of each further rank
            // and pinning the first segment's end to a full or empty gauge. In the example, ap 180
            // against width 150 crosses once, leaves 30 and queues rank 3's width 200, giving the
            // queue 150, 200; since 30 < 200, the loop then ends.
            while (true)
            {
                if (nextRank <= ap)
                {
                    // Stops at rank 35, so any excess beyond the top is never queued.
                    if (IsHighestRank(m_Rank + rankChangeCount))
                    {
                        break;
                    }
                    rankChangeCount++;
                    ap -= nextRank;
                    // Past the top, the last width is queued again without reading beyond the
                    // table.
                    if (!IsHighestRank(m_Rank + rankChangeCount))
                    {
                        nextRank = m_ApTable[m_Rank + rankChangeCount] - m_ApTable[m_Rank + rankChangeCount - 1];
                    }
                    m_NextRankApList.Add(nextRank);
                    m_GaugeToValue = 1f;
                }
                else if (ap < 0)
                {
                    // Stops at rank 1. On a drop, the loop adds back the width of each rank fallen
                    // into until ap is no longer negative.
                    if (IsLowestRank(m_Rank - rankChangeCount))
                    {
                        break;
                    }
                    rankChangeCount++;
                    // For example, rank 2, ApFrom 120 and a loss of 50 give nowAp 20 and ap -30.
                    // Adding rank 1's width of 100 gives 70 and the queue 100, 100.
                    ap += prevRank;
                    if (!IsLowestRank(m_Rank - rankChangeCount))
                    {
                        prevRank = m_ApTable[m_Rank - rankChangeCount - 1] - m_ApTable[m_Rank - rankChangeCount - 2];
                    }
                    m_NextRankApList.Add(prevRank);
                    m_GaugeToValue = 0f;
                }
                else
                {
                    break;
                }
            }

            // 獲得AP表示
            m_GetAp.OnValueChange(getAp);
            //累計AP表示
            m_TotalAp.OnValueChange(m_TotalApFromValue);
            //次のランクまで表示
            m_NextRank.OnValueChange(m_NextApFromValue);

            // 最大値ならゲージを最大にして表示を消す
            if (IsHighestRank(m_Rank))
            {
                // At rank 35 the gauge is shown full and the marker hidden, overriding the fill
                // computed above.
                m_Gauge.SetFillAmount(1);
                m_GaugeDown.SetFillAmount(1);
                m_GaugeFromValue = 1;
                m_NextRankObject.SetActive(false);
            }
            // The panel stays hidden until StartResult.
            gameObject.SetActive(false);
            m_Title.SetActive(false);
        }

        /// <summary>
        /// エージェントランクリザルト開始.
        /// </summary>
        public void StartResult()
        {
            // The object is activated first because Unity cannot start a coroutine on an inactive
            // object.
            gameObject.SetActive(true);
            m_Title.SetActive(true);
            StartCoroutine(PlayAnimation());
            SingletonMonoBehaviour<SEManager<ResultSEManager.CueId>>.Instance.Play(ResultSEManager.CueId.kPanelIn, null);
        }

        /// <summary>
        /// エージェントランクリザルト終了.
        /// </summary>
        /// <returns></returns>
        public IEnumerator EndResult()
        {
            // Inactive panels, including ones hidden by Initialize, return immediately, so the
            // controller can call this on every panel.
            if (!gameObject.activeSelf)
            {
                yield break;
            }

            m_Sequence = eSequence.OUT;
            m_Animator.Play(ResultDefine.AGENT_RANK_RESULT_ANIMATION_OUT);
            // One frame is yielded after Play so the animator has switched to the exit state
            // before its end is polled.
            yield return null;

            while (!m_Animator.IsAnimationEnd(0))
            {
                yield return null;
            }
            gameObject.SetActive(false);
            m_Title.SetActive(false);
        }

        /// <summary>
        /// AP獲得したか
        /// </summary>
        /// <returns></returns>
        public bool IsGetAp()
        {
            return m_IsGetAp;
        }

        /// <summary>
        /// 次のランクまでカウント獲得用の座標取得.
        /// </summary>
        /// <returns></returns>
        public Vector3 GetUntilNextRankPos()
        {
            // Returns the marker's offset from its lower bound, that is, how far along the gauge
            // it currently sits.
            var value = m_NextRankObject.transform.localPosition;
            value -= m_LowerPos;
            return value;
        }

        /// <summary>
        /// アニメーションスキップ
        /// </summary>
        public bool Skip()
        {
            // Returns false only in WAIT, which the controller treats as a request to move on. In
            // STEP1 it sets IsSkip so the intro wait and gauge fill jump to their ends; in every
            // other phase a tap is absorbed with no effect.
            switch (m_Sequence)
            {
                case eSequence.STEP1:
                    IsSkip = true;
                    return true;
                case eSequence.STEP2:
                    return true;
                case eSequence.STEP3:
                    return true;
                case eSequence.WAIT:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// アニメーション再生
        /// </summary>
        /// <returns></returns>
        IEnumerator PlayAnimation()
        {
            // Animation用
            m_Sequence = eSequence.STEP1;
            // A skip during the intro leaves IsSkip set, so the first gauge segment below also
            // jumps straight to its end before the flag is cleared.
            while (!m_Animator.IsAnimationEnd(0))
            {
                if (IsSkip)
                {
                    break;
                }
                yield return null;
            }
            // 必要ポイント確定
            if (IsAdd)
            {
                yield return StartGaugeAnimation(m_GaugeUp, m_GaugeFromValue, m_GaugeToValue, ResultDefine.AGENT_RANK_GAUGE_ANIMATION_TIME);
            }
            else
            {
                yield return StartGaugeAnimation(m_Gauge, m_GaugeFromValue, m_GaugeToValue, ResultDefine.AGENT_RANK_GAUGE_ANIMATION_TIME);
            }
            // IsSkip is cleared after each phase, so a tap affects only the phase it landed in,
            // apart from the carry-over noted above.
            if (IsSkip)
            {
                IsSkip = false;
            }

            m_Sequence = eSequence.STEP2;
            // ランク演出
            if (0 < m_NextRankApList.Count)
            {
                // A non-empty queue after the first segment means at least one boundary was
                // crossed. The rank moves one step, and UpdateRank, called from inside the effect,
                // sets up the next segment.
                GameObject rankObject = null;
                string animationName = string.Empty;
                if (IsAdd)
                {
                    m_Rank += 1;

                    // Ranks 31 and above get the lavish rank-up effect and its icon area.
                    if (31 <= m_Rank)
                    {
                        rankObject = m_RankUpSp;
                        animationName = ResultDefine.AGENT_RANK_RESULT_RANK_UP_SP;
                        SetRankIcon(m_RankUpSpRankArea, m_Rank);
                    }
                    else
                    {
                        rankObject = m_RankUp;
                        animationName = ResultDefine.AGENT_RANK_RESULT_RANK_UP;
                        SetRankIcon(m_RankUpRankArea, m_Rank);
                    }
                }
                else
                {
                    m_Rank -= 1;
                    rankObject = m_RankDown;
                    animationName = ResultDefine.AGENT_RANK_RESULT_RANK_DOWN;
                    // The marker is shown again in case it was hidden at rank 35 before the drop.
                    m_NextRankObject.SetActive(true);
                }

                yield return PlayAnimationRankUpDown(rankObject, animationName);
            }
            if (IsSkip)
            {
                IsSkip = false;
            }

            // Each pass animates one more segment and, if a width is still queued, plays one more
            // rank change. UpdateRank sets IsRetry again only while leftover AP remains. In the
            // gain example, the second pass fills rank 3's gauge to 30/200 and empties the queue.
            while (IsRetry)
            {
                // 必要ポイント確定
                m_Sequence = eSequence.STEP1;
                if (IsAdd)
                {
                    yield return StartGaugeAnimation(m_GaugeUp, m_GaugeFromValue, m_GaugeToValue, ResultDefine.AGENT_RANK_GAUGE_ANIMATION_TIME);
                }
                else
                {
                    yield return StartGaugeAnimation(m_Gauge, m_GaugeFromValue, m_GaugeToValue, ResultDefine.AGENT_RANK_GAUGE_ANIMATION_TIME);
                }
                if (IsSkip)
                {
                    IsSkip = false;
                }

                m_Sequence = eSequence.STEP2;
                // ランク演出
                if (0 < m_NextRankApList.Count)
                {
                    GameObject rankObject = null;
                    string animationName = string.Empty;
                    if (IsAdd)
                    {
                        m_Rank += 1;

                        if (31 <= m_Rank)
                        {
                            rankObject = m_RankUpSp;
                            animationName = ResultDefine.AGENT_RANK_RESULT_RANK_UP_SP;
                            SetRankIcon(m_RankUpSpRankArea, m_Rank);
                        }
                        else
                        {
                            rankObject = m_RankUp;
                            animationName = ResultDefine.AGENT_RANK_RESULT_RANK_UP;
                            SetRankIcon(m_RankUpRankArea, m_Rank);
                        }
                    }
                    else
                    {
                        m_Rank -= 1;
                        rankObject = m_RankDown;
                        animationName = ResultDefine.AGENT_RANK_RESULT_RANK_DOWN;
                    }

                    yield return PlayAnimationRankUpDown(rankObject, animationName);
                }
                if (IsSkip)
                {
                    IsSkip = false;
                }
            }

            // DOBBonus演出
            if (0 < m_DobBonus)
            {
                // The DOB bonus plays as a separate gain after the base change, introduced by the
                // deck-originality effect.
                m_Sequence = eSequence.STEP3;

                yield return new WaitForSeconds(1f);
                m_DeckOriginality.gameObject.SetActive(true);
                m_DeckOriginality.SetRank(m_DobRank);
                m_Animator.Play(ResultDefine.AGENT_RANK_RESULT_DECK_ORIGINALITY);
                yield return null;
                SingletonMonoBehaviour<SEManager<ResultSEManager.CueId>>.Instance.Play(ResultSEManager.CueId.kDeckOriginality, null);
                while (!m_Animator.IsAnimationEnd(0))
                {
                    yield return null;
                }
                m_DeckOriginality.gameObject.SetActive(false);
                if (IsSkip)
                {
                    IsSkip = false;
                }


                // 必要な情報のセットアップ
                int getAp = m_DobBonus;
                // The bonus is a gain, so the rank-up path is used even after a drop.
                IsAdd = true;

                // Continues from where the base animation left the counters.
                m_TotalApFromValue = m_TotalApToValue;
                m_TotalApToValue = m_TotalApFromValue + getAp;
                int nextRank = 0;
                if (!IsHighestRank(m_Rank))
                {
                    nextRank = m_ApTable[m_Rank] - m_ApTable[m_Rank - 1];
                }
                else
                {
                    nextRank = m_ApTable[m_Rank - 1] - m_ApTable[m_Rank - 2];
                }
                // nowAp is recomputed from the total against the current rank's floor, the same
                // way Initialize does it.
                int nowAp = m_TotalApFromValue - m_ApTable[m_Rank - 1];
                m_NextApFromValue = m_NextApToValue;
                m_NextApToValue = m_NextApFromValue - getAp;
                int ap = nowAp + getAp;
                m_Ap = ap;

                // The queue is rebuilt from scratch for the bonus, using the same boundary walk as
                // Initialize but only upward.
                m_NextRankApList.Clear();
                if (nextRank <= ap)
                {
                    // EndResultでゲージが上にいって下がる
                    if (!IsHighestRank(m_Rank + 1))
                    {
                        m_TotalApToValue = m_TotalApToValue - (ap - nextRank);
                    }
                    m_NextApToValue = 0;
                }
                m_NextRankApList.Add(nextRank);
                // ゲージ始端
                m_GaugeFromValue = Mathf.Clamp01((float)nowAp / (float)nextRank);
                // ゲージ終端
                m_GaugeToValue = Mathf.Clamp01((float)ap / (float)nextRank);
                // 次のエージェントランクまで
                m_NextRankObject.transform.localPosition = Vector3.Lerp(m_LowerPos, m_UpperPos, m_GaugeFromValue);

                // ランクアップ回数
                int rankChangeCount = 0;
                while (true)
                {
                    if (nextRank <= ap)
                    {
                        if (IsHighestRank(m_Rank + rankChangeCount))
                        {
                            break;
                        }
                        rankChangeCount++;
                        ap -= nextRank;
                        if (!IsHighestRank(m_Rank + rankChangeCount))
                        {
                            nextRank = m_ApTable[m_Rank + rankChangeCount] - m_ApTable[m_Rank + rankChangeCount - 1];
                        }
                        m_NextRankApList.Add(nextRank);
                        m_GaugeToValue = 1f;
                    }
                    else break;
                }
                // 獲得AP表示
                m_GetAp.OnValueChange(getAp);

                // Forcing IsRetry makes the loop play the first bonus segment; later passes depend
                // on UpdateRank as before.
                IsRetry = true;
                while (IsRetry)
                {
                    // 必要ポイント確定
                    m_Sequence = eSequence.STEP1;
                    yield return StartGaugeAnimation(m_GaugeUp, m_GaugeFromValue, m_GaugeToValue, ResultDefine.AGENT_RANK_GAUGE_ANIMATION_TIME);
                    if (IsSkip)
                    {
                        IsSkip = false;
                    }

                    m_Sequence = eSequence.STEP2;
                    // ランク演出
                    if (0 < m_NextRankApList.Count)
                    {
                        GameObject rankObject = null;
                        string animationName = string.Empty;
                        m_Rank += 1;
                        if (31 <= m_Rank)
                        {
                            rankObject = m_RankUpSp;
                            animationName = ResultDefine.AGENT_RANK_RESULT_RANK_UP_SP;
                            SetRankIcon(m_RankUpSpRankArea, m_Rank);
                        }
                        else
                        {
                            rankObject = m_RankUp;
                            animationName = ResultDefine.AGENT_RANK_RESULT_RANK_UP;
                            SetRankIcon(m_RankUpRankArea, m_Rank);
                        }

                        yield return PlayAnimationRankUpDown(rankObject, animationName);
                    }
                    if (IsSkip)
                    {
                        IsSkip = false;
                    }
                }
            }
            // WAIT makes the next Skip return false, and the tap icon invites the player to
            // continue.
            m_Sequence = eSequence.WAIT;
            m_Controller.SetVisibleTapIcon(true);
        }

        /// <summary>
        /// ゲージアニメーション
        /// </summary>
        /// <param name="i_Gauge"></param>
        /// <param name="i_From"></param>
        /// <param name="i_To"></param>
        /// <param name="i_TotalTime">再生時間</param>
        /// <returns></returns>
        IEnumerator StartGaugeAnimation(ResultGauge i_Gauge, float i_From, float i_To, float i_TotalTime)
        {
            // Interpolates gauge fill, marker position and both counters over i_TotalTime seconds.
            // Mathf.Lerp clamps its factor, so the last frame's overshoot lands on the end values.
            float currentAnimationTime = 0f;
            while (currentAnimationTime <= i_TotalTime)
            {
                // A skip leaves the loop, and the end values are then applied below.
                if (IsSkip)
                {
                    break;
                }
                currentAnimationTime += Time.deltaTime;
                i_Gauge.SetFillAmount(Mathf.Lerp(i_From, i_To, currentAnimationTime / i_TotalTime));
                // ゴールまでイン・アウト
                m_NextRankObject.transform.localPosition = Vector3.Lerp(m_LowerPos, m_UpperPos, Mathf.Lerp(i_From, i_To, currentAnimationTime / i_TotalTime));
                //累計AP表示
                m_TotalAp.OnValueChange((int)Mathf.Lerp(m_TotalApFromValue, m_TotalApToValue, currentAnimationTime / i_TotalTime));
                //次のランクまで表示
                m_NextRank.OnValueChange((int)Mathf.Lerp(m_NextApFromValue, m_NextApToValue, currentAnimationTime / i_TotalTime));
                yield return null;
            }
            i_Gauge.SetFillAmount(i_To);
            // ゴールまでイン・アウド
            m_NextRankObject.transform.localPosition = Vector3.Lerp(m_LowerPos, m_UpperPos, i_To);
            //累計AP表示
            m_TotalAp.OnValueChange(m_TotalApToValue);
            //次のランクまで表示
            m_NextRank.OnValueChange(m_NextApToValue);

            // Consumes the head of the queue. On a gain, m_Ap keeps what is left after filling
            // this rank (180 - 150 = 30 in the example). On a drop, the width of the rank entered
            // is added back and kept in m_ApNext.
            if (IsAdd)
            {
                m_Ap = m_Ap - m_NextRankApList[0];
            }
            else
            {
                m_Ap = m_Ap + m_NextRankApList[0];
                m_ApNext = m_NextRankApList[0];
            }

            m_NextRankApList.RemoveAt(0);
            // IsRetry is cleared, so another segment plays only if UpdateRank, run during the next
            // rank effect, asks for one.
            IsRetry = false;
        }

        /// <summary>
        /// ランク上げ下げアニメーション
        /// </summary>
        /// <param name="i_RankObject"></param>
        /// <param name="i_AnimationName"></param>
        /// <returns></returns>
        IEnumerator PlayAnimationRankUpDown(GameObject i_RankObject, string i_AnimationName)
        {
            // Animation用
            i_RankObject.SetActive(true);
            // Restarts the named state from its beginning; the one-frame yield lets the animator
            // enter it before its end is polled.
            m_Animator.Play(i_AnimationName, 0, 0.0f);
            yield return null;

            // アニメーション終了を待つ
            bool isChange = false;
            while (!m_Animator.IsAnimationEnd(0))
            {
                AnimatorStateInfo animInfo = m_Animator.GetCurrentAnimatorStateInfo(0);
                // Once the effect passes 10% of its length, the icons and next segment are
                // updated, a single time because isChange guards it. The rank-up sound plays only
                // on gains.
                if (!isChange
                    && 0.1f < animInfo.normalizedTime)
                {
                    if(IsAdd)
                    {
                        SingletonMonoBehaviour<SEManager<ResultSEManager.CueId>>.Instance.Play(ResultSEManager.CueId.kRankUpAnimation, null);
                    }
                    UpdateRank();
                    isChange = true;
                }
                yield return null;
            }
            i_RankObject.SetActive(false);
        }

        /// <summary>
        /// ランクの表記を変更.
        /// </summary>
        void UpdateRank()
        {
            // 現在のランク
            SetRankIcon(m_RankArea, m_Rank);
            // 次のランク
            if (!IsHighestRank(m_Rank))
            {
                SetRankIcon(m_NextRankArea, m_Rank+1);
            }
            else
            {
                SetRankIcon(m_NextRankArea, -1);
            }

            // 前のランク
            if (!IsLowestRank(m_Rank))
            {
                SetRankIcon(m_PrevRankArea, m_Rank-1);
            }
            else
            {
                SetRankIcon(m_PrevRankArea, -1);
            }
            // ゲージ
            if (!IsHighestRank(m_Rank))
            {
                // 始端
                // ゲージ初期化
                if(IsAdd)
                {
                    m_Gauge.SetFillAmount(0f);
                    m_GaugeUp.SetFillAmount(0f);
                    m_NextRankObject.transform.localPosition = m_LowerPos;
                    m_GaugeFromValue = 0f;
                    // 終端
                    m_GaugeToValue = Mathf.Clamp01((float)m_Ap / m_NextRankApList[0]);
                    // A rank-up with AP left over needs another gauge segment. For example, 30
                    // left against rank 3's width of 200 gives an end fill of 0.15, a total
                    // counter of 250 to 280 and a remaining counter of 200 to 170.
                    IsRetry = 0f < m_GaugeToValue;
                    //累計AP
                    m_TotalApFromValue = m_TotalApToValue;
                    // Capped at the next threshold; the check below removes the cap when the next
                    // rank is 35, because no segment follows it.
                    m_TotalApToValue = Mathf.Min(m_TotalApFromValue + m_Ap, m_TotalApFromValue + m_NextRankApList[0]);
                    //次のランクまで
                    m_NextApFromValue = m_NextRankApList[0];
                    m_NextApToValue = Mathf.Max(0, m_NextApFromValue - m_Ap);

                    if(IsHighestRank(m_Rank + 1))
                    {
                        m_TotalApToValue = m_TotalApFromValue + m_Ap;
                    }
                }
                else
                {
                    // ゲージ初期化
                    m_Gauge.SetFillAmount(1f);
                    m_GaugeDown.SetFillAmount(1f);
                    m_NextRankObject.transform.localPosition = m_UpperPos;
                    // 始端
                    m_GaugeFromValue = 1f;
                    // 終端
                    m_GaugeToValue = Mathf.Clamp01((float)m_Ap / m_ApNext);
                    // After a drop the gauge starts full and falls to the share of the entered
                    // rank still held, and a result below 1 needs another segment. For example, 70
                    // left of width 100 gives 0.7, a total counter of 100 to 70 and a remaining
                    // counter of 0 to 30.
                    IsRetry = (m_GaugeToValue < 1f);
                    //累計AP
                    m_TotalApFromValue = m_TotalApToValue;
                    // The total is floored at the entered rank's bottom, except at rank 1, where
                    // the check below keeps the raw value.
                    m_TotalApToValue = Mathf.Max(m_TotalApFromValue - m_ApNext + m_Ap, m_TotalApFromValue - m_ApNext);
                    //次のランクまで
                    m_NextApFromValue = 0;
                    m_NextApToValue = Mathf.Min(m_ApNext, m_NextApFromValue + m_ApNext - m_Ap);

                    if (IsLowestRank(m_Rank))
                    {
                        m_TotalApToValue = m_TotalApFromValue - m_ApNext + m_Ap;
                    }
                }
                //累計AP
                m_TotalAp.OnValueChange(m_TotalApFromValue);
                // 次のランクまで
                m_NextRank.OnValueChange(m_NextApFromValue);
            }
            else
            {
                // ゲージ初期化
                m_Gauge.SetFillAmount(1f);
                // At rank 35 the gauge is full, the overlay emptied and the marker hidden. IsRetry
                // is left false, so no further segment plays.
                m_GaugeUp.SetFillAmount(0f);
                m_NextRankObject.SetActive(false);
            }
        }

        /// <summary>
        /// 35かどうか
        /// </summary>
        /// <param name="i_Rank"></param>
        /// <returns></returns>
        bool IsHighestRank(int i_Rank)
        {
            // Any value of 35 or more counts as the top, so rank-plus-offset checks stay valid
            // past it.
            if (35 <= i_Rank)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 1かどうか
        /// </summary>
        /// <param name="i_Rank"></param>
        /// <returns></returns>
        bool IsLowestRank(int i_Rank)
        {
            // Any value of 1 or less counts as the bottom.
            if (1 >= i_Rank)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// ランクを表示をした物を設定します
        /// </summary>
        /// <param name="i_Obj"></param>
        /// <param name="i_Rank"></param>
        void SetRankIcon(GameObject i_Obj, int i_Rank)
        {
            // A null target is ignored.
            if (i_Obj == null)
            {
                return;
            }

            // Old icons are removed before the new one is added; Destroy takes effect at the end
            // of the frame.
            foreach (Transform transform in i_Obj.transform)
            {
                Destroy(transform.gameObject);
            }

            // Zero or negative ranks, such as the -1 used at either end, leave the area empty.
            if (0 < i_Rank)
            {
                General.RankPrefabManger.SetRank(i_Obj, i_Rank);
            }
        }
    }
}
