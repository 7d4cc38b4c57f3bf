/*
 * Drives one side's info panel on a versus screen, either the player's or the enemy's, depending
 * on the serialized m_IsPlayer flag. Awake looks up every child display once, using paths prefixed
 * with "player" or "enemy", and caches them in fields. The public setters then push numbers into
 * SimpleNumberViewer components, set the name text, or toggle panels on and off. SetRanking reads
 * the winning-streak panel's active state, so streak visibility should be settled before the
 * ranking is set. FadeOut and PlaySe play sound cues, and FadeOut starts the fade that leads into
 * the BattleSetup scene.
 */
using General;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Versus
{
    // ======================================================================
    // クラス(VersusInfoController)
    // ======================================================================
    public class VersusInfoController : MonoBehaviour
    {
        /// <summary>
        /// Read only in Awake to build the path prefix, so changing it after Awake has run does not
        /// redirect the cached references.
        /// </summary>
        [Tooltip("プレイヤー側か")]
        [SerializeField]
        private bool m_IsPlayer = true;     // プレイヤー側かどうか

        /// <summary>
        /// All of these references are filled in by Awake and stay null until then, so a setter
        /// called before Awake throws a NullReferenceException.
        /// </summary>
        private SimpleNumberViewer m_BonusWinCount;
        private SimpleNumberViewer m_BonusLoseCount;
        private GameObject m_Rank;
        private Text m_PlayerName;
        private SimpleNumberViewer m_WinningStreakCount;
        private SimpleNumberViewer m_RankWinCount;
        private SimpleNumberViewer m_NewBattleCount;
        private SimpleNumberViewer m_NewWinCount;
        private SimpleNumberViewer m_StarCount;
        private SimpleNumberViewer m_EventWinCount;
        private GameObject m_Bonus;
        private GameObject m_RankBonus;
        private GameObject m_WinningStreak;
        private GameObject m_Record;
        private GameObject m_EventRecord;
        private GameObject m_RankingBase;
        private GameObject m_RankingNormal;
        private GameObject m_RankingTop;
        private SimpleNumberViewer m_RankingCount;
        private SimpleNumberViewer m_RankingCountTop;

        private Image m_RankPlate;

        // ======================================================================
        /// <summary>
        /// 初期化処理
        /// </summary>
        // ======================================================================
        private void Awake()
        {
            // For example, true gives paths such as "player_bonus/win_bonus_count_all", and false
            // gives "enemy_bonus/win_bonus_count_all".
            string tag = m_IsPlayer ? "player" : "enemy";

            // Transform.Find returns null for a missing path, and the chained GetComponent or
            // gameObject call then throws, so the prefab must contain every path listed here.
            m_BonusWinCount = transform.Find(string.Format("{0}_bonus/win_bonus_count_all", tag)).GetComponent<SimpleNumberViewer>();
            m_BonusLoseCount = transform.Find(string.Format("{0}_bonus/lose_bonus_count_all", tag)).GetComponent<SimpleNumberViewer>();
            m_Rank = transform.Find(string.Format("{0}_name/rank_image", tag)).gameObject;
            // The tag appears twice, so the enemy side resolves "enemy_name/enemy_name".
            m_PlayerName = transform.Find(string.Format("{0}_name/{1}_name", tag, tag)).GetComponent<Text>();
            m_WinningStreakCount = transform.Find(string.Format("{0}_rank_winning/digit_winningstreak", tag)).GetComponent<SimpleNumberViewer>();
            m_RankWinCount = transform.Find(string.Format("{0}_record/rank_win_count_all", tag)).GetComponent<SimpleNumberViewer>();
            m_NewBattleCount = transform.Find(string.Format("{0}_record/new_battle_count_all", tag)).GetComponent<SimpleNumberViewer>();
            m_NewWinCount = transform.Find(string.Format("{0}_record/new_win_count_all", tag)).GetComponent<SimpleNumberViewer>();
            m_StarCount = transform.Find(string.Format("{0}_event_record/star_count_all", tag)).GetComponent<SimpleNumberViewer>();
            m_EventWinCount = transform.Find(string.Format("{0}_event_record/event_win_count_all", tag)).GetComponent<SimpleNumberViewer>();
            m_Bonus = transform.Find(string.Format("{0}_bonus", tag)).gameObject;
            m_RankBonus = transform.Find(string.Format("{0}_bonus/rank_bonus", tag)).gameObject;
            // This is the same object that holds m_WinningStreakCount, so deactivating it hides
            // the streak digits themselves.
            m_WinningStreak = transform.Find(string.Format("{0}_rank_winning/digit_winningstreak", tag)).gameObject;
            m_Record = transform.Find(string.Format("{0}_record", tag)).gameObject;
            m_EventRecord = transform.Find(string.Format("{0}_event_record", tag)).gameObject;
            // The only lookup without the side prefix: a child named "winning_base" directly under
            // this transform, which SetRanking hides only when the streak panel is also off.
            m_RankingBase = transform.Find("winning_base").gameObject;
            // m_RankingNormal and m_RankingCount resolve to the same object: one is used for
            // visibility and the other for the number.
            m_RankingNormal = transform.Find(string.Format("{0}_rank_winning/digit_rank", tag)).gameObject;
            m_RankingTop = transform.Find(string.Format("{0}_rank_winning/rank_top3", tag)).gameObject;
            m_RankingCount = transform.Find(string.Format("{0}_rank_winning/digit_rank", tag)).GetComponent<SimpleNumberViewer>();
            m_RankingCountTop = transform.Find(string.Format("{0}_rank_winning/rank_top3/digit_rank_top3", tag)).GetComponent<SimpleNumberViewer>();
            // The plate image sits under the top-3 digit display, and SetRanking replaces its
            // sprite only for rankings 1 to 3.
            m_RankPlate = transform.Find(string.Format("{0}_rank_winning/rank_top3/digit_rank_top3/base_rankplate", tag)).GetComponent<Image>();
        }

        // ======================================================================
        /// <summary>
        /// 勝利数ボーナスのセット
        /// </summary>
        /// <param name="i_Count"></param>
        // ======================================================================
        public void SetBonusWinCount(int i_Count)
        {
            // The count is passed straight to the viewer without range checks; how it is drawn is
            // decided inside SimpleNumberViewer.
            m_BonusWinCount.OnValueChange(i_Count);
        }

        // ======================================================================
        /// <summary>
        /// 敗北数ボーナスのセット
        /// </summary>
        /// <param name="i_Count"></param>
        // ======================================================================
        public void SetBonusLoseCount(int i_Count)
        {
            m_BonusLoseCount.OnValueChange(i_Count);
        }

        // ======================================================================
        /// <summary>
        /// ランクのセット
        /// </summary>
        /// <param name="i_Rank"></param>
        // ======================================================================
        public void SetRank(int i_Rank)
        {
            // Clears earlier rank visuals so that repeated calls do not stack them. Destroy is
            // deferred to the end of the frame, so removing children while enumerating the
            // transform does not disturb the loop.
            foreach (Transform child in m_Rank.transform)
            {
                GameObject.Destroy(child.gameObject);
            }

            // Hands the emptied rank container and the rank value to RankPrefabManger.
            General.RankPrefabManger.SetRank(this.m_Rank, i_Rank);
        }

        // ======================================================================
        /// <summary>
        /// プレイヤー名のセット
        /// </summary>
        /// <param name="i_Name"></param>
        // ======================================================================
        public void SetPlayerName(string i_Name)
        {
            m_PlayerName.text = i_Name;
        }

        // ======================================================================
        /// <summary>
        /// 連勝数のセット
        /// </summary>
        /// <param name="i_Count"></param>
        // ======================================================================
        public void SetWinningStreakCount(int i_Count)
        {
            // The number is always written, even when the panel is about to be hidden.
            m_WinningStreakCount.OnValueChange(i_Count);

            // 連勝ボーナスがある時のみ表示をする
            if (i_Count <= 1)
            {
                // This only ever hides the panel. A count of 0 or 1 deactivates it, and a later
                // call with 5 leaves it hidden until SetActiveWinningStreak(true) is called.
                m_WinningStreak.SetActive(false);
            }
        }

        // ======================================================================
        /// <summary>
        /// ランクマッチ勝利数のセット
        /// </summary>
        /// <param name="i_Count"></param>
        // ======================================================================
        public void SetRankWinCount(int i_Count)
        {
            m_RankWinCount.OnValueChange(i_Count);
        }

        // ======================================================================
        /// <summary>
        /// 挑戦戦闘数のセット
        /// </summary>
        /// <param name="i_Count"></param>
        // ======================================================================
        public void SetNewBattleCount(int i_Count)
        {
            m_NewBattleCount.OnValueChange(i_Count);
        }

        // ======================================================================
        /// <summary>
        /// 挑戦者勝利数のセット
        /// </summary>
        /// <param name="i_Count"></param>
        // ======================================================================
        public void SetNewWinCount(int i_Count)
        {
            m_NewWinCount.OnValueChange(i_Count);
        }

        // ======================================================================
        /// <summary>
        /// スター数のセット
        /// </summary>
        /// <param name="i_Count"></param>
        // ======================================================================
        public void SetStarCount(int i_Count)
        {
            m_StarCount.OnValueChange(i_Count);
        }

        // ======================================================================
        /// <summary>
        /// イベント勝利数のセット
        /// </summary>
        /// <param name="i_Count"></param>
        // ======================================================================
        public void SetEventWinCount(int i_Count)
        {
            m_EventWinCount.OnValueChange(i_Count);
        }

        // ======================================================================
        /// <summary>
        /// ランキングのセット
        /// </summary>
        /// <param name="i_Ranking"></param>
        // ======================================================================
        public void SetRanking(int i_Ranking)
        {
            // Both the normal and the top-3 viewers receive the value, whichever of them ends up
            // visible.
            m_RankingCount.OnValueChange(i_Ranking);
            m_RankingCountTop.OnValueChange(i_Ranking);

            // Out-of-range values such as 0, negative numbers or 10001 hide both ranking displays.
            // The shared "winning_base" is hidden only if the streak panel's own active flag is
            // off, so that it stays behind a visible streak.
            if (i_Ranking <= 0 || 10000 < i_Ranking)
            {
                if (!m_WinningStreak.activeSelf)
                {
                    // Nothing in this method turns the base back on, so a later in-range ranking
                    // shows its digits without re-enabling it.
                    m_RankingBase.SetActive(false);
                }
                m_RankingNormal.SetActive(false);
                m_RankingTop.SetActive(false);
            }
            else if (4 <= i_Ranking)
            {
                // Covers 4 through 10000, for example 250, shown with plain digits and no plate.
                m_RankingNormal.SetActive(true);
                m_RankingTop.SetActive(false);
            }
            else
            {
                // Covers rankings 1 to 3, which use the top-3 display with a plate chosen per
                // ranking.
                m_RankingNormal.SetActive(false);
                m_RankingTop.SetActive(true);

                var path = VersusDefine.RANK_PLATE_PATH;
                // The ranking fills the file-name format, so ranking 2 and ranking 3 load
                // different plate files from the same folder.
                var file = string.Format(VersusDefine.RANK_PLATE_FILE_NAME, i_Ranking);
                // The loader runs as a coroutine and the sprite is assigned only when loading
                // finishes, after SetRanking has returned. Until then the plate keeps whatever
                // sprite it had before.
                Observable.StartAsCoroutine(
                    DeckEdit.DeckEditHelper.LoadSpriteAsObservable(path, file),
                    sprite =>
                    {
                        m_RankPlate.sprite = sprite;
                    }
                );
            }

        }

        // ======================================================================
        /// <summary>
        /// ボーナスパネルのアクティブ設定
        /// </summary>
        /// <param name="i_Active"></param>
        // ======================================================================
        public void SetActiveBonus(bool i_Active)
        {
            // The rank bonus object is a child of this panel, so turning this off also hides it,
            // whatever SetActiveRankBonus set.
            m_Bonus.SetActive(i_Active);
        }

        // ======================================================================
        /// <summary>
        /// ランクボーナスパネルのアクティブ設定
        /// </summary>
        /// <param name="i_Active"></param>
        // ======================================================================
        public void SetActiveRankBonus(bool i_Active)
        {
            // This shows only when the parent bonus panel is also active.
            m_RankBonus.SetActive(i_Active);
        }

        // ======================================================================
        /// <summary>
        /// 連勝パネルのアクティブ設定
        /// </summary>
        /// <param name="i_Active"></param>
        // ======================================================================
        public void SetActiveWinningStreak(bool i_Active)
        {
            // SetRanking reads this panel's state when deciding whether to hide the shared ranking
            // base.
            m_WinningStreak.SetActive(i_Active);
        }

        // ======================================================================
        /// <summary>
        /// 戦績パネルのアクティブ設定
        /// </summary>
        /// <param name="i_Active"></param>
        // ======================================================================
        public void SetActiveRecord(bool i_Active)
        {
            // Toggles the whole record group, which holds the rank-win, new-battle and new-win
            // counts.
            m_Record.SetActive(i_Active);
        }

        // ======================================================================
        /// <summary>
        /// イベント戦績パネルのアクティブ設定
        /// </summary>
        /// <param name="i_Active"></param>
        // ======================================================================
        public void SetActiveEventRecord(bool i_Active)
        {
            // Toggles the event record group, which holds the star and event-win counts.
            m_EventRecord.SetActive(i_Active);
        }

        // ======================================================================
        /// <summary>
        /// ランキングパネルのアクティブ設定
        /// </summary>
        /// <param name="i_Active"></param>
        // ======================================================================
        public void SetActiveRanking(bool i_Active)
        {
        }

        // ======================================================================
        /// <summary>
        /// アウトアニメーション再生
        /// </summary>
        /// <param name="i_AnimationName"></param>
        // ======================================================================
        public void PlayOutAnimation(string i_AnimationName)
        {
            // Looks up the Animator on every call, so one must be on this same GameObject. Play
            // starts the named state immediately on the base layer.
            var anim = this.gameObject.GetComponent<Animator>();
            anim.Play(i_AnimationName);
        }

        // ======================================================================
        /// <summary>
        /// アウトアニメーション完了後処理
        /// </summary>
        // ======================================================================
        private void FadeOut()
        {
            // The fade colour is set to fully transparent black before fading out over 0.2
            // seconds.
            FadeManager.Instance.SetColor(UnityEx.CreateColor(0, 0, 0, 0));
            // When the fade completes, the BattleSetup scene is loaded and the game score is reset
            // once that load emits. AddTo(this) disposes the subscription if this object is
            // destroyed first.
            FadeManager.Instance.FadeOut(
                i_fadeTime: 0.2f,
                i_action: () =>
                {
                    // フェード完了後、シーン遷移
                    AssetLoader.Instance.LoadScene("BattleSetup").Subscribe(__ => { GameDataManager.Instance.Score.Initialize(); }).AddTo(this);
                });

            // The out sound is requested right after the fade is started, without waiting for the
            // fade callback.
            SEManager<VersusSEManager.CueId>.Instance.Play(VersusSEManager.CueId.kOut, null);
        }

        #region MethodsForEvent
        /// <summary>
        /// Plays the kOut2 cue, which differs from FadeOut's kOut, and passes no second argument.
        /// </summary>
        public void PlaySe()
        {
            SEManager<VersusSEManager.CueId>.Instance.Play(VersusSEManager.CueId.kOut2);
        }
        #endregion
    }
}
