/*
 * Fills the terminal's top screen with the player's profile and handles its buttons. Setup reads
 * the user and stats data and waits for the player's own friend detail. It then works out the AP
 * still needed for the next rank from the static rank table and writes all the texts, while the AP
 * ranking position is filled in later by an asynchronous callback. The button handlers open the
 * name or message edit dialogs, copy the friend ID, or open avatar selection, which is tracked
 * through SubMode. Other buttons request a screen change through TerminalController.SetNextMode.
 * Back closes avatar selection first, and otherwise requests EXIT.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Alralin;
using Alralin.Modules.Managers;
using Alralin.Modules.Data.interfaces;
using General;
using UserNameInput;

namespace Terminal
{
    /// <summary>
    /// ターミナルTopのコントローラクラス
    /// </summary>
    public class TerminalTopController : TerminalControllerBase
    {
        /// <summary>エージェントランクの最大値</summary>
        private const int AGENT_RANK_MAX = 35;

        #region NoEdit
        /// <summary>ランクタグ</summary>
        [SerializeField, Tooltip("ランクタグ")]
        private GameObject m_RankTag = null;

        /// <summary>プレイヤー名</summary>
        [SerializeField, Tooltip("プレイヤー名")]
        private Text m_PlayerName = null;
        
        /// <summary>ユーザー名編集</summary>
        [SerializeField, Tooltip("ユーザー名編集")]
        private UserNameEditController m_NameEditController;
       
        /// <summary>過去の最高ランク</summary>
        [SerializeField, Tooltip("過去最高ランク")]
        private Text m_HighestRank = null;

        /// <summary>累計AP</summary>
        [SerializeField, Tooltip("累計AP")]
        private Text m_TotalAP = null;

        /// <summary>次のランクまでに必要なAP</summary>
        [SerializeField, Tooltip("次ランクまでの必要AP")]
        private Text m_NextAP = null;

        /// <summary>順位</summary>
        [SerializeField, Tooltip("順位")]
        private Text m_Order = null;

        /// <summary>「位」</summary>
        [SerializeField, Tooltip("「位」")]
        private Text m_OrderText = null;

        /// <summary>何%の位置にいるか</summary>
        [SerializeField, Tooltip("何%の位置にいるか")]
        private Text m_OrderRate = null;

        /// <summary>「上位」</summary>
        [SerializeField, Tooltip("「上位」")]
        private Text m_OrderRateText = null;

        /// <summary>「%」</summary>
        [SerializeField, Tooltip("「%」")]
        private Text m_OrderRatePerText = null;

        /// <summary>「ランク外」</summary>
        [SerializeField, Tooltip("「ランク外」")]
        private Text m_OrderOutText = null;

        /// <summary>累計対戦成績：回数/// </summary>
        [SerializeField, Tooltip("累計対戦成績：回数")]
        private Text m_TotalBattleCount = null;

        /// <summary>累計対戦成績：勝利数</summary>
        [SerializeField, Tooltip("累計対戦成績：勝利数")]
        private Text m_TotalBattleWins = null;

        /// <summary>連勝数</summary>
        [SerializeField, Tooltip("連勝数")]
        private Text m_ConsecutiveWins = null;

        /// <summary>最新の対戦成績：回数</summary>
        [SerializeField, Tooltip("最新対戦成績：回数")]
        private Text m_LatestBattleCount = null;

        /// <summary>最新の対戦成績：勝利数</summary>
        [SerializeField, Tooltip("最新対戦成績：勝利数")]
        private Text m_LatestBattleWins = null;

        /// <summary>累計スコア</summary>
        [SerializeField, Tooltip("累計スコア")]
        private Text m_TotalScore = null;

        /// <summary>所持RP</summary>
        [SerializeField, Tooltip("所持RP")]
        private Text m_RP = null;

        /// <summary>フレンドID</summary>
        [SerializeField, Tooltip("フレンドID")]
        private Text m_FriendID = null;

        /// <summary>メッセージ</summary>
        [SerializeField, Tooltip("メッセージ")]
        private Text m_Message = null;

        /// <summary>メッセージ編集</summary>
        [SerializeField, Tooltip("メッセージ編集")]
        private MessageEditController m_MessageEditController;

        /// <summary>フッター</summary>
        [SerializeField, Tooltip("フッター")]
        private FooterController m_FooterController;

        /// <summary>アバター画像（きりぬきあり除く）</summary>
        [SerializeField, Tooltip("アバター画像")]
        private List<Image> m_Avatar;

        /// <summary>アバター変更画面</summary>
        [SerializeField, Tooltip("アバター変更画面")]
        private TerminalAvatarSelectPanel m_AvatarSelect = null;

        // 自フレンド情報
        private IFriendDetail m_FriendDetail;
        #endregion NoEdit

        /// <summary>
        /// 初期化
        /// </summary>
        /// <returns></returns>
        public override IEnumerator Setup()
        {
            // 初期化済みの場合はスルー
            if (m_IsInitialized)
            {
                // The flag is set only at the end of Setup, so a screen that completed once is not
                // rebuilt when Setup is called again.
                yield break;
            }

            // ユーザー情報
            IUser userData = UserDataManager.Instance.User;

            // ユーザー戦績
            IUserStats userStats = UserDataManager.Instance.UserStats;

            // The friend detail has to arrive first, because the total score shown below comes
            // from it.
            yield return this.GetOwnFriendDetail();

            /////////////////////////////////////

            List<int> ApTable = new List<int>();

            // Collects the minimum AP of every rank from the static data.
            var ranks = StaticDataManager.Instance.GetRanks();

            foreach(var rank in ranks)
            {
                ApTable.Add(rank.MinAp);
            }

            // After sorting, index i holds the i-th smallest threshold whatever order GetRanks
            // returns.
            ApTable.Sort();

            int nowRank  = userData.Rank;
            int nextAp = 0;

            if (nowRank < AGENT_RANK_MAX)
            {
                // The table must hold more than nowRank entries. For example, with thresholds 0,
                // 100, 300, 600, rank 3 and Ap 350 give 600 - 350 = 250.
                nextAp = ApTable[nowRank] - userData.Ap;
            }
            else
            {
                // At the top rank there is no next threshold, so the highest one is used and a
                // negative result is clamped. Once Ap passes it, the display shows 0.
                nextAp = ApTable[nowRank - 1] - userData.Ap;
                if (nextAp < 0)
                {
                    nextAp = 0;
                }
            }

            General.RankPrefabManger.SetRank(m_RankTag, userData.Rank);
            
            // プレイヤー情報
            m_PlayerName.text = userData.Name;
            
            // DBの最大値は保存できないため、ステータスの最大ランクからランクの最大値を見る
            if(userStats.MaxRank == AGENT_RANK_MAX)
            {
                // A stored maximum rank of 35 is shown as "JK" instead of an AgentRankId name.
                // Other values are shown by their enum member name.
                m_HighestRank.text = "JK";
            }
            else
            {
                m_HighestRank.text = System.Enum.GetName(typeof(AgentRankId), (AgentRankId)userStats.MaxRank);
            }

            // AP is cast to int before comma formatting.
            m_TotalAP.text = TerminalUtility.ValueToCommaString((int)userData.Ap);
            m_NextAP.text = TerminalUtility.ValueToCommaString((int)nextAp);
            
            // AP順位の取得
            UserDataManager.Instance.GetStats(
                (rankingStats, error) =>
                {
                    // On error the ranking texts keep whatever they already held, and the error is
                    // only logged.
                    if(error != null)
                    {
                        Debug.Log(error);
                        return;
                    }
                    int ApRankPos = rankingStats.ApRankPos;      // AP順位
                    // A position of 0, or one above 10000, counts as out of ranking: the text
                    // reads "ランク外" and the "位" suffix is hidden. For example, 10001 is out, while
                    // 10000 is shown as a number.
                    if(ApRankPos > TerminalDefine.RANKING_BOARDER || ApRankPos == 0)
                    {
                        m_Order.text = TerminalDefine.TEXT_RANK_OUT;
                        m_OrderText.gameObject.SetActive(false);
                    }
                    else
                    {
                        m_Order.text = TerminalUtility.ValueToCommaString(ApRankPos);
                    }
                    
                    // 割合は非表示状態とする
                    m_OrderRate.gameObject.SetActive(false);
                    // The percentage texts are hidden only once this callback succeeds, and in
                    // both branches.
                    m_OrderRateText.gameObject.SetActive(false);
                    m_OrderRatePerText.gameObject.SetActive(false);
                });
                   
            // 累計対戦戦績
            m_TotalBattleCount.text = TerminalUtility.ValueToCommaString((int)userStats.TotalBattleRecord.TotalCount);
            // The cumulative battle and win counts are comma-formatted.
            m_TotalBattleWins.text = TerminalUtility.ValueToCommaString((int)userStats.TotalBattleRecord.WinCount);
            
            // 連勝数
            m_ConsecutiveWins.text = TerminalUtility.ValueToCommaString(userStats.ConsecutiveWin);

            // 最新対戦成績
            m_LatestBattleCount.text = userStats.LatestBattleRecord.TotalCount.ToString();
            // The latest-record counts use plain ToString, without comma grouping.
            m_LatestBattleWins.text = userStats.LatestBattleRecord.WinCount.ToString();
            
            // 累計スコア
            int Score = m_FriendDetail == null ? 0 : m_FriendDetail.Score;
            // The score falls back to 0 when m_FriendDetail is null, which happens when
            // GetOwnFriendDetail ended on an ignorable error.
            m_TotalScore.text = TerminalUtility.ValueToCommaString((int)Score);

            // リプレイポイント
            m_RP.text = TerminalUtility.ValueToCommaString(GameDataManager.ClampRpLimit(userData.Rp));

            // フレンドID
            string friendId = FriendManager.Instance.MyFriendId;
            // The friend ID is split into three groups of three characters separated by spaces,
            // for example "123456789" becomes "123 456 789". Substring throws if the ID is shorter
            // than nine characters, and any characters after the ninth are not shown.
            string dispFriendId = string.Empty;

            for (int i = 0; i < 3; ++i)
            {
                int start = (i * 3);
                dispFriendId = dispFriendId + friendId.Substring(start, 3);
                if (i != 2)
                {
                    dispFriendId += " ";
                }
            }

            m_FriendID.text = dispFriendId;

            // メッセージ
            m_Message.text = userData.Description;
   
            //アバター画像
            this.UpdateAvatarImage();

            // アバター選択画面
            m_AvatarSelect.gameObject.SetActive(false);

            //フッター非表示に設定
            m_FooterController.Initialize(false);

            // Marked initialized only after every field has been filled.
            m_IsInitialized = true;
        }

        public override void Initialize()
        {
            // Runs on every display and only resets the footer to its closed state.
            m_FooterController.SetCloseState();
        }

        /// <summary>
        /// 戻るボタンを押したときの処理
        /// </summary>
        public override void OnClickBack()
        {
            // アバター選択状態の時は情報画面に戻る
            if(this.SubMode == eSubMode.TOP_AVATER)
            {
                // Back while avatar selection is open only closes the panel and stays on this
                // screen.
                m_AvatarSelect.gameObject.SetActive(false);
                this.SubMode = eSubMode.TOP_MAIN;
            }
            else
            {
                // Requests EXIT, which makes TerminalController fade out and load the TopMenu
                // scene.
                SingletonMonoBehaviour<TerminalController>.Instance.SetNextMode(eTerminalMenu.EXIT, eSubMode.TOP_MAX);
            }
        }

        /// <summary>
        /// 自分のフレンド情報の取得
        /// </summary>
        /// <returns></returns>
        private IEnumerator GetOwnFriendDetail()
        {
            // The flag is set inside the callback and polled below, turning the callback API into
            // a waitable coroutine.
            bool isFinished = false;

            FriendManager.Instance
                .GetDetailsByFriendId(FriendManager.Instance.MyFriendId, (ex, detail) =>
                {
                    // An error the logging component marks as ignorable finishes the wait with
                    // m_FriendDetail left null. Any other error shows the network dialog without
                    // setting isFinished, so the loop below keeps waiting and Setup does not
                    // continue.
                    if (ex != null)
                    {
                        // エラー取り消し確認
                        bool isDraw = SingletonMonoBehaviour<ErrorLogging>.Instance.IsIgnoreError(ex.Message);
                        if (isDraw)
                        {
                            isFinished = true;
                            return;
                        }

                        // ネットワーク切断ダイアログを表示する
                        SingletonMonoBehaviour<ErrorLogging>.Instance.OnNetworkErrorFromErrorList(ex.Message);
                        return;
                    }

                    m_FriendDetail = detail;
                    isFinished = true;
                });

            // Yields one frame per check until the callback sets the flag.
            while (!isFinished)
            {
                yield return null;
            }
        }

        /// <summary>
        /// アバター画像更新
        /// </summary>
        public void UpdateAvatarImage()
        {
            // AvatarId is zero-based, while the resource folders are numbered from one and
            // zero-padded to two digits. For example, AvatarId 4 loads
            // "Textures/Charactor/player_info/05/player_info_05_00_00_u" and the matching "d"
            // sprite.
            int avatarId = UserDataManager.Instance.User.AvatarId + 1;
            var loadPath = string.Format("Textures/Charactor/player_info/{0:00}/", avatarId);
            var spriteName = string.Format("player_info_{0:00}_00_00_", avatarId);
            var pathUpColor = loadPath + spriteName + "u";
            var pathDownColor = loadPath + spriteName + "d";

            // The two sprites load independently into m_Avatar[0] and m_Avatar[1], so the list
            // needs at least two entries. AddTo(this) ties both subscriptions to this component's
            // lifetime.
            DeckEdit.DeckEditHelper.LoadSpriteAsObservable(pathUpColor, "player_info_u")
                .Subscribe(sprite => { m_Avatar[0].sprite = sprite; }).AddTo(this);

            DeckEdit.DeckEditHelper.LoadSpriteAsObservable(pathDownColor, "player_info_d")
                .Subscribe(sprite => { m_Avatar[1].sprite = sprite; }).AddTo(this);

            // 戻ってきた時は基本画面に戻る
            this.SubMode = eSubMode.TOP_MAIN;
        }

        /// <summary>
        /// 名前編集のボタン押下
        /// </summary>
        public void OnClickNameEdit()
        {
            Debug.Log("OnClickNameEdit.");

            // The edit controller is initialized before each opening of the dialog.
            m_NameEditController.Initialize();

            // ダイアログ開いた後にNameの更新がありますので閉じた後に再取得し、名前を反映する
            IUser userData = UserDataManager.Instance.User;
            // The closure reads Name when the dialog's callback runs, not when it opens. A change
            // made to that same user object while the dialog was open is therefore shown.
            m_NameEditController.OpenDialog(userData.Name, () => { m_PlayerName.text = userData.Name; }, null);        
        }


        /// <summary>
        /// メッセージ編集のボタン押下
        /// </summary>
        public void OnClickMessageEdit()
        {
            Debug.Log("OnClickMessageEdit.");

            m_MessageEditController.Initialize();

            // ダイアログ開いた後にmassageの更新がありますので閉じた後に再取得し、メッセージを反映する
            IUser userData = UserDataManager.Instance.User;
            // Same pattern as the name edit: Description is read again when the dialog's callback
            // runs.
            m_MessageEditController.OpenDialog(userData.Description, () => { m_Message.text = userData.Description; }, null);
        }

        /// <summary>
        /// フレンドIDのクリップボードにコピー。
        /// </summary>
        public void OnClickFriendIdCopy()
        {
            // Copies the unformatted ID, without the spaces added for display, then shows a
            // close-only confirmation with no actions.
            ClipBoard.Copy(FriendManager.Instance.MyFriendId);

            CommonDialogOK dialog = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogOK;
            dialog.SetInfo(string.Empty, "フレンドIDをコピーしました。");
            dialog.SetAction(null, null);
            dialog.Open(CommonDialogOK.ButtonType.CLOSE);
        }


        /// <summary>
        /// アバター変更ボタン押下
        /// </summary>
        public void OnClickAvatarChange()
        {
            Debug.Log("OnClickAvatarChange.");

            // The panel's Initialize runs as a coroutine on this component, and SubMode is
            // switched at once so that the back button closes the panel instead of leaving the
            // terminal.
            StartCoroutine(m_AvatarSelect.Initialize());
            this.SubMode = eSubMode.TOP_AVATER;
        }

        /// <summary>
        /// プレイヤーファイルボタン押下
        /// </summary>
        public void OnClickPlayerFile()
        {
            Debug.Log("OnClickPlayerFile");
            // Like the other navigation requests, this is dropped if a transition is already
            // pending.
            SingletonMonoBehaviour<TerminalController>.Instance.SetNextMode(eTerminalMenu.PLAYER_FILE, eSubMode.TOP_MAIN);
        }

        /// <summary>
        /// ランキングボタン押下
        /// </summary>
        public void OnClickRanking()
        {
            Debug.Log("OnClickRanking");
            // Ranking is requested with the TOP_MESSAGE sub-mode, which Initialize also uses for
            // the ranking-result entry mode.
            SingletonMonoBehaviour<TerminalController>.Instance.SetNextMode(eTerminalMenu.RANKING, eSubMode.TOP_MESSAGE);
        }

        /// <summary>
        /// リプレイボタン押下
        /// </summary>
        public void OnClickReplay()
        {
            Debug.Log("OnClickReplay");
            // Replay opens with the TOP_MAIN sub-mode.
            SingletonMonoBehaviour<TerminalController>.Instance.SetNextMode(eTerminalMenu.REPLAY, eSubMode.TOP_MAIN);
        }
    }
}
