/*
 * Runs the pre-battle versus screen: both sides must confirm the link by exchanging pings and
 * pongs, then the screen plays its exit animations, or on failure it tears the game down and
 * returns to the top menu through an error dialog. Start decides whether the match is against the
 * CPU, calls InitAccept to subscribe to ping, pong and no-contest events, and starts the
 * Initialize coroutine that fills in agents and info panels. Every frame Update runs
 * AcceptWaitUpdate, which advances the timers, sends or resends pings and moves mAcceptState
 * toward Success or Failed. SuccessMatch, FailedMatch and OnDestroy each detach the event
 * handlers.
 */
using UnityEngine;
using System.Collections;
using UniRx;
using UniRx.Triggers;
using System.Linq;

using Dortario.MageSDK.Utils;

using Alralin;
using Alralin.Modules;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Game;
using Alralin.Modules.Managers;
using General;

namespace Versus
{
/// <summary>
/// Needs every serialized controller and object assigned in the inspector, since Awake, Initialize
/// and PlayOutAnimation use them without null checks.
/// </summary>
public class VersusController : MonoBehaviour
{
    /// <summary>
    /// エージェントコントローラー
    /// </summary>
    [SerializeField, TooltipAttribute("エージェントコントローラー")]
    private VersusAgentController m_AgentController;

    /// <summary>
    /// イベントタイトルコントローラー
    /// </summary>
    [SerializeField, TooltipAttribute("イベントタイトルコントローラー")]
    private EventTitleController m_EventTitleController;

    /// <summary>
    /// 背景コントローラー
    /// </summary>
    [SerializeField, TooltipAttribute("背景コントローラー")]
    private VersusBackGroundController m_BackGroundController;

    /// <summary>
    /// バトル画面に遷移するまでの時間
    /// </summary>
    [SerializeField, TooltipAttribute("バトル画面に遷移するまでの時間")]
    private float m_Time = 8.0f;

    /// <summary>
    /// Timeout in seconds for the CheckAccept phase only. It is not readonly because each
    /// InitAccept call adds 1 to 5 seconds to it, so 65 can become, for example, 68.2.
    /// </summary>
    private float WaitTime = 65.0f;
    /// <summary>
    /// Minimum pause in seconds after both sides are accepted and before WaitSuccess is entered.
    /// </summary>
    private readonly float CoolTime = 4.3f;
    /// <summary>
    /// Number of pongs received, and separately of pings received, needed before a side counts as
    /// accepted.
    /// </summary>
    private readonly int ACCEPT_COUNT = 3;

    /// <summary>
    /// 先攻プレイヤー表示情報コントローラー
    /// </summary>
    [SerializeField, TooltipAttribute("先攻プレイヤー表示情報コントローラー")]
    private VersusInfoController m_FirstPlayerInfoController;

    /// <summary>
    /// 後攻プレイヤー表示情報コントローラー
    /// </summary>
    [SerializeField, TooltipAttribute("後攻プレイヤー表示情報コントローラー")]
    private VersusInfoController m_SecondPlayerInfoController;

    /// <summary>
    /// 先攻エネミー表示情報コントローラー
    /// </summary>
    [SerializeField, TooltipAttribute("先攻エネミー表示情報コントローラー")]
    private VersusInfoController m_FirstEnemyInfoController;

    /// <summary>
    /// 後攻エネミー表示情報コントローラー
    /// </summary>
    [SerializeField, TooltipAttribute("後攻エネミー表示情報コントローラー")]
    private VersusInfoController m_SecondEnemyInfoController;

    /// <summary>
    /// プレイヤー表示情報コントローラー
    /// </summary>
    private VersusInfoController m_PlayerInfoController;

    /// <summary>
    /// エネミー表示情報コントローラー
    /// </summary>
    private VersusInfoController m_EnemyInfoController;

    /// <summary>
    /// 抽選マーク
    /// </summary>
    [SerializeField, TooltipAttribute("抽選マーク")]
    private GameObject m_AttackSelect;

    /// <summary>
    /// 追加演出
    /// </summary>
    [SerializeField, TooltipAttribute("追加演出")]
    private GameObject m_VsAdd;

	/// <summary>
	/// アニメーター
	/// </summary>
	[SerializeField, TooltipAttribute("アニメーター")]
	private Animator m_Animator;

    /// <summary>
    /// States move CheckAccept, then CheckNoContest, WaitSuccess and Success. FailedMatch only acts
    /// from the first three. The field starts at CheckAccept as the default value.
    /// </summary>
    enum State
    {
        CheckAccept,
        CheckNoContest,
        WaitSuccess,
        Success,
        /// <summary>
        /// Reached only through FailedMatch.
        /// </summary>
        Failed,
    }
    /// <summary>
    /// Read every frame by AcceptWaitUpdate. SuccessMatch and FailedMatch check it first, so each
    /// end transition runs at most once.
    /// </summary>
    private State mAcceptState;
    /// <summary>
    /// Seconds since the first Update. It is compared with WaitTime in CheckAccept and with m_Time
    /// in WaitSuccess, so it measures the whole wait and not the time spent in one state.
    /// </summary>
    private float mWaitTimer;

    /// <summary>
    /// Set in Start before InitAccept reads it.
    /// </summary>
    private bool mIsCPU;

    /// <summary>
    /// Counts pongs received, meaning our pings reached the opponent. mOppAcceptedCount counts
    /// pings received from the opponent.
    /// </summary>
    private int mSelfAcceptedCount;
    private int mOppAcceptedCount;

    private float mCoolTimer;

    /// <summary>
    /// Countdown to the next SendPing. Zero or below means no ping is pending.
    /// </summary>
    private float mResendPingTimer;

    /// <summary>
    /// Set only by OnGameNoContest. It makes SendPing do nothing, fails the match from any waiting
    /// state, and stops FailedMatch from sending its own no-contest.
    /// </summary>
    private bool mIsNoContested;

    /// <summary>
    /// The setters ignore the assigned value and jump the count to ACCEPT_COUNT, so even assigning
    /// false marks the side as accepted.
    /// </summary>
    private bool SelfAccepted { get { return mSelfAcceptedCount >= ACCEPT_COUNT; }
        set { mSelfAcceptedCount = ACCEPT_COUNT; } }
    private bool OppAccepted { get { return mOppAcceptedCount >= ACCEPT_COUNT; }
        set { mOppAcceptedCount = ACCEPT_COUNT; } }

    /// <summary>
    /// Schedules a ping after a random 0.1 to 1.5 seconds only when none is pending, so repeated
    /// calls never push a pending ping further back.
    /// </summary>
    private void SetResendPing()
    {
        if (mResendPingTimer <= 0f)
        {
            mResendPingTimer = UnityEngine.Random.Range(0.1f, 1.5f);
        }
    }

    /// <summary>
    /// Called once from Start. Against the CPU no network traffic is needed. Otherwise the handlers
    /// are attached, the connecting window is shown and the first ping is scheduled.
    /// </summary>
    private void InitAccept()
    {
        mSelfAcceptedCount = 0;
        mOppAcceptedCount = 0;

        WaitTime += UnityEngine.Random.Range(1f, 5f);
        

        if (mIsCPU)
        {
            // Marks both sides accepted, so the first CheckAccept frame moves straight on to
            // CheckNoContest.
            SelfAccepted = true;
            OppAccepted = true;
        }
        else
        {
            GameModule.Instance.RegisterMessageStream();

            SetNoContestHandler();

            AddPingPongListener();
            SingletonMonoBehaviour<LoadingWindowManager>.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);

            // Only the first ping is scheduled here. Later pings come from received pings and
            // pongs and from the resend checkpoints in AcceptWaitUpdate.
            SetResendPing();
        }
    }

    /// <summary>
    /// Runs from OnDestroy and detaches both the no-contest and the ping/pong handlers, whatever
    /// state the screen ended in.
    /// </summary>
    private void FinishAccept()
    {
        ResetNoContestHandler();

        DelPingPongListener();
    }

    private void AddPingPongListener()
    {
        GameModule.Instance.PingReceived += ReceivePing;
        GameModule.Instance.PongReceived += ReceivePong;
    }

    private void DelPingPongListener()
    {
        GameModule.Instance.PingReceived -= ReceivePing;
        GameModule.Instance.PongReceived -= ReceivePong;
    }

    /// <summary>
    /// A ping error is only logged and never retried here. Another ping follows only when a ping or
    /// pong arrives or a 15, 30 or 45 second checkpoint passes.
    /// </summary>
    private void SendPing()
    {
        if (mIsNoContested)
        {
            return;
        }

        if (GameModule.Instance.CurrentGame == null) {
            FailedMatch();
        } else
        {
            GameModule.Instance.Ping(error => {
                if (error != null)
                {
                    UnityEngine.Debug.LogError("Ping Error : " + error.Message);
                }
            });
        }
    }

    /// <summary>
    /// Each ping received adds one opponent accept and schedules another ping of our own, which
    /// keeps the exchange going until both counts reach 3. The counts may rise past 3, and the
    /// getters use &gt;= for that reason.
    /// </summary>
    private void ReceivePing(object sender, System.EventArgs e)
    {
        mOppAcceptedCount += 1;
        SetResendPing();
    }

    /// <summary>
    /// Each pong received adds one self accept and keeps the exchange going through SetResendPing.
    /// </summary>
    private void ReceivePong(object sender, System.EventArgs e)
    {
        mSelfAcceptedCount += 1;
        SetResendPing();
    }

    /// <summary>
    /// Fires only in the frame where the timer crosses trigger, so it fires once. For example, with
    /// before 14.98, after 15.01 and trigger 15, it schedules a ping if none is pending.
    /// </summary>
    private void ResendPing(float before, float after, float trigger)
    {
        if (before < trigger && trigger <= after)
        {
            UnityEngine.Debug.LogWarning("Resend Ping");
            SetResendPing();
        }
    }

    private void AcceptWaitUpdate()
    {
        var before = mWaitTimer;
        mWaitTimer += Time.deltaTime;

        if (mResendPingTimer > 0f)
        {
            mResendPingTimer -= Time.deltaTime;
            if(mResendPingTimer <= 0f)
            {
                // Clamped to zero so SetResendPing sees no pending ping and can schedule the next
                // one.
                mResendPingTimer = 0f;
                SendPing();
            }
        }

        // Restarts pinging at these checkpoints in case the exchange stalled with no ping pending.
        ResendPing(before, mWaitTimer, 15.0f);
        ResendPing(before, mWaitTimer, 30.0f);
        ResendPing(before, mWaitTimer, 45.0f);

        switch (mAcceptState)
        {
            case State.CheckAccept:
                // 通信確認完了
                if (SelfAccepted && OppAccepted)
                {
                    // 強制待ち時間
                    mCoolTimer = CoolTime;
                    mAcceptState = State.CheckNoContest;
                }
                // タイムアウト 失敗
                else if(mWaitTimer > WaitTime || mIsNoContested)
                {
                    // A no-contest received during CheckAccept also ends here. Against the CPU
                    // this branch is never reached, because both sides start accepted.
                    FailedMatch();
                }

                break;

            case State.CheckNoContest:

                if (mIsNoContested)
                {
                    // The cool timer is cleared before failing. FailedMatch then moves the state
                    // to Failed.
                    mCoolTimer = 0;
                    FailedMatch();
                }
                else
                {
                    // 強制待ち時間
                    mCoolTimer -= Time.deltaTime;

                    if(mCoolTimer <= 0)
                    {
                        mAcceptState = State.WaitSuccess;
                    }
                }

                break;

            // Success waits for the total elapsed time, so the screen lasts at least m_Time
            // seconds. With acceptance at 2 s, the cool pause ends at 6.3 s and success comes at 8
            // s. With acceptance at 6 s, success comes right after the pause ends at 10.3 s.
            case State.WaitSuccess:

                if (mIsNoContested)
                {
                    mCoolTimer = 0;
                    FailedMatch();
                }
                else
                {
                    // 待ち時間消費
                    if (mWaitTimer >= m_Time)
                    {
                        SuccessMatch();
                    }
                }

                break;

            // Success and Failed need no per-frame work.
            default:
                break;
        }
    }

    /// <summary>
    /// Acts only from WaitSuccess. It records the BATTLE status through
    /// SaveCloseApplicationSupportStatus, closes the connecting window, detaches the handlers and
    /// starts the exit animations.
    /// </summary>
    private void SuccessMatch()
    {
        if (mAcceptState == State.WaitSuccess)
        {
            mAcceptState = State.Success;

            GameDataManager.SaveCloseApplicationSupportStatus(CloseApplicationSupport.Status.BATTLE, true);

            SingletonMonoBehaviour<LoadingWindowManager>.Instance.Close();

            DelPingPongListener();

            ResetNoContestHandler();

            PlayOutAnimation();
		}
    }

    /// <summary>
    /// Detaches ping/pong and cleans up both game managers. It reports no-contest with reason 2
    /// only when the opponent's no-contest has not already arrived, then queues the error dialog.
    /// </summary>
    private void FailedMatch()
    {
        // This guard makes later calls, after Success or Failed, do nothing.
        if (mAcceptState == State.CheckAccept || mAcceptState == State.CheckNoContest || mAcceptState == State.WaitSuccess)
        {
            mAcceptState = State.Failed;

            DelPingPongListener();

            GameManager.Instance.Cleanup();

            GameModule.Instance.CleanupCurrentGame();

            if (!mIsNoContested)
            {
                NoContest(2);
            }

            var dialog = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogOK;

            // Checks each frame and runs once, as soon as no OK dialog is open and the network
            // status is OK, so the error dialog never replaces another dialog. AddTo(this) ties
            // the subscription to this component.
            this.UpdateAsObservable()
                          .SkipWhile(_ => dialog.IsOpen() || SingletonMonoBehaviour<ErrorLogging>.Instance.NetworkStatus != ErrorLogging.Status.OK)
                          .Take(1)
                          .Subscribe(_ => {
                              SingletonMonoBehaviour<LoadingWindowManager>.Instance.Close();

                              // ダイアログメッセージを設定
                              dialog.SetInfo("通信エラー", "対戦を開始できませんでした。");

                              //// ダイアログの終了時のデリゲートを設定
                              dialog.SetAction(null, () => {
                                  // When the dialog is closed, the screen fades out, removes the
                                  // no-contest handlers (still attached if no no-contest arrived),
                                  // loads TopMenu, and resets the score once the scene has loaded.
                                  SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(0.2f, () => {

                                      ResetNoContestHandler();
                                      SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene("TopMenu", false)
                                                                                  .Subscribe(__ => {
                                                                                      SingletonMonoBehaviour<GameDataManager>.Instance.Score.Initialize();
                                                                                  })
                                                                                  .AddTo(this);
                                  });
                              });

                              // ダイアログを開く
                              dialog.Open(CommonDialogOK.ButtonType.CLOSE);
                          })
                          .AddTo(this);
        }
    }

    private void NoContest(int reason)
    {
        MatchManager.Instance.NoContest(reason);
    }

    /// <summary>
    /// Unsubscribes first so only the first no-contest counts. The flag is acted on in the next
    /// AcceptWaitUpdate.
    /// </summary>
    private void OnGameNoContest(object sender, System.EventArgs e)
    {
        ResetNoContestHandler();
        mIsNoContested = true;
    }

    /// <summary>
    /// Only unsubscribes and logs. mIsNoContested stays false, so the accept flow continues, but
    /// later no-contest events are no longer received.
    /// </summary>
    private void OnGameNoContestError (object sender, System.EventArgs e)
    {
        ResetNoContestHandler();

        UnityEngine.Debug.LogWarning("***** OnGameNoContestError");
    }

    private void SetNoContestHandler ()
    {
        MatchManager.Instance.GameNoContest += OnGameNoContest;
        MatchManager.Instance.GameNoContestError += OnGameNoContestError;

    }

    private void ResetNoContestHandler ()
    {
        MatchManager.Instance.GameNoContest -= OnGameNoContest;
        MatchManager.Instance.GameNoContestError -= OnGameNoContestError;
    }

    /// <summary>
    /// Keeps the lottery mark and the extra effect hidden until Initialize and PlayOutAnimation
    /// turn them on.
    /// </summary>
    private void Awake()
    {
        m_AttackSelect.SetActive(false);
        m_VsAdd.SetActive(false);
    }

    /// <summary>
    /// The event title gets interval 1 in EVENT mode and -1 otherwise. The match counts as CPU in
    /// CPU mode, or in RANK mode without a network connection.
    /// </summary>
    private void Start()
    {
        int interval = -1;

        if(SingletonMonoBehaviour<GameDataManager>.Instance.BattleMode == General.GameDataManager.eBattleMode.EVENT)
        {
            interval = 1;
        }

        m_EventTitleController.Initialize(interval);

        SoundObjectManager.Instance.ResetPlayingBGM();

		var BattleMode = SingletonMonoBehaviour<GameDataManager>.Instance.BattleMode;

        mIsCPU = false;
        if (BattleMode == GameDataManager.eBattleMode.CPU || (BattleMode == GameDataManager.eBattleMode.RANK && !GameManager.Instance.MageNetwork))
        {
            mIsCPU = true;
        }

        InitAccept();

        // Runs as a coroutine, so agent loading overlaps the accept wait that Update starts timing
        // at once.
        StartCoroutine(Initialize());
    }

    private void OnDestroy()
    {
        FinishAccept();
    }

    private void Update()
    {
        AcceptWaitUpdate();
    }

    /// <summary>
    /// Each of the three branches picks the agent ids, the turn order and the display info for both
    /// sides. The shared part then fades in, places the panels by turn order and fills them.
    /// </summary>
    private IEnumerator Initialize ()
    {
		var BattleMode = SingletonMonoBehaviour<GameDataManager>.Instance.BattleMode;

		bool isFirst = true;
		mIsCPU = false;

		VersusPlayerInfo playerInfo;
		VersusPlayerInfo opponentInfo;

		if (BattleMode == GameDataManager.eBattleMode.CPU)
		{
			Debug.Log("Casual CPU");
			// The CPU value is offset into the info table: CPU 1 gives index 5, and CPU 3 gives
			// index 7.
			int cpuIndex = 5 + SingletonMonoBehaviour<Battle.BattleUserDataController>.Instance.CPU - 1;
			General.CPUInfo cpuInfo = new General.CPUInfo(General.CPUInfoDB.GetInfo(cpuIndex));

			// 所持者情報取得
			var manager = DeckEdit.PossesionAgentManager.Instance;
			manager.Initialize(General.GAME_TYPE.NORMAL);
			// Waits for the possession data, because GetPosessionAgentInfo below reads the CPU
			// agent's name from it.
			yield return manager.CoWaitInitialize();

			yield return m_AgentController.Initialize(SingletonMonoBehaviour<GameDataManager>.Instance.AgentId, cpuInfo.CharacterId);

			// In the CPU branches the turn comes from local user data. In the network branch it
			// comes from whether this client is the master client.
			isFirst = SingletonMonoBehaviour<Battle.BattleUserDataController>.Instance.UserDataSelf.Param.turn == Battle.Turn.First;


			// Vs画面情報表示
			playerInfo = new VersusPlayerInfo(UserDataManager.Instance.User.Name, (General.CPUInfo)null);

			PosessionAgentInfo pAgentInfo = manager.GetPosessionAgentInfo(cpuInfo.CharacterId);

			opponentInfo = new VersusPlayerInfo(pAgentInfo.name, cpuInfo);
		}
		// カジュアル
		else if (BattleMode == GameDataManager.eBattleMode.RANK && !GameManager.Instance.MageNetwork)
		{
			Debug.Log("Rank CPU");
			int cpuIndex = 5 + SingletonMonoBehaviour<Battle.BattleUserDataController>.Instance.CPU - 1;
			General.CPUInfo cpuInfo = new General.CPUInfo(General.CPUInfoDB.GetInfo(cpuIndex));

			yield return m_AgentController.Initialize(SingletonMonoBehaviour<GameDataManager>.Instance.AgentId, cpuInfo.CharacterId);

			isFirst = SingletonMonoBehaviour<Battle.BattleUserDataController>.Instance.UserDataSelf.Param.turn == Battle.Turn.First;



			// Vs画面情報表示
			playerInfo = new VersusPlayerInfo(GameManager.Instance.MyData);
			opponentInfo = new VersusPlayerInfo(GameManager.Instance.OpponentData.Name);
		}
		// 通常ランク.
		else
		{
			yield return m_AgentController.Initialize(GameManager.Instance.MyData.JokerId, GameManager.Instance.OpponentData.JokerId);
			isFirst = GameManager.Instance.IsMasterClient;


			// Vs画面情報表示
			playerInfo = new VersusPlayerInfo(GameManager.Instance.MyData);
			opponentInfo = new VersusPlayerInfo(GameManager.Instance.OpponentData);
		}

		SingletonMonoBehaviour<General.FadeManager>.Instance.FadeIn(0.2f, null);

		m_AgentController.SetFirst(isFirst);
        m_BackGroundController.SetFirst(isFirst);

        // RT表示 先攻時
        m_FirstPlayerInfoController.gameObject.SetActive(isFirst);
        m_SecondEnemyInfoController.gameObject.SetActive(isFirst);

        // LT表示 後攻時
        m_FirstEnemyInfoController.gameObject.SetActive(!isFirst);
        // Exactly one controller of each pair is active, and the selections that follow read
        // activeSelf to pick the player and enemy controllers used by DisplayPlayerInfo and
        // PlayOutAnimation.
        m_SecondPlayerInfoController.gameObject.SetActive(!isFirst);

        // プレイヤー表示情報コントローラー
        m_PlayerInfoController = m_FirstPlayerInfoController.gameObject.activeSelf == true
                                 ? m_FirstPlayerInfoController
                                 : m_SecondPlayerInfoController;

        // エネミー表示情報コントローラー
        m_EnemyInfoController = m_FirstEnemyInfoController.gameObject.activeSelf == true
                                 ? m_FirstEnemyInfoController
                                 : m_SecondEnemyInfoController;


		/// Vs演出追加 セットアップ  /////////////////////////////////////////
		m_VsAdd.SetActive (true);
		m_Animator.gameObject.SetActive (true);

		m_BackGroundController.PlayInAnimation ();

        SingletonMonoBehaviour<SEManager<VersusSEManager.CueId>>.Instance.Play(VersusSEManager.CueId.kStart, null);

		// Win and lose bonuses appear only in RANK mode. Winning streaks appear in RANK, CASUAL
		// and EVENT modes, and event stars and wins only in EVENT mode.
		bool isActiveBonus          = BattleMode == GameDataManager.eBattleMode.RANK;
        bool isActiveWinningStreak  = BattleMode == GameDataManager.eBattleMode.RANK ||
					                   BattleMode == GameDataManager.eBattleMode.CASUAL || 
                                       BattleMode == GameDataManager.eBattleMode.EVENT;

		bool isActiveEvent          = BattleMode == GameDataManager.eBattleMode.EVENT;

		// The ranking display is decided per side, and only for rank 31 or higher.
		bool isActiveRanking = 31 <= playerInfo.Rank ? true : false;
		DisplayPlayerInfo (this.m_PlayerInfoController, playerInfo, isActiveBonus, isActiveWinningStreak, isActiveEvent, isActiveRanking);

		isActiveRanking = 31 <= opponentInfo.Rank ? true : false;
		DisplayPlayerInfo (this.m_EnemyInfoController, opponentInfo, isActiveBonus, isActiveWinningStreak, isActiveEvent, isActiveRanking);
	}

    /// <summary>
    /// 表示情報にプレイヤー情報を設定したり表示させたり
    /// </summary>
    /// <param name="controller">表示情報のコントローラー</param>
    /// <param name="playerInfo">プレイヤー情報</param>
    /// <param name="isActiveBonus">ボーナスが表示されるか判定</param>
    /// <param name="isActiveWinningStreak">連勝数が表示されるか判定</param>
	private void DisplayPlayerInfo(VersusInfoController controller, VersusPlayerInfo playerInfo, bool isActiveBonus, bool isActiveWinningStreak, bool isActiveEvent, bool isActiveRanking)
    {
        // The bonus counts come from the rank table row whose Id equals the player's rank. If
        // there is no such row, the counts are left unchanged but the bonus is still shown.
        if (isActiveBonus)
        {
            // ランクテーブル参照
            IRank rank = StaticDataManager.Instance.GetRanks().FirstOrDefault(x => x.Id == playerInfo.Rank);

            // ランクテーブルから取得できたら
            if (rank != null)
            {
                // 勝利ボーナス数を設定
                controller.SetBonusWinCount(rank.Win);

                // 敗北ボーナス数を設定
                controller.SetBonusLoseCount(rank.Lose);
            }
        }
			
        // 勝利ボーナスを表示するか
        controller.SetActiveBonus(isActiveBonus);

		// ランクボーナスを表示しない
		controller.SetActiveRankBonus(false);

		// ランク表示
        controller.SetRank(playerInfo.Rank);

        // 名前設定
        controller.SetPlayerName(playerInfo.Name);

        // 連勝数を表示するか
        controller.SetActiveWinningStreak(isActiveWinningStreak);

        // 連勝表示
        if (isActiveWinningStreak)
        {
            // The streak count is set only when the streak display is on.
            controller.SetWinningStreakCount(playerInfo.WinningStreak);
        }

		// イベントなら
		if(isActiveEvent)
		{
			// 星表示
			controller.SetStarCount(playerInfo.EventStar);

			// 勝数表示
			controller.SetEventWinCount(playerInfo.EventWin);
		}
		// ランク
        else
        {
			// 勝数表示
			controller.SetRankWinCount(playerInfo.TotalWin);

			// 最新戦績
			controller.SetNewBattleCount(playerInfo.LatestCount);

			// 新規勝利数
			controller.SetNewWinCount(playerInfo.LatestWin);

			// ランキング
			controller.SetRanking(playerInfo.RankingAp);
        }

		// 戦績 表示
		controller.SetActiveRecord(!isActiveEvent);
		// The rank record and the event record are shown alternately, never together.
		controller.SetActiveEventRecord(isActiveEvent);

		// ランキング 表示
		controller.SetActiveRanking(isActiveRanking);
    }

    /// <summary>
    /// アウトアニメーションを再生
    /// </summary>
    private void PlayOutAnimation()
    {
		// Called only from SuccessMatch. It relies on Initialize having already picked
		// m_PlayerInfoController and m_EnemyInfoController.
		m_BackGroundController.PlayOutAnimation();

		m_PlayerInfoController.PlayOutAnimation(VersusDefine.OUT_ANIMATION_PLAYER_INFO);
		m_EnemyInfoController.PlayOutAnimation(VersusDefine.OUT_ANIMATION_ENEMY_INFO);		

		// 共通演出
		m_AttackSelect.SetActive(true);
		// Plays the VS exit state directly on the animator that Initialize activated.
		m_Animator.Play(VersusDefine.OUT_ANIMATION_VS);

		m_EventTitleController.PlayOutAnimation (VersusDefine.OUT_ANIMATION_TRIGGER);
        SingletonMonoBehaviour<SEManager<VersusSEManager.CueId>>.Instance.Play(VersusSEManager.CueId.kAttackEffect, null);

		m_AgentController.PlayOutAnimation();
    }
}
}
