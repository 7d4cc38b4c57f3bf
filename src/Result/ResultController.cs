/*
 * Drives the post-battle result screen as a state machine held in m_Sequence and advanced by taps
 * or a timer. Initialize loads data, plays the win or lose voice and starts the score or event
 * panel. Each later GotoNextSequence call dispatches on m_Sequence to a NextSequence* step. That
 * step asks the panel controller to skip ahead and moves on only once the panel reports
 * IsNextSequence. The chain runs score or event result, agent rank, joker growth, mission dialog,
 * reward dialog, then a tutorial, the review request or the scene change, with dialog callbacks
 * and the public FinishSystemTutorial* methods resuming it while taps are ignored.
 */
using System.Collections;
using UnityEngine;
using UniRx;
using UnityEngine.Events;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using General;
using DeckEdit;
using Mission;

namespace Result
{
    public class ResultController : MonoBehaviour
    {
        /// <summary>
	    /// 対戦モード
	    /// </summary>
        private GameDataManager.eBattleMode m_BattleMode;

        /// <summary>
	    /// 自動遷移用のディスポーザブル
	    /// </summary>
        private System.IDisposable m_Disposable;

        /// <summary>
        /// Deck loaded by Initialize through LoadNotOverwrite; it stays null until that step has
        /// run, so DeckData returns null before then.
        /// </summary>
        private DeckEdit.UserDeckData m_DeckData;
        public DeckEdit.UserDeckData DeckData
        {
            get { return m_DeckData; }
        }
		

        /// <summary>
	    /// シーケンス
	    /// </summary>
        private eSequence m_Sequence;

        /// <summary>
        /// リザルトパネルコントローラー
        /// </summary>
        [SerializeField, Tooltip("リザルトパネルコントローラー")]
        private ResultPanelController m_PanelController;

        /// <summary>
        /// キャラクターコントローラー
        /// </summary>
        [SerializeField, Tooltip("キャラクターコントローラー")]
        private ResultCharacterController m_CharacterController;

        /// <summary>
        /// WINNER表記
        /// </summary>
        [SerializeField, Tooltip("WINNER表記")]
        private GameObject m_Winner;

        /// <summary>
        /// リザルトタイトルアニメーター
        /// </summary>
        [SerializeField, Tooltip("リザルトタイトルアニメーター")]
        private Animator m_ResultTitleAnimator;

        /// <summary>
        /// タップアイコン
        /// </summary>
        [SerializeField, Tooltip("タップアイコン")]
        private GameObject m_TapIcon;

        /// <summary>
        ///  レビュー依頼画面を表示したか
        /// </summary>
        private bool m_needInviteReview;

        /// <summary>
        /// シーケンス
        /// </summary>
        public enum eSequence
        {
            /// <summary>
            /// なし
            /// </summary>
            NONE,

            /// <summary>
            /// スコア結果
            /// </summary>
            SCORE_RESULT,
            /// <summary>
            /// イベントスコア結果
            /// </summary>
            EVENT_RESULT,
            /// <summary>
            /// エージェントランク結果
            /// </summary>
            AGENT_RANK_RESULT,

            /// <summary>
            /// ジョーカー成長シーケンス
            /// </summary>
            JOKER_GROWTH_RESULT,

            /// <summary>
            /// ミッションダイアログ
            /// </summary>
            MISSION_DIALOG,

            /// <summary>
            /// リワードダイアログ
            /// </summary>
            REWARD_DIALOG,

            /// <summary>
            /// 次シーン遷移待てんぽ
            /// </summary>
            WAIT,

            /// <summary>
            /// 説明用システムチュートリアル
            /// </summary>
            SYSTEM_TUTORIAL,

            /// <summary>
            /// レビュー依頼
            /// </summary>
            INVITE_REVIEW,
        }

        // Use this for initialization
        void Start()
        {
            // NONE has no case in GotoNextSequence, so taps and timers do nothing until Initialize
            // sets SCORE_RESULT or EVENT_RESULT.
            m_Sequence = eSequence.NONE;
            m_BattleMode = SingletonMonoBehaviour<GameDataManager>.Instance.BattleMode;
            General.SoundObjectManager.Instance.PlayBGM("bgm_004", true);

            // Initialization runs as a coroutine bound to this component with AddTo, so it is
            // disposed if the object is destroyed mid-load.
            Observable.FromCoroutine(() => Initialize()).Subscribe().AddTo(this);
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        IEnumerator Initialize()
        {
            // タイトルから遷移すると、GameResultが無いため、開始しない
            if( Alralin.Modules.Managers.GameManager.Instance.GameResult == null ) {
                // Without a game result nothing else is initialized, and the screen never leaves
                // NONE.
                Debug.LogError( "GameManager.Instance.GameResult == null" );
                yield break;
            }

            // コレクト レビューをミッションを取得していないか
            m_needInviteReview = false;
            // An uncollected mission 1050 sets the flag that shows the review request at the end
            // of the chain; later matches just set the same flag again.
            IUserMissions userMissions = Alralin.Modules.Managers.UserDataManager.Instance.Missions;
            var list = userMissions.UncollectedMissions;
            foreach (IUserMission mission in list)
            {
                if (mission.MissionId == 1050)
                {
                    m_needInviteReview = true;
                }
            }

			var userDataManager = DeckEdit.UserDataManager.Instance;
			userDataManager.Initialize( GAME_TYPE.NORMAL );

            // The deck manager must finish loading before LoadNotOverwrite reads from it.
            yield return userDataManager.CoWaitInitialize();

            // Falls back to deck ID 0 when no GameDataManager instance exists.
            int deckID = ( SingletonMonoBehaviour<GameDataManager>.Instance != null ) ? SingletonMonoBehaviour<GameDataManager>.Instance.DeckId : 0;
			m_DeckData = userDataManager.m_UserDeckDataManager.LoadNotOverwrite( deckID, DeckEditDefine.DECK_TYPE.NORMAL );

            yield return m_PanelController.Initialize();
            // On a panel error the coroutine stops before the fade-in, leaving m_Sequence at NONE
            // so nothing can advance.
            if (m_PanelController.IsError())
            {
                yield break;
            }

            // 特定条件下でアプリを終了後に再開したらリザルトシーンでタイトル画面起動ができるようにフラグを設定
            GameDataManager.SaveCloseApplicationSupportStatus( CloseApplicationSupport.Status.BATTLE_RESULT, false );

            yield return m_CharacterController.Initialize();

            // 勝敗表示
            bool isWin = GameManager.Instance.GameResult.Won;
            // The WINNER label is shown only on a win, and the matching win or lose voice cue
            // plays with it.
            m_Winner.SetActive( isWin );
            if( isWin )
            {
                SingletonMonoBehaviour<SEManager<ResultVoiceManager.CueId>>.Instance.Play( ResultVoiceManager.CueId.kWin );
            }
            else
            {
                SingletonMonoBehaviour<SEManager<ResultVoiceManager.CueId>>.Instance.Play( ResultVoiceManager.CueId.kLose );
            }

            SingletonMonoBehaviour<FadeManager>.Instance.FadeIn( 0.2f );

            // m_Sequence is set only after the panel's start coroutine completes, so taps during
            // the opening animation still see NONE and are ignored.
            if( m_BattleMode == GameDataManager.eBattleMode.EVENT )
            {
                yield return m_PanelController.StartEventResult();
                m_Sequence = eSequence.EVENT_RESULT;
            }
            else
            {
                yield return m_PanelController.StartScoreResult();
                m_Sequence = eSequence.SCORE_RESULT;
            }
        }

        /// <summary>
        /// タップアイコン表示
        /// </summary>
        public void SetVisibleTapIcon(bool i_Visible)
        {
            m_TapIcon.SetActive(i_Visible);
        }

        /// <summary>
        /// 自動遷移タイマー起動
        /// </summary>
        public void StartTimer()
        {
            // Arms a one-shot auto-advance after AUTO_NEXT_SEQUENCE_WAIT_TIME (5 seconds);
            // GotoNextSequence disposes and clears m_Disposable, so a manual advance before then
            // cancels it.
            m_Disposable = Observable.Timer(System.TimeSpan.FromSeconds(ResultDefine.AUTO_NEXT_SEQUENCE_WAIT_TIME)).Subscribe(_ =>
            {
                if(m_Disposable != null )
                {
                    GotoNextSequence();
                }
            }).AddTo(this);
        }

        /// <summary>
        /// 次シーケンスへ
        /// </summary>
        public void GotoNextSequence()
        {
            // The pending auto-advance is cancelled first, so a tap and the timer cannot both
            // advance the same step.
            if (m_Disposable != null)
            {
                m_Disposable.Dispose();
                m_Disposable = null;
            }

            // The coroutine steps run detached through FromCoroutine; JOKER_GROWTH_RESULT is
            // called directly because its step never waits.
            switch (m_Sequence)
            {
                case eSequence.SCORE_RESULT:
                    Observable.FromCoroutine(() => NextSequenceScore()).Subscribe().AddTo(this);
                    break;
                case eSequence.EVENT_RESULT:
                    Observable.FromCoroutine(() => NextSequenceEvent()).Subscribe().AddTo(this);
                    break;
                case eSequence.AGENT_RANK_RESULT:
                    Observable.FromCoroutine(() => NextSequenceAgentRank()).Subscribe().AddTo(this);
                    break;
                case eSequence.JOKER_GROWTH_RESULT:
                    NextSequenceJokerGrowth();
				    break;
                // While a mission dialog, reward dialog or system tutorial is up, taps do nothing;
                // those phases resume through the dialog actions and the FinishSystemTutorial*
                // methods, and INVITE_REVIEW is ignored the same way.
                case eSequence.MISSION_DIALOG:
                   
                    break;
                case eSequence.REWARD_DIALOG:
                    
                    break;
                // In WAIT the next tap or timer starts the scene change; ROOM battles leave this
                // way, since their score step only sets WAIT.
                case eSequence.WAIT:
                    Observable.FromCoroutine(() => GotoNextScene()).Subscribe().AddTo(this);
                    break;
                case eSequence.SYSTEM_TUTORIAL:
                    
                    break;
            }
        }

        /// <summary>
        /// スコア結果次シーケンス
        /// </summary>
        private IEnumerator NextSequenceScore()
        {
            // After the skip, the phase advances only if the panel reports IsNextSequence;
            // otherwise the call only performs the skip and m_Sequence is unchanged.
            m_PanelController.GotoSkipPointScore();
            if (m_PanelController.IsNextSequence)
            {
                SetVisibleTapIcon(false);
                // RANK may show the score tutorial first and FRIEND goes to the agent rank check.
                // ROOM waits for another tap or the timer, and every other mode reaching here,
                // such as CASUAL, CPU or STORY, skips agent rank for the joker check.
                switch (m_BattleMode)
                {
                    case GameDataManager.eBattleMode.RANK:
                        if (IsDispSystemTutorial(ResultTutorialManager.eTutorialType.SCORE))
                        {
                            m_Sequence = eSequence.SYSTEM_TUTORIAL;
                        }
                        else
                        {
                            yield return CheckAgentRank();
                        }
                        break;
                    case GameDataManager.eBattleMode.FRIEND:
                        yield return CheckAgentRank();
                        break;
                    case GameDataManager.eBattleMode.ROOM:
                        m_Sequence = eSequence.WAIT;
                        break;
                    default:
                        yield return CheckJokerLevel();
                        break;
                }
            }
        }

        /// <summary>
        /// イベントスコア次シーケンス
        /// </summary>
        private IEnumerator NextSequenceEvent()
        {
            // Event results never show agent rank and go straight to the joker growth check.
            m_PanelController.GotoSkipPointEvent();
            if (m_PanelController.IsNextSequence)
            {
                SetVisibleTapIcon(false);
                yield return CheckJokerLevel();
            }
        }

        /// <summary>
        /// エージェントランク次シーケンス
        /// </summary>
        private IEnumerator NextSequenceAgentRank()
        {
            m_PanelController.GotoSkipPointAgentRank();
            if (m_PanelController.IsNextSequence)
            {
                SetVisibleTapIcon(false);

                // The next-rank position is handed to the tutorial manager before
                // IsDispSystemTutorial initializes it for AGENT_RANK.
                SingletonMonoBehaviour<ResultTutorialManager>.Instance.UntilNextRankPos = m_PanelController.GetUntilNextRankPos();
                if (IsDispSystemTutorial(ResultTutorialManager.eTutorialType.AGENT_RANK))
                {
                    m_Sequence = eSequence.SYSTEM_TUTORIAL;
                }
                else
                {
                    yield return CheckJokerLevel();
                }
            }
        }

        /// <summary>
        /// ジョーカー成長次シーケンス
        /// </summary>
        private void NextSequenceJokerGrowth()
        {
            // Same skip-then-advance pattern as the coroutine steps, but synchronous, because
            // CheckMissionComplete only opens dialogs and does not wait.
            m_PanelController.GotoSkipPointJokerGrowth();
            if (m_PanelController.IsNextSequence)
            {
                SetVisibleTapIcon(false);
                if (IsDispSystemTutorial(ResultTutorialManager.eTutorialType.JOKER_GROWTH))
                {
                    m_Sequence = eSequence.SYSTEM_TUTORIAL;
                }
                else
                {
                    CheckMissionComplete();
                }
            }
        }

        /// <summary>
        /// リフレッシュ次シーケンス
        /// </summary>
        private void NextSequenceReward()
        {
            // Last step of the chain. The FINAL tutorial, shown only in RANK mode, comes first,
            // then the review request when mission 1050 was uncollected; otherwise the scene
            // change starts at once.
            if (IsDispSystemTutorial(ResultTutorialManager.eTutorialType.FINAL))
            {
                m_Sequence = eSequence.SYSTEM_TUTORIAL;
            }
            else if (m_needInviteReview)
            {
                m_Sequence = eSequence.INVITE_REVIEW;
                Observable.FromCoroutine(() => CoInviteReview()).Subscribe().AddTo(this);
            }
            else
            {
                m_Sequence = eSequence.WAIT;
                Observable.FromCoroutine(() => GotoNextScene()).Subscribe().AddTo(this);
            }
        }

        /// <summary>
        /// エージェントランク結果表示チェック
        /// </summary>
        private IEnumerator CheckAgentRank()
        {
            // When IsUpDownAp is false the agent rank panel is skipped and the flow continues to
            // the joker check within the same coroutine.
            if (!m_PanelController.IsUpDownAp())
            {
                yield return CheckJokerLevel();
            }
            else
            {
                yield return m_PanelController.StartAgentRankResult();
                m_Sequence = eSequence.AGENT_RANK_RESULT;
            }
        }

        /// <summary>
        /// ジョーカー成長表示チェック
        /// </summary>
        private IEnumerator CheckJokerLevel()
        {
            // At max joker level the growth panel is skipped; otherwise the sequence becomes
            // JOKER_GROWTH_RESULT only after StartJokerGrowthResult completes.
            if (m_PanelController.IsJokerLevelMax())
            {
                CheckMissionComplete();
            }
            else
            {
                yield return m_PanelController.StartJokerGrowthResult();
                m_Sequence = eSequence.JOKER_GROWTH_RESULT;
            }
        }

        /// <summary>
        /// When MissionManager reports a completed mission, the mission dialog opens and the card
        /// pack check runs from the second action given to it; MISSION_DIALOG keeps taps inert
        /// meanwhile.
        /// </summary>
        private void CheckMissionComplete()
        {
            if (SingletonMonoBehaviour<MissionManager>.Instance.IsCompletedMission())
            {
                MissionDialogController dialog = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogMission;
                dialog.SetAction(null, () =>
                {
                    CheckGetCardPack();
                });

                dialog.OpenMissionWindow();
                m_Sequence = eSequence.MISSION_DIALOG;
            }
            else
            {
                CheckGetCardPack();
            }
        }

        private void CheckGetCardPack()
        {
            // Parse runs only when the game result has a non-null reward with at least one pack; a
            // null reward, null list or empty list skips it.
            var reward = new Reward.RewardInfo();
            IReward iReward = GameManager.Instance.GameResult.Reward;
            if (iReward != null && iReward.Packs != null && 0 < iReward.Packs.Count)
            {
                reward.Parse(iReward);
            }

            // If items exist, the reward dialog opens and NextSequenceReward runs from its second
            // action, with REWARD_DIALOG keeping taps inert until then; with no items the chain
            // continues at once.
            if (0 < reward.ItemInfoList.Count)
            {
                CommonDialogReward dialog = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogReward;
                dialog.SetInfo(ResultDefine.REWARD_DIALOG_TITLE, reward.ItemInfoList);
                dialog.SetAction(null, () =>
                {
                    NextSequenceReward();
                });
                dialog.Open();
                m_Sequence = eSequence.REWARD_DIALOG;
            }
            else
            {
                NextSequenceReward();
            }
        }

        /// <summary>
        /// 次シーンへ
        /// </summary>
        private IEnumerator GotoNextScene()
        {
            // Proceeds only from WAIT, then switches to NONE at once, so a later call from a tap,
            // the timer or another coroutine returns here and the exit runs once.
            if (m_Sequence != eSequence.WAIT)
            {
                yield break;
            }

            m_Sequence = eSequence.NONE;

            // エージェントキャラ、画面退場アニメ、フェードアウト
            yield return Observable.Merge(
                Observable.FromCoroutine(() => m_PanelController.EndResult()),
                Observable.FromCoroutine(() => m_CharacterController.PlayOutAnimation()),
                Observable.FromCoroutine(() => PlayOutAnimation()),
                Observable.FromCoroutine(() => FadeOut())
            ).StartAsCoroutine();

            // Reached after all four merged exit coroutines complete. Rank, event and friend
            // battles return to TopMenu, casual, CPU and story go to CasualMenu, and room battles
            // go to the room battle scene.
            switch (m_BattleMode)
            {
                case GameDataManager.eBattleMode.RANK:
                case GameDataManager.eBattleMode.EVENT:
                case GameDataManager.eBattleMode.FRIEND:
                    SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene("TopMenu").Subscribe().AddTo(this);
                    break;

                case GameDataManager.eBattleMode.CASUAL:
                case GameDataManager.eBattleMode.CPU:
                case GameDataManager.eBattleMode.STORY:
                    SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene("CasualMenu").Subscribe().AddTo(this);
                    break;

                case GameDataManager.eBattleMode.ROOM:
                    SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene(RoomBattle.RoomBattleDefine.SCENE_NAME_ROOM_BATTLE).Subscribe().AddTo(this);
                    break;

                default:
                    // An unmapped battle mode logs this and loads nothing, leaving the faded-out
                    // screen at NONE.
                    Debug.LogError("Unknown next scene [BattleMode]:" + m_BattleMode);
                    break;
            }
        }

        /// <summary>
        /// 全体退場アニメーション
        /// </summary>
        private IEnumerator PlayOutAnimation()
        {
            m_ResultTitleAnimator.Play(ResultDefine.RESULT_TITLE_ANIMATION_OUT);

            // One frame lets the animator enter the out state before IsAnimationEnd is polled, so
            // the check does not read the previous state.
            yield return null;

            while (!m_ResultTitleAnimator.IsAnimationEnd())
            {
                yield return null;
            }
        }

        /// <summary>
        /// フェードアウト
        /// </summary>
        private IEnumerator FadeOut()
        {
            // The fade colour is set from components (255, 255, 255, 0) before a 0.2 second
            // fade-out, and the loop then polls each frame until FadeManager reports the fade has
            // finished.
            SingletonMonoBehaviour<FadeManager>.Instance.SetColor(UnityEx.CreateColor(255, 255, 255, 0));
            SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(0.2f);
            while (!SingletonMonoBehaviour<FadeManager>.Instance.IsFadeEnd())
            {
                yield return null;
            }
        }

        /// <summary>
        /// レビュー依頼
        /// </summary>
        private IEnumerator CoInviteReview()
        {
            // bDone is set only by the second callback given to the review dialog; the loop polls
            // it each frame, then moves to WAIT and starts the scene change.
            bool bDone = false;
            CommonDialogReview dialog = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogReview;
            dialog.Initialize(null, () =>
            {
                bDone = true;
            }, null, true);
            dialog.Open();

            while (!bDone)
            {
                yield return null;
            }

            m_Sequence = eSequence.WAIT;
            Observable.FromCoroutine(() => GotoNextScene()).Subscribe().AddTo(this);
        }

        /// <summary>
        /// 説明用システムチュートリアル初期化
        /// </summary>
        /// <param name="i_Type">種別</param>
        /// <returns>true は表示フラグ</returns>
        private bool IsDispSystemTutorial(ResultTutorialManager.eTutorialType i_Type)
        {
            // System tutorials apply only in RANK mode; elsewhere this returns false without
            // touching ResultTutorialManager, whose Initialize result decides whether the tutorial
            // is shown.
            if( m_BattleMode != GameDataManager.eBattleMode.RANK )
            {
                return false;
            }

            return SingletonMonoBehaviour<ResultTutorialManager>.Instance.Initialize(i_Type);
        }

        /// <summary>
        /// スコア表示チュートリアル終了
        /// </summary>
        public void FinishSystemTutorialScore()
        {
            // Resumes the chain after the score tutorial; the helper waits one frame before
            // running the agent rank check.
            Observable.FromCoroutine(() => _FinishSystemTutorialScore()).Subscribe().AddTo(this);
        }
        private IEnumerator _FinishSystemTutorialScore()
        {
            yield return null;
            yield return CheckAgentRank();
        }

        /// <summary>
        /// エージェントランク表示チュートリアル終了
        /// </summary>
        public void FinishSystemTutorialAgentRank()
        {
            // Resumes after the agent rank tutorial by going straight to the joker level check.
            Observable.FromCoroutine(() => CheckJokerLevel()).Subscribe().AddTo(this);
        }

        /// <summary>
        /// ジョーカー表示チュートリアル終了
        /// </summary>
        public void FinishSystemTutorialJokerGrowth()
        {
            // Resumes after the joker growth tutorial; the helper waits 0.5 seconds before the
            // mission check.
            Observable.FromCoroutine(() => _FinishSystemTutorialJokerGrowth()).Subscribe().AddTo(this);
        }
        private IEnumerator _FinishSystemTutorialJokerGrowth()
        {
            yield return new WaitForSeconds(0.5f);
            CheckMissionComplete();
        }

        /// <summary>
        /// リザルトチュートリアル終了
        /// </summary>
        public void FinishSystemTutorialResult()
        {
            // Resumes after the FINAL tutorial with the same review-or-leave choice as
            // NextSequenceReward, without its tutorial check.
            if (m_needInviteReview)
            {
                m_Sequence = eSequence.INVITE_REVIEW;
                Observable.FromCoroutine(() => CoInviteReview()).Subscribe().AddTo(this);
            }
            else
            {
                m_Sequence = eSequence.WAIT;
                Observable.FromCoroutine(() => GotoNextScene()).Subscribe().AddTo(this);
            }
        }
    }
}
