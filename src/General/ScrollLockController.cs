/*
 * Adds page snapping to a vertical ScrollRectLock. Start hooks the scroll's drag events and sets
 * the snap step from the first ResizeInfo. When a drag ends, a coroutine waits for the fling to
 * slow below a speed threshold; Snap then rounds the content offset to the nearest step and Move
 * tweens it there. MovePage, GetNowPage and GetMaxPage measure a page as the whole cells that fit
 * in the LayoutElement's preferred height. Each tween reports the current page through
 * EventScrollEnd when it finishes, and the step stays zero until a Resize call sets it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace General
{
    /// <summary>
    /// GetComponent in Start depends on a ScrollRectLock being on this same object.
    /// </summary>
    [RequireComponent(typeof(ScrollRectLock))]
    public class ScrollLockController : MonoBehaviour
    {
        /// <summary>
        /// Invoked with GetNowPage after every snap or page tween completes; when null, nobody is
        /// notified.
        /// </summary>
        public System.Action<int> EventScrollEnd;

        /// <summary>
        /// One layout preset; Resize(int) adds its Cell and Spacing together to form the snap step.
        /// </summary>
        [Serializable]
        public class ResizeInfo
        {
            public Vector2 Cell;
            public Vector2 Spacing;
        }

        /// <summary>
        /// リサイズ情報
        /// </summary>
        public List<ResizeInfo> m_ResizeInfos;

        /// <summary>
        /// スクロールビュー
        /// </summary>
        private ScrollRectLock m_Scroll = null;

        /// <summary>
        /// スクロールビュー内に縦に表示されるアイテム数
        /// <para>Snapの判定に使われる</para>
        /// </summary>
        [SerializeField, Tooltip("スクロール内に縦に表示されるアイテム数")]
        private float m_DispItemNum = 1.2f;

        /// <summary>
        /// ページ確定フラグ
        /// </summary>
        public bool m_IsSnap = true;

        /// <summary>
        /// ページ確定開始の速度の閾値
        /// </summary>
        public float m_SnapStartVelocity = 200f;

        /// <summary>
        /// ページ数表示を滑らかにした場合
        /// 1ページのスクロール時間を変更
        /// </summary>
        public float m_SnapDuration = 0.2f;

        /// <summary>
        /// Vertical step used by snapping and all page math; it keeps its zero value until Resize
        /// sets it.
        /// </summary>
        private Vector2 m_SnapCellSize = Vector2.zero;

        /// <summary>
        /// ドラッグ中に動く量
        /// </summary>
        private Vector2 m_ScrollDelta;

        /// <summary>
        /// Coroutine
        /// </summary>
        private Coroutine m_Coroutine;

        /// <summary>
        /// 最大ページ数
        /// </summary>
        private int m_MaxPageNum;

        // Use this for initialization
        private void Start()
        {
            m_Scroll = GetComponent<ScrollRectLock>();
            // The controller sees drags only through these forwarded events, after the scroll has
            // handled them.
            m_Scroll.onBeginDrag.AddListener(OnBeginDrag);
            m_Scroll.onDrag.AddListener(OnDrag);
            m_Scroll.onEndDrag.AddListener(OnEndDrag);

            // With no presets the step stays zero; with any, preset 0 applies and the view jumps
            // to the top.
            if (m_ResizeInfos.Count > 0)
            {
                Resize(0);
            }

            // Caches the page count in m_MaxPageNum; the return value is not used here.
            GetMaxPage();
        }

        #region UnityEvents
        /// <summary>
        /// ドラッグ開始
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            m_ScrollDelta = Vector2.zero;
        }

        /// <summary>
        /// ドラッグ継続
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            // Reset to zero in OnBeginDrag, so this holds the total pointer movement of the
            // current drag.
            m_ScrollDelta += eventData.delta;
        }

        /// <summary>
        /// ドラッグ終わり
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            if (m_IsSnap)
            {
                // Stopping a pending wait first leaves at most one snap coroutine running.
                if (m_Coroutine != null)
                {
                    StopCoroutine(m_Coroutine);
                }
                m_Coroutine = StartCoroutine(coWaitSnapStart());
            }
        }
        #endregion

        /// <summary>
        /// 0ページ目にリセットする
        /// </summary>
        public void ResetPosition()
        {
            // Inertia is stopped first so a running fling does not carry the content away from the
            // top again.
            m_Scroll.StopMovement();
            m_Scroll.verticalNormalizedPosition = 1.0f;
        }

        /// <summary>
        /// Cell、Spacing変更
        /// </summary>
        /// <param name="cellSize"></param>
        public void Resize(Vector2 cellSize)
        {
            m_SnapCellSize = cellSize;

            ResetPosition();
        }

        /// <summary>
        /// リサイズイベント
        /// </summary>
        /// <param name="resizeId"></param>
        public void Resize(int resizeId)
        {
            ResizeInfo info = m_ResizeInfos[resizeId];

            // Example: Cell (200,100) with Spacing (10,20) gives a step of (210,120).
            Vector2 cellSize = new Vector2(info.Cell.x + info.Spacing.x,
                                            info.Cell.y + info.Spacing.y);

            Resize(cellSize);
        }

        public void MovePage(int pageNo, bool isImmediately = false)
        {
            LayoutElement element = GetComponent<LayoutElement>();
            // Whole cells per page, truncated: preferred height 450 and step 100 give 4 cells, so
            // a page is 400.
            int itemMax = (int)(element.preferredHeight / m_SnapCellSize.y);
            // Pages count from 1; page 1 is position 0. A page is the cells the view holds.
            float pos = (m_SnapCellSize.y * itemMax) * (pageNo - 1);
            
            // The clamp reduces to content height minus view height, the furthest offset. Example:
            // content 1000, view 450, page 3 gives 800, which is past 550, so the target becomes
            // 550.
            if (pos >= m_Scroll.content.rect.height - element.preferredHeight)
            {
                pos = m_Scroll.content.rect.height - m_SnapCellSize.y - (element.preferredHeight - m_SnapCellSize.y);
            }

            Move(pos, isImmediately);
        }

        public int GetNowPage()
        {
            LayoutElement element = GetComponent<LayoutElement>();

            int itemMax = (int)(element.preferredHeight / m_SnapCellSize.y);
            // Truncates offset over page height: with a 400 page, offset 550 gives 1 + 1 = page 2,
            // and small negative overscroll still gives page 1.
            int currentPage = (int)(m_Scroll.content.anchoredPosition.y / (m_SnapCellSize.y * itemMax)) + 1;

            return currentPage;
        }

        public int GetMaxPage()
        {
            LayoutElement element = GetComponent<LayoutElement>();

            int itemMax = (int)(element.preferredHeight / m_SnapCellSize.y);

            m_MaxPageNum = 0;

            RectTransform rectTransform = m_Scroll.content;
            GridLayoutGroup group = rectTransform.gameObject.SafeGetComponent<GridLayoutGroup>();
            if (group)
            {
                // Grid padding is not cell area, so it is removed before dividing.
                float height = rectTransform.rect.height - group.padding.top - group.padding.bottom;
                // Example: height 1000 with a 400 page gives 2 + 1 = 3; an exact multiple such as
                // 800 also gives 3.
                m_MaxPageNum = (int)(height / (m_SnapCellSize.y * itemMax)) + 1;
            }
            else
            {
                float height = rectTransform.rect.height;
                m_MaxPageNum = (int)(height / (m_SnapCellSize.y * itemMax)) + 1;
            }

            return m_MaxPageNum;
        }

        /// <summary>
        /// ドラッグ確定待ち
        /// </summary>
        /// <returns></returns>
        private IEnumerator coWaitSnapStart()
        {
            // Polled once per frame; snapping starts only once vertical speed is at or below the
            // threshold, 200 by default.
            while (Mathf.Abs(m_Scroll.velocity.y) > m_SnapStartVelocity)
            {
                yield return null;
            }

            Snap();
        }

        /// <summary>
        /// Snap開始
        /// </summary>
        private void Snap()
        {
            RectTransform rectTransform = m_Scroll.content;

            // No snap at or above the top, or within m_DispItemNum cells of the bottom, so the
            // content stays where the fling stopped.
            if (rectTransform.anchoredPosition.y <= 0 ||
                rectTransform.anchoredPosition.y >= rectTransform.sizeDelta.y - m_SnapCellSize.y * m_DispItemNum)
            {
                Debug.Log("no snap");
                return;
            }

            // Rounds to the nearest step: with step 100, offset 260 gives 310 / 100 = 3 and target
            // 300, while 240 gives 2 and target 200.
            float target = (int)((rectTransform.anchoredPosition.y + m_SnapCellSize.y / 2) / m_SnapCellSize.y) * m_SnapCellSize.y;
            Move(target);
        }

        /// <summary>
        /// Snap移動
        /// </summary>
        /// <param name="target"></param>
        private void Move(float target, bool isImmediately = false)
        {
            // Cancelling the scroll's own velocity keeps it from moving the content during the
            // tween.
            m_Scroll.StopMovement();
            // Duration is zero when isImmediately is set; the true argument rounds tweened values
            // to whole units, and ScrollEnd runs on completion.
            m_Scroll.content.DOAnchorPosY(target, isImmediately ? 0f : m_SnapDuration, true).OnComplete(ScrollEnd);
        }

        private void ScrollEnd()
        {
            if (EventScrollEnd != null)
            {
                EventScrollEnd(GetNowPage());
            }
        }
    }
}
