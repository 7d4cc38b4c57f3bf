/*
 * Extends an infinite scroll snap with timed auto-advance, a manual next-page call and page
 * indicator icons. InitializeScroll must run first: it initializes the base, starts the interval
 * timer and lights the first icon. Both the timer and NextPage tween the horizontal position to
 * (pageIndex + 1) / pageMax. The dragging flag serves as a lock while a tween runs. NextPage
 * disposes the timer and restarts it when its tween completes.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Alralin.Modules.Managers;

namespace Matching
{
    public class MatchingTipsScrollSnap : InfiniteScrollSnap<MatchingTipsButton>
    {
        /// <summary>
        /// Seconds between automatic page advances, hidden in the Inspector.
        /// </summary>
        [SerializeField, HideInInspector]
        private int m_ScrollInterval;
        [SerializeField, HideInInspector]
        private float m_AnimationTime;
        [SerializeField]
        private Sprite m_PageOn = null;
        [SerializeField]
        private Sprite m_PageOff = null;
        [SerializeField]
        private List<Image> m_PageIcon = new List<Image>();
        /// <summary>
        /// Handle to the current auto-scroll timer; NextPage disposes and replaces it, so
        /// InitializeScroll must have run before NextPage.
        /// </summary>
        IDisposable m_Disposable;

        public void InitializeScroll()
        {
            this.Initialize();
            AutoScroll();
            SetPageIcon(0);
        }

        void AutoScroll()
        {
            // Ticks are skipped while fewer than two cells exist or while a drag or tween is
            // running.
            m_Disposable = Observable.Interval(TimeSpan.FromSeconds(m_ScrollInterval))
                .Where(_ => cells.Count > 1 && !this.dragging)
                .Subscribe(_ =>
                {
                    this.dragging = true;
                    // For example, with pageIndex 1 and pageMax 4 the tween targets 0.5 over
                    // m_AnimationTime seconds.
                    DOTween.To(
                        (x) => base.horizontalNormalizedPosition = x,
                        base.horizontalNormalizedPosition, (pageIndex + 1f) / pageMax, m_AnimationTime
                    ).OnComplete(() =>
                    {
                        // Index and snap target are refreshed from the new position before
                        // dragging is released.
                        this.UpdateIndex();
                        this.targetXPosition = this.GetSnapPosition();
                        this.dragging = false;
                        SetPageIcon(cellIndex);
                    });
                }).AddTo(this);
        }

        /// <summary>
        /// m_PageIconを使って移動
        /// </summary>
        public void NextPage()
        {
            // Ignored during a drag or tween, which also keeps two tweens from overlapping.
            if( this.dragging )
            {
                return;
            }
            m_Disposable.Dispose();
            this.dragging = true;
            DOTween.To(
                (x) => base.horizontalNormalizedPosition = x,
                base.horizontalNormalizedPosition, (pageIndex + 1f) / pageMax, m_AnimationTime
            ).OnComplete(() =>
            {
                this.UpdateIndex();
                this.targetXPosition = this.GetSnapPosition();
                this.dragging = false;
                AutoScroll();
                SetPageIcon(cellIndex);
            });
        }

        void SetPageIcon( int i_Index )
        {
            // An index outside the icon list leaves all icons unchanged.
            if( i_Index < 0 || m_PageIcon.Count <= i_Index )
            {
                return;
            }

            for( int i = 0; i < m_PageIcon.Count; i++ )
            {
                m_PageIcon[i].sprite = i == i_Index ? m_PageOn : m_PageOff;
            }
        }
    }
}
