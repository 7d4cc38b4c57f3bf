/*
 * Shows a paged window of the cards in the trash and exclusion zones, twenty per page, with open
 * and close animations and a card-detail timer. ShowWindow runs Init on first use, which creates
 * the twenty reusable card views, then returns to page 0, rebuilds the pages and fills the views.
 * ParameterUpdate always stores the latest zone info but redraws only while the window is active,
 * and PageChange steps through the pages with wrap-around. HideWindow either deactivates the
 * window at once or starts the out animation, and Update finishes that close by hiding the timer
 * and deactivating once the clip has ended.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using General;

namespace Battle
{
    [RequireComponent(typeof(InstantiatorController))]
    /// <summary>
    /// 墓地ウィンドウ処理
    /// </summary>
    public class CemeteryWindowController : MonoBehaviour
    {
        /// <summary>
        /// Sets both how many card views Init creates and how many cards UpdateCemeteryPage puts on
        /// one page, so one page always fits into the view pool.
        /// </summary>
        private static readonly int PageCardNum = 20;

        /// <summary>アニメーション</summary>
        private AnimState m_AnimState;
        /// <summary>カードインスタンシエイトコントローラ</summary>
        private InstantiatorController cemeteryCardInstantiator;
        private Transform m_CemeteryButton;

        /// <summary>
        /// Zero-based current page; the page text shows this value plus one.
        /// </summary>
        private int m_PageNo;
        /// <summary>
        /// Maps a page number to the cards on that page. UpdateCemeteryPage rebuilds it from
        /// scratch and always adds page 0, even when there are no cards.
        /// </summary>
        private Dictionary<int, List<CardInfo>> m_Pages = new Dictionary<int, List<CardInfo>>();
        private Text m_TextPageNo;
        private Text m_TextPageMax;

        /// <summary>
        /// Fixed pool of card views reused for every page; slots past the page's card count are
        /// deactivated, not destroyed.
        /// </summary>
        private List<CemeteryCardController> m_CardObjects = new List<CemeteryCardController>();
        private Animator m_Anim;

        /// <summary>
        /// The window's own copy of the zone info, filled by ParameterUpdate and read by page
        /// building, so the data is kept while the window is hidden.
        /// </summary>
        private CemeteryInfo m_CemeteryInfo = new CemeteryInfo();
        /// <summary>
        /// ウィンドウが表示中かどうか
        /// </summary>
        public bool IsShow { get; private set; }
        /// <summary>
        /// Set by Init; HideWindow with animation does nothing until then, because the Animator and
        /// timer have not been cached yet.
        /// </summary>
        private bool m_isInit = false;

        private CardDetailTimerController m_Timer;

        //--------------------------------------------------------------------------

        private static readonly int AnimHash_In = Animator.StringToHash("CemeteryWindow_In");
        private static readonly int AnimHash_Out = Animator.StringToHash("CemeteryWindow_Out");
        private static readonly string ObjPath_CemeteryButton = "ShowCemeteryWindowButton";

        //--------------------------------------------------------------------------

        public Button CemeteryButton { get { return (m_CemeteryButton == null) ? null : m_CemeteryButton.GetComponent<Button>(); } }

        //--------------------------------------------------------------------------

        /// <summary>
        /// 初期化処理
        /// </summary>
        private void Init()
        {
            m_isInit = true;
            cemeteryCardInstantiator = GetComponent<InstantiatorController>();
            m_TextPageNo = transform.FindChild("text_currentpage").GetComponent<Text>();
            m_TextPageMax = transform.FindChild("text_maxpage").GetComponent<Text>();
            m_Anim = transform.SafeGetComponent<Animator>();
            m_Timer = BattleObjects.Get<CardDetailTimerController>(EObject.CemeteryTimer);
            m_CemeteryButton = transform.FindChild(ObjPath_CemeteryButton);

            // Builds the whole pool once, so later page changes only switch views on or off and
            // reinitialize them.
            for (int i = 0; i < PageCardNum; ++i)
            {
                CemeteryCardController o = cemeteryCardInstantiator.Instantiate(null, false).GetComponent<CemeteryCardController>();
                m_CardObjects.Add(o);
            }

            m_PageNo = 0;

            m_AnimState = AnimState.Wait;
        }

        private void Update()
        {
            // Only the Out state needs polling. HideWindow(true) leaves the object active, and it
            // is switched off here once the out clip has finished.
            if (m_AnimState == AnimState.Out)
            {
                if (m_Anim.IsAnimationEnd())
                {
                    m_Timer.Hide();
                    gameObject.SetActive(false);
                    m_AnimState = AnimState.Wait;
                }
            }
        }

        public void ParameterUpdate(CemeteryInfo info)
        {
            // Copies even while hidden, so the next ShowWindow builds its pages from current data.
            m_CemeteryInfo.Copy(info);

            //表示中のみ墓地の枚数、カードリストを更新
            if (gameObject.activeSelf)
            {
                UpdateCemeteryPage();
                UpdateCemetoryCardList();
            }
        }

        /// <summary>
        /// 表示処理
        /// </summary>
        public void ShowWindow()
        {
            // Init runs on the first show, so the views, texts, Animator and timer exist before
            // anything below uses them.
            if(!m_isInit) Init();

            gameObject.SetActive(true);

            // Opens the timer only if it is not already active, so a repeated show does not reopen
            // it.
            if(!m_Timer.gameObject.activeSelf) m_Timer.Open();

            // Every show starts at the first page, whatever page was viewed last time.
            m_PageNo = 0;

            UpdateCemeteryPage();
            UpdateCemetoryCardList();
            SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play(CommonSEManager.CueId.kDialogOpen);
            PlayAnim(AnimState.In);
        }

        /// <summary>
        /// 非表示処理
        /// </summary>
        /// <param name="isAnim">表示演出有無</param>
        public void HideWindow(bool isAnim)
        {
            // Without animation the object is switched off immediately, and Update's close step
            // never runs for this call.
            if (!isAnim)
            {
                gameObject.SetActive(false);
            }
            else if (m_isInit)
            {
                PlayAnim(AnimState.Out);
                m_Timer.Close();
            }
        }

        /// <summary>
        /// アニメーションを再生
        /// </summary>
        private void PlayAnim(AnimState state)
        {
            // Advances the Animator by zero time before switching clips. The new state is recorded
            // afterwards so Update knows whether to watch for the end of the out clip.
            m_Anim.Update(0);
            switch (state)
            {
                case AnimState.Wait: break;
                case AnimState.In: m_Anim.Play(AnimHash_In); break;
                case AnimState.Out: m_Anim.Play(AnimHash_Out); break;
            }

            this.m_AnimState = state;
        }

        /// <summary>
        /// 表示状態の変更
        /// </summary>
        /// <param name="isActive">表示状態</param>
        private void ChangeChildrenActive(bool isActive)
        {
            gameObject.GetChildren(true).ForEach(go => go.SetActive(isActive));
            IsShow = isActive;
        }

        /// <summary>
        /// ページ情報の更新
        /// </summary>
        private void UpdateCemeteryPage()
        {
            // Rebuilds all pages each time. Trash zone cards fill the pages first, and exclusion
            // zone cards continue on the same pages. Example: 25 trash and 10 exclusion cards give
            // page 0 with 20 cards and page 1 with 15, and the max-page text shows 2.
            m_Pages.Clear();
            int page = 0;
            m_Pages.Add(page, new List<CardInfo>());

            // 墓地ゾーン・除外ゾーンのリストを回す
            List<CardInfo>[] lists = new List<CardInfo>[]
        { m_CemeteryInfo.TrashZone, m_CemeteryInfo.ExclusionZone };
            foreach (var list in lists)
            {
                // List.Reverse works in place, so it reorders the lists held inside
                // m_CemeteryInfo, not copies of them.
                list.Reverse();
                foreach (var value in list)
                {
                    // ページに表示するカードの枚数を超えている場合、新たなページを作成する
                    if (m_Pages[page].Count >= PageCardNum)
                    {
                        m_Pages.Add(++page, new List<CardInfo>());
                    }

                    m_Pages[page].Add(value);   // カードをインデックス順にページに配置していく
                }
            }

            m_TextPageMax.text = string.Empty + m_Pages.Count;     // 最大ページを更新
        }

        /// <summary>
        /// カード情報の更新
        /// </summary>
        private void UpdateCemetoryCardList()
        {
            int cardCount = m_CardObjects.Count;

            // 位置情報が重複しないように整理
            for (int i = 0; i < cardCount; ++i)
            {
                // Page内のカード数がループ回数より大きい場合
                if (m_PageNo < m_Pages.Count && i < m_Pages[m_PageNo].Count)
                {
                    m_CardObjects[i].gameObject.SetActive(true);          // カードを表示
                    m_CardObjects[i].Initialize(m_Pages[m_PageNo][i]);  // カード情報を更新
                }
                else
                {
                    m_CardObjects[i].gameObject.SetActive(false);         // カード非表示
                }
            }

            m_TextPageNo.text = string.Empty + (m_PageNo + 1);     // 現在ページを更新
        }

        /// <summary>
        /// ページを進・戻す
        /// （UGUIから呼び出される。バッティングに影響が出るためパブリック）
        /// </summary>
        /// <param name="isNext">インクリメント有無</param>
        public void PageChange(bool isNext)
        {
            if (isNext)
            {
                // Wraps at both ends. With 3 pages, next from index 2 goes to 0 and previous from
                // 0 goes to 2. m_Pages always holds page 0, so Count - 1 is never negative.
                if (++m_PageNo >= m_Pages.Count) m_PageNo = 0;
            }
            else
            {
                if (--m_PageNo < 0) m_PageNo = m_Pages.Count - 1;
            }

            UpdateCemetoryCardList();
        }

        /// <summary>
        /// Wait is idle, In is the opening clip, and Out is the closing clip that Update watches
        /// for its end.
        /// </summary>
        private enum AnimState
        {
            Wait,
            In,
            Out
        }
    }
}
