/*
 * Card-pack list that keeps the selected product lined up with a fixed cursor. A selection can
 * come from a click or from OnScrollDragEnd, which picks the button nearest the cursor. Each
 * selection updates every button's state and scrolls the content by the vertical gap between that
 * button and the cursor. When the scroll ends, the cursor animation plays, and a sound plays only
 * when the selected index changes. ScrollUpdate fades each button by its vertical distance from
 * the cursor. On open, the first launch item marked New, else Sale, is opened in the detail panel
 * and its index is selected silently; otherwise the second button is selected, or the first if
 * there is only one.
 */
namespace Shop
{
    using System;
    using Alralin.Modules.Managers;
    using General;
    using UniRx;
    using UnityEngine;
    using UnityEngine.Assertions;

    /// <summary>
    /// カードパックのリスト
    /// </summary>
    public class ShopListCardPack : ShopListBase
    {
        private Transform m_CurrentCursor;
        private RectTransform m_ContentRect;
        private RectTransform m_CurrentCursorRect;
        private RectTransform m_ScrollRect;
        /// <summary>
        /// Distance from the cursor at which a button's fade rate reaches zero in ScrollUpdate.
        /// </summary>
        private float m_DiffY;
        private Animator m_CursorAnim;
        /// <summary>
        /// Index of the last selection, compared in OnSelect so the sound plays only when the
        /// selection changes.
        /// </summary>
        private int m_SelectIndex;

        [SerializeField]
        private MenuSEManager.CueId m_DecideSE = MenuSEManager.CueId.kChangePage;

        private static readonly string ObjPath_Scroll = "Scroll";
        private static readonly string ObjPath_ScrollContent = "Scroll/ScrollContent";
        private static readonly string ObjPath_CurrentCursor = "CurrentCursor";
        /// <summary>
        /// Cursor animation that OnScrollEnd replays from its start.
        /// </summary>
        private static readonly int AnimHash_CurrentCursorIn = Animator.StringToHash("CurrentCursor_in");

        /// <summary>
        /// スクロールアップデート
        /// </summary>
        public override void ScrollUpdate()
        {
            for (int i = 0; i < m_Buttons.Count; i++)
            {
                // The cast requires every entry of m_Buttons to be a ShopProductButtonCardPack.
                var button = (ShopProductButtonCardPack)m_Buttons[i];
                var rect = button.GetComponent<RectTransform>();
                var pos = rect.localPosition;
                pos += m_ContentRect.localPosition;
                pos += m_ScrollRect.localPosition;

                var currentPos = m_CurrentCursorRect.localPosition;
                float tmp = currentPos.y - pos.y;
                if (tmp < 0)
                    tmp = -tmp;
                // The rate is 1 when a button sits on the cursor and falls linearly to 0 at
                // m_DiffY away; e.g. with m_DiffY 200 and a gap of 50, rate = 1 - 0.25 = 0.75, and
                // any gap of 200 or more gives 0.
                var rate = 1 - Mathf.Min(1, tmp / m_DiffY);
                button.AnimationUpdate(rate);
            }
        }

        /// <summary>
        /// 継承側詳細を開く
        /// </summary>
        protected override void OnOpen()
        {
            //最初に選択
            if (m_Buttons.Count > 0)
            {
                // Opens the detail of the first launch item with the given sell type and returns
                // its index, or -1 when none matches. That index is used directly in m_Buttons, so
                // the two lists are expected to share the same order.
                Func<ShopDefine.SellType, int> openParamDetail = (type) => {
                    for (int i = 0; i < m_ShopParam.DetailItemList.Count; i++)
                    {
                        var item = m_ShopParam.DetailItemList[i];
                        if (item.SellType == type)
                        {
                            m_ShopDetail.Open(item);
                            return i;
                        }
                    }
                    return -1;
                };
                var index = openParamDetail(ShopDefine.SellType.New);
                if (index == -1)
                {
                    index = openParamDetail(ShopDefine.SellType.Sale);
                }
                if (index == -1)
                {
                    // With no New or Sale item, the second button is chosen when there are at
                    // least two, else the first.
                    if (m_Buttons.Count >= 2)
                    {
                        index = 1;
                    }
                    else
                    {
                        index = 0;
                    }
                }
                // The initial selection plays no sound (se = false).
                OnSelect(m_Buttons[index], false);
            }

            gameObject.SetActive(true);
        }

        /// <summary>
        /// 選択した時
        /// </summary>
        public override void OnSelect(ShopProductButtonBase selectButton)
        {
            // Selections through the base signature, such as a button click, play the sound
            // whenever the index changes.
            OnSelect(selectButton, true);
        }
        /// <summary>
        /// 選択した時
        /// </summary>
        public void OnSelect(ShopProductButtonBase selectButton, bool se = true)
        {
            if (m_Buttons.Count == 0)
                return;

            int index = -1;
            for (int i = 0; i < m_Buttons.Count; i++)
            {
                var button = m_Buttons[i];
                // Every button receives its on/off state; only the matching button also gets
                // OnSelect, which runs its item callback.
                button.OnStateChange(button == selectButton);
                if (button == selectButton)
                {
                    index = i;
                    button.OnSelect();
                }
            }

            // The world-space y gap between the cursor and the selected button is the scroll
            // distance; e.g. a button at y 120 and the cursor at y 300 give a scroll of 180.
            float dy = m_Buttons[index].transform.position.y;
            float tgY = m_CurrentCursor.position.y;

            m_Scroll.ContentScrollStart(tgY - dy, OnScrollEnd);
            // Reselecting the current button is silent because the index has not changed.
            if (se && m_SelectIndex != index)
                SEManager<MenuSEManager.CueId>.Instance.StopAndPlay(m_DecideSE);
            m_SelectIndex = index;
        }

        /// <summary>
        /// スクロールを離した時
        /// </summary>
        public override void OnScrollDragEnd()
        {
            // A very large starting distance makes the first button the initial candidate; with no
            // buttons, selectProduct stays null and OnSelect returns at its empty-list check.
            float dist = 100000000000000000f;
            ShopProductButtonBase selectProduct = null;
            foreach (var button in m_Buttons)
            {
                float tmp = Vector2.Distance(button.transform.position, m_CurrentCursor.position);
                // Strict comparison keeps the earlier button when two are equally close.
                if (dist > tmp)
                {
                    dist = tmp;
                    selectProduct = button;
                }

            }

            OnSelect(selectProduct, true);
        }

        private void OnScrollEnd()
        {
            // Restarts the cursor-in animation from normalized time 0 after each scroll finishes.
            if (m_CursorAnim != null)
                m_CursorAnim.Play(AnimHash_CurrentCursorIn, 0, 0.0f);
        }
    }
}
