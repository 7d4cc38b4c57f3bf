/*
 * Drives the terminal's screens, held in an inspector list indexed by eTerminalMenu values. Start
 * resets the mode properties and runs Initialize as a coroutine. Initialize waits for user data,
 * runs each screen's Setup in turn behind a loading window, hides every screen, and then checks
 * every frame for a pending request. Screens ask for a change through SetNextMode, which accepts
 * one request at a time and raises the input mask. On the next frame, ChangeTerminalMode consumes
 * that request and either plays the outgoing screen's out animation before swapping screens, or
 * fades out and loads the top menu scene on EXIT. CurrentMode, PrevMode and NextMode are the
 * shared state, and MAX means "none".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using General;
using DeckEdit;

namespace Terminal
{
    /// <summary>
    /// ターミナルのコントローラクラス
    /// </summary>
    public class TerminalController : SingletonMonoBehaviour<TerminalController>
    {
        /// <summary>キャンバス</summary>
        [SerializeField, Tooltip("キャンバス")]
        private Canvas m_Canvas = null;

        /// <summary>ターミナル情報のリスト</summary>
        [SerializeField, Tooltip("ターミナル画面")]
        private List<TerminalControllerBase> m_TerminalList = null;

        /// <summary>マスク</summary>
        [SerializeField, Tooltip("マスク")]
        private GameObject m_Mask = null;

        /// <summary>ヘッダー</summary>
        [SerializeField, Tooltip("ヘッダー")]
        private GameObject m_Header = null;

        /// <summary>フッター</summary>
        [SerializeField, Tooltip("フッター")]
        private GameObject m_Footer = null;

        /// <summary>フレンドボタン</summary>
        [SerializeField, Tooltip("フレンドボタン")]
        private Button m_FriendButton = null;

        /// <summary>オプションボタン</summary>
        [SerializeField, Tooltip("オプションボタン")]
        private Button m_OptionButton = null;

        /// <summary>ターミナルのトップ</summary>
        public TerminalTopController TopController
        {
            // The list order must match eTerminalMenu, because each accessor indexes by the enum
            // value and casts. If a different subclass sits at that index, the cast throws
            // InvalidCastException.
            get { return (TerminalTopController)m_TerminalList[(int)eTerminalMenu.TOP]; }
        }

        /// <summary>プレイヤーファイル</summary>
        public PlayerFileController PlayerFileController
        {
            get { return (PlayerFileController)m_TerminalList[(int)eTerminalMenu.PLAYER_FILE]; }
        }

        /// <summary>ランキング</summary>
        public RankingController RankingController
        {
            get { return (RankingController)m_TerminalList[(int)eTerminalMenu.RANKING]; }
        }

        /// <summary>リプレイ</summary>
        public ReplayController ReplayController
        {
            get { return (ReplayController)m_TerminalList[(int)eTerminalMenu.REPLAY]; }
        }

        /// <summary>現在表示しているメニュータイプ</summary>
        public eTerminalMenu CurrentMode { get; set; }

        /// <summary>前回表示していたメニュータイプ</summary>
        public eTerminalMenu PrevMode { get; set; }

        /// <summary>次に表示するメニュータイプ</summary>
        public eTerminalMenu NextMode { get; set; }

        /// <summary>サブ画面モード</summary>
        private eSubMode SubMode { get; set; }

        // Start is called before the first frame update
        void Start()
        {
            GameDataManager.Instance.PlayerInfoMode = GameDataManager.ePlayerInfoMode.TERMINAL;

            this.CurrentMode = eTerminalMenu.TOP;
            // MAX marks "no previous screen" and "no pending request". The per-frame check in
            // Initialize stays idle while NextMode is MAX.
            this.PrevMode = eTerminalMenu.MAX;
            this.NextMode = eTerminalMenu.MAX;
            this.SubMode = eSubMode.TOP_MAIN;

            // AddTo(this) ties the coroutine's subscription to this component's lifetime, so
            // destroying the object disposes it.
            Observable.FromCoroutine(() => Initialize()).Subscribe().AddTo(this);
        }

        public IEnumerator Initialize()
        {
            var userDataManager = UserDataManager.Instance;
            userDataManager.Initialize(GAME_TYPE.NORMAL);
            // Screen setup must wait for user data, because TerminalTopController.Setup reads
            // UserDataManager's User and UserStats.
            yield return userDataManager.CoWaitInitialize();

            // 通信中表示
            LoadingWindowManager.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);

            // The four Setup coroutines run strictly one after another, and each yield waits for
            // the previous one to finish. The connecting window stays open across all of them.
            yield return m_TerminalList[(int)eTerminalMenu.TOP].Setup();
            yield return m_TerminalList[(int)eTerminalMenu.PLAYER_FILE].Setup();
            yield return m_TerminalList[(int)eTerminalMenu.RANKING].Setup();
            yield return m_TerminalList[(int)eTerminalMenu.REPLAY].Setup();

            // 通信中表示を閉じる
            LoadingWindowManager.Instance.Close();

            // Every screen starts hidden. On the first transition PrevMode equals CurrentMode
            // (TOP), and that screen is inactive, so ChangeTerminalMode takes its branch without
            // animation.
            m_TerminalList.ForEach(terminal => terminal.Hide());

            // The per-frame check is registered only after every Setup has finished, so no screen
            // is shown before it is ready. A request made earlier stays in NextMode until this
            // check starts.
            this.UpdateAsObservable()
                .Subscribe(_ =>
                {
                    if (this.NextMode != eTerminalMenu.MAX)
                    {
                        this.ChangeTerminalMode();
                    }
                })
                .AddTo(this);

            eTerminalMenu mainMenu = eTerminalMenu.TOP;
            eSubMode subMode = eSubMode.TOP_MAIN;

            switch(GameDataManager.Instance.TerminalMode)
            {
                case GameDataManager.eTerminalMode.TOP_MAIN:        { mainMenu = eTerminalMenu.TOP;         subMode = eSubMode.TOP_MAIN;    } break;
                case GameDataManager.eTerminalMode.PLAYER_FILE:     { mainMenu = eTerminalMenu.PLAYER_FILE; subMode = eSubMode.TOP_MAIN;    } break;
                case GameDataManager.eTerminalMode.RANKING_AGENT:
                case GameDataManager.eTerminalMode.RANKING_WIN:
                case GameDataManager.eTerminalMode.RANKING_CARD:
                case GameDataManager.eTerminalMode.RANKING_JOKER:
                {
                    // The four ranking modes map to eSubMode by their offset from RANKING_AGENT,
                    // so both enums must list these entries in the same order. For example, if
                    // RANKING_CARD is declared two after RANKING_AGENT, subMode becomes
                    // RANKING_AGENT + 2.
                    mainMenu = eTerminalMenu.RANKING; subMode = (eSubMode)((int)eSubMode.RANKING_AGENT + ((int)GameDataManager.Instance.TerminalMode - (int)GameDataManager.eTerminalMode.RANKING_AGENT)); 
                }
                break;
                case GameDataManager.eTerminalMode.RANKING_RESULT:  { mainMenu = eTerminalMenu.RANKING; subMode = eSubMode.TOP_MESSAGE; } break;
                case GameDataManager.eTerminalMode.REPLAY_PLAYER:
                case GameDataManager.eTerminalMode.REPLAY_TOP:
                case GameDataManager.eTerminalMode.REPLAY_RANKER:
                case GameDataManager.eTerminalMode.REPLAY_FRIEND:
                {
                    mainMenu = eTerminalMenu.REPLAY;
                    // The replay modes use the same offset mapping from REPLAY_PLAYER onto
                    // eSubMode.REPLAY_PLAYER.
                    subMode = (eSubMode)((int)eSubMode.REPLAY_PLAYER + ((int)GameDataManager.Instance.TerminalMode - (int)GameDataManager.eTerminalMode.REPLAY_PLAYER));
                }
                break;
                // REPLAY_OTHER has no sub-mode of its own and opens the friend replay list.
                case GameDataManager.eTerminalMode.REPLAY_OTHER:    { mainMenu = eTerminalMenu.REPLAY; subMode = eSubMode.REPLAY_FRIEND; } break;
                default:                                            { mainMenu = eTerminalMenu.TOP;         subMode = eSubMode.TOP_MAIN;    } break;
            }

            // The first screen is requested through SetNextMode, so it goes through the same
            // transition path as later changes, including the mask.
            this.SetNextMode(mainMenu, subMode);

            // BGM再生
            SoundObjectManager.Instance.PlayBGM("bgm_023", true);

            // フェードを開ける
            FadeManager.Instance.FadeIn(0.2f, null);
        }

        /// <summary>
        /// 次の状態をセット
        /// </summary>
        /// <param name="i_next">モード値</param>
        /// <param name="i_sub">サブ画面のモード値</param>
        public void SetNextMode(eTerminalMenu i_next, eSubMode i_sub)
        {
            // MAX is reserved to mean "no request", so passing it is ignored.
            if (i_next == eTerminalMenu.MAX) return;

            // While a request is pending, later ones are dropped rather than replacing it. Several
            // presses within one frame therefore produce a single transition.
            if (this.NextMode != eTerminalMenu.MAX)
            {
                return;
            }

            this.NextMode = i_next;
            this.SubMode = i_sub;

            // The mask blocks input until ChangeTerminalMode shows the next screen. On EXIT it is
            // never lowered before the scene loads.
            m_Mask.SetActive(true);
        }

        /// <summary>
        /// ターミナルの状態を遷移させる
        /// nextの値により次に出す画面を決定する
        /// </summary>
        private void ChangeTerminalMode()
        {
            // NextMode is cleared first so the per-frame check does not run again. It also means
            // SetNextMode accepts a new request while the out animation below is still playing.
            this.PrevMode = this.CurrentMode;
            this.CurrentMode = this.NextMode;
            this.NextMode = eTerminalMenu.MAX;

            Debug.Log("ChangeTerminalMode()");

            // 終了状態
            if (this.CurrentMode == eTerminalMenu.EXIT)
            {
                // フェードを掛けて完了次第トップメニューへ遷移
                FadeManager.Instance.FadeOut(0.2f, () => {
                    // The TopMenu scene load starts only in the fade-out completion callback, so
                    // it begins after the screen is fully faded.
                    SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene("TopMenu", false).Subscribe().AddTo(this);
                });
            }
            // アニメーションを掛ける必要がある
            else if (m_TerminalList[(int)this.PrevMode].gameObject.activeSelf)
            {
                // The previous screen is still visible in this branch, so it plays its out
                // animation. WaitAnimation on its window animator defers hiding it and showing the
                // new screen until that animation ends.
                m_TerminalList[(int)this.PrevMode].Out();
                // 現アニメーションが完了次第次の画面を出す
                Observable.FromCoroutine(
                    () => TerminalUtility.WaitAnimation(m_TerminalList[(int)this.PrevMode].AnimWindow,
                        () => {
                            m_Mask.SetActive(false);
                            // SubMode is assigned before Disp and Initialize so that the new
                            // screen's Initialize sees the requested sub-mode.
                            m_TerminalList[(int)this.CurrentMode].SubMode = this.SubMode;
                            if (this.PrevMode != eTerminalMenu.MAX)
                            {
                                m_TerminalList[(int)this.PrevMode].Hide();                                
                            }
                            m_TerminalList[(int)this.CurrentMode].Disp();
                            // Disp comes before Initialize: it activates the object and rebinds
                            // the back button first.
                            m_TerminalList[(int)this.CurrentMode].Initialize();
                        })
                    ).Subscribe().AddTo(this);
            }
            // アニメーション無しで再生
            else
            {
                // No animation is played here, because the previous screen is already hidden, as
                // on the first display after startup.
                m_Mask.SetActive(false);
                m_TerminalList[(int)this.CurrentMode].SubMode = this.SubMode;
                m_TerminalList[(int)this.CurrentMode].Disp();
                m_TerminalList[(int)this.CurrentMode].Initialize();
            }
        }

        /// <summary>
        /// Toggles the header as well as the footer.
        /// </summary>
        public void SetVisibleFooter(bool isVisible)
        {
            m_Header.SetActive(isVisible);
            m_Footer.SetActive(isVisible);
        }

        /// <summary>
        /// Enables or disables only the friend and option buttons, not the whole footer.
        /// </summary>
        public void SetEnableFooter(bool isEnable)
        {
            m_FriendButton.interactable = isEnable;
            m_OptionButton.interactable = isEnable;
        }

        public void OpenCardDetail(int i_CardId)
        {
            // The detail window takes a list of IDs plus the one to show first, so the single ID
            // is wrapped in a one-item list.
            List<int> ids = new List<int>();
            ids.Add(i_CardId);

            CallCardDetailWindow callDetail = GetComponent<CallCardDetailWindow>();
            // Uses the CallCardDetailWindow component on this same GameObject and opens the window
            // under this canvas. Both completion callbacks only log.
            Observable.FromCoroutine(() => callDetail.CallCardDetail(ids, ids[0], () => { Debug.Log("CardDetail End"); }, m_Canvas.gameObject)
            ).StartAsCoroutine(_ =>
            {
                Debug.Log("CallCardDetail End");
            });
        }
    }
}
