/*
 * Runs the pack-opening screen as a chain of steps. SetNextSequence reserves a step, and
 * GotoNextSequence runs it through a Goto or Check method, which usually reserves the next step
 * from an animation, timer, dialog or coroutine callback. Opening sends the chosen pack ids to the
 * user pack service and fetches exchange points for dusted cards. Each result becomes a
 * PackItemData with shuffled cards and stones spread over them, and every item is also merged into
 * one summary list. Card packs are then shown in chunks with an omen animation picked by weighted
 * tables, or forced for packs flagged IsTenjou, followed by point conversion, stone gauge and
 * bonus steps. Skip taps share m_MaskAll, m_MaskAction and two disposables, which
 * RemoveSkipPhaseEvent cancels so an interrupted step cannot also finish on its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UniRx;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.StaticData.Types;
using Alralin.Modules.Managers;
using Alralin.Modules.Inventory;
using Alralin.Modules.Inventory.Data;
using Alralin.Modules.StaticData.Data;
using DeckEdit;
using UserDataManager = Alralin.Modules.Managers.UserDataManager;
using General;
using Mission;

namespace PackOpen
{
    /// <summary>
    /// Keeps all screen state in fields so the many asynchronous callbacks below can read it and
    /// advance it. Most references are filled once in Start, and later methods use them without
    /// null checks.
    /// </summary>
    public class PackOpenController : SingletonMonoBehaviour<PackOpenController>
    {
        /// <summary>
        /// Start searches the canvas's "Base" child for every UI part. The canvas object is also
        /// passed as the parent when a card detail window is opened.
        /// </summary>
        [SerializeField, Tooltip("キャンバス")]
        private Canvas m_Canvas;

        /// <summary>
        /// Wired in Start. SetInteractiveFooter also reads its interactable flag to tell whether
        /// the footer state has actually changed.
        /// </summary>
        [SerializeField, Tooltip("戻るボタン")]
        private Button m_BackButton = null;

        /// <summary>
        /// These references are looked up by child path in Start rather than serialized. A path
        /// that no longer exists in the hierarchy leaves the field null.
        /// </summary>
        private FooterController m_FooterController;
        private Button m_FriendButton;
        private Button m_OptionButton;
        private ToggleGroup m_ToggleGroup;
        private Button m_AllOpenButton;
        private Button m_SkipButton;
        private Animator m_ListAnim;
        private GameObject m_EffectBase;

        /// <summary>
        /// Panel controllers, also exposed to other code through the read-only properties below.
        /// </summary>
        private PackListController m_PackList;
        private CardListController m_CardList;
        private ConvertPointWindow m_ConvertWindow;
        private PackOpenStoneGauge m_StoneGauge;
        private PackBonusDialog m_BonusDialog;

        /// <summary>
        /// Shows "n of total" while packs open in OPEN_BUNCH or OPEN_ALL mode. It is hidden again
        /// whenever the pack list is rebuilt.
        /// </summary>
        private GameObject m_OpenCountBase;
        private Text m_OpenCountText;

        private GameObject m_Background;
        /// <summary>
        /// Header and footer masks are switched by SetSkipCardWait while the screen waits for a
        /// tap. m_MaskAll covers the screen during skip-controlled phases.
        /// </summary>
        private GameObject m_MaskHeader;
        private GameObject m_MaskFooter;
        private GameObject m_MaskFooterSkip;
        private GameObject m_MaskAll;

        /// <summary>
        /// Omen prefabs. The ProcessOmen coroutines instantiate them under m_EffectBase and destroy
        /// each one once its animator reports the end of layer 0.
        /// </summary>
        [SerializeField, Tooltip("ぷちアクティス")]
        private GameObject m_AnimActis;
        [SerializeField, Tooltip("単体マネキーニャ")]
        private GameObject m_AnimManeki;
        [SerializeField, Tooltip("全体マネキーニャ")]
        private GameObject m_AnimManekiAll;
        [SerializeField, Tooltip("マーヤ")]
        private GameObject m_AnimMaya;
        [SerializeField, Tooltip("アリアン")]
        private GameObject m_AnimArian;
        [SerializeField, Tooltip("回転演出")]
        private GameObject m_AnimSpinOmen;
        [SerializeField, Tooltip("フラッシュ演出")]
        private GameObject m_AnimFlash;

        [SerializeField, Tooltip("フォイルデータ")]
        private GameObject m_FoilPrefab;

        /// <summary>
        /// Step reserved for the next GotoNextSequence call. SetNextSequence writes it, subject to
        /// its guards, and GotoNextSequence consumes it and resets it to NONE.
        /// </summary>
        private ePackOpenSequence m_NextSequence;

        /// <summary>
        /// Zero-based positions in the open order of packs flagged IsTenjou. CreateTenjouInfo
        /// builds the list, and LotteryCharacterNotice compares each entry with m_OpenCount to
        /// force the ARIAN notice.
        /// </summary>
        private List<int> packLocationsWithLimit = new List<int>();

        /// <summary>
        /// Handles to the running omen, timer and spin observables. RemoveSkipPhaseEvent disposes
        /// them so a skipped step stops before it can reserve or dispatch anything. Nested
        /// subscriptions overwrite m_OmenDisposable, so it holds only the latest stage.
        /// </summary>
        private IDisposable m_OmenDisposable;
        private IDisposable m_SpinDisposable;

        /// <summary>
        /// IsEnableCardBGEvent gates OnClickGotoNext. IsEnableMaskEvent gates OnClickSkipEvent, and
        /// m_MaskAction is the handler that a skip tap runs.
        /// </summary>
        private bool IsEnableCardBGEvent = false;
        private bool IsEnableMaskEvent = false;
        private UnityAction m_MaskAction;

        /// <summary>
        /// m_Toggles holds the single-open toggle at index 0 and the group-open toggle at index 1,
        /// in the order Start adds them.
        /// </summary>
        private int m_ActiveOpenMode;
        private List<Toggle> m_Toggles = new List<Toggle>();

        /// <summary>
        /// Server results for one open request, in the same order as the id list that was sent.
        /// m_OpenPackCount is how many ids were sent after the OPEN_COUNT_MAX cap.
        /// </summary>
        private List<IUserPackOpenResult> m_OpenResultList;
        private int m_OpenPackCount;

        /// <summary>
        /// m_OpenCount counts the card packs set up so far in this run. m_TenjouCount is the index
        /// of the next unused entry in packLocationsWithLimit.
        /// </summary>
        private int m_OpenCount;
        private int m_TenjouCount;

        /// <summary>
        /// One entry per owned pack id, with count holding how many packs of that id the user owns,
        /// sorted by SortID. SetupPackDataList rebuilds it.
        /// </summary>
        public List<PackData> m_PackDataList = new List<PackData>();
        public PackListController PackList
        {
            get { return m_PackList; }
        }

        public CardListController CardList
        {
            get { return m_CardList; }
        }
        public ConvertPointWindow ConvertWindow
        {
            get { return m_ConvertWindow; }
        }
        public PackOpenStoneGauge StoneGauge
        {
            get { return m_StoneGauge; }
        }

        public PackBonusDialog BonusDialog
        {
            get { return m_BonusDialog; }
        }

        /// <summary>
        /// The step last run by GotoNextSequence. SetNextSequence reads it to reject transitions
        /// out of the skip fade steps.
        /// </summary>
        private ePackOpenSequence CurrentSequence { get; set; }

        /// <summary>
        /// 次のシーケンスを設定
        /// </summary>
        /// <param name="i_sequence">I_sequence.</param>
        public void SetNextSequence(ePackOpenSequence i_sequence)
        {
            // Once SKIP_FADE_OUT is reserved, later requests are dropped until GotoNextSequence
            // consumes it. While SKIP_FADE_OUT is current, only SKIP_FADE_IN may be reserved, and
            // while SKIP_FADE_IN is current, only OBTAIN_LIST. For example, reserving CARD_WAIT
            // during SKIP_FADE_IN is only logged.
            if (m_NextSequence == ePackOpenSequence.SKIP_FADE_OUT)
            {
                Debug.Log("SetNextSequence : FadeOut Now.");
                return;
            }
            else if (CurrentSequence == ePackOpenSequence.SKIP_FADE_OUT && i_sequence != ePackOpenSequence.SKIP_FADE_IN)
            {
                Debug.Log("SetNextSequence : FadeOut to FadeIn.");
                return;
            }
            else if (CurrentSequence == ePackOpenSequence.SKIP_FADE_IN && i_sequence != ePackOpenSequence.OBTAIN_LIST)
            {
                Debug.Log("SetNextSequence : FadeIn to ObtainList.");
                return;
            }
            // Otherwise the request replaces any reservation that has not been consumed yet.
            m_NextSequence = i_sequence;
        }

        /// <summary>
        /// Set to OPEN_ALL by OnClickAllOpen, or to OPEN_SINGLE or OPEN_BUNCH by OnSelectOpenMode
        /// from the active toggle.
        /// </summary>
        public eOpenMode OpenMode { get; set; }

        public bool IsOpenTypeBunch()
        {
            // OPEN_BUNCH and OPEN_ALL both count here. The result decides whether the skip button
            // appears in GotoWipeOut and whether a finished run ends at the summary dialog or
            // returns to the pack list.
            return OpenMode != eOpenMode.OPEN_SINGLE;
        }

        /// <summary>
        /// Pack id used by OPEN_SINGLE and OPEN_BUNCH. Start and the open-all button set it to -1.
        /// </summary>
        public int OpenPackId { get; set; }

        /// <summary>
        /// Chosen for each card pack in SetupOpenCardPack, and read when GotoCardListIn picks the
        /// omen coroutine.
        /// </summary>
        private eCharacterNotice CharacterNoticeId { get; set; }

        private eOmenPattern OmenId { get; set; }

        /// <summary>
        /// The card the omen points at and its index in the pack's item list (-1 for packs of more
        /// than 8 items). CardSpinNoticeCount is 0 to 3 and picks the spin animation.
        /// </summary>
        private IUserCard CharacterNoticeCard { get; set; }
        private int CharacterNoticeCardIndex { get; set; }
        private int CardSpinNoticeCount { get; set; }

        // リザルト
        private List<PackItemData> m_ObtainDataList = new List<PackItemData>();
        /// <summary>
        /// Pack currently being shown. It is taken from the front of m_ObtainDataList, and its
        /// ItemList shrinks as chunks are displayed.
        /// </summary>
        private PackItemData m_ProcessPackData;

        // カード一覧
        private List<ObtainItemData> m_ProcessItemList = new List<ObtainItemData>();
        //　ボーナスアイテム
        private List<ObtainItemData> m_BonusItemList = new List<ObtainItemData>();
        // 交換残量
        public int m_PresentRP { get; set; }
        /// <summary>
        /// Total dust exchange points over all results of one run, shown in the summary dialog.
        /// m_PresentRP is the running balance shown by conversion windows and is reset from the
        /// user's RP at the pack list.
        /// </summary>
        private int m_ConvertTotalRP = 0;

        // 獲得アイテム情報
        private List<ObtainItemInfo> m_ObtainItemList = new List<ObtainItemInfo>();

        // カードレアリティソートID
        private static List<CardRarity> SortCardRarity = new List<CardRarity>
        {
            CardRarity.LR,
            CardRarity.SR,
            CardRarity.VR,
            CardRarity.R,
            CardRarity.UC,
            CardRarity.C,
            CardRarity.PR
        };

        /// <summary>
        /// Only holds ids present in the current open list. Each id maps to the user's pack
        /// instances in UserPacks.Packs order, so CreateTenjouInfo can take the i-th instance of an
        /// id.
        /// </summary>
        private Dictionary<int, List<IUserPack>> packsForOpening = new Dictionary<int, List<IUserPack>>();

        /// <summary>
        /// Dust exchange points keyed by card art id, replaced on each ConnectGetRP success.
        /// GetDustRP returns 0 for an id that is not in the map.
        /// </summary>
        private Dictionary<int, CardRP> CardRPList = new Dictionary<int, CardRP>();

        /// <summary>
        /// 開始処理
        /// </summary>
        void Start()
        {
            // BGM
            SoundObjectManager.Instance.PlayBGM("bgm_021", true, null);

            // Every lookup below is relative to this Base transform. If an object in the scene
            // hierarchy is renamed, the matching field simply stays null.
            Transform baseRoot = m_Canvas.transform.Find ("Base");
            Transform target = null;

            // フッター制御優先取得
            target = baseRoot.transform.FindChild("Footer/FooterUI");
            if ( target != null )
            {
                m_FooterController = target.SafeGetComponent<FooterController>();
            }

            target = baseRoot.transform.FindChild("PackOpen_all/Common/BtnFriend");
            if (target != null)
            {
                m_FriendButton = target.SafeGetComponent<Button>();
            }

            target = baseRoot.transform.FindChild("PackOpen_all/Common/BtnSettings");
            if ( target != null )
            {
                m_OptionButton = target.SafeGetComponent<Button>();
            }

            // トグルグループ取得
            target = baseRoot.transform.FindChild("PackOpen_all/window/Toggle");
            if (target != null)
            {
                m_ToggleGroup = target.SafeGetComponent<ToggleGroup>();
                // The indexes matter: index 0 must be SingleButton and index 1 GroupButton,
                // because the interactable wiring further down addresses them by position.
                m_Toggles.Add(m_ToggleGroup.transform.FindChild("SingleButton").SafeGetComponent<Toggle>());
                m_Toggles.Add(m_ToggleGroup.transform.FindChild("GroupButton").SafeGetComponent<Toggle>());
            }

            // 一括開封実行ボタン取得
            target = baseRoot.transform.FindChild("AllOpenButtonBase/AllButton");
            if (target != null)
            {
                m_AllOpenButton = target.SafeGetComponent<Button>();
            }

            // スキップボタン取得
            target = baseRoot.transform.FindChild("SkipButtonBase/SkipButton");
            if (target != null)
            {
                m_SkipButton = target.SafeGetComponent<Button>();
            }

            // パック開封リスト制御取得
            target = baseRoot.transform.FindChild("PackOpen_all");
            if (target != null)
            {
                m_ListAnim = target.SafeGetComponent<Animator>();
            }

            // エフェクトベース
            target = baseRoot.transform.FindChild("EffectBase");
            if (target != null)
            {
                m_EffectBase = target.gameObject;
            }

            // パックリスト取得
            target = baseRoot.transform.FindChild("PackOpen_all/window/PackList");
            if (target != null)
            {
                m_PackList = target.SafeGetComponent<PackListController>();
            }

            // カードリスト取得
            target = baseRoot.transform.FindChild("PackOpen_all/window/CardList");
            if (target != null)
            {
                m_CardList = target.SafeGetComponent<CardListController>();
            }

            // 交換ポイント獲得ウィンドウ取得
            target = baseRoot.transform.FindChild("ConvertWindow");
            if (target != null)
            {
                m_ConvertWindow = target.SafeGetComponent<ConvertPointWindow>();
            }

            // ストーンゲージ取得
            target = baseRoot.transform.FindChild("PackOpen_all/StoneGauge");
            if (target != null)
            {
                m_StoneGauge = target.SafeGetComponent<PackOpenStoneGauge>();
            }

            // ボーナスダイアログ取得
            target = baseRoot.transform.FindChild("PackBonusDialog");
            if (target != null)
            {
                m_BonusDialog = target.SafeGetComponent<PackBonusDialog>();
            }

            // 開封カウント
            target = baseRoot.transform.FindChild("PackOpen_all/Header/PackOpen_countBase");
            if (target != null)
            {
                this.m_OpenCountBase = target.gameObject;
                // The count label is a child of the count base, so it is found only when the base
                // exists.
                this.m_OpenCountText = this.m_OpenCountBase.transform.FindChild("PackOpen_count").SafeGetComponent<Text>();
            }

            // 背景
            target = baseRoot.transform.FindChild("PackOpen_all/window/window_base");
            if (target != null)
            {
                m_Background = target.gameObject;
            }

            // スキップ時マスクヘッダー
            target = baseRoot.transform.FindChild("MaskHeader");
            if (target != null)
            {
                m_MaskHeader = target.gameObject;
            }

            // スキップ時マスクフッター
            target = baseRoot.transform.FindChild("MaskFooter");
            if (target != null)
            {
                m_MaskFooter = target.gameObject;
            }

            // スキップ時マスクフッター（スキップボタン用）
            target = baseRoot.transform.FindChild("MaskFooterNonSkip");
            if (target != null)
            {
                m_MaskFooterSkip = target.gameObject;
            }

            // 全体マスク
            target = baseRoot.transform.FindChild("MaskAll");
            if (target != null)
            {
                m_MaskAll = target.gameObject;
            }

            // 戻るボタン
            m_BackButton.OnClickAsObservable().Subscribe(_ =>
            {
                // The footer is disabled first so no other button can start a step during the 0.2
                // s fade. GotoNextScene runs as the fade-out's completion callback.
                SetInteractiveFooter(false);
                SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(0.2f, GotoNextScene);
            });

            // 一括開封ボタン
            m_AllOpenButton.OnClickAsObservable().Subscribe(_ =>
            {
                // 一括開封モードへ
                OpenPackId = -1;
                // Open-all does not use a selected pack, so the id is cleared before
                // OnClickAllOpen switches the mode and asks for confirmation.
                OnClickAllOpen();
            }).AddTo(this);

            // スキップボタン
            m_SkipButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnClickSkip();
            }).AddTo(this);

            // フッター制御
            m_FooterController.Initialize(false);

            // トグル設定
            m_Toggles[0].OnValueChangedAsObservable().SubscribeToInteractable(m_Toggles[1]).AddTo(this);
            // With the previous line, each toggle's isOn value drives the other toggle's
            // interactable flag, so the selected option cannot be tapped again while the other one
            // stays available.
            m_Toggles[1].OnValueChangedAsObservable().SubscribeToInteractable(m_Toggles[0]).AddTo(this);
            // 初期設定は、まとめて開封
            m_Toggles[0].interactable = false;
            m_Toggles[1].interactable = true;
            m_ActiveOpenMode = 1;

            // 現在のシーケンスを初期化
            CurrentSequence = ePackOpenSequence.NONE;
            // CurrentSequence was just set to NONE, so the only guard that could block this is a
            // pending SKIP_FADE_OUT reservation.
            SetNextSequence(ePackOpenSequence.NONE);

            CharacterNoticeId = eCharacterNotice.NONE;
            OmenId = eOmenPattern.NONE;

            OpenPackId = -1;

            CharacterNoticeCard = null;

            // リザルトリスト初期化
            m_ObtainDataList.Clear();

            // カードリスト初期化
            m_ProcessItemList.Clear();

            //　ボーナスアイテム初期化
            m_BonusItemList.Clear();

            // 開いたアイテム情報をクリア
            m_ObtainItemList.Clear();
            m_ConvertTotalRP = 0;

            // ストーン所持数を現在のストーン所持数に設定
            m_StoneGauge.SetStone(UserDataManager.Instance.User.Stone);

            // 開封カウント非表示
            m_OpenCountBase.SetActive(false);

            // The fade-in is not awaited. The pack list step starts on the same frame, and its
            // window animation plays behind the fade.
            SingletonMonoBehaviour<FadeManager>.Instance.FadeIn(0.2f, null);

            // First dispatch. Every later step is chained from callbacks started by GotoPackList.
            SetNextSequence(ePackOpenSequence.PACK_LIST);
            GotoNextSequence();
        }

        public IEnumerator Initialize()
        {
            // Finishes immediately without doing any work, because Start performs all setup.
            yield break;
        }

        public void GotoNextScene()
        {
            // The load is subscribed with AddTo(this), so it is tied to this component's lifetime.
            SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene("TopMenu", false).Subscribe().AddTo(this);
        }

        /// <summary>
        /// フェードアウト
        /// </summary>
        /// <returns>The out.</returns>
        private IEnumerator FadeOut()
        {
            // フェードアウト
            SingletonMonoBehaviour<FadeManager>.Instance.SetColor(UnityEx.CreateColor(0, 0, 0, 0));
            // The colour is set to transparent black before fading out over 0.2 s.
            SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(0.2f, null);
            // Polls FadeManager once per frame so that code yielding on this coroutine resumes
            // only after the screen is covered.
            while (SingletonMonoBehaviour<FadeManager>.Instance.IsFadeEnd() == false)
            {
                yield return null;
            }
        }

        #region シーケンス遷移
        /// <summary>
        /// パックリスト
        /// </summary>
        private void GotoPackList()
        {
            // Marks no opening in progress. PackOpen sets the flag true once server results
            // arrive, and it is cleared again here on the way back.
            GameDataManager.SaveCloseApplicationSupportStatus(CloseApplicationSupport.Status.PACK_OPEN, false);

            SwitchSkipButton(false);
            SetInteractiveFooter(false);

            // Hides every panel, the tap masks and the open count, and cancels leftover skip state
            // from a previous run before the list is rebuilt.
            m_PackList.gameObject.SetActive(false);
            m_CardList.gameObject.SetActive(false);
            m_ConvertWindow.gameObject.SetActive(false);
            m_BonusDialog.gameObject.SetActive(false);
            SetSkipCardWait(false);
            RemoveSkipPhaseEvent();
            m_OpenCountBase.SetActive(false);

            // Rebuilds m_PackDataList from the packs the user owns now, so packs just opened are
            // no longer listed.
            SetupPackDataList();

            // Covers the screen without a skip handler while the window-in animation plays.
            SetSkipPhaseEvent(null, true, false);

            // Restarts the running exchange-point balance from the user's stored RP for the next
            // run.
            m_PresentRP = UserDataManager.Instance.User.Rp;
            // Everything in the callback waits until WINDOW_IN has finished on the list animator.
            m_ListAnim.Play(PackOpenDefine.ANIM_NAME_LIST[(int)eLIST_ANIM_TYPE.WINDOW_IN]);
            Observable.FromCoroutine(() => PackOpenUtility.WaitAnimation(m_ListAnim, () =>
            {
                SetInteractiveFooter(true);

                SwitchSkipButton(false);
                // Removes the full-screen mask, which was set only for the duration of the
                // animation.
                SetSkipPhaseEvent(null, false, false);

                // Open-all is enabled only when at least one pack is owned.
                m_AllOpenButton.interactable = (m_PackDataList.Count > 0);
                // While the tutorial is unfinished, the tutorial manager takes over. If the
                // open-start stage is done but open-after is not, it receives an action that
                // re-enters the pack list and then clears itself.
                if( !SingletonMonoBehaviour<PackOpenTutorialManager>.Instance.IsFinishTutorial() )
                {
                    if( SingletonMonoBehaviour<PackOpenTutorialManager>.Instance.IsFinishOpenStart() && !SingletonMonoBehaviour<PackOpenTutorialManager>.Instance.IsFinishOpenAfter())
                    {
                        SingletonMonoBehaviour<PackOpenTutorialManager>.Instance.SetAction(
                        ()=>
                        {
                            SetNextSequence(ePackOpenSequence.PACK_LIST);
                            GotoNextSequence();
                            SingletonMonoBehaviour<PackOpenTutorialManager>.Instance.SetAction(null);

                        }
                        );
                    }
                    SingletonMonoBehaviour<PackOpenTutorialManager>.Instance.Initialize();
                    
                }else if (SingletonMonoBehaviour<MissionManager>.Instance.IsCompletedMission())
                {
                    // Blocks the list while the mission dialog is shown. After the dialog is
                    // confirmed, the window plays out and the pack list step runs again, which
                    // repeats this check.
                    SetSkipPhaseEvent(null, true, false);

                    {
                        MissionDialogController missionDialog = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogMission;

                        // 達成時決定処理
                        missionDialog.SetAction(null, () =>
                        {
                            // WINDOW_OUT must finish before PACK_LIST re-runs, because
                            // GotoPackList immediately plays WINDOW_IN on the same animator.
                            m_ListAnim.Play(PackOpenDefine.ANIM_NAME_LIST[(int)eLIST_ANIM_TYPE.WINDOW_OUT]);
                            Observable.FromCoroutine(() => PackOpenUtility.WaitAnimation(m_ListAnim, () =>
                            {
                                m_PackList.gameObject.SetActive(false);
                                m_CardList.gameObject.SetActive(false);

                                SetNextSequence(ePackOpenSequence.PACK_LIST);
                                GotoNextSequence();
                            })).Subscribe().AddTo(this);
                        });

                        missionDialog.OpenMissionWindow();
                    }
                }

            })).Subscribe().AddTo(this);
        }

        private void GotoInitialize()
        {
            // Puts the list controls back: footer enabled, open-all visible, skip container
            // hidden, result windows closed and stone gauge shown. SwitchSkipButton(false) already
            // hides the skip container, and the next line does it again.
            SetInteractiveFooter(true);

            SwitchSkipButton(false);

            m_SkipButton.transform.parent.gameObject.SetActive(false);
            m_ConvertWindow.gameObject.SetActive(false);
            m_BonusDialog.gameObject.SetActive(false);
            m_StoneGauge.gameObject.SetActive(true);
        }

        /// <summary>
        /// 確認ダイアログ
        /// </summary>
        private void GotoConfirmDialog()
        {
            Debug.Log("PackOpenController : GotoConfirmDialog");

            // A shared select dialog from CommonDialogManager. Its text and action are overwritten
            // on each use.
            CommonDialogSelect dialog = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogSelect;

            // 一括開封
            if (OpenMode == eOpenMode.OPEN_ALL)
            {
                dialog.SetInfo("パック開封", "すべてのパックをまとめて開封します。\nよろしいですか？", TextAnchor.MiddleCenter);
            }
            // 通常開封
            else
            {
                dialog.SetInfo("パック開封", "選んだパックをまとめて開封します。\nよろしいですか？", TextAnchor.MiddleCenter);
            }

            // 決定処理設定
            dialog.SetAction(null, () =>
            {
                // Only Yes moves on. After No, CurrentSequence stays PACK_CONFIRM_DIALOG with
                // nothing reserved, and the list screen remains usable.
                if (dialog.IsYes)
                {
                    // 接続を開始
                    SetNextSequence(ePackOpenSequence.PACK_OPEN_CONNECT);
                    GotoNextSequence();
                }
            });

            dialog.Open(CommonDialogSelect.ButtonType.YES_NO);
        }

        /// <summary>
        /// パック開封接続開始
        /// </summary>
        private void GotoConnection()
        {
            Debug.Log("PackOpenController : GotoConnection");

            // Covers the screen with no skip handler for the whole network exchange.
            SetSkipPhaseEvent(null, true, false);
            // The coroutine runs under an observable tied to this component, so it stops if the
            // object is destroyed.
            Observable.FromCoroutine(() => StartPackOpen()).Subscribe().AddTo(this);
        }

        private IEnumerator StartPackOpen()
        {
            // The callback given here only logs an exception when one is non-null.
            yield return StartCoroutine(PackOpen((textError) =>
            {
                if (textError != null)
                {
                    Debug.Log(textError);
                }
            }));
        }

        private IEnumerator PackOpen(System.Action<Exception> callback)
        {
            // The service callbacks set this flag, and the loop below polls it once per frame.
            bool isFinished = false;

            List<int> idList = new List<int>();

            // Cleared first so that a null value after the wait means no usable result arrived.
            this.m_OpenResultList = null;

            SingletonMonoBehaviour<LoadingWindowManager>.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);

            this.m_OpenPackCount = 0;

            // Builds one id per pack to open, capped at OPEN_COUNT_MAX. With a cap of 10 and an
            // OPEN_ALL list of six A packs then seven B packs, idList would be six A entries
            // followed by four B entries.
            switch (OpenMode)
            {
                case eOpenMode.OPEN_SINGLE:
                    {
                        // パック数取得
                        PackData data = m_PackDataList.Find(pack => pack.id == OpenPackId);
                        // Single mode sends exactly one copy of the selected pack.
                        idList.Add(OpenPackId);
                        this.m_OpenPackCount = 1;
                    }

                    break;
                case eOpenMode.OPEN_BUNCH:
                    {
                        // パック数取得
                        PackData data = m_PackDataList.Find(pack => pack.id == OpenPackId);

                        // Bunch mode repeats the selected id once per owned copy, up to the cap.
                        for (int j = 0; j < data.count; j++)
                        {
                            if (this.m_OpenPackCount >= PackOpenDefine.OPEN_COUNT_MAX)
                            {
                                break;
                            }
                            idList.Add(OpenPackId);
                            this.m_OpenPackCount++;
                        }
                    }

                    break;
                case eOpenMode.OPEN_ALL:

                    // OPEN_ALL walks m_PackDataList in its SortID order. GotoConnectFinish walks
                    // the same order to pair each result with its pack.
                    for (int i = 0; i < m_PackDataList.Count; i++)
                    {
                        PackData data = m_PackDataList[i];

                        for (int j = 0; j < data.count; j++)
                        {
                            if (this.m_OpenPackCount >= PackOpenDefine.OPEN_COUNT_MAX)
                            {
                                break;
                            }
                            idList.Add(data.id);
                            this.m_OpenPackCount++;
                        }

                        // The inner break only leaves one pack's loop, so this check stops the
                        // outer walk as well.
                        if (this.m_OpenPackCount >= PackOpenDefine.OPEN_COUNT_MAX)
                        {
                            break;
                        }
                    }
                    break;
            }



            // Both structures are rebuilt for each request, so positions from an earlier run
            // cannot carry over.
            this.packsForOpening.Clear();
            this.packLocationsWithLimit.Clear();

            // Must run before the open call, because it reads the user's pack instances as they
            // are before opening.
            this.CreateTenjouInfo(idList);

            UserDataManager.Instance.UserPacks.Open(
                idList,
                    (result, ex) =>
                    {
                        // An error on the ignore list ends the wait with no results, so the pack
                        // list is shown again. Any other error is passed to the network error
                        // handler, and isFinished is not set on this path.
                        if (ex != null)
                        {
                            if (SingletonMonoBehaviour<ErrorLogging>.Instance.IsIgnoreError(ex.Message))
                            {
                                isFinished = true;
                            }
                            else
                            {
                                SingletonMonoBehaviour<ErrorLogging>.Instance.OnNetworkErrorFromErrorList(ex.Message);
                            }
                        }
                        else
                        {
                            // Results are stored before the RP request. Completion is signalled
                            // only after ConnectGetRP succeeds, so SetCardList can read dust
                            // points from CardRPList.
                            this.m_OpenResultList = result;

                            ConnectGetRP(result, Exception =>
                            {
                                if (Exception != null)
                                {
                                    SingletonMonoBehaviour<ErrorLogging>.Instance.OnNetworkErrorFromErrorList(Exception.Message);
                                }
                                else
                                {
                                    isFinished = true;
                                }
                            });
                        }
                    }
            );

            // Yields one frame per check until a callback sets isFinished.
            while (!isFinished)
            {
                yield return null;
            }

            // No results: close the loading window and go back to the pack list.
            if (this.m_OpenResultList == null)
            {
                SingletonMonoBehaviour<LoadingWindowManager>.Instance.Close();
                SetNextSequence(ePackOpenSequence.PACK_LIST);
                GotoNextSequence();
                yield break;
            }

            // Results are now held locally, so the pack-open status is saved as in progress until
            // GotoPackList clears it.
            GameDataManager.SaveCloseApplicationSupportStatus(CloseApplicationSupport.Status.PACK_OPEN, true);

            SingletonMonoBehaviour<LoadingWindowManager>.Instance.Close();

            // Waits one frame after closing the loading window before building the results.
            yield return null;
            // In a Unity coroutine, yielding an IEnumerator runs it to completion as a nested
            // coroutine.
            yield return GotoConnectFinish();
        }

        private void CreateTenjouInfo(List<int> i_PackIdList)
        {
            // Groups the user's pack instances by id, keeping only ids that appear in the list
            // being opened.
            foreach (IUserPack pack in UserDataManager.Instance.UserPacks.Packs)
            {
                if (i_PackIdList.Contains(pack.PackId))
                {
                    if (!this.packsForOpening.ContainsKey(pack.PackId))
                    {
                        this.packsForOpening.Add(pack.PackId, new List<IUserPack>());
                    }

                    this.packsForOpening[pack.PackId].Add(pack);
                }
            }

            // Counts how many entries of each id have been seen, so the k-th open entry maps to
            // the next unused instance of that id. With idList [5,5,7], id 5 instances [a,
            // b(flagged)] and id 7 [c(flagged)], the result is [1,2].
            Dictionary<int, int> usedCounts = new Dictionary<int, int>();
            for (int k = 0; k < i_PackIdList.Count; k++)
            {
                int packId = i_PackIdList[k];
                int i;
                // TryGetValue leaves i at 0 for an id not seen before.
                usedCounts.TryGetValue(packId, out i);
                usedCounts[packId] = i + 1;

                // k is the overall position in the open order; i picks the i-th pack of that id.
                if (this.packsForOpening.ContainsKey(packId) && i < this.packsForOpening[packId].Count)
                {
                    // The bounds check above skips entries that have no matching instance.
                    IUserPack currentPack = this.packsForOpening[packId][i];
                    if (currentPack.IsTenjou)
                    {
                        this.packLocationsWithLimit.Add(k);
                    }
                }
            }
        }

        /// <summary>
        /// 開封結果開始
        /// </summary>
        private IEnumerator GotoConnectFinish()
        {
            Debug.Log("GotoConnectFinish");
            // リザルトリスト初期化
            m_ObtainDataList.Clear();

            // リスト初期化
            m_ObtainItemList.Clear();
            // Per-run counters are reset here, after the results exist and before any pack is set
            // up.
            m_ConvertTotalRP = 0;
            m_OpenCount = 0;
            m_TenjouCount = 0;

            // One generator per run. Each pack receives its own rng.Next() as its shuffle seed.
            System.Random rng = new System.Random();

            // Pairs results with packs in the same order and with the same cap that PackOpen used
            // to build the id list, so result j belongs to the j-th id sent.
            switch (OpenMode)
            {
                case eOpenMode.OPEN_SINGLE:
                    {
                        // パック数取得
                        PackData data = m_PackDataList.Find(pack => pack.id == OpenPackId);
                        Debug.Log(data);

                        // 開封結果作成
                        SetObtainItemData(data, m_OpenResultList[0], rng.Next());
                    }

                    break;
                case eOpenMode.OPEN_BUNCH:
                    {
                        // パック数取得
                        PackData data = m_PackDataList.Find(pack => pack.id == OpenPackId);

                        for (int j = 0; j < data.count; j++)
                        {
                            // Only m_OpenPackCount results exist, so packs beyond the cap are not
                            // built.
                            if (j >= m_OpenPackCount) break;

                            // 開封結果作成
                            SetObtainItemData(data, m_OpenResultList[j], rng.Next());

                        }
                    }

                    break;
                case eOpenMode.OPEN_ALL:

                    int openInstanceCount = 0;
                    for (int i = 0; i < m_PackDataList.Count; i++)
                    {
                        PackData data = m_PackDataList[i];
                        for (int j = 0; j < data.count; j++)
                        {
                            // openInstanceCount indexes m_OpenResultList across all packs in send
                            // order.
                            if (openInstanceCount >= m_OpenPackCount) break;

                            // 開封結果作成
                            SetObtainItemData(data, m_OpenResultList[openInstanceCount++], rng.Next());

                        }
                        if (openInstanceCount >= m_OpenPackCount) break;

                    }
                    break;
            }

            // 重複しているアイテムを削除し、数をまとめる
            Dictionary<string, ObtainItemInfo> tempItemList = new Dictionary<string, ObtainItemInfo>();
            // Merges every card and bonus card of the run into entries keyed by display text. The
            // summary dialog therefore shows each distinct entry once with a count.
            m_ObtainDataList.ForEach(packData =>
            {
                packData.ItemList.ForEach(item =>
                {
                    SetupTempList(tempItemList, item);
                });

                if (packData.BonusItem != null)
                {
                    SetupTempList(tempItemList, packData.BonusItem);
                }
            });

            // The dictionary's order is not relied on, because the list is sorted right after.
            foreach (string key in tempItemList.Keys)
            {
                m_ObtainItemList.Add(tempItemList[key]);
            }

            // Sorts by version (higher first), then foil before non-foil, then by CompareRarity.
            m_ObtainItemList.Sort(ComparePackVersion);

            // In single and bunch modes an other-type pack goes straight to its item dialog
            // without the wipe-out. OPEN_ALL always wipes out first, and GotoWipeOut makes the
            // same check.
            switch (OpenMode)
            {
                case eOpenMode.OPEN_SINGLE:
                case eOpenMode.OPEN_BUNCH:
                    {
                        // その他アイテムのパックなら
                        if (m_ObtainDataList[0].PackData.IsOtherPack())
                        {
                            SetNextSequence(ePackOpenSequence.OTHER_PACK_DIALOG);
                        }
                        else
                        {
                            SetNextSequence(ePackOpenSequence.PACK_WIPE_OUT);
                        }
                    }
                    break;
                case eOpenMode.OPEN_ALL:
                    SetNextSequence(ePackOpenSequence.PACK_WIPE_OUT);
                    break;
            }

            GotoNextSequence();
            yield break;
        }

        private void SetupTempList(Dictionary<string, ObtainItemInfo> i_tempList, ObtainItemData i_item)
        {

            // Lets a pack with no bonus card be passed in without a check at the call site.
            if (i_item == null)
            {
                return;
            }

            // Rarities at or above CardRarity.VR in enum order get a padded rarity tag, plus F for
            // foil. An SR foil named Foo keys as "SRF  Foo", so foil and non-foil copies stay
            // separate, while lower-rarity copies merge by name alone.
            string key = string.Empty;
            // レアリティが3以上ならレアリティ表示
            if (i_item.CardInfo.CardData.Rarity >= CardRarity.VR)
            {
                string rarityText = i_item.CardInfo.CardData.Rarity.ToString() + (i_item.IsFoil ? "F" : string.Empty);
                key = string.Format("{0, -4} {1}", rarityText, i_item.Name);
            }
            else
            {
                key = string.Format("{0}", i_item.Name);
            }

            // A repeated key only raises the count. The first copy's foil flag and version stay on
            // the entry.
            if (i_tempList.ContainsKey(key))
            {
                i_tempList[key].Num++;
            }
            else
            {
                // IsFoil and IsCard are stored as 0 or 1 so the comparers can subtract them.
                ObtainItemInfo info = new ObtainItemInfo();
                info.Name = i_item.Name;
                info.Num = 1;
                info.CardID = i_item.CardInfo.CardId;
                info.Rarity = i_item.CardInfo.CardData.Rarity;
                info.IsFoil = (i_item.IsFoil) ? 1 : 0;
                info.IsCard = 1;
                info.Version = (int)i_item.CardInfo.CardData.DischargeVer;
                i_tempList.Add(key, info);
            }

        }

        private int ComparePackVersion(ObtainItemInfo a, ObtainItemInfo b)
        {
            // Higher Version values come first, because b minus a is negative when a's Version is
            // larger.
            int result = b.Version - a.Version;
            if (result != 0)
            {
                return result;
            }

            return CompareIsFoil(a, b);
        }

        private int CompareIsFoil(ObtainItemInfo a, ObtainItemInfo b)
        {
            // Foil entries (1) come before non-foil entries (0) when versions are equal.
            int result = b.IsFoil - a.IsFoil;
            if (result != 0)
            {
                return result;
            }

            return CompareRarity(a, b);
        }

        private int CompareRarity(ObtainItemInfo a, ObtainItemInfo b)
        {
            // Orders by descending GetRaritySortID. For a = LR (-100) and b = C (-95) it returns
            // 5, so LR is placed after C.
            return GetRaritySortID(b.Rarity) - GetRaritySortID(a.Rarity);

        }
        private int GetRaritySortID(CardRarity r)
        {
            // Listed rarities map into -100 to -94 by their position in SortCardRarity (LR -100 up
            // to PR -94). Any other rarity keeps its enum number.
            return SortCardRarity.Contains(r) ? (-100 + SortCardRarity.IndexOf(r)) : (int)r;
        }

        private int CompareCard(ObtainItemData a, ObtainItemData b)
        {

            int aSortID = GetRaritySortID(a.CardInfo.CardData.Rarity);
            int bSortID = GetRaritySortID(b.CardInfo.CardData.Rarity);
            // Ascending sort ID dominates and card id breaks ties. LR id 500 against SR id 20
            // gives -1 × 100000 + 480 = -99520, so LR comes first.
            return ((aSortID - bSortID) * 10000 * 10) + (a.CardInfo.CardData.CardId - b.CardInfo.CardData.CardId);
        }

        /// <summary>
        /// 一覧画面退場
        /// </summary>
        private void GotoWipeOut()
        {
            Debug.Log("PackOpenController : GotoWipeOut");

            SetInteractiveFooter(false);

            // 一括開封状態なら、スキップボタン表示
            if (IsOpenTypeBunch() == true)
            {
                // Only multi-pack modes offer the skip button during card display.
                SwitchSkipButton(true);
            }

            // アイテム一覧に行くか、パックカードリスト一覧に行くか
            if (m_ObtainDataList[0].PackData.IsOtherPack())
            {
                // Reserved before the animation, so the callback's GotoNextSequence runs it.
                SetNextSequence(ePackOpenSequence.OTHER_PACK_DIALOG);
            }
            else
            {
                SetNextSequence(ePackOpenSequence.CARD_LIST_IN);
            }

            // The footer closes while the list window animates out.
            m_FooterController.PlayCloseAnimation();
            m_ListAnim.Play(PackOpenDefine.ANIM_NAME_LIST[(int)eLIST_ANIM_TYPE.WINDOW_OUT]);
            Observable.FromCoroutine(() => PackOpenUtility.WaitAnimation(m_ListAnim, () =>
            {
                // Clears any skip handler and mask left from the list phase before card display
                // starts.
                RemoveSkipPhaseEvent();
                m_PackList.gameObject.SetActive(false);
                m_CardList.gameObject.SetActive(false);

                // その他アイテムのパックなら実行しない
                if (m_ObtainDataList[0].PackData.IsOtherPack() == false)
                {
                    // 現在処理する内容設定
                    SetupOpenCardPack();
                }

                // For a card pack, SetupOpenCardPack above has already popped the pack, so
                // CARD_LIST_IN has data. GotoOtherItemDialog pops its own pack.
                GotoNextSequence();
            })).Subscribe().AddTo(this);
        }

        /// <summary>
        /// 処理するパック情報取得
        /// </summary>
        private void SetupOpenCardPack()
        {
            // Takes the next pack from the front, so m_ObtainDataList holds only packs still
            // waiting.
            m_ProcessPackData = m_ObtainDataList[0];
            m_ObtainDataList.RemoveAt(0);

            CharacterNoticeCard = null;
            CharacterNoticeId = eCharacterNotice.NONE;
            OmenId = eOmenPattern.NONE;

            // Omen state is reset per pack. LotteryCharacterNotice only replaces a candidate when
            // CharacterNoticeCard starts as null.
            CharacterNoticeCardIndex = 0;
            CardSpinNoticeCount = 0;

            // アイテム個数が8個より多いなら特殊演出無し
            bool isExclusive = false;
            // Packs with more than 8 items get no omen. The skip button is shown, the index is -1,
            // the cards are sorted by CompareCard, and OmenId ends up NONE because the spin count
            // stays 0.
            if (m_ProcessPackData.ItemList.Count > 8)
            {
                SwitchSkipButton(true);
                isExclusive = true;
                CharacterNoticeCardIndex = -1;

                // ソート処理
                m_ProcessPackData.ItemList.Sort(CompareCard);
            }

            // 特殊演出内容抽選
            if (isExclusive == false)
            {
                // Picks the notice card and its character first, because LotterySpinNotice reads
                // the chosen card.
                LotteryCharacterNotice();
                LotterySpinNotice();
            }

            // Incremented after the lottery, so during the lottery m_OpenCount is the zero-based
            // position compared against packLocationsWithLimit.
            m_OpenCount++;
            if (OpenMode != eOpenMode.OPEN_SINGLE)
            {
                this.m_OpenCountBase.SetActive(true);
                // The label shows this pack's number out of all results of the run.
                this.m_OpenCountText.text = PackOpenUtility.GetPackOpenCount(this.m_OpenCount, this.m_OpenResultList.Count);
            }

            // キャラクター演出が無効なパックなら演出なしで上書き
            IPack currentPack = StaticDataManager.Instance.GetPack(this.m_ProcessPackData.PackData.id);
            // Packs whose static data has Character false show no character. Their OmenId is still
            // set below from the spin count, as NONE or NONE_RARE.
            if (!currentPack.Character)
            {
                CharacterNoticeId = eCharacterNotice.NONE;
                OmenId = eOmenPattern.NONE;
            }
            // カード回転演出回数に合わせて処理を分岐
            switch (CharacterNoticeId)
            {
                // NONE, ACTIS and MANEKINYA use their rare pattern when a spin will follow. For
                // example, a VR foil card drawn as ACTIS has a spin count of 1, so it plays
                // ACTIS_RARE. The remaining characters have one pattern each.
                case eCharacterNotice.NONE:
                    OmenId = (CardSpinNoticeCount == 0) ? eOmenPattern.NONE : eOmenPattern.NONE_RARE;
                    break;
                case eCharacterNotice.ACTIS:
                    OmenId = (CardSpinNoticeCount == 0) ? eOmenPattern.ACTIS : eOmenPattern.ACTIS_RARE;
                    break;
                case eCharacterNotice.MANEKINYA:
                    OmenId = (CardSpinNoticeCount == 0) ? eOmenPattern.MANEKI : eOmenPattern.MANEKI_RARE;
                    break;
                case eCharacterNotice.MANEKINYA_ALL:
                    OmenId = eOmenPattern.MANEKI_ALL;
                    break;
                case eCharacterNotice.MAYA:
                    OmenId = eOmenPattern.MAYA;
                    break;
                case eCharacterNotice.ARIAN:
                    OmenId = eOmenPattern.ARIAN;
                    break;

                default:
                    OmenId = eOmenPattern.NONE;
                    break;
            }
        }

        /// <summary>
        /// カードリスト開始
        /// </summary>
        private void GotoCardListIn()
        {
            Debug.Log("PackOpenController : GotoCardListIn");

            // Cleared for each chunk so CheckBonusStone only opens the bonus dialog when this
            // chunk fills the gauge.
            m_StoneGauge.IsCollected = false;

            // 一定数以上は分割して表示する
            List<ObtainItemData> processList = m_ProcessPackData.ItemList;
            // The previous chunk's cards are discarded. OpenCardDetail indexes into this list.
            m_ProcessItemList.Clear();

            int processIndex = 0;
            // Takes at most INTERNAL_COUNT_MAX cards, and RemoveRange below drops them from the
            // pack. With a cap of 10 and 25 items, 10 are shown, 15 remain, and GotoCheckNext
            // returns here for the rest.
            foreach (ObtainItemData data in processList)
            {
                // 処理アイテムにセット
                m_ProcessItemList.Add(data);
                processIndex++;

                if (processIndex >= PackOpenDefine.INTERNAL_COUNT_MAX)
                {
                    break;
                }
            }

            // 既に表示している要素分は削除
            m_ProcessPackData.ItemList.RemoveRange(0, processIndex);

            m_CardList.gameObject.SetActive(true);
            // Card setup runs as its own coroutine, while the observable below waits for it to
            // finish.
            Observable.FromCoroutine(() => m_CardList.Initialize(m_ProcessItemList)).Subscribe().AddTo(this);
            // Stored so that a skip during setup or the CARD_IN animation cancels the chain.
            m_OmenDisposable = Observable.FromCoroutine(() => m_CardList.WaitCardInitialize()).Subscribe(_ =>
            {
                // Cards are shown and animate in while the effect layer stays hidden until the
                // omen starts.
                m_CardList.SetActiveAllCards(true);
                m_ListAnim.Play(PackOpenDefine.ANIM_NAME_LIST[(int)eLIST_ANIM_TYPE.CARD_IN]);
                m_EffectBase.SetActive(false);
                Observable.FromCoroutine(() => PackOpenUtility.WaitAnimation(m_ListAnim, () =>
                {
                    // After INTERVAL_START_EFFECT the skip tap becomes live with SkipOmen, and the
                    // omen for OmenId begins.
                    m_OmenDisposable = Observable.FromCoroutine(() => PackOpenUtility.WaitTime(PackOpenDefine.INTERVAL_START_EFFECT, () =>
                    {
                        SetSkipPhaseEvent(SkipOmen, true, true);

                        m_EffectBase.SetActive(true);
                        // 最背面にする処理が飛ぶので追加
                        m_EffectBase.transform.SetAsLastSibling();
                        // Each pattern ends by reserving CARD_WAIT and dispatching, unless a skip
                        // disposes it first.
                        switch (OmenId)
                        {
                            case eOmenPattern.NONE:
                                StartOmenNone();
                                break;
                            case eOmenPattern.NONE_RARE:
                                StartOmenNoneRare();
                                break;
                            case eOmenPattern.ACTIS:
                                StartOmenActis();
                                break;
                            case eOmenPattern.ACTIS_RARE:
                                StartOmenActisRare();
                                break;
                            case eOmenPattern.MANEKI:
                                StartOmenManeki();
                                break;
                            case eOmenPattern.MANEKI_RARE:
                                StartOmenManekiRare();
                                break;
                            case eOmenPattern.MANEKI_ALL:
                                StartOmenManekiAll();
                                break;
                            case eOmenPattern.MAYA:
                                StartOmenMaya();
                                break;
                            case eOmenPattern.ARIAN:
                                StartOmenArian();
                                break;
                            default:
                                StartOmenNone();
                                break;
                        }

                    })).Subscribe().AddTo(this);
                })).Subscribe().AddTo(this);
            }).AddTo(this);
        }

        /// <summary>
        /// カード演出無し開始
        /// </summary>
        private void StartOmenNone()
        {
            // Stored so RemoveSkipPhaseEvent can stop the coroutine when the omen is skipped.
            m_OmenDisposable = Observable.FromCoroutine(ProcessOmenNone).Subscribe().AddTo(this);
        }

        private IEnumerator ProcessOmenNone()
        {
            // true is passed in the patterns without a spin and false in those followed by
            // ProcessOmenSpin. The loop waits until the card list reports the effect finished.
            m_CardList.PlayOpenEffect(CharacterNoticeCardIndex, true);
            while (m_CardList.IsFinishedOpenEffect() == false)
            {
                yield return null;
            }

            SetNextSequence(ePackOpenSequence.CARD_WAIT);
            GotoNextSequence();
        }

        /// <summary>
        /// カード演出無し（レア）開始
        /// </summary>
        private void StartOmenNoneRare()
        {
            m_OmenDisposable = Observable.FromCoroutine(ProcessOmenNoneRare).Subscribe().AddTo(this);
        }

        private IEnumerator ProcessOmenNoneRare()
        {
            // A pause before the flash.
            yield return new WaitForSeconds(PackOpenDefine.INTERVAL_AFTER_NONE);

            // フラッシュ表示
            SingletonMonoBehaviour<SEManager<PackOpenSEManager.CueId>>.Instance.Play(PackOpenSEManager.CueId.kOpenFlash, null);
            {
                // The flash is placed at the notice card's position plus the card layout's offset,
                // because m_EffectBase is a separate layer.
                GameObject omenObj = m_EffectBase.CreateAddChild(m_AnimFlash, true);
                if (omenObj)
                {
                    omenObj.transform.localPosition = m_CardList.GetRareCardPos(CharacterNoticeCardIndex) + m_CardList.LayoutList.transform.localPosition;

                    Animator omenAnim = omenObj.SafeGetComponent<Animator>();
                    // The flash destroys itself when its animation ends, while this coroutine
                    // carries on without waiting.
                    Observable.FromCoroutine(() => PackOpenUtility.WaitAnimation(omenAnim, () =>
                    {
                        Destroy(omenObj);
                    })).Subscribe().AddTo(this);
                }
            }

            // After INTERVAL_BEFORE_SPIN, the spin runs as a separate subscription held in
            // m_SpinDisposable, and CARD_WAIT is dispatched only when it completes, so a skip can
            // cancel it.
            m_CardList.PlayOpenEffect(CharacterNoticeCardIndex, false);

            // カード発光前の空白時間
            yield return new WaitForSeconds(PackOpenDefine.INTERVAL_BEFORE_SPIN);

            // カード回転演出
            m_SpinDisposable = Observable.FromCoroutine(ProcessOmenSpin).Subscribe(_ =>
            {
                SetNextSequence(ePackOpenSequence.CARD_WAIT);
                GotoNextSequence();
            }).AddTo(this);
        }

        /// <summary>
        /// アクティス演出開始
        /// </summary>
        private void StartOmenActis()
        {
            m_OmenDisposable = Observable.FromCoroutine(ProcessOmenActis).Subscribe().AddTo(this);
        }

        private IEnumerator ProcessOmenActis()
        {
            // The character animation plays in full before any card opens.
            SingletonMonoBehaviour<SEManager<PackOpenSEManager.CueId>>.Instance.Play(PackOpenSEManager.CueId.kOmenActis, null);
            {
                GameObject omenObj = m_EffectBase.CreateAddChild(m_AnimActis, true);
                if (omenObj)
                {
                    omenObj.transform.localPosition = m_CardList.GetRareCardPos(CharacterNoticeCardIndex) + m_CardList.LayoutList.transform.localPosition;

                    Animator omenAnim = omenObj.SafeGetComponent<Animator>();
                    if (omenAnim)
                    {
                        // Waits for layer 0 to end. Without an Animator the object is destroyed at
                        // once.
                        while (omenAnim.IsAnimationEnd(0) == false)
                        {
                            yield return null;
                        }
                    }
                    Destroy(omenObj);
                }
            }

            // The cards open only after the character object is gone.
            m_CardList.PlayOpenEffect(CharacterNoticeCardIndex, true);
            while (m_CardList.IsFinishedOpenEffect() == false)
            {
                yield return null;
            }

            // The next step goes to the card-open wait.
            SetNextSequence(ePackOpenSequence.CARD_WAIT);
            GotoNextSequence();
        }

        /// <summary>
        /// アクティス演出（レア）開始
        /// </summary>
        private void StartOmenActisRare()
        {
            m_OmenDisposable = Observable.FromCoroutine(ProcessOmenActisRare).Subscribe().AddTo(this);
        }

        private IEnumerator ProcessOmenActisRare()
        {
            // Same character phase as ProcessOmenActis. The difference is the flash and spin that
            // follow.
            SingletonMonoBehaviour<SEManager<PackOpenSEManager.CueId>>.Instance.Play(PackOpenSEManager.CueId.kOmenActis, null);
            {
                GameObject omenObj = m_EffectBase.CreateAddChild(m_AnimActis, true);
                if (omenObj)
                {
                    omenObj.transform.localPosition = m_CardList.GetRareCardPos(CharacterNoticeCardIndex) + m_CardList.LayoutList.transform.localPosition;

                    Animator omenAnim = omenObj.SafeGetComponent<Animator>();
                    if (omenAnim)
                    {
                        while (omenAnim.IsAnimationEnd(0) == false)
                        {
                            yield return null;
                        }
                    }
                    Destroy(omenObj);
                }
            }

            // The pause between the character and the flash.
            yield return new WaitForSeconds(PackOpenDefine.INTERVAL_AFTER_ACTIS);

            // フラッシュ表示
            SingletonMonoBehaviour<SEManager<PackOpenSEManager.CueId>>.Instance.Play(PackOpenSEManager.CueId.kOpenFlash, null);
            {
                GameObject omenObj = m_EffectBase.CreateAddChild(m_AnimFlash, true);
                if (omenObj)
                {
                    omenObj.transform.localPosition = m_CardList.GetRareCardPos(CharacterNoticeCardIndex) + m_CardList.LayoutList.transform.localPosition;

                    Animator omenAnim = omenObj.SafeGetComponent<Animator>();
                    Observable.FromCoroutine(() => PackOpenUtility.WaitAnimation(omenAnim, () =>
                    {
                        Destroy(omenObj);
                    })).Subscribe().AddTo(this);
                }
            }

            m_CardList.PlayOpenEffect(CharacterNoticeCardIndex, false);

            // カード発光前の空白時間
            yield return new WaitForSeconds(PackOpenDefine.INTERVAL_BEFORE_SPIN);

            // カード回転演出
            m_SpinDisposable = Observable.FromCoroutine(ProcessOmenSpin).Subscribe(_ =>
            {
                SetNextSequence(ePackOpenSequence.CARD_WAIT);
                GotoNextSequence();
            }).AddTo(this);
        }

        /// <summary>
        /// マネキ演出開始
        /// </summary>
        private void StartOmenManeki()
        {
            m_OmenDisposable = Observable.FromCoroutine(ProcessOmenManeki).Subscribe().AddTo(this);
        }

        private IEnumerator ProcessOmenManeki()
        {
            // Same flow as ProcessOmenActis with the MANEKINYA prefab and cue.
            SingletonMonoBehaviour<SEManager<PackOpenSEManager.CueId>>.Instance.Play(PackOpenSEManager.CueId.kOmenManeki, null);
            {
                GameObject omenObj = m_EffectBase.CreateAddChild(m_AnimManeki, true);
                if (omenObj)
                {
                    omenObj.transform.localPosition = m_CardList.GetRareCardPos(CharacterNoticeCardIndex) + m_CardList.LayoutList.transform.localPosition;

                    Animator omenAnim = omenObj.SafeGetComponent<Animator>();
                    if (omenAnim)
                    {
                        while (omenAnim.IsAnimationEnd(0) == false)
                        {
                            yield return null;
                        }
                    }
                    Destroy(omenObj);
                }
            }

            m_CardList.PlayOpenEffect(CharacterNoticeCardIndex, true);
            while (m_CardList.IsFinishedOpenEffect() == false)
            {
                yield return null;
            }

            SetNextSequence(ePackOpenSequence.CARD_WAIT);
            GotoNextSequence();
        }
        /// <summary>
        /// マネキ演出（レア）開始
        /// </summary>
        private void StartOmenManekiRare()
        {
            m_OmenDisposable = Observable.FromCoroutine(ProcessOmenManekiRare).Subscribe().AddTo(this);
        }

        private IEnumerator ProcessOmenManekiRare()
        {
            // Same character, flash and spin phases as ProcessOmenActisRare, with the MANEKINYA
            // assets.
            SingletonMonoBehaviour<SEManager<PackOpenSEManager.CueId>>.Instance.Play(PackOpenSEManager.CueId.kOmenManeki, null);
            {
                GameObject omenObj = m_EffectBase.CreateAddChild(m_AnimManeki, true);
                if (omenObj)
                {
                    omenObj.transform.localPosition = m_CardList.GetRareCardPos(CharacterNoticeCardIndex) + m_CardList.LayoutList.transform.localPosition;

                    Animator omenAnim = omenObj.SafeGetComponent<Animator>();
                    if (omenAnim)
                    {
                        while (omenAnim.IsAnimationEnd(0) == false)
                        {
                            yield return null;
                        }
                    }
                    Destroy(omenObj);
                }
            }

            yield return new WaitForSeconds(PackOpenDefine.INTERVAL_AFTER_MANEKI);

            // フラッシュ表示
            SingletonMonoBehaviour<SEManager<PackOpenSEManager.CueId>>.Instance.Play(PackOpenSEManager.CueId.kOpenFlash, null);
            {
                GameObject omenObj = m_EffectBase.CreateAddChild(m_AnimFlash, true);
                if (omenObj)
                {
                    omenObj.transform.localPosition = m_CardList.GetRareCardPos(CharacterNoticeCardIndex) + m_CardList.LayoutList.transform.localPosition;

                    Animator omenAnim = omenObj.SafeGetComponent<Animator>();
                    Observable.FromCoroutine(() => PackOpenUtility.WaitAnimation(omenAnim, () =>
                    {
                        Destroy(omenObj);
                    })).Subscribe().AddTo(this);
                }
            }

            m_CardList.PlayOpenEffect(CharacterNoticeCardIndex, false);

            // カード発光前の空白時間
            yield return new WaitForSeconds(PackOpenDefine.INTERVAL_BEFORE_SPIN);

            // カード回転演出
            yield return ProcessOmenSpin();

            // Unlike the ACTIS and NONE rare patterns, the spin above ran inline within this
            // coroutine, so m_OmenDisposable alone cancels it.
            SetNextSequence(ePackOpenSequence.CARD_WAIT);
            GotoNextSequence();
        }
        /// <summary>
        /// マネキ演出（全体）開始
        /// </summary>
        private void StartOmenManekiAll()
        {
            m_OmenDisposable = Observable.FromCoroutine(ProcessOmenManekiAll).Subscribe().AddTo(this);
        }

        private IEnumerator ProcessOmenManekiAll()
        {
            // The single MANEKINYA animation plays first, then the all-cards MANEKINYA animation.
            // This pattern has no flash and no PlayOpenEffect call.
            SingletonMonoBehaviour<SEManager<PackOpenSEManager.CueId>>.Instance.Play(PackOpenSEManager.CueId.kOmenManeki, null);
            {
                GameObject omenObj = m_EffectBase.CreateAddChild(m_AnimManeki, true);
                if (omenObj)
                {
                    omenObj.transform.localPosition = m_CardList.GetRareCardPos(CharacterNoticeCardIndex) + m_CardList.LayoutList.transform.localPosition;

                    Animator omenAnim = omenObj.SafeGetComponent<Animator>();
                    if (omenAnim)
                    {
                        while (omenAnim.IsAnimationEnd(0) == false)
                        {
                            yield return null;
                        }
                    }
                    Destroy(omenObj);
                }
            }

            yield return new WaitForSeconds(PackOpenDefine.INTERVAL_AFTER_MANEKI);

            // Uses the all-cards prefab and cue, placed at the notice card's position like the
            // single animation.
            SingletonMonoBehaviour<SEManager<PackOpenSEManager.CueId>>.Instance.Play(PackOpenSEManager.CueId.kOmenManekiAll, null);
            {
                GameObject omenObj = m_EffectBase.CreateAddChild(m_AnimManekiAll, true);
                if (omenObj)
                {
                    omenObj.transform.localPosition = m_CardList.GetRareCardPos(CharacterNoticeCardIndex) + m_CardList.LayoutList.transform.localPosition;

                    Animator omenAnim = omenObj.SafeGetComponent<Animator>();
                    if (omenAnim)
                    {
                        while (omenAnim.IsAnimationEnd(0) == false)
                        {
                            yield return null;
                        }
                    }
                    Destroy(omenObj);
                }
            }

            // カード回転演出
            yield return ProcessOmenSpin();

            SetNextSequence(ePackOpenSequence.CARD_WAIT);
            GotoNextSequence();
        }

        /// <summary>
        /// マーヤ演出開始
        /// </summary>
        private void StartOmenMaya()
        {
            m_OmenDisposable =Observable.FromCoroutine(ProcessOmenMaya).Subscribe().AddTo(this);
        }

        private IEnumerator ProcessOmenMaya()
        {
            SingletonMonoBehaviour<SEManager<PackOpenSEManager.CueId>>.Instance.Play(PackOpenSEManager.CueId.kOmenMaya, null);
            {
                GameObject omenObj = m_EffectBase.CreateAddChild(m_AnimMaya, true);
                if (omenObj)
                {
                    // Centred on the world origin instead of on the notice card.
                    omenObj.transform.position = Vector3.zero;

                    Animator omenAnim = omenObj.SafeGetComponent<Animator>();
                    if (omenAnim)
                    {
                        while (omenAnim.IsAnimationEnd(0) == false)
                        {
                            yield return null;
                        }
                    }
                    Destroy(omenObj);
                }
            }

            // カード回転演出
            yield return ProcessOmenSpin();
            SetNextSequence(ePackOpenSequence.CARD_WAIT);
            GotoNextSequence();
        }

        /// <summary>
        /// アリアン演出開始
        /// </summary>
        private void StartOmenArian()
        {
            m_OmenDisposable = Observable.FromCoroutine(ProcessOmenArian).Subscribe().AddTo(this);
        }

        private IEnumerator ProcessOmenArian()
        {
            // Also placed at the world origin. This pattern is chosen when a pack's position is in
            // packLocationsWithLimit.
            GameObject omenObj = m_EffectBase.CreateAddChild(m_AnimArian, true);
            omenObj.transform.position = Vector3.zero;

            // フォイルカードでなければ一部の文字を非表示にする
            Animator omenAnim = omenObj.SafeGetComponent<Animator>();
            // For non-foil cards the plain cue plays and the txt_02 and txt_03 children of both
            // text groups are hidden. Foil cards play the SRF cue with all text shown.
            if (CharacterNoticeCard.IsFoil == false)
            {
                SingletonMonoBehaviour<SEManager<PackOpenSEManager.CueId>>.Instance.Play(PackOpenSEManager.CueId.kOmenArian, null);

                Transform txt_mat = omenObj.transform.Find("txt_all/txt_material_all");
                if (txt_mat)
                {
                    Transform txt = txt_mat.transform.Find("txt_02");
                    if (txt) txt.gameObject.SetActive(false);

                    txt = txt_mat.transform.Find("txt_03");
                    if (txt) txt.gameObject.SetActive(false);
                }

                Transform txt_ef = omenObj.transform.Find("txt_all/txt_flash_ef_all");
                if (txt_ef)
                {
                    Transform txt = txt_ef.transform.Find("txt_02");
                    if (txt) txt.gameObject.SetActive(false);
                    txt = txt_ef.transform.Find("txt_03");
                    if (txt) txt.gameObject.SetActive(false);
                }
            }
            else
            {
                SingletonMonoBehaviour<SEManager<PackOpenSEManager.CueId>>.Instance.Play(PackOpenSEManager.CueId.kOmenArianSRF, null);
            }

            // This loop uses the Animator without the null check the other patterns make.
            while (omenAnim.IsAnimationEnd(0) == false)
            {
                yield return null;
            }

            Destroy(omenObj);

            // カード回転演出
            yield return ProcessOmenSpin();
            SetNextSequence(ePackOpenSequence.CARD_WAIT);
            GotoNextSequence();
        }

        /// <summary>
        /// カード回転演出
        /// </summary>
        /// <returns>The omen spin.</returns>
        private IEnumerator ProcessOmenSpin()
        {
            // With no spin, the coroutine returns at once, so callers move straight on to
            // CARD_WAIT.
            if (CardSpinNoticeCount <= 0)
            {
                yield break;
            }

            // Stops early if the prefab or its Animator is missing, and the card's out-effect is
            // then not played.
            GameObject omenObj = m_EffectBase.CreateAddChild(m_AnimSpinOmen, true);
            if (!omenObj)
            {
                yield break;
            }
            omenObj.transform.position = Vector3.zero;

            Animator omenAnim = omenObj.SafeGetComponent<Animator>();
            if (!omenAnim)
            {
                yield break;
            }

            // The texture loads asynchronously while the spin animation starts below without
            // waiting, so the image may appear during the animation.
            CardTextureLoader.LoadSpriteAsObservable(CharacterNoticeCard.CardData.TextureFileName, CardTextureLoader.TEXTURE_TYPE.NORMAL).Subscribe(sprite =>
            {
                Transform cardTf = omenObj.transform.Find("card_all/card_anime_root/card_pos/card");
                Image cardImage = cardTf.SafeGetComponent<Image>();
                if (cardImage != null)
                {
                    cardImage.sprite = sprite;

                    // Gold cards get their category's gold frame first, then a foil overlay once
                    // the frame is loaded. Other foil cards get only the overlay.
                    if (CharacterNoticeCard.IsGoldEnabled)
                    {
                        // ゴールド用プレハブセット
                        Observable.FromCoroutine(() => PackPrefabLoader.LoadAsyncGoldFrame(CharacterNoticeCard.CardData.Category, goldObj =>
                        {
                            cardTf.gameObject.CreateAddChild(goldObj, true);

                            // フォイルカード
                            if (CharacterNoticeCard.IsFoil)
                            {
                                // フォイル用プレハブセット
                                Observable.FromCoroutine(() => PackPrefabLoader.LoadAsyncFoil(foilObj =>
                                {
                                    cardTf.gameObject.CreateAddChild(foilObj, true);
                                })).Subscribe().AddTo(this);
                            }
                        })).Subscribe().AddTo(this);
                    }
                    // ゴールドカードでなければレアフレーム
                    else
                    {
                        // フォイルカード
                        if (CharacterNoticeCard.IsFoil)
                        {
                            // フォイル用プレハブセット
                            Observable.FromCoroutine(() => PackPrefabLoader.LoadAsyncFoil(foilObj =>
                           {
                               cardTf.gameObject.CreateAddChild(foilObj, true);
                           })).Subscribe().AddTo(this);
                        }
                    }
                }
            }).AddTo(this);

            // Counts 1 to 3 select animation names at indexes 0 to 2.
            omenAnim.Play(PackOpenDefine.ANIM_NAME_SPIN_OMEN[CardSpinNoticeCount - 1]);

            // One sound cue per spin count. Any other count plays no sound.
            switch(CardSpinNoticeCount)
            {
                case 1: SingletonMonoBehaviour<SEManager<PackOpenSEManager.CueId>>.Instance.Play(PackOpenSEManager.CueId.kSpinOpen01, null); break;
                case 2: SingletonMonoBehaviour<SEManager<PackOpenSEManager.CueId>>.Instance.Play(PackOpenSEManager.CueId.kSpinOpen02, null); break;
                case 3: SingletonMonoBehaviour<SEManager<PackOpenSEManager.CueId>>.Instance.Play(PackOpenSEManager.CueId.kSpinOpen03, null); break;
            }

            // All three rarity labels are hidden first. Then at most one is shown: vr_f for a VR
            // foil, and sr_f or sr for SR depending on foil.
            string[] rarity_name = new string[]
            {
                "vr_f"
                ,"sr"
                ,"sr_f"
            };
            for(int i=0;i<rarity_name.Length;++i)
            {
                Transform tf = omenObj.transform.Find("rera/"+rarity_name[i]);
                if (tf)
                {
                    tf.gameObject.SetActive(false);
                }
            }
            // No label is shown for other rarities.
            bool isFoil = (CharacterNoticeCard.IsFoil);
            if ( (CharacterNoticeCard.CardData.Rarity == CardRarity.VR && isFoil))
            {
                Transform tf = omenObj.transform.Find("rera/" + rarity_name[0]);
                if (tf)
                {
                    tf.gameObject.SetActive(true);
                }
            }else if( CharacterNoticeCard.CardData.Rarity == CardRarity.SR )
            {
                Transform tf = null;

                if ( isFoil )
                {
                    tf = omenObj.transform.Find("rera/" + rarity_name[2]);
                }else
                {
                    tf = omenObj.transform.Find("rera/" + rarity_name[1]);
                }
                if( tf )
                {
                    tf.gameObject.SetActive(true);
                }
            }

            // The spin object is destroyed once its animation ends.
            while (omenAnim.IsAnimationEnd(0) == false)
            {
                yield return null;
            }

            Destroy(omenObj);

            // The card's out-effect is played, and the coroutine waits for the card list to report
            // it finished.
            m_CardList.PlayOutEffect(CharacterNoticeCardIndex);
            while (m_CardList.IsFinishedOpenEffect() == false)
            {
                yield return null;
            }
        }
        /// <summary>
        /// カード開封待機
        /// </summary>
        private void GotoCardOpen()
        {
            Debug.Log("PackOpenController : GotoCardOpen");

            // Replaces whatever skip handler the omen left with SkipCardOpenWait.
            RemoveSkipPhaseEvent();
            SetSkipPhaseEvent(SkipCardOpenWait, true, true);

            // Reserved before the timer starts, so either the timer or a skip tap can consume it.
            // A skip first disposes the timer through RemoveSkipPhaseEvent, so only one of them
            // advances.
            SetNextSequence(ePackOpenSequence.CARD_RP_CONVERT);
            m_OmenDisposable = Observable.FromCoroutine(() => PackOpenUtility.WaitTime(PackOpenDefine.INTERVAL_AFTER_EFFECT, () =>
            {
                RemoveSkipPhaseEvent();

                GotoNextSequence();
            })).Subscribe().AddTo(this);
        }

        /// <summary>
        /// カードに交換ポイント残があるか確認
        /// </summary>
        private void CheckConvertPoint()
        {
            Debug.Log("PackOpenController : CheckConvertPoint");

            // カードリストから交換ポイントがあるかどうか確認する
            if (m_CardList.IsConvertCard())
            {
                // Exchangeable cards show their plate change. After 1 s, or on a skip tap through
                // SkipCardConvertRP, the reserved CARD_RP_WINDOW runs.
                SetSkipPhaseEvent(SkipCardConvertRP, true, true);
                m_CardList.ConvertPlate();

                SetNextSequence(ePackOpenSequence.CARD_RP_WINDOW);
                m_OmenDisposable = Observable.Timer(TimeSpan.FromSeconds(1d)).Subscribe(_ =>
                {
                    RemoveSkipPhaseEvent();

                    GotoNextSequence();
                }).AddTo(this);
            }
            else
            {
                // With nothing to convert, the flow goes straight to the stone checks.
                CheckBonusStone();
            }
        }

        /// <summary>
        /// 交換ポイント取得ウィンドウ表示
        /// </summary>
        private void GotoConvertPoint()
        {
            Debug.Log("PackOpenController : GotoConvertPoint");

            // Sum of exchange points for the cards currently shown.
            int convertRP = m_CardList.GetConvertTotalRP();

            // The window animates from the old balance to the new one, for example 1200 to 1500
            // for 300 points. The balance is updated at once, so the next chunk starts from 1500.
            m_ConvertWindow.SetInfo(m_PresentRP, m_PresentRP + convertRP);
            m_PresentRP = m_PresentRP + convertRP;

            // The first callback arms SkipCardConvertWindow and closes the window after 1.5 s. The
            // second callback continues with CheckBonusStone.
            m_ConvertWindow.SetAction(() =>
            {
                SetSkipPhaseEvent(SkipCardConvertWindow, true, true);

                m_OmenDisposable = Observable.Timer(TimeSpan.FromSeconds(1.5)).Subscribe(_ =>
                {
                    RemoveSkipPhaseEvent();
                    m_ConvertWindow.Close();
                }).AddTo(this);

            }, () =>
            {
                CheckBonusStone();
            });

            m_ConvertWindow.Open();
        }
        /// <summary>
        /// ストーンゲージ獲得処理
        /// </summary>
        public void CheckBonusStone()
        {
            // Loops while any shown card still holds a stone: GotoBonusStone, then the card
            // animation, then FinishStoneAnim, then AddStone, then back here. Once no stones are
            // left, it opens the bonus dialog if the gauge is collected, otherwise it waits for a
            // tap.
            Debug.Log("PackOpenController : CheckBonusStone");

            // ストーン保持状態のカードを探す
            if (m_CardList.IsIncludedStone())
            {
                // ストーンの獲得アニメーションを再生する
                SetNextSequence(ePackOpenSequence.CARD_STONE);
            }
            else if (m_StoneGauge.IsCollected)
            {
                // ストーンゲージが溜まっていたら、ボーナス獲得ダイアログ表示
                SetNextSequence(ePackOpenSequence.CARD_BONUS_DIALOG);
            }
            else
            {
                SetNextSequence(ePackOpenSequence.WAIT_TOUCH);
            }

            GotoNextSequence();
        }

        /// <summary>
        /// ボーナスストーン獲得
        /// </summary>
        private void GotoBonusStone()
        {
            Debug.Log("PackOpenController : GotoBonusStone");

            // The screen is masked with no skip handler while stones fly to the gauge.
            SetSkipPhaseEvent(null, true, false);

            // The gauge supplies the slot position the next stone flies to.
            Transform stoneLocator = m_StoneGauge.GetNextStoneLocator();
            m_CardList.StartStoneGet(stoneLocator, FinishStoneAnim);
        }
        /// <summary>
        /// ストーンゲージ獲得演出終了処理
        /// </summary>
        public void FinishStoneAnim()
        {
            Debug.Log("PackOpenController : FinishStoneAnim");
            // CheckBonusStone is passed as the callback, which closes the loop described in
            // CheckBonusStone.
            m_StoneGauge.AddStone(CheckBonusStone);
        }

        /// <summary>
        /// ボーナス獲得ダイアログ表示
        /// </summary>
        private void GotoBonusDialog()
        {
            Debug.Log("PackOpenController : GotoBonusDialog");

            // Lifts the full mask so the dialog can be used.
            SetSkipPhaseEvent(null, false, false);

            // The bonus card moves into the dialog list and is cleared on the pack, so it is shown
            // only once even if the pack has more chunks.
            m_BonusItemList.Clear();
            m_BonusItemList.Add(m_ProcessPackData.BonusItem);
            m_ProcessPackData.BonusItem = null;

            // The first action lets the dialog finish its opening. The second waits for a tap to
            // continue.
            m_BonusDialog.SetAction(
                // 全ての内容が表示されてからボタンを操作できる
                () =>
                {
                    m_BonusDialog.OpenFinishProcess();
                },
                () =>
                {
                    SetNextSequence(ePackOpenSequence.WAIT_TOUCH);
                    GotoNextSequence();
                }
            );

            // A tap outside the window closes it the same way as its own button.
            m_BonusDialog.SetActionOutsideWindowTap(m_BonusDialog.Close);
            m_BonusDialog.SetInfo("ボーナスカードゲット！", "カード購入ボーナスを達成したため\nボーナスカードが授与されました。", m_BonusItemList);

            m_BonusDialog.Open();
        }

        /// <summary>
        /// その他のアイテム獲得ダイアログ表示
        /// </summary>
        private void GotoOtherItemDialog()
        {
            Debug.Log("PackOpenController : GotoOtherItemDialog");

            // 処理種類取得
            m_ProcessPackData = m_ObtainDataList[0];
            // Takes the next pack from the front of the queue, as SetupOpenCardPack does for card
            // packs.
            m_ObtainDataList.RemoveAt(0);

            // 一定数以上は分割して表示する
            List<ObtainItemData> processList = m_ProcessPackData.ItemList;
            m_BonusItemList.Clear();

            int processIndex = 0;
            // Fills the dialog list with at most INTERNAL_COUNT_MAX items. Unlike GotoCardListIn,
            // the pack's ItemList is left unchanged.
            foreach (ObtainItemData data in processList)
            {
                // 処理アイテムにセット
                m_BonusItemList.Add(data);
                processIndex++;

                if (processIndex >= PackOpenDefine.INTERNAL_COUNT_MAX)
                {
                    break;
                }
            }

            // Closing the dialog moves on to the exchange-point check for these items.
            m_BonusDialog.SetAction(null, () =>
            {
                CheckBonusConvert();
            });

            m_BonusDialog.SetActionOutsideWindowTap(m_BonusDialog.Close);
            m_BonusDialog.SetInfo("アイテムゲット！", string.Empty, m_BonusItemList);

            m_BonusDialog.Open();
        }

        /// <summary>
        /// その他のアイテムに交換ポイントがあるかを確認する
        /// </summary>
        private void CheckBonusConvert()
        {
            Debug.Log("PackOpenController : CheckBonusConvert");

            // Sums the RP of the listed items, for example 0, 50 and 20 give 70.
            int convertRP = 0;
            m_BonusItemList.ForEach(item =>
            {
                convertRP += item.RP;
            });

            // 交換ポイントがあれば、加算表示
            if (convertRP > 0)
            {
                // NEXT_CHECK is reserved before the window opens, so the close callback only has
                // to dispatch.
                SetNextSequence(ePackOpenSequence.NEXT_CHECK);

                m_ConvertWindow.SetAction(() =>
                {
                    // The window closes 1 s after its first callback fires.
                    Observable.Timer(TimeSpan.FromSeconds(1f)).Subscribe(_ =>
                    {
                        m_ConvertWindow.Close();
                    }).AddTo(this);
                }, () =>
                {
                    GotoNextSequence();
                });
                m_ConvertWindow.SetInfo(m_PresentRP, m_PresentRP + convertRP);
                m_PresentRP = m_PresentRP + convertRP;

                m_ConvertWindow.Open();
            }
            // 交換ポイントが無ければ
            else
            {
                // With no points the window is skipped and the next check runs at once.
                SetNextSequence(ePackOpenSequence.NEXT_CHECK);
                GotoNextSequence();
            }
        }

        /// <summary>
        /// 次の開封へどうなるかを確認する
        /// </summary>
        private void GotoWaitTouch()
        {
            // Removes the full mask and any skip handler. The screen now waits for the player.
            SetSkipPhaseEvent(null, false, false);
            // Turns on the header and footer masks and the background tap that OnClickGotoNext
            // needs.
            SetSkipCardWait(true);
            // Card touch lets the player open card details through OpenCardDetail while waiting.
            m_CardList.SetEnableTouch(true);
        }
        /// <summary>
        /// 次の処理を確認
        /// </summary>
        private void GotoCheckNext()
        {
            // Decides in this order: remaining chunk of the current card pack, next queued pack,
            // summary dialog for bunch modes, and the pack list for single mode.
            Debug.Log("PackOpenController : GotoCheckNext");

            // 開封しているパックに残りがあれば、残っているカードを開封する
            if (m_ProcessPackData.PackData.IsOtherPack() == false && m_ProcessPackData.ItemList.Count > 0)
            {
                // CARD_LIST_IN takes the next chunk from the same pack. The omen state set for
                // that pack is kept.
                SetNextSequence(ePackOpenSequence.CARD_LIST_IN);
                GotoNextSequence();
            }
            else if (m_ObtainDataList.Count > 0)
            {
                // その他アイテムのパックなら
                if (m_ObtainDataList[0].PackData.IsOtherPack())
                {
                    SetNextSequence(ePackOpenSequence.OTHER_PACK_DIALOG);
                }
                else
                {
                    // The next card pack is popped and set up here because there is no wipe-out
                    // between packs.
                    SetupOpenCardPack();
                    SetNextSequence(ePackOpenSequence.CARD_LIST_IN);
                }

                GotoNextSequence();
            }
            else if (IsOpenTypeBunch())
            {
                // Multi-pack runs end with the summary of everything obtained.
                SetNextSequence(ePackOpenSequence.OBTAIN_LIST);
                GotoNextSequence();
            }
            else
            {
                // A single pack returns straight to the list.
                SetNextSequence(ePackOpenSequence.PACK_LIST);
                GotoNextSequence();
            }
        }

        private void GotoList()
        {
            Debug.Log("PackOpenController : GotoList");

            // Keeps the footer locked while the summary is shown.
            SetInteractiveFooter(false);

            CommonDialogNoticePackOpen dialog = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogNoticePackOpen;

            dialog.SetTitle("以下のアイテムを獲得しました");
            // Uses the merged list built in GotoConnectFinish and the run's total dust RP.
            dialog.SetContents(m_ObtainItemList, m_ConvertTotalRP);
            // Closing the summary goes back to the pack list.
            dialog.SetAction(null, () =>
            {
                SetNextSequence(ePackOpenSequence.PACK_LIST);
                GotoNextSequence();
            });

            dialog.Open(TextAnchor.UpperLeft);
        }

        private string GetObtainItemListInfo(ObtainItemInfo i_item)
        {
            string infoStr;
            // 100 or more copies show OVER, 2 to 99 show the count (for example "・Foo ×3"), and
            // one copy shows the name only. Each line starts with a full-width space.
            if (i_item.Num >= 100)
            {
                infoStr = string.Format("\u3000・{0} OVER", i_item.Name);
            }
            else if (i_item.Num >= 2)
            {
                infoStr = string.Format("\u3000・{0} ×{1}", i_item.Name, i_item.Num);
            }
            else
            {
                infoStr = string.Format("\u3000・{0}", i_item.Name);
            }
            return infoStr;
        }
        #endregion

        #region イベント
        /// <summary>
        /// 遷移処理
        /// </summary>
        public void GotoNextSequence()
        {
            // 次のシーケンスを現在予約されてた次シーケンスに移行。
            CurrentSequence = m_NextSequence;
            // The reservation is cleared before dispatching, so the method being run can reserve
            // its own successor.
            m_NextSequence = ePackOpenSequence.NONE;

            switch (CurrentSequence)
            {
                case ePackOpenSequence.PACK_LIST: GotoPackList(); break;
                case ePackOpenSequence.PACK_CONFIRM_DIALOG: GotoConfirmDialog(); break;
                case ePackOpenSequence.PACK_OPEN_CONNECT: GotoConnection(); break;
                case ePackOpenSequence.PACK_WIPE_OUT: GotoWipeOut(); break;
                case ePackOpenSequence.CARD_LIST_IN: GotoCardListIn(); break;
                case ePackOpenSequence.CARD_WAIT: GotoCardOpen(); break;
                case ePackOpenSequence.CARD_RP_CONVERT: CheckConvertPoint(); break;
                case ePackOpenSequence.CARD_RP_WINDOW: GotoConvertPoint(); break;
                case ePackOpenSequence.CARD_STONE: GotoBonusStone(); break;
                case ePackOpenSequence.CARD_BONUS_DIALOG: GotoBonusDialog(); break;
                // This step does nothing. NONE and any unlisted value also fall through without
                // action.
                case ePackOpenSequence.CARD_BONUS_RP_WINDOW: break;
                case ePackOpenSequence.OTHER_PACK_DIALOG: GotoOtherItemDialog(); break;
                case ePackOpenSequence.WAIT_TOUCH: GotoWaitTouch(); break;
                case ePackOpenSequence.NEXT_CHECK: GotoCheckNext(); break;
                case ePackOpenSequence.OBTAIN_LIST: GotoList(); break;
            }
        }


        /// <summary>
        /// カード詳細
        /// </summary>
        public void OpenCardDetail(int i_index)
        {
            // Ids come from the chunk currently shown. i_index must be within it, or the List
            // indexer throws ArgumentOutOfRangeException.
            List<int> ids = new List<int>();
            for (int i = 0; i < m_ProcessItemList.Count; i++)
            {
                ids.Add(m_ProcessItemList[i].Id);
            }

            // CallCardDetailWindow is looked up on this same GameObject.
            CallCardDetailWindow callDetail = GetComponent<CallCardDetailWindow>();
            // The detail window opens under the canvas and is given every id of the chunk,
            // starting at the tapped card.
            Observable.FromCoroutine(() => callDetail.CallCardDetail(ids, ids[i_index], () =>
            {
                Debug.Log("CardDetail End");
            }, m_Canvas.gameObject)).StartAsCoroutine(_ =>
            {
                Debug.Log("CallCardDetail End");
            });
        }

        public void OpenBonusCardDetail(int i_index)
        {
            // Same as OpenCardDetail, but the ids come from the cards listed in the bonus dialog.
            List<int> ids = new List<int>();
            for (int i = 0; i < m_BonusDialog.CardList.Count; i++)
            {
                ids.Add(m_BonusDialog.CardList[i].ItemData.Id);
            }
            CallCardDetailWindow callDetail = GetComponent<CallCardDetailWindow>();
            Observable.FromCoroutine(() => callDetail.CallCardDetail(ids, ids[i_index], () =>
            {
                Debug.Log("CardDetail End");
            }, m_Canvas.gameObject)).StartAsCoroutine(_ =>
            {
                Debug.Log("CallCardDetail End");
            });
        }

        /// <summary>
        /// 一括開封タップ時の処理
        /// </summary>
        public void OnClickAllOpen()
        {
            Debug.Log("OnClickAllOpen");
            // Open-all always asks for confirmation before connecting.
            OpenMode = eOpenMode.OPEN_ALL;
            SetNextSequence(ePackOpenSequence.PACK_CONFIRM_DIALOG);
            GotoNextSequence();
        }

        /// <summary>
        /// スキップボタンをタップした際の処理
        /// </summary>
        public void OnClickSkip()
        {
            Debug.Log("OnClickSkip");
            // The skip runs as a coroutine tied to this component.
            Observable.FromCoroutine(() => ProcessFullSkip()).Subscribe().AddTo(this);
        }

        /// <summary>
        /// スキップ処理
        /// </summary>
        /// <returns></returns>
        public IEnumerator ProcessFullSkip()
        {
            // Locks the footer, then fades out before tearing down the current display.
            SetInteractiveFooter(false);

            SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(0.2f, null);
            while (SingletonMonoBehaviour<FadeManager>.Instance.IsFadeEnd() == false)
            {
                yield return null;
            }
            // Destroys every effect object still alive under the effect layer.
            foreach(Transform tf in m_EffectBase.transform)
            {
                Destroy(tf.gameObject);
            }
            m_EffectBase.SetActive(false);
            m_CardList.gameObject.SetActive(false);

            // The pack list and stone gauge are refreshed from user data. No further packs are
            // shown, but the summary built in GotoConnectFinish already covers every result.
            SetupPackDataList();
            m_StoneGauge.SetStone(UserDataManager.Instance.User.Stone);

            // Cancels pending omen, spin and timer work so nothing from the skipped display
            // dispatches afterwards.
            RemoveSkipPhaseEvent();
            SingletonMonoBehaviour<FadeManager>.Instance.FadeIn(0.2f, null);

            while (SingletonMonoBehaviour<FadeManager>.Instance.IsFadeEnd() == false)
            {
                yield return null;
            }

            // Goes to the summary dialog once the fade-in has finished.
            SetNextSequence(ePackOpenSequence.OBTAIN_LIST);
            GotoNextSequence();
        }

        /// <summary>
        /// スキップ処理
        /// </summary>
        public void SkipOmen()
        {
            // Reached through OnClickSkipEvent, which has already removed the skip event and
            // disposed the running omen coroutines.
            Observable.FromCoroutine(()=>ProcessSkipOmen()).Subscribe().AddTo(this);
        }
        public IEnumerator ProcessSkipOmen()
        {
            // スキップフェードアウト
            SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(0.2f, null);
            // Fades out before effects are removed, so the teardown is hidden.
            while (SingletonMonoBehaviour<FadeManager>.Instance.IsFadeEnd() == false)
            {
                yield return null;
            }

            // Removes every omen object still under the effect layer.
            foreach (Transform tf in m_EffectBase.transform)
            {
                Destroy(tf.gameObject);
            }
            m_EffectBase.SetActive(false);
            // The card list is asked to jump its effects to the end, and the coroutine waits until
            // it reports them finished.
            m_CardList.SkipProcess();

            while (m_CardList.IsFinishedOpenEffect() == false)
            {
                yield return null;
            }

            SingletonMonoBehaviour<FadeManager>.Instance.FadeIn(0.2f, null);
            while (SingletonMonoBehaviour<FadeManager>.Instance.IsFadeEnd() == false)
            {
                yield return null;
            }

            // Continues exactly as a normally finished omen would.
            SetNextSequence(ePackOpenSequence.CARD_WAIT);
            GotoNextSequence();
        }

        public void SkipCardOpenWait()
        {
            Debug.Log("SkipCardOpenWait");
            // Dispatches the CARD_RP_CONVERT step that GotoCardOpen reserved. OnClickSkipEvent has
            // already cancelled the timer that would have done the same.
            GotoNextSequence();
        }

        public void SkipCardConvertRP()
        {
            Debug.Log("SkipCardConvertRP");
            // Dispatches the CARD_RP_WINDOW step reserved by CheckConvertPoint.
            GotoNextSequence();
        }

        public void SkipCardConvertWindow()
        {
            Debug.Log("SkipCardConvertWindow");
            // Closing the window runs its close callback, which continues with CheckBonusStone.
            m_ConvertWindow.Close();
        }

        public void SkipBonusConvertRP()
        {
            Debug.Log("SkipBonusConvertRP");
            // Asks the bonus dialog to finish its exchange-point display at once.
            m_BonusDialog.SkipConvertRP();
        }

        public void SkipBonusConvertWindow()
        {
            Debug.Log("SkipBonusConvertWindow");
            // Closes the conversion window, which then runs its close callback.
            m_ConvertWindow.Close();
        }

        /// <summary>
        /// スキップ制御用イベント
        /// </summary>
        public void OnClickSkipEvent()
        {
            // Taps are ignored unless a skip-enabled phase is active.
            if (!IsEnableMaskEvent)
            {
                return;
            }

            Debug.Log("[CHECK] SetSkipPhaseEvent : action!!!");
            // The event is removed before the action runs, so a handler that installs a new skip
            // event is not cleared afterwards.
            RemoveSkipPhaseEvent();

            // Stops every cue from kRareOpen through kOmenArianSRF in enum order, so no omen sound
            // keeps playing after the skip.
            for(PackOpenSEManager.CueId i = PackOpenSEManager.CueId.kRareOpen; i <= PackOpenSEManager.CueId.kOmenArianSRF; i++)
            {
                SingletonMonoBehaviour<SEManager<PackOpenSEManager.CueId>>.Instance.Stop(i);
            }

            // The handler may be null for phases that only mask the screen.
            if (m_MaskAction != null)
            {
                m_MaskAction();
            }
        }

        public void SetSkipPhaseEvent(UnityAction i_action, bool isMaskAll, bool isEnableEvent)
        {
            Debug.Log("[CHECK] SetSkipPhaseEvent");
            // A null action with isEnableEvent false only blocks touches through m_MaskAll. An
            // action with isEnableEvent true makes a tap on the mask run it.
            m_MaskAction = i_action;
            m_MaskAll.SetActive(isMaskAll);
            IsEnableMaskEvent = isEnableEvent;
        }

        public void RemoveSkipPhaseEvent()
        {
            Debug.Log("[CHECK] RemoveSkipPhaseEvent");

            // Disposing stops the observable, so its completion callbacks never reserve or
            // dispatch a step.
            if (m_OmenDisposable != null)
            {
                m_OmenDisposable.Dispose();
                m_OmenDisposable = null;
            }

            if (m_SpinDisposable != null)
            {
                m_SpinDisposable.Dispose();
                m_SpinDisposable = null;
            }

            // m_MaskAction is kept, but with the flag false OnClickSkipEvent will not run it.
            IsEnableMaskEvent = false;
            m_MaskAll.SetActive(false);
        }

        private void SetSkipCardWait(bool isEnabled)
        {
            // All three masks follow isEnabled, then one footer mask is switched off again for the
            // current mode.
            m_MaskHeader.SetActive(isEnabled);
            m_MaskFooter.SetActive(isEnabled);
            m_MaskFooterSkip.SetActive(isEnabled);

            // Single mode keeps MaskFooter, and bunch modes keep the mask stored from
            // MaskFooterNonSkip.
            if (OpenMode == eOpenMode.OPEN_SINGLE)
            {
                m_MaskFooterSkip.SetActive(false);
            }
            else
            {
                m_MaskFooter.SetActive(false);
            }
            // Enables or disables the background tap that OnClickGotoNext checks.
            IsEnableCardBGEvent = isEnabled;
        }

        public void OnClickGotoNext()
        {
            // Only acts while GotoWaitTouch has enabled the tap.
            if (IsEnableCardBGEvent == false)
            {
                return;
            }

            // Touch and masks are turned off first, so a second tap during the animation is
            // ignored.
            m_CardList.SetEnableTouch(false);
            SetSkipCardWait(false);

            // NEXT_CHECK runs once the cards have animated out.
            m_ListAnim.Play(PackOpenDefine.ANIM_NAME_LIST[(int)eLIST_ANIM_TYPE.CARD_OUT]);
            Observable.FromCoroutine(() => PackOpenUtility.WaitAnimation(m_ListAnim, () =>
            {
                m_PackList.gameObject.SetActive(false);
                m_CardList.gameObject.SetActive(false);

                SetNextSequence(ePackOpenSequence.NEXT_CHECK);
                GotoNextSequence();
            })).Subscribe().AddTo(this);
        }

        // 所持しているパックをパックIDごとにまとめてリストに追加する
        private void SetupPackDataList()
        {
            // The list is cleared and replaced with a new one before it is refilled.
            m_PackDataList.Clear();
            m_PackDataList = new List<PackData>();

            // こちらの処理でパック情報を入手しています
            IUserPacks userPacks = UserDataManager.Instance.UserPacks;
            // If the user's packs are not loaded, the list stays empty and the pack list panel is
            // not re-initialized.
            if (userPacks == null)
            {
                return;
            }

            // 受け取ったユーザーパック情報をまとめる
            userPacks.Packs.ForEach(pack =>
            {
                // デバッグ用
                if (pack.IsTenjou)
                {
                    Debug.Log("+++++[TENJO]+++++ ");
                }

                // すでに処理しているものなら数を足しこむ
                PackData data = m_PackDataList.Find(dataList => pack.PackId == dataList.id);
                if (data == null)
                {
                    // Packs without static data are left out of the list.
                    IPack info = StaticDataManager.Instance.GetPack(pack.PackId);
                    if (info != null)
                    {
                        // 所持数を１で追加する
                        m_PackDataList.Add(new PackData(pack.PackId, pack.Type, 1, info.IconId));
                    }
                }
                else
                {
                    // 所持数を＋１する
                    data.count++;
                }
            });

            // Ascending SortID. PackOpen and GotoConnectFinish both rely on this order in
            // OPEN_ALL.
            m_PackDataList.Sort((a, b) =>
            {
                return (a.SortID - b.SortID);
            });

            // The pack list panel is rebuilt after the data is ready.
            m_PackList.Initialize();
        }

        public void SetInteractiveFooter(bool isEnable)
        {
            // The back button's state is read before any change, so the footer is switched only
            // when the state really changes.
            bool beforeEnable = m_BackButton.interactable;
            m_AllOpenButton.interactable = isEnable;
            m_SkipButton.interactable = isEnable;

            // フッターを有効に変更した際は、処理を分ける
            m_BackButton.interactable = isEnable;
            // Repeated calls with the same value therefore do not call SwitchButtonEnable again.
            if (beforeEnable != isEnable)
            {
                m_FooterController.SwitchButtonEnable();
            }
            // The friend and option buttons follow the same flag.
            m_OptionButton.interactable = isEnable;
            m_FriendButton.interactable = isEnable;
        }

        /// <summary>
        /// スキップボタンとまとめて開封ボタンを切り替える
        /// </summary>
        /// <param name="isSkip"></param>
        public void SwitchSkipButton(bool isSkip)
        {
            // Exactly one of the two button containers is visible, and only the visible button is
            // interactable.
            m_AllOpenButton.interactable = !isSkip;
            m_AllOpenButton.transform.parent.gameObject.SetActive(!isSkip);

            m_SkipButton.interactable = isSkip;
            m_SkipButton.transform.parent.gameObject.SetActive(isSkip);
        }

        /// <summary>
        /// 開封モード選択
        /// </summary>
        public void OnSelectOpenMode()
        {
            // The active toggle's GameObject name decides the mode: SingleButton gives
            // OPEN_SINGLE, and any other name gives OPEN_BUNCH.
            Toggle toggle = m_ToggleGroup.ActiveToggles().FirstOrDefault();
            OpenMode = (toggle.name == "SingleButton") ? eOpenMode.OPEN_SINGLE : eOpenMode.OPEN_BUNCH;
            Debug.Log(toggle.name);
        }

        public void SetObtainItemData(PackData packData, IUserPackOpenResult result, int seed)
        {
            // A missing pack or result adds nothing, so later indexes shift relative to the
            // results.
            if (result == null || packData == null)
            {
                return;
            }

            PackItemData itemData = new PackItemData();
            itemData.PackData = packData;
            itemData.ItemList = new List<ObtainItemData>();

            // Other-type packs get an item list, and card packs get a card list with stones. Both
            // are queued in call order.
            if (itemData.PackData.IsOtherPack())
            {
                SetItemList(itemData, result);
                m_ObtainDataList.Add(itemData);
            }
            else
            {
                SetCardList(itemData, result, seed);
                m_ObtainDataList.Add(itemData);
            }
        }

        /// <summary>
        /// 交換ポイントをかえす
        /// </summary>
        public int GetDustRP(int cardIdArt)
        {
            // Ids with no server entry are worth 0 points.
            if (!this.CardRPList.ContainsKey(cardIdArt))
            {
                return 0;
            }

            return this.CardRPList[cardIdArt].DustRP;

        }

        private void ConnectGetRP(List<IUserPackOpenResult> results, Action<Exception> callback)
        {
            // The map is replaced before the request, so a failed request leaves it empty.
            this.CardRPList = new Dictionary<int, CardRP>();
            List<int> cardIdArtList = new List<int>();

            results.ForEach(result =>
            {
                // Only dusted cards need points. Dictionary keys here are art ids, converted with
                // GetStaticId to look up static card data.
                if (result.DustedCards != null)
                {
                    result.DustedCards.ForEach(cardPair =>
                    {
                        // Cards whose discharge version is PR are not sent for exchange points.
                        ICard card = StaticDataManager.Instance.GetCard(CardHelpers.GetStaticId(cardPair.Key));
                        if (card.DischargeVer != CardDischargeVersion.PR)
                        {
                            cardIdArtList.Add(cardPair.Key);
                        }
                    });
                }
            });

            // On success the server map replaces CardRPList and the callback gets null. On failure
            // the exception is passed on and the map stays empty.
            UserDataManager.Instance.Inventory.GetRP(cardIdArtList, (Exception, rpCost) =>
            {
                if (Exception != null)
                {
                    callback(Exception);
                    return;
                }
                
                this.CardRPList = rpCost;
                callback(null);
            });
        }
        /// <summary>
        /// 開封結果からカード一覧を作り、ストーンを割り振る
        /// </summary>
        public void SetCardList(PackItemData itemData, IUserPackOpenResult result, int seed)
        {
            // The list is rebuilt from scratch for each result.
            itemData.ItemList.Clear();

            int stoneNum = 0; // 割り振るストーン数

            // Stones earned by this pack are the gauge's end value minus its start value, for
            // example 3 to 7 gives 4. If the gauge wrapped, the maximum is added: with a maximum
            // of 10, going from 8 to 2 gives 10 + 2 - 8 = 4.
            if (result.Stone[1] >= result.Stone[0])
            {
                stoneNum = result.Stone[1] - result.Stone[0];
            }
            else // ゲージが一周した場合
            {
                stoneNum = PackOpenDefine.BONUS_GAUGE_STONE_MAX + result.Stone[1] - result.Stone[0];
            }

            // カードをリストに追加する処理
            foreach (KeyValuePair<int, int> pair in result.Cards)
            {
                int cardId = pair.Key;

                // Adds one entry per copy. Num stays 1 because the summary merges copies later.
                for (int i = 0; i < pair.Value; i++) // 枚数分追加する
                {
                    // カード情報を取得 IDで
                    IUserCard card = UserDataManager.Instance.Inventory.LoadCard(cardId);

                    // Card ids the inventory cannot load are skipped.
                    if (card != null)
                    {
                        ObtainItemData info = new ObtainItemData();
                        info.CardInfo = card;
                        info.Id = cardId;
                        info.Name = card.CardData.Name;
                        info.Num = 1;
                        info.StoneNum = 0;                              // 0で初期化
                        info.IsNew = (card.Status == CardStatus.New);
                        info.IsFoil = card.IsFoil;
                        info.RP = 0;                                    //　0で初期化
                        info.IsDust = false;

                        itemData.ItemList.Add(info);
                    }
                }
            }

            // 分解しているカードが存在している場合
            foreach (KeyValuePair<int, int> pair in result.DustedCards)
            {
                // Dusted cards are shown like normal cards but carry their exchange points and
                // IsDust.
                int cardId = pair.Key;

                for (int i = 0; i < pair.Value; i++)
                {
                    IUserCard card = UserDataManager.Instance.Inventory.LoadCard(cardId);
                    if (card != null)
                    {
                        ObtainItemData info = new ObtainItemData();
                        info.CardInfo = card;
                        info.Id = cardId;
                        info.Name = card.CardData.Name;
                        info.Num = 1;
                        info.StoneNum = 0;
                        info.IsNew = (card.Status == CardStatus.New);
                        info.IsFoil = card.IsFoil;
                        info.RP = GetDustRP(card.CardIdArt);
                        info.IsDust = true;
                        itemData.ItemList.Add(info);

                        // Each dusted copy's points also count toward the run total shown in the
                        // summary.
                        m_ConvertTotalRP += info.RP;
                    }
                }
            }

            // Cleared first, so a result without bonus cards has no bonus item.
            itemData.BonusItem = null;
            if (result.BonusCards != null)
            {
                int bonusCnt = 0;
                // The bonus card is built like a normal card. Its points apply only if the same id
                // was dusted.
                IUserCard bonusCard = UserDataManager.Instance.Inventory.LoadCard(result.BonusCards.Id);
                if (bonusCard != null)
                {
                    ObtainItemData info = new ObtainItemData();
                    info.CardInfo = bonusCard;
                    info.Id = result.BonusCards.Id;
                    info.Name = bonusCard.CardData.Name;
                    info.Num = 1;
                    info.StoneNum = 0;
                    info.IsNew = (bonusCard.Status == CardStatus.New);
                    info.IsFoil = bonusCard.IsFoil;
                    info.RP = result.DustedCards.ContainsKey(result.BonusCards.Id) ? GetDustRP(bonusCard.CardIdArt) : 0;
                    info.IsDust = (result.DustedCards.ContainsKey(result.BonusCards.Id));
                    itemData.BonusItem = info;
                    bonusCnt = result.BonusCards.Count;

                    m_ConvertTotalRP += info.RP;
                }

                // Removes one regular entry matching the bonus card and subtracts its points, so
                // the bonus is neither shown nor counted twice. The break keeps the foreach valid
                // after Remove.
                ObtainItemData tempInfo = itemData.BonusItem;
                foreach (ObtainItemData tempData in itemData.ItemList)
                {
                    // ボーナスのカード情報が入っているデータを通常カードから削除
                    if (bonusCnt > 0 && tempData.CardInfo.CardId == tempInfo.CardInfo.CardId)
                    {
                        m_ConvertTotalRP -= tempData.RP;
                        itemData.ItemList.Remove(tempData);
                        break;
                    }
                }
            }

            // Sorts by rarity enum value. The stone code below treats the first commonNum entries
            // as commons and the next uncommonNum as uncommons, which relies on C sorting before
            // UC and both before the rest.
            itemData.ItemList.Sort((a, b) => { return (int)(a.CardInfo.CardData.Rarity - b.CardInfo.CardData.Rarity); });

            {
                int commonNum = 0; // コモンの枚数
                int uncommonNum = 0; // アンコモンの枚数
                int highRareNum = 0; // レア以上の枚数

                // Counts rarities in three groups: commons, uncommons, and everything else.
                itemData.ItemList.ForEach(item =>
                {
                    if (item.CardInfo.CardData.Rarity == CardRarity.C)
                    {
                        commonNum++;
                    }
                    else if (item.CardInfo.CardData.Rarity == CardRarity.UC)
                    {
                        uncommonNum++;
                    }
                    else
                    {
                        highRareNum++;
                    }
                });

                // Commons hold up to 2 stones each, handed out round-robin. With 3 commons and 4
                // stones, indexes 0, 1, 2, 0 give 2, 1, 1.
                if (stoneNum <= commonNum * 2)
                {
                    int commonIndex = 0;
                    while (stoneNum > 0)
                    {
                        Debug.Log(string.Format("コモン[{0}] {1}", commonIndex, stoneNum));
                        itemData.ItemList[commonIndex].StoneNum++;
                        stoneNum--;
                        if (++commonIndex >= commonNum)
                        {
                            commonIndex = 0;
                        }
                    }
                }
                else
                {
                    // More stones than commons can hold: each common gets 2, and the rest go to
                    // uncommons.
                    for (int i = 0; i < commonNum; i++)
                    {
                        Debug.Log(string.Format("コモン[{0}] {1}", i, stoneNum));
                        itemData.ItemList[i].StoneNum = 2;
                        stoneNum -= 2;
                    }

                    // Uncommons also cap at 2 each. With 3 commons, 2 uncommons and 8 stones, 6 go
                    // to commons and 1 to each uncommon.
                    if (stoneNum <= uncommonNum * 2)
                    {
                        int uncommonIndex = 0;
                        while (stoneNum > 0)
                        {
                            Debug.Log(string.Format("アンコモン[{0}] {1}", uncommonIndex, stoneNum));
                            itemData.ItemList[commonNum + uncommonIndex].StoneNum++;
                            stoneNum--;
                            if (++uncommonIndex >= uncommonNum)
                            {
                                uncommonIndex = 0;
                            }
                        }
                    }
                    else
                    {
                        // Stones left over after uncommons are handed out round-robin over the
                        // higher rarities with no cap.
                        for (int i = 0; i < uncommonNum; i++)
                        {
                            Debug.Log(string.Format("アンコモン[{0}] {1}", i, stoneNum));
                            itemData.ItemList[commonNum + i].StoneNum = 2;
                            stoneNum -= 2;
                        }

                        if (stoneNum > 0)
                        {
                            int highRareIndex = 0;
                            while (stoneNum > 0)
                            {
                                Debug.Log(string.Format("レア以上[{0}] {1}", highRareIndex, stoneNum));
                                itemData.ItemList[commonNum + uncommonNum + highRareIndex].StoneNum++;
                                stoneNum--;
                                if (++highRareIndex >= highRareNum)
                                {
                                    highRareIndex = 0;
                                }
                            }
                        }
                    }
                }
            }

            // カードをシャッフルしてパック順に表示
            itemData.ItemList.Shuffle(seed);
        }

        public void SetItemList(PackItemData itemData, IUserPackOpenResult result)
        {
            Debug.Log("SetItemList");
            // The result argument is not read. The list is rebuilt here.
            itemData.ItemList.Clear();

            // Always exactly three entries with ids 0 to 2, Type 1 and names built from the index.
            for (int i = 0; i < 3; i++)
            {
                ObtainItemData info = new ObtainItemData();
                info.CardInfo = null;
                info.Id = i;
                info.Type = 1;
                info.Name = "アイテム:" + i.ToString();
                info.Num = 1;
                info.StoneNum = 0;
                // Range(0, 5) returns 0 to 4, so each entry is new with a 1 in 5 chance.
                info.IsNew = (UnityEngine.Random.Range(0, 5) == 0) ? true : false;
                info.IsFoil = false;
                info.RP = 0;

                itemData.ItemList.Add(info);
            }
        }

        private void LotteryCharacterNotice()
        {
            // Only card packs get a notice card.
            if (m_ProcessPackData == null || m_ProcessPackData.PackData.IsOtherPack())
            {
                return;
            }

            // If this pack's position is the next flagged one, ARIAN is forced and the flagged
            // index advances. The weighted tables below are then skipped because the id is no
            // longer NONE.
            if (this.packLocationsWithLimit.Count > 0 && this.m_TenjouCount < this.packLocationsWithLimit.Count)
            {
                // m_OpenCount is still zero-based here, so [1] forces ARIAN on the second card
                // pack of the run.
                if (this.m_OpenCount == this.packLocationsWithLimit[this.m_TenjouCount])
                {
                    CharacterNoticeId = eCharacterNotice.ARIAN;
                    this.m_TenjouCount++;
                }
            }

            // 特殊演出対象となるカードを決定する
            int index = 0;
            // Scans every card. The first card is always taken, and later cards replace it when
            // the clauses below rank them higher.
            m_ProcessPackData.ItemList.ForEach(info =>
            {
                bool isFirst = true;
                IUserCard cardData = info.CardInfo;

                // With no candidate yet, the default rarity and false foil are used, but the null
                // check in the condition wins first.
                CardRarity noticeRarity = (CharacterNoticeCard == null) ? default(CardRarity) : CharacterNoticeCard.CardData.Rarity;
                bool noticeFoil = (CharacterNoticeCard == null) ? false : CharacterNoticeCard.IsFoil;

                CardRarity cardRarity = cardData.CardData.Rarity;
                bool cardFoil = cardData.IsFoil;

                // 現在の対象カードより上位のカードがあれば対象を差し替える
                bool isNoticeGansuri = (noticeRarity == CardRarity.R) && (noticeFoil == isFirst);
                // isFirst is always true, so comparing noticeFoil with isFirst is the same as
                // testing noticeFoil. The clauses encode the ranking VR non-foil, then R foil,
                // then VR foil, then SR non-foil, then SR foil, then LR and above, using enum
                // numbers for the comparisons.
                bool isNoticeVRNohoil = (noticeRarity == CardRarity.VR) && (noticeFoil == false);
                bool isNoticeVRFoil = (noticeRarity == CardRarity.VR) && (noticeFoil == isFirst);
                bool isNoticeSRNofoil = (noticeRarity == CardRarity.SR) && (noticeFoil == false);
                // The final clause covers candidates at or below VR in enum order that are not R
                // foil: any higher-numbered rarity replaces them, for example C replaced by UC.
                if (CharacterNoticeCard == null
                // VRノーフォイルに対してVRノーフォイル以下の場合はスルー
                || (isNoticeVRNohoil && ((cardRarity == CardRarity.R && cardFoil == true) || (cardRarity == CardRarity.VR && cardFoil == true) || ((int)cardRarity >= (int)CardRarity.SR)))
                // Rガンスリに対して同じカードかRガンスリ以下の場合はスルー
                || (isNoticeGansuri && ((cardRarity == CardRarity.VR && cardFoil == true) || ((int)cardRarity >= (int)CardRarity.SR)))
                // VRフォイルに対して同じカードかVRノーフォイル以下の場合はスルー
                || (isNoticeVRFoil && (((int)cardRarity >= (int)CardRarity.SR)))
                // SRノーフォイルに対してSRノーフォイル以下の場合はスルー
                || (isNoticeSRNofoil && ((cardRarity == CardRarity.SR && cardFoil == true) || ((int)cardRarity >= (int)CardRarity.LR)))
                // 上記条件に外れ且つ前回演出の方が大きい場合はスルー
                || (!isNoticeGansuri && (int)noticeRarity <= (int)CardRarity.VR && (int)cardRarity > (int)noticeRarity))
                {
                    // The index locates the card for effect positions. It refers to the pack's
                    // full list, before chunking.
                    CharacterNoticeCard = info.CardInfo;
                    CharacterNoticeCardIndex = index;
                }

                index++;
            }
            );

            // 特殊演出対象カードが無い場合
            if (CharacterNoticeCard == null)
            {
                // With no candidate there is nothing to point at, and the spin lottery returns
                // too.
                return;
            }

            // カード演出がなかったら、レアリティにより演出を変更して抽選
            if (CharacterNoticeId == eCharacterNotice.NONE)
            {
                // Tables apply only when no ARIAN was forced. Each table's position i is cast
                // straight to eCharacterNotice, so entries follow the enum order given in the
                // comments, and every table totals 1000.
                bool isFoil = CharacterNoticeCard.IsFoil;
                CardRarity rarity = CharacterNoticeCard.CardData.Rarity;

                if (rarity == CardRarity.VR && (isFoil == false))
                {
                    // eCharacterNotice.NONE              900
                    // eCharacterNotice.ACTIS             100
                    // eCharacterNotice.MANEKINYA         0
                    // eCharacterNotice.MANEKINYA_All     0
                    // eCharacterNotice.MAYA              0
                    int[] rate = new int[] { 900, 100, 0, 0, 0 };
                    // For example, a VR non-foil card gets ACTIS with weight 100 out of 1000.
                    CharacterNoticeId = (eCharacterNotice)RandomNumber.GetIntRate(rate);
                    Debug.Log("[Table] VR : " + CharacterNoticeId);
                }
                else if (rarity == CardRarity.R && isFoil)
                {
                    // eCharacterNotice.NONE              600
                    // eCharacterNotice.ACTIS             250
                    // eCharacterNotice.MANEKINYA         150
                    // eCharacterNotice.MANEKINYA_All     0
                    // eCharacterNotice.MAYA              0
                    int[] rate = new int[] { 600, 250, 150, 0, 0 };
                    CharacterNoticeId = (eCharacterNotice)RandomNumber.GetIntRate(rate);
                    Debug.Log("[Table] RF : " + CharacterNoticeId);
                }
                else if (rarity == CardRarity.VR && isFoil)
                {
                    // eCharacterNotice.NONE              50
                    // eCharacterNotice.ACTIS             50
                    // eCharacterNotice.MANEKINYA         650
                    // eCharacterNotice.MANEKINYA_All     250
                    // eCharacterNotice.MAYA              0
                    int[] rate = new int[] { 50, 50, 650, 250, 0 };
                    CharacterNoticeId = (eCharacterNotice)RandomNumber.GetIntRate(rate);
                    Debug.Log("[Table] VRF : " + CharacterNoticeId);
                }
                else if (rarity == CardRarity.SR && isFoil == false)
                {
                    // eCharacterNotice.NONE              175
                    // eCharacterNotice.ACTIS             350
                    // eCharacterNotice.MANEKINYA         375
                    // eCharacterNotice.MANEKINYA_All     100
                    // eCharacterNotice.MAYA              0
                    int[] rate = new int[] { 175, 350, 375, 100, 0 };
                    CharacterNoticeId = (eCharacterNotice)RandomNumber.GetIntRate(rate);
                    Debug.Log("[Table] SR : " + CharacterNoticeId);
                }
                else if (rarity == CardRarity.SR && isFoil)
                {
                    // eCharacterNotice.NONE              25
                    // eCharacterNotice.ACTIS             75
                    // eCharacterNotice.MANEKINYA         25
                    // eCharacterNotice.MANEKINYA_All     500
                    // eCharacterNotice.MAYA              375
                    int[] rate = new int[] { 25, 75, 25, 500, 375 };
                    CharacterNoticeId = (eCharacterNotice)RandomNumber.GetIntRate(rate);
                    Debug.Log("[Table] SRF : " + CharacterNoticeId);
                }
                else
                {
                    // Every other rarity and foil combination, including LR and non-foil R, gets
                    // no character.
                    CharacterNoticeId = eCharacterNotice.NONE;
                    Debug.Log("[Table] None : " + CharacterNoticeId);
                }
            }
        }

        private void LotterySpinNotice()
        {
            // No candidate leaves CardSpinNoticeCount at the 0 set by SetupOpenCardPack.
            if (CharacterNoticeCard == null)
            {
                return;
            }

            // Card演出対象かどうか
            bool isSpinCardNotice = false;
            // Card回転演出があるか
            bool isSpinCardEffect = false;
            // foilかどうか
            bool isFoil = CharacterNoticeCard.IsFoil;
            // フレーム
            bool isRareOver = ((CharacterNoticeCard.CardData.Rarity == CardRarity.VR && isFoil == true) || (CharacterNoticeCard.CardData.Rarity == CardRarity.SR || (CharacterNoticeCard.CardData.Rarity == CardRarity.SR && isFoil == true)));
            // True for a VR foil and for any SR. The last clause is already covered by the SR
            // clause.
            if (isRareOver)
            {
                isSpinCardNotice = true;
            }

            if (isSpinCardNotice == true)
            {
                // Later checks overwrite earlier ones: VR foil gives 1, SR non-foil 2 and SR foil
                // 3, which ProcessOmenSpin uses to pick the animation and sound.
                isSpinCardEffect = true;
                if (isSpinCardEffect)
                {
                    // VRgan=1
                    if (CharacterNoticeCard.CardData.Rarity == CardRarity.VR && isFoil == true) { CardSpinNoticeCount = 1; }
                    // SRno= 2
                    if (CharacterNoticeCard.CardData.Rarity == CardRarity.SR) { CardSpinNoticeCount = 2; }
                    // SRgan=3
                    if (CharacterNoticeCard.CardData.Rarity == CardRarity.SR && isFoil == true) { CardSpinNoticeCount = 3; }
                }
            }
        }
        #endregion
    }
}
