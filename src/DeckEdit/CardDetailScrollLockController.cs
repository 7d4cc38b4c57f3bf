/*
 * Turns the end of a drag on a LongPressScroll into a tween that snaps the content to a whole
 * page. Drag start records the input position; at drag end the scroll's motion is stopped and, one
 * frame later, Snap compares the input position with that start point, chooses a page and tweens
 * the content's anchored position on one axis. EventOnEndDrag is raised with the target as the
 * tween begins.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace DeckEdit
{
    [RequireComponent(typeof(LongPressScroll))]
    public class CardDetailScrollLockController : MonoBehaviour
    {
        public RectTransform m_Content;
        private LongPressScroll m_Scroll;
        private Vector2 m_ScrollDelta;
        private Coroutine m_Coroutine;

        // スクロール
        public bool m_IsSnap = true;
        public float m_SnapStartVelocity = 200f;
        public float m_SnapDuration = 0.2f;

        public bool m_IsHorizontal = true;

        /// <summary>
        /// Input position at drag start; every distance in Snap and GetDragOffsetRatio is measured
        /// from it.
        /// </summary>
        private Vector2 InputPosition = Vector2.zero;

        public Action<float> EventOnEndDrag { get; set; }

        void Start()
        {
            m_Scroll = GetComponent<LongPressScroll>();
            m_Scroll.onBeginDrag.AddListener(OnBeginDrag);
            m_Scroll.onDrag.AddListener(OnDrag);
            m_Scroll.onEndDrag.AddListener(OnEndDrag);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            m_ScrollDelta = Vector2.zero;
            InputPosition = InputUtility.GetInputPos();
        }

        public void OnDrag(PointerEventData eventData)
        {
            m_ScrollDelta += eventData.delta;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // Halts the scroll's own motion so it does not work against the snap tween.
            m_Scroll.StopMovement();

            if (m_IsSnap)
            {
                // A newer drag cancels a snap still waiting for its frame, so only the latest drag
                // is snapped.
                if(m_Coroutine != null)
                {
                    StopCoroutine(m_Coroutine);
                }
                m_Coroutine = StartCoroutine(coWaitSnapStart());
            }
        }

        public void Resize(Vector2 cellSize)
        {
            m_Scroll.horizontalNormalizedPosition = 0;
        }

        /// <summary>
        /// スクロール全体の1ページのサイズ
        /// </summary>
        public float GetPageSize()
        {
            return m_IsHorizontal ? m_Content.sizeDelta.x : m_Content.sizeDelta.y;
        }

        private IEnumerator coWaitSnapStart()
        {
            // The snap runs one frame after the drag ends, then the page-change sound plays.
            yield return null;
            Snap();

            SingletonMonoBehaviour<SEManager<General.MenuSEManager.CueId>>.Instance.Play(General.MenuSEManager.CueId.kChangePage);

        }
        // ドラッグ距離と移動割合を取得する
        private float GetDragOffsetRatio(Vector2 dragVec)
        {
            Debug.Log("Move x : " + dragVec.x + " / y : " + dragVec.y);

            // Both distances come from the current input position against InputPosition; the
            // argument is only logged. The result is half a page unless the main-axis move is
            // under 50 and either under 10 or the cross-axis move is over 20, giving 0. E.g. 30
            // along with 25 across gives 0; 30 along with 5 across gives 0.5.
            float big = m_IsHorizontal ? Mathf.Abs(InputUtility.GetInputPos().x - InputPosition.x) :
                                         Mathf.Abs(InputUtility.GetInputPos().y - InputPosition.y);
            float small = !m_IsHorizontal ? Mathf.Abs(InputUtility.GetInputPos().x - InputPosition.x) :
                                            Mathf.Abs(InputUtility.GetInputPos().y - InputPosition.y);
            float ratio = 0.5f;

            if (big < 50)
            {
                if(big < 10 || small > 20) { ratio = 0; }
            }

            return ratio;
        }

        private void Snap()
        {
            var delta = InputUtility.GetInputPos() - InputPosition;
            var ratio = GetDragOffsetRatio(delta);

            var deltaValue = m_IsHorizontal ? delta.x : delta.y;

            var dragOffset = 0f;
            var pos = 0f;
            var pageSize = GetPageSize();
            // A zero main-axis move always gives ratio 0, so the -1 sign choice then has no
            // effect.
            dragOffset = pageSize * ratio * (deltaValue > 0 ? 1 : -1);
            pos = (m_IsHorizontal ? m_Content.anchoredPosition.x : m_Content.anchoredPosition.y) + dragOffset;

            var targetPos = 0f;
            var target = 0f;
            // Adding half a page makes the truncation below round to the nearest page. Example
            // with page 1000, position -1200 and an 80 move forward: offset +500, pos -700,
            // targetPos -200, so (int)0.2 = 0 and target = -(0 + 1000) = -1000. For a negative
            // targetPos, the added page and sign flip turn truncation toward zero into rounding
            // down.
            targetPos = pos + (pageSize / 2);

            if (targetPos < 0)
            {
                target = (int)(-targetPos / pageSize) * pageSize + pageSize;
                target *= -1;
            }
            else
            {
                target = (int)(targetPos / pageSize) * pageSize;
            }
            Debug.Log(string.Format("Snap target{0}",target));
            Move(target);
        }

        public void Move(float target)
        {
            Move(target, m_SnapDuration, true);
        }

        public void Move(float target, float snapDuration, bool isEventInvoke)
        {
            if (m_IsHorizontal)
            {
                m_Content.DOAnchorPosX(target, snapDuration);
            }
            else
            {
                m_Content.DOAnchorPosY(target, snapDuration);
            }

            // Raised as the tween starts, not when it finishes.
            if (EventOnEndDrag != null && isEventInvoke)
            {
                EventOnEndDrag.Invoke(target);
            }
        }
    }
}
