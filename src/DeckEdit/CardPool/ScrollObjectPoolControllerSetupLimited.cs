/*
 * Connects a list of possessed cards to the pooled scroll grid. Initialize stores the card list
 * and the per-size cell and spacing tables, and subscribes OnUpdateItem to the pool's placement
 * event. Setup then builds the pool with entry 0 as the minimum cell size and the chosen size type
 * as the default, and the pool calls back OnPostSetupItems. Every resize or filter change
 * recomputes the content height from the row count. Awake must have run, and Initialize must come
 * before Setup, which reads the tables and ObjectNum.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DeckEdit.CardPool
{
    /// <summary>
    /// スクロールのセットアップ(数制限付き)
    /// </summary>
    [RequireComponent(typeof(ScrollObjectPoolController))]
    public class ScrollObjectPoolControllerSetupLimited : UIBehaviour, IInfiniteScrollSetup
    {
        public int ObjectNum { get; set; }

        public UnityAction<int> EventOnClickCard { get; set; }

        List<PosessionCardInfo> CardInfos = new List<PosessionCardInfo>();

        private ScrollObjectPoolController ScrollObjectPool { get; set; }
        private DeckCardResizeInfo.TYPE ResizeType { get; set; }
        private List<DeckCardResizeInfo> m_ResizeCellInfos;
        private List<DeckCardResizeInfo> m_ResizeSpacingInfos;

        protected override void Awake()
        {
            ScrollObjectPool = GetComponent<ScrollObjectPoolController>();
        }

        public void Initialize(
            List<PosessionCardInfo> cardInfos,
            List<DeckCardResizeInfo> resizeCellInfos,
            List<DeckCardResizeInfo> resizeSpacingInfos,
            UnityAction<int> onClickCard)
        {
            SetCardInfos(cardInfos);
            this.m_ResizeCellInfos = resizeCellInfos;
            this.m_ResizeSpacingInfos = resizeSpacingInfos;
            this.EventOnClickCard = onClickCard;

            ScrollObjectPool.m_OnUpdateItem.AddListener(OnUpdateItem);
            ScrollObjectPool.Initialize();
        }

        public void Setup(Vector2 scrollAreaSize, DeckCardResizeInfo.TYPE defaultResizeType)
        {
            ScrollObjectPool.Setup(ObjectNum, scrollAreaSize, m_ResizeCellInfos[0].GetSizeDelta,
                    m_ResizeCellInfos[(int)defaultResizeType].GetSizeDelta,
                    m_ResizeSpacingInfos[(int)defaultResizeType].GetSizeDelta);

            ResizeType = defaultResizeType;
        }

        public void OnPostSetupItems(int numWidth)
        {
            var scrollRect = GetComponentInParent<ScrollRect>();
            scrollRect.movementType = ScrollRect.MovementType.Elastic;

            UpdateScrollSize(numWidth);
        }

        /// <summary>
        /// Indexes outside 0..ObjectNum-1, including the -1 used for surplus items, are hidden by
        /// scaling to zero while staying active. Other items get the card at that index, the
        /// current ResizeType, and a click callback that forwards the card art id.
        /// </summary>
        public void OnUpdateItem(int itemCount, GameObject obj, bool isResize = false)
        {
            if (itemCount < 0 || itemCount >= ObjectNum)
            {
                obj.transform.localScale = Vector3.zero;
            }
            else
            {
                obj.transform.localScale = Vector3.one;
                var controller = obj.GetComponentInChildren<PossesionCardController>();
                var cardInfo = CardInfos[itemCount];
                controller.Initialize(cardInfo.UserCard.CardIdArt, cardIdArt =>
                {
                    if (EventOnClickCard != null)
                        EventOnClickCard(cardIdArt);
                }, ResizeType);
            }
        }

        /// <summary>
        /// Stores the new type first so that items redrawn during the pool's Resize use it; both
        /// tables are indexed by the enum value.
        /// </summary>
        public void Resize(DeckCardResizeInfo.TYPE type)
        {
            this.ResizeType = type;
            ScrollObjectPool.Resize(m_ResizeCellInfos[(int)type].GetSizeDelta, m_ResizeSpacingInfos[(int)type].GetSizeDelta);
            var numInRow = ScrollObjectPool.NumInPage.Width;
            UpdateScrollSize(numInRow);
        }

        private void UpdateScrollSize(int numWidth)
        {
            var rectTransform = GetComponent<RectTransform>();
            Vector2 size = rectTransform.sizeDelta;
            // The row count is ObjectNum divided by the column count, rounded up: 10 cards in 4
            // columns gives 9/4 + 1 = 3 rows. With 0 cards, integer division gives -1/4 = 0, so
            // one row remains.
            size.y = ScrollObjectPool.ItemScale * ((ObjectNum - 1) / numWidth + 1);
            rectTransform.sizeDelta = size;
        }

        /// <summary>
        /// Swaps in the filtered list and lays the pool out again at its current size, with
        /// animation, before updating the height.
        /// </summary>
        public void UpdateFilterProcess(List<PosessionCardInfo> cardInfos)
        {
            SetCardInfos(cardInfos);
            ScrollObjectPool.UpdateFilterProcess();

            var numInRow = ScrollObjectPool.NumInPage.Width;
            UpdateScrollSize(numInRow);
        }

        /// <summary>
        /// Keeps the list reference itself, sets ObjectNum to its count, and caps the pool's valid
        /// item count to match.
        /// </summary>
        private void SetCardInfos(List<PosessionCardInfo> cardInfos)
        {
            this.CardInfos = cardInfos;
            this.ObjectNum = cardInfos.Count;

            ScrollObjectPool.UpdateDisplayObjectNum(this.CardInfos.Count);
        }
    }
}
