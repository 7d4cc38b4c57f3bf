/*
 * Lets the player pick cards from any list the caller passes, twenty per page, under a title built
 * from the target type and the owner, within a time limit. Open runs Init on first use, which
 * creates the twenty reusable card views, then copies the cards, sets the title and counts, builds
 * the pages, fills page 0 and sets a ten-second limit. Picks are stored as indices into the copied
 * list, so they survive page changes, and UpdateCardList restores each view's highlight from them.
 * OnCardSelect caps the picks at the maximum by dropping the oldest; the entry button or timer
 * expiry calls OnEntryButton, which passes the indices and remaining time to the caller.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Battle
{
    /// <summary>
    /// カード選択ウィンドウ処理
    /// </summary>
    public class ChooseWindowController : MonoBehaviour
    {
        /// <summary>
        /// カード情報と算出されたIndexの情報
        /// </summary>
        private class ListValue
        {
            private int m_Index;
            private CardInfo m_CardInfo;

            public ListValue(int index, CardInfo id)
            {
                m_Index = index;
                m_CardInfo = id;
            }

            public int Index { get { return m_Index; } }
            public CardInfo CardInfo { get { return m_CardInfo; } }
        }

        private TimeController m_Timer;
        private InstantiatorController m_CardInstantiator;

        private int m_PageNo;
        /// <summary>
        /// Maps a page number to its entries; UpdatePage rebuilds it and always adds page 0.
        /// </summary>
        private Dictionary<int, List<ListValue>> m_Pages = new Dictionary<int, List<ListValue>>();
        private List<CardInfo> m_ViewCards = new List<CardInfo>();
        /// <summary>
        /// Indices into m_ViewCards in pick order, oldest first, kept across page changes.
        /// </summary>
        private List<int> m_SelectCards = new List<int>();
        private List<ChooseCardController> m_CardObjects = new List<ChooseCardController>();
        
        private Text m_WindowTitle;
        private Text m_TextExplain;
        private Text m_TextPageNo;
        private Text m_TextPageMax;
        private Button m_EntryButton;

        private int m_ChooseMin;
        private int m_ChooseMax;

        private UnityAction<List<int> , int> onEntryCallBack;

        public TimeController Timer
        {
            get
            {
                // Runs Init on first access, so callers can use the timer before the first Open.
                if(!m_IsInit) Init();
                return m_Timer;
            }
        }
        public bool IsActive { get; private set; }
        private bool m_IsInit;

        //--------------------------------------------------------------------------

        private static readonly string ObjPath_Timer = "Timer";
        private static readonly string ObjPath_EntryButton = "EntryButton";
        private static readonly string ObjPath_WindowTitle = "WindowTitle";
        private static readonly string ObjPath_Explain = "Board/Text";
        private static readonly string ObjPath_CurrentPage = "PageObjects/text_currentpage";
        private static readonly string ObjPath_MaxPage = "PageObjects/text_maxpage";

        /// <summary>ターゲット名</summary>
        private static readonly string[] WindowTitle = new string[] { "ダミー", "モンスター", "準備ゾーン", "手札", "捨札" ,
                                                                       "プレイヤー", "システム","山札","消滅エリア" };
        /// <summary>プレイヤー所属</summary>
        private static readonly string[] PlayerTitle = new string[] { "あなたの", "対戦相手の" };

        //--------------------------------------------------------------------------

        private static readonly int PageCardNum = 20;

        private void Init()
        {
            m_CardInstantiator = GetComponent<InstantiatorController>();
            m_WindowTitle = transform.FindChild(ObjPath_WindowTitle).GetComponent<Text>();
            m_TextExplain = transform.FindChild(ObjPath_Explain).GetComponent<Text>();
            m_TextPageNo = transform.FindChild(ObjPath_CurrentPage).GetComponent<Text>();
            m_TextPageMax = transform.FindChild(ObjPath_MaxPage).GetComponent<Text>();
            m_EntryButton = transform.FindChild(ObjPath_EntryButton).GetComponent<Button>();
            m_EntryButton.onClick.AddListener(OnEntryButton);
            m_Timer = transform.FindChild(ObjPath_Timer).GetComponent<TimeController>();
            
            // Builds the whole pool of views once; paging only switches views on or off and
            // reinitializes them.
            for (int i = 0; i < PageCardNum; ++i)
            {
                // オブジェクト登録
                ChooseCardController o = m_CardInstantiator.Instantiate(null, false).GetComponent<ChooseCardController>();
                o.SetCallBack(OnCardSelect);
                m_CardObjects.Add(o);
            }

            m_PageNo = 0;
            m_IsInit = true;
        }

        private void Update()
        {
            if (!IsActive || !m_Timer.IsEnd()) return;

            // Pads with -1 up to the minimum, as in the hand window; minimum 2 with one pick [7]
            // becomes [7, -1].
            if (m_SelectCards.Count < m_ChooseMin)
            {
                for (int i = m_SelectCards.Count; i < m_ChooseMin; ++i )
                {
                    m_SelectCards.Add(-1);
                    if (m_SelectCards.Count >= m_ChooseMin) break;
                }
            }

            OnEntryButton();
        }

        /// <summary>
        /// 開放
        /// </summary>
        /// <param name="list">カード情報リスト</param>
        /// <param name="chooseNum">選択枚数</param>
        /// <param name="chooseMax">選択最大枚数</param>
        /// <param name="target">ターゲットID</param>
        /// <param name="entryCallBack">決定時コールバック</param>
        public void Open(List<CardInfo> list, int chooseNum, int chooseMax, Server.Ability.Ability_TargetType target,
                         bool isSelf, UnityAction<List<int>, int> entryCallBack)
        {
            if (!m_IsInit) Init();

            onEntryCallBack = entryCallBack;

            m_ViewCards.Clear();
            // The caller's cards are copied into the window's own list.
            m_ViewCards.AddRange(list);

            ChangeActive(true);

            // The title is set before the selection and counts are reset; the picks from a
            // previous Open are cleared here.
            SetTarget(target , isSelf);                 // ターゲット
            m_SelectCards.Clear();                      // 配列の初期化
            m_ChooseMin = chooseNum;                    // 選択可能枚数(最小)
            m_ChooseMax = chooseMax;                    // 選択可能枚数(最大)

            m_TextExplain.text = "カードを" + m_ChooseMax + "枚選択してください。";

            // Pages must be built before UpdateCardList reads m_Pages. UpdatePage also resets to
            // page 0.
            UpdatePage();                               // ページの更新
            UpdateCardList();                    // カードリストの更新

            m_EntryButton.gameObject.SetActive(false);     // 決定ボタン非表示

            // Always sets a ten-second limit, but starts the countdown only when
            // FunctionLockController enables the timer.
            m_Timer.SetLimitTime(10);
            if(FunctionLockController.Instance.Timer) m_Timer.OnStart();
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public void Close()
        {
            ChangeActive(false);
            m_Timer.OnStop();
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
                // Wraps at both ends; with 2 pages, next from index 1 goes to 0 and previous from
                // 0 goes to 1.
                if (++m_PageNo >= m_Pages.Count) m_PageNo = 0;
            }
            else
            {
                if (--m_PageNo < 0) m_PageNo = m_Pages.Count - 1;
            }

            UpdateCardList();
        }

        private void SetTarget(Server.Ability.Ability_TargetType target , bool isSelf)
        {
            // The owner prefix comes first, then the target name; isSelf true with target value 3
            // uses PlayerTitle[0] followed by WindowTitle[3].
            m_WindowTitle.text = PlayerTitle[isSelf ? 0 : 1] + WindowTitle[(int)target];
        }

        private void OnCardSelect(ChooseCardController card)
        {
            if (m_SelectCards.Contains(card.Index))
            {
                // 複数選択の場合、解除処理
                if (m_ChooseMax > 1)
                {
                    card.SetIsChoose(false);                        // カードの選択状態を解除
                    m_SelectCards.RemoveAt(m_SelectCards.IndexOf(card.Index)); // 指定したカードを抜く
                    EntryButtonUpdate();
                }
                return;
            }

            m_SelectCards.Add(card.Index);                      // 選択したカードのインデックスを格納
            card.SetIsChoose(true);                             // カードの選択状態を変更

            // 選択枚数を超えている場合、削除処理を行う
            if (m_SelectCards.Count > m_ChooseMax)
            {
                int firstCardIndex = m_SelectCards[0];                  // 先頭カードのインデックスを記録
                m_SelectCards.RemoveAt(0);                      // 先頭カードを削除
                int count = m_CardObjects.Count;
                for (int i = 0; i < count; ++i)
                {
                    // 先頭カードのインデックスと一致したカードの選択状態を変更する
                    if (m_CardObjects[i].Index == firstCardIndex)
                    {
                        m_CardObjects[i].SetIsChoose(false);
                        break;
                    }
                }
            }

            EntryButtonUpdate();
        }

        private void EntryButtonUpdate()
        {
            // 決定ボタンの表示状態を変更する
            m_EntryButton.gameObject.SetActive(m_SelectCards.Count >= m_ChooseMin);
        }

        private void OnEntryButton()
        {
            m_Timer.OnStop();
            IsActive = false;
            m_EntryButton.gameObject.SetActive(false);
            // Remaining seconds times 100, truncated, so 3.456 seconds gives 345. The callback
            // gets the internal list, which the next Open clears.
            int second = (int)(m_Timer.RemainingSecond * 100);
            onEntryCallBack(m_SelectCards , second);
        }

        private void ChangeActive(bool isActive)
        {
            gameObject.SetActive(isActive);
            IsActive = isActive;
        }

        private void UpdatePage()
        {
            m_PageNo = 0;                                       // ページの初期化
            m_Pages.Clear();                                    // 配列の初期化
            int page = 0;                                       // ページ番号
            m_Pages.Add(page, new List<ListValue>());           // 初期値を作成

            int length = m_ViewCards.Count;
            // Walks the list from its end, so page 0 starts with the last card. Example: 25 cards
            // put indices 24 down to 5 on page 0 and 4 down to 0 on page 1, and the max-page text
            // shows 2; an empty list leaves one empty page.
            for (int i = length - 1; i >= 0; --i)
            {
                // ページに表示するカードの枚数を超えている場合、新たなページを作成する
                if (m_Pages[page].Count >= PageCardNum)
                {
                    m_Pages.Add(++page, new List<ListValue>());
                }
                m_Pages[page].Add(new ListValue(i, m_ViewCards[i]));  // カードをインデックス順にページに配置していく
            }

            m_TextPageMax.text = string.Empty + m_Pages.Count;    // 最大ページを更新
        }

        private void UpdateCardList()
        {
            int count = m_CardObjects.Count;

            // 位置情報が重複しないように整理
            for (int i = 0; i < count; ++i)
            {
                // m_PageNo stays in range here because UpdatePage resets it to 0 and PageChange
                // wraps within the page count.
                if (i < m_Pages[m_PageNo].Count)                        // Page内のカード数がループ回数より大きい場合
                {
                    m_CardObjects[i].gameObject.SetActive(true);          // カードを表示
                    m_CardObjects[i].Initialize(m_Pages[m_PageNo][i].CardInfo , m_Pages[m_PageNo][i].Index);  // カード情報を更新
                    // The highlight comes from m_SelectCards, so a pick made on another page shows
                    // again when its page returns.
                    m_CardObjects[i].SetIsChoose(m_SelectCards.Contains(m_Pages[m_PageNo][i].Index));
                }
                else
                {
                    m_CardObjects[i].gameObject.SetActive(false);         // カード非表示
                    // Unused slots are also unmarked, so a stale highlight does not appear when
                    // the slot is reused.
                    m_CardObjects[i].SetIsChoose(false);
                }
            }

            m_TextPageNo.text = string.Empty + (m_PageNo + 1);     // 現在ページを更新
        }
    }
}
