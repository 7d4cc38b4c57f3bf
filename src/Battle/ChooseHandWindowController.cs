/*
 * Lets the player pick cards from their own hand within a time limit, using fixed slots under a
 * card root that line up with hand positions. Open runs Init on first use, copies the candidate
 * cards, shows only the slots whose cards are found in the hand, clears the selection and sets a
 * ten-second limit. Clicks go through OnCardSelect, which caps the picks at the maximum by
 * dropping the oldest one and shows the entry button once the minimum is met. The button or timer
 * expiry calls OnEntryButton, which passes the picked slot indices and remaining time to the
 * caller; Close hides the window and restores the hand masks.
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
    public class ChooseHandWindowController : MonoBehaviour
    {
        /// <summary>
        /// カード情報と算出されたIndexの情報
        /// </summary>
        private class ListValue
        {
            private int m_Index;
            private CardID m_CardId;

            public ListValue(int index, CardID id)
            {
                m_Index = index;
                m_CardId = id;
            }

            public int Index { get { return m_Index; } }
            public CardID CardId { get { return m_CardId; } }
        }

        private TimeController m_Timer;
        private Text m_TextExplain;
        private Button m_EntryButton;

        private List<CardInfo> m_ViewCards = new List<CardInfo>();
        /// <summary>
        /// Picked slot indices in pick order, oldest first. OnCardSelect drops from the front when
        /// over the maximum, and on timeout -1 entries pad it up to the minimum.
        /// </summary>
        private List<int> m_SelectCards = new List<int>();
        private List<ChooseHandCardController> m_CardObjects = new List<ChooseHandCardController>();

        /// <summary>
        /// The minimum decides when the entry button appears and is the padding target on timeout;
        /// the maximum caps the picks and is the count shown in the explanation text.
        /// </summary>
        private int m_ChooseMin;
        private int m_ChooseMax;

        private UnityAction<List<int> , int> onEntryCallBack;

        public TimeController Timer { get { return m_Timer; } }
        public bool IsActive { get; private set; }
        private bool m_IsInit;

        //--------------------------------------------------------------------------

        private static readonly string ObjPath_Timer = "Timer";
        private static readonly string ObjPath_EntryButton = "EntryButton";
        private static readonly string ObjPath_Explain = "Board/Text";
        private static readonly string ObjPath_CardRoot = "CardRoot";

        //--------------------------------------------------------------------------

        private void Init()
        {
            m_TextExplain = transform.FindChild(ObjPath_Explain).GetComponent<Text>();
            m_EntryButton = transform.FindChild(ObjPath_EntryButton).GetComponent<Button>();
            m_EntryButton.onClick.AddListener(OnEntryButton);
            m_Timer = transform.FindChild(ObjPath_Timer).GetComponent<TimeController>();

            Transform root = transform.FindChild(ObjPath_CardRoot);
            int count = root.childCount;
            // Slot index equals child order under the card root, which UpdateListActive relies on
            // when it maps hand positions to slots.
            for (int i = 0; i < count; ++i)
            {
                // オブジェクト登録
                ChooseHandCardController o = root.GetChild(i).GetComponent<ChooseHandCardController>();
                o.Index = i;
                o.SetCallBack(OnCardSelect);
                m_CardObjects.Add(o);
            }

            m_IsInit = true;
        }

        private void Update()
        {
            // Acts only while open and after the timer has ended. OnEntryButton clears IsActive,
            // so the timeout submission happens only once.
            if (!IsActive || !m_Timer.IsEnd()) return;

            // Adds -1 for each missing pick so the callback gets at least the minimum count; for
            // example, minimum 2 with one pick [3] becomes [3, -1].
            if (m_SelectCards.Count < m_ChooseMin)
            {
                for (int i = m_SelectCards.Count; i < m_ChooseMin; ++i)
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
                         UnityAction<List<int>, int> entryCallBack)
        {
            if (!m_IsInit) Init();

            onEntryCallBack = entryCallBack;

            m_ViewCards.Clear();
            m_ViewCards.AddRange(list);

            ChangeActive(true);

            // Hides every slot and clears its selection first, so slots from a previous Open do
            // not stay visible.
            InitListObjects();                          // リストオブジェクトの初期化
            UpdateListActive();                         // リストの表示更新

            m_SelectCards.Clear();                      // 配列の初期化
            m_ChooseMin = chooseNum;                    // 選択可能枚数(最小)
            m_ChooseMax = chooseMax;                    // 選択可能枚数(最大)

            m_TextExplain.text = "カードを" + m_ChooseMax + "枚選択してください。";

            // The button stays hidden until a click makes EntryButtonUpdate see the minimum met,
            // even when the minimum is 0.
            m_EntryButton.gameObject.SetActive(false);     // 決定ボタン非表示

            // 自分の手札は透過なし
            BattleContext.Instance.PlayerSelf.HandMaskVisibleChange(false);
            BattleContext.Instance.PlayerSelf.HandCardMaskVisibleChange(false);

            // Always sets a ten-second limit, but starts the countdown only when
            // FunctionLockController enables the timer.
            m_Timer.SetLimitTime(10);
            if (FunctionLockController.Instance.Timer) m_Timer.OnStart();
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public void Close()
        {
            ChangeActive(false);
            // The hand mask comes back only when it is not the player's own turn.
            BattleContext.Instance.PlayerSelf.HandMaskVisibleChange(!BattleContext.Instance.IsSelfTurn());
            BattleContext.Instance.PlayerSelf.HandCardMaskVisibleUpdate();
            m_Timer.OnStop();
        }

        /// <summary>
        /// リストオブジェクトの初期化
        /// </summary>
        private void InitListObjects()
        {
            foreach (var obj in m_CardObjects)
            {
                obj.SetActive(false);          // カード非表示
                obj.SetIsChoose(false);
            }
        }

        /// <summary>
        /// リストの表示更新処理
        /// </summary>
        private void UpdateListActive()
        {
            PlayerController player = BattleContext.Instance.GetPlayer(true);
            // ターゲットに応じて、Viewリストの更新
            for (int i = 0; i < m_ViewCards.Count; ++i)
            {
                // Maps each candidate's card index to its hand position. A negative result means
                // the card is not in the hand, so its slot stays hidden.
                int index = player.Hands.GetHandIndexFromCardIndex(m_ViewCards[i].Index);
                if (index >= 0)
                {
                    m_CardObjects[index].SetActive(true);
                }
            }
        }

        private void OnCardSelect(ChooseHandCardController card)
        {
            // Clicking a slot that is already picked deselects it only when more than one card may
            // be picked. With a maximum of 1 the click is ignored and the pick stays.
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
                int index = m_SelectCards[0];                   // 先頭カードのインデックスを記録
                m_SelectCards.RemoveAt(0);                      // 先頭カードを削除
                int count = m_CardObjects.Count;
                for (int i = 0; i < count; ++i)
                {
                    // 先頭カードのインデックスと一致したカードの選択状態を変更する
                    if (m_CardObjects[i].Index ==  index)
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
            m_EntryButton.gameObject.SetActive(m_SelectCards.Count >= m_ChooseMin);
        }

        private void OnEntryButton()
        {
            m_Timer.OnStop();
            // Clearing IsActive stops Update from submitting again; the object stays visible until
            // Close.
            IsActive = false;
            m_EntryButton.gameObject.SetActive(false);
            // Remaining seconds are scaled by 100 and truncated, so 3.456 seconds gives 345.
            int second = (int)(m_Timer.RemainingSecond * 100);
            // Passes the internal list itself, which the next Open clears.
            onEntryCallBack(m_SelectCards, second);
        }

        private void ChangeActive(bool isActive)
        {
            gameObject.SetActive(isActive);
            IsActive = isActive;
        }
    }
}
