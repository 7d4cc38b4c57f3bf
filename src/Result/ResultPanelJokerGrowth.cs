/*
 * Shows how much experience the selected deck's joker gained in a match and animates its
 * level-ups. Initialize reads the game result, fills in the name, ability, level and gauges, and
 * records in m_NextLevelExpList the experience needed for each level step the gain reaches.
 * StartResult then runs PlayAnimation, which alternates gauge fills with level-up windows. Each
 * fill (StartGaugeAnimation) consumes one list entry, and each level-up (PlayAnimationLevelUp)
 * sets the next fill rate and m_IsRetry. Skip lets a caller cut short the intro and the gauge
 * fills, and EndResult plays the out animation and hides the panel.
 */
using System.Collections;
using System.Collections.Generic;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Game.Results;
using Alralin.Modules.Managers;
using DeckEdit;
using UnityEngine;
using UnityEngine.UI;

namespace Result
{
    /// <summary>
    /// ジョーカー成長リザルトパネル
    /// </summary>
    public class ResultPanelJokerGrowth : MonoBehaviour
    {
        /// <summary>
        /// シーケンス種別
        /// </summary>
        public enum eSequence
        {
            NONE,
            STEP1,
            STEP2,
            WAIT,
            OUT,
        }

        /// <summary>
        /// Current stage of the animation, which Skip reads. STEP1 covers the intro wait and the
        /// gauge fills, STEP2 covers the level-up window, and WAIT is the end state.
        /// </summary>
        private eSequence m_Sequence;

        /// <summary>
        /// ジョーカーカード画像
        /// </summary>
        [Tooltip("ジョーカーカード画像")]
        [SerializeField]
        private List<GameObject> m_JokerCardImage;

        /// <summary>
        /// ジョーカーカード名
        /// </summary>
        [Tooltip("ジョーカーカード名")]
        [SerializeField]
        private Text m_JokerCardName;

        /// <summary>
        /// ジョーカーアビリティ名
        /// </summary>
        [Tooltip("ジョーカーアビリティ名")]
        [SerializeField]
        private Text m_JokerAbilityName;


        /// <summary>
        /// ジョーカーレベル
        /// </summary>
        [Tooltip("ジョーカーレベル")]
        [SerializeField]
        private General.SimpleNumberViewer m_JokerLevel;

        /// <summary>
        /// ジョーカーレベル(MAX時)
        /// </summary>
        [Tooltip("ジョーカーレベル(MAX時)")]
        [SerializeField]
        private GameObject m_JokerLevelMax;


        /// <summary>
        /// 経験値ゲージ
        /// </summary>
        [Tooltip("経験値ゲージ")]
        [SerializeField]
        private RectTransform m_Gauge;

        /// <summary>
        /// 更新用経験値ゲージ
        /// </summary>
        [Tooltip("更新用経験値ゲージ")]
        [SerializeField]
        private RectTransform m_GaugeChange;


        /// <summary>
        /// レベルアップ時に表示するオブジェクト
        /// </summary>
        [Tooltip("レベルアップ時に表示するオブジェクト")]
        [SerializeField]
        private GameObject m_LevelUpWindow;

        /// <summary>
        /// レベルアップ
        /// </summary>
        [Tooltip("レベルアップ")]
        [SerializeField]
        private General.SimpleNumberViewer m_LevelUp;

        /// <summary>
        /// レベルアップ(MAX時)
        /// </summary>
        [Tooltip("レベルアップ(MAX時)")]
        [SerializeField]
        private GameObject m_LevelUpMax;

        /// <summary>
        /// レベル表記
        /// </summary>
        [Tooltip("レベル表記")]
        [SerializeField]
        private List<GameObject> m_LevelUpLv;


        /// <summary>
        /// タイトル
        /// </summary>
        [Tooltip("タイトル")]
        [SerializeField]
        private GameObject m_Title;


        /// <summary>
        /// アニメーター
        /// </summary>
        [Tooltip("アニメーター")]
        [SerializeField]
        private Animator m_Animator;

        /// <summary>
        /// レベルアップアニメーター
        /// </summary>
        [Tooltip("レベルアップアニメーター")]
        [SerializeField]
        private Animator m_LevelUpAnimator;

        /// <summary>
        /// リザルトコントローラー
        /// </summary>
        [Tooltip("リザルトコントローラー")]
        [SerializeField]
        private ResultController m_Controller;

        /// <summary>
        /// エラーかどうか
        /// </summary>
        public bool IsError { get; set; }

        private bool m_IsLevelMax;
        /// <summary>
        /// Target fill, from 0 to 1, for the next m_GaugeChange animation, as a fraction of its
        /// full width.
        /// </summary>
        private float m_GaugeRate;
        /// <summary>
        /// Experience carried into the current level step. Each StartGaugeAnimation subtracts the
        /// step it consumed, so after the last step it can be negative.
        /// </summary>
        private int m_Exp;
        private int m_Level;
        private int m_MaxLevel;
        private bool m_IsSkip;
        /// <summary>
        /// Full widths taken from the gauges' sizes in Initialize; every later gauge width is
        /// scaled from these.
        /// </summary>
        private float m_GaugeMaxWidth;
        private float m_GaugeChangeMaxWidth;

        /// <summary>
        /// Set by PlayAnimationLevelUp when experience remains after a level-up, so that
        /// PlayAnimation fills the gauge again; each StartGaugeAnimation clears it.
        /// </summary>
        private bool m_IsRetry;
        /// <summary>
        /// Experience required for each level step still to be animated, front entry first. A
        /// non-empty list after a fill means that the fill crossed a level boundary.
        /// </summary>
        private List<int> m_NextLevelExpList = new List<int>();

        /// <summary>
        /// 初期化
        /// </summary>
        public IEnumerator Initialize()
        {
            IsError = false;

            // リザルトが設定されていなければスキップ
            if(GameManager.Instance.GameResult == null || GameManager.Instance.GameResult.JokerResult == null)
            {
                Debug.LogWarning("ジョーカー成長リザルトスキップ");
                gameObject.SetActive(false);
                m_Title.SetActive(false);
                yield break;
            }
            int nowExp = 0;
            int nextLevel = 0;
            int getExp = 0;

            string jokerName = string.Empty;
            string abilityName = string.Empty;

            // 選択デッキの取得
            UserDeckData deckData = m_Controller.DeckData;
            int agentID = deckData.agentID;
            PosessionAgentInfo AgentInfo = DeckEdit.UserDataManager.Instance.m_PossesionAgentManager.GetPosessionAgentInfo(agentID);
            int jokerID = AgentInfo.jokerID;
            int customID = deckData.customID;
            Debug.Log("deckID:" + deckData.deckID + " agentID:" + agentID + " jokerID:" + jokerID + " customID:" + customID);

            // ジョーカーデータ取得
            IJoker joker = StaticDataManager.Instance.GetJoker(jokerID, customID);
            IAbility ability = StaticDataManager.Instance.GetAbility(joker.AbilityId);

            // ゲーム結果=>ジョーカー結果を取得
            JokerResult jokerResult = GameManager.Instance.GameResult.JokerResult;

            // 各数値取得
            m_Level = jokerResult.LevelFrom;
            // The table is indexed by level minus one and used as cumulative experience, so
            // LevelFrom must be at least 1 and a step's cost is the difference of neighbouring
            // entries. With table [0,100,250] at level 1, nextLevel is 100.
            var expTable = joker.LvUpExperiencePoint;
            if (m_Level < expTable.Count)
            {
                nextLevel = expTable[m_Level] - expTable[m_Level - 1];
            }
            nowExp = jokerResult.ExpFrom - expTable[m_Level - 1];
            // The first entry is the current step's cost, or 0 when the level is already at the
            // table's end.
            m_NextLevelExpList.Add(nextLevel);
            // A negative gain counts as zero.
            getExp = Mathf.Max(0, jokerResult.ExpTo - jokerResult.ExpFrom);

            // 各パネルを設定
            jokerName = joker.Name;
            abilityName = ability.DisplayName;

            // Agent IDs map one-based onto the card images, so agent 1 shows element 0 and all the
            // other images are hidden.
            for (int i = 0; i < m_JokerCardImage.Count; ++i)
            {
                bool isActive = (i + 1) == agentID;
                m_JokerCardImage[i].SetActive(isActive);
            }

            m_JokerCardName.text = jokerName;
            m_JokerAbilityName.text = abilityName;
            m_JokerLevel.OnValueChange(m_Level);

            m_GaugeMaxWidth = m_Gauge.sizeDelta.x;
            m_GaugeChangeMaxWidth = m_GaugeChange.sizeDelta.x;
            m_MaxLevel = expTable.Count;

            // Any level at or beyond the table length counts as max.
            m_IsLevelMax = m_MaxLevel <= m_Level;
            if (m_IsLevelMax)
            {
                // 最大レベル
                m_GaugeChange.sizeDelta = Vector2.zero;
                m_GaugeRate = 1.0f;
                m_JokerLevel.gameObject.SetActive(false);
                m_JokerLevelMax.SetActive(true);
            }
            else
            {
                int exp = nowExp + getExp;
                // Without the zero check, a step cost of 0 would divide by zero; that case shows
                // the gauge full.
                float rate = 0 < nextLevel ? Mathf.Clamp01((float)nowExp / nextLevel) : 1;
                // m_Gauge keeps the fill from before the gain, while m_GaugeChange starts there
                // and later animates to m_GaugeRate.
                m_Gauge.sizeDelta = new Vector2(rate * m_GaugeMaxWidth, m_Gauge.sizeDelta.y);
                m_GaugeChange.sizeDelta = new Vector2(rate * m_GaugeChangeMaxWidth, m_GaugeChange.sizeDelta.y);
                m_GaugeRate = 0 < nextLevel ? Mathf.Clamp01((float)exp / nextLevel) : 1;
                m_Exp = exp;

                // Walks the gain through successive steps, adding each next cost to the list,
                // until the gain falls short or the level reaches max. Example: with table
                // [0,100,250], level 1, ExpFrom 50 and ExpTo 200, exp 200 covers 100, leaving 100
                // and the list [100,150]; 150 > 100 then ends the loop.
                int levelUpCount = 0;
                while(true)
                {
                    if (m_MaxLevel <= m_Level + levelUpCount)
                    {
                        // 最大レベルまで上がる場合
                        break;
                    }
                    if (nextLevel <= exp)
                    {
                        // レベルアップ
                        levelUpCount++;
                        exp -= nextLevel;
                        // At max the previous cost is kept but still added, so there is one list
                        // entry per level-up plus one.
                        if (m_Level + levelUpCount < m_MaxLevel)
                        {
                            nextLevel = expTable[m_Level + levelUpCount] - expTable[m_Level + levelUpCount - 1];
                        }
                        m_NextLevelExpList.Add(nextLevel);
                        m_GaugeRate = 1f;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            

            // Everything stays hidden until StartResult.
            m_LevelUpWindow.SetActive(false);
            gameObject.SetActive(false);
            m_Title.SetActive(false);
        }

        /// <summary>
        /// リザルト開始
        /// </summary>
        public void StartResult()
        {
            gameObject.SetActive(true);
            m_Title.SetActive(true);
            // The animation runs as a coroutine on this object and uses fields set by Initialize,
            // so Initialize must have completed first.
            StartCoroutine(PlayAnimation());
            SEManager<ResultSEManager.CueId>.Instance.Play(ResultSEManager.CueId.kPanelIn, null);

        }

        /// <summary>
        /// リザルト終了
        /// </summary>
        public IEnumerator EndResult()
        {
            // Returns at once when Initialize left the panel hidden.
            if (!gameObject.activeSelf)
            {
                yield break;
            }
            m_Sequence = eSequence.OUT;
            m_Animator.Play(ResultDefine.JOKER_GROWTH_RESULT_ANIMATION_OUT);
            // Waits a frame so that the Play request takes effect before the end check.
            yield return null;
            while (!UnityEx.IsAnimationEnd(m_Animator, 0))
            {
                yield return null;
            }

            gameObject.SetActive(false);
            m_Title.SetActive(false);
            yield break;
        }

        /// <summary>
        /// アニメーション再生
        /// </summary>
        private IEnumerator PlayAnimation()
        {
            m_Sequence = eSequence.STEP1;

            // アニメーション終了待機
            while (!UnityEx.IsAnimationEnd(m_Animator, 0))
            {
                if (m_IsSkip)
                {
                    // スキップは待機状態へ
                    break;
                }
                yield return null;
            }

            // 待機アニメーションを再生
            m_Animator.Play(ResultDefine.JOKER_GROWTH_RESULT_ANIMATION_IDLE);

            // 残りゲージを表示
            yield return StartGaugeAnimation(m_GaugeChange.sizeDelta.x, m_GaugeRate * m_GaugeChangeMaxWidth, ResultDefine.JOKER_GROWTH_GAUGE_ANIMATION_TIME);
            // A skip applies to one stage only, so the flag is cleared before the next stage.
            if (m_IsSkip)
            {
                m_IsSkip = false;
            }

            m_Sequence = eSequence.STEP2;

            // The fill has already removed its own step, so an entry left here means a level-up.
            if(0< m_NextLevelExpList.Count)
            {
                // レベルアップ
                m_Level++;
                m_LevelUp.OnValueChange(m_Level);
                // On reaching max, the level-up window swaps its Lv labels for the max marker.
                if (m_MaxLevel <= m_Level)
                {
                    foreach (var obj in m_LevelUpLv)
                    {
                        obj.SetActive(false);
                    }
                    m_LevelUpMax.SetActive(true);
                }
                yield return PlayAnimationLevelUp();
            }

            if (m_IsSkip)
            {
                m_IsSkip = false;
            }

            // Repeats fill and level-up while experience remains. Continuing the example: after
            // level 2 the rate is 100/150; that fill takes m_Exp to -50 and empties the list, so
            // no level-up follows and the loop ends.
            while (m_IsRetry)
            {
                m_Sequence = eSequence.STEP1;
                
                // 残りゲージを表示
                yield return StartGaugeAnimation(m_GaugeChange.sizeDelta.x, m_GaugeRate * m_GaugeChangeMaxWidth, ResultDefine.JOKER_GROWTH_GAUGE_ANIMATION_TIME);
                if (m_IsSkip)
                {
                    m_IsSkip = false;
                }
                m_Sequence = eSequence.STEP2;
                
                if (0 < m_NextLevelExpList.Count)
                {
                    // レベルアップ
                    m_Level++;
                    m_LevelUp.OnValueChange(m_Level);
                    if (m_MaxLevel <= m_Level)
                    {
                        foreach (var obj in m_LevelUpLv)
                        {
                            obj.SetActive(false);
                        }
                        m_LevelUpMax.SetActive(true);
                    }
                    yield return PlayAnimationLevelUp();
                }

                if (m_IsSkip)
                {
                    m_IsSkip = false;
                }
            }

            // From here Skip returns false and the tap icon is shown.
            m_Sequence = eSequence.WAIT;
            m_Controller.SetVisibleTapIcon(true);
        }

        /// <summary>
        /// ジョーカーがMAXレベルかどうか
        /// </summary>
        public bool IsLevelMax()
        {
            return m_IsLevelMax;
        }

        /// <summary>
        /// スキップ
        /// </summary>
        public bool Skip()
        {
            // Only STEP1 sets the flag, cutting short the intro wait or a gauge fill; a level-up
            // window in STEP2 always plays to its end. The method returns false only in WAIT, and
            // true in NONE and OUT as well.
            switch (m_Sequence)
            {
                case eSequence.STEP1:
                    m_IsSkip = true;
                    return true;
                case eSequence.STEP2:
                    return true;
                case eSequence.WAIT:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// ゲージを増やす演出を開始
        /// </summary>
        private IEnumerator StartGaugeAnimation(float i_From, float i_To, float i_TotalTime)
        {
            // 音再生
            SEManager<ResultSEManager.CueId>.Instance.Play(ResultSEManager.CueId.kGaugeAdd, null);

            float currentAnimationTime = .0f;

            // Mathf.Lerp clamps its factor, so the last frame's overshoot past i_TotalTime cannot
            // move the gauge beyond i_To.
            while (currentAnimationTime <= i_TotalTime)
            {
                if (m_IsSkip)
                {
                    // スキップ処理
                    break;
                }
                currentAnimationTime += Time.deltaTime;
                float x = Mathf.Lerp(i_From, i_To, currentAnimationTime / i_TotalTime);
                m_GaugeChange.sizeDelta = new Vector2(x, m_GaugeChange.sizeDelta.y);
                yield return null;
            }
            // Snaps to the target, which also completes a fill that was cut short by a skip.
            m_GaugeChange.sizeDelta = new Vector2(i_To, m_GaugeChange.sizeDelta.y);
            // Consumes one step. Initialize always adds a first entry, and m_IsRetry is set only
            // after PlayAnimationLevelUp has read an entry, so the list is not empty here.
            m_Exp = m_Exp - m_NextLevelExpList[0];
            m_NextLevelExpList.RemoveAt(0);
            // Ends the repeat loop unless the next level-up sets it again.
            m_IsRetry = false;
        }

        /// <summary>
        /// レベルアップ演出を再生
        /// </summary>
        private IEnumerator PlayAnimationLevelUp()
        {
            // 音再生
            SEManager<ResultSEManager.CueId>.Instance.Play(ResultSEManager.CueId.kLevelUp, null);

            m_LevelUpWindow.SetActive(true);
            // Waits a frame before checking, as in EndResult.
            yield return null;
            while (!UnityEx.IsAnimationEnd(m_LevelUpAnimator, 0))
            {
                yield return null;
            }
            m_LevelUpWindow.SetActive(false);
            if(m_Level < m_MaxLevel)
            {
                m_JokerLevel.OnValueChange(m_Level);
                m_Gauge.sizeDelta = new Vector2(0, m_Gauge.sizeDelta.y);
                m_GaugeChange.sizeDelta = new Vector2(0, m_GaugeChange.sizeDelta.y);
                // Remaining experience over the next step's cost; for example, 100 left against
                // 150 gives about 0.67.
                m_GaugeRate = Mathf.Clamp01((float)m_Exp / m_NextLevelExpList[0]);
                // 経験値が無ければリトライスキップ
                m_IsRetry = 0.0f < m_GaugeRate;
            }
            else
            {
                // At max the gauge shows full and the max marker replaces the number; m_IsRetry
                // stays false, so the repeat loop ends.
                m_Gauge.sizeDelta = new Vector2(m_GaugeMaxWidth, m_Gauge.sizeDelta.y);
                m_GaugeChange.sizeDelta = new Vector2(0, m_GaugeChange.sizeDelta.y);
                m_JokerLevel.gameObject.SetActive(false);
                m_JokerLevelMax.SetActive(true);
            }
        }
    }
}
