/*
 * Turns a press on a button followed by horizontal pointer movement into drag events. After a
 * pointer-down, the per-frame input position is watched until the left mouse button is released,
 * and the first position whose X distance from the start point exceeds m_DragLength emits a
 * drag-start. Every left-mouse release, anywhere on screen, ends the watch, clears the dragging
 * flag and emits a drag-end carrying the recorded start position.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using General;
using Object = UnityEngine.Object;

namespace DeckEdit
{
    public class ObservableDrag : MonoBehaviour, IObservableDrag
    {
        [SerializeField]
        [Tooltip("ドラッグ開始を検知するための、X座標移動量")]
        private float m_DragLength = 50;
        [SerializeField]
        private Button m_Button;

        private Subject<Vector2> m_OnDragStartStream = new Subject<Vector2>();
        private Subject<Vector2> m_OnDragEndStream = new Subject<Vector2>();

        /// <summary>
        /// ドラッグ開始のイベント
        /// </summary>
        /// <returns>drag start position</returns>
        public IObservable<Vector2> OnDragStartAsObservable
        {
            get
            {
                return m_OnDragStartStream.AsObservable();

            }
        }

        public IObservable<Vector2> OnDragEndAsObservable
        {
            get
            {
                return m_OnDragEndStream.AsObservable();

            }
        }

        private Vector2 DragStartPosition = Vector2.zero;
        private IDisposable Disposable
        {
            get;
            set;
        }

        private bool IsDragging
        {
            get;
            set;
        }

        void Start()
        {
            // Samples the pointer once per frame; subscribed only while a press is being tracked.
            IObservable<Vector2> inputPositionAsObservable = this.UpdateAsObservable().Select(_ => InputUtility.GetInputPos());
            IObservable<Unit> mouseUpStream = this.UpdateAsObservable().Where(_ =>Input.GetMouseButtonUp(0));

            // Fires on every left release, even when no drag started, and reports the start point
            // rather than the release point.
            mouseUpStream.Subscribe(_ =>
            {
                if(Disposable!=null)
                {
                    Disposable.Dispose();
                }
                IsDragging = false;
                m_OnDragEndStream.OnNext(DragStartPosition);
                
            }).AddTo(this);

            m_Button.OnPointerDownAsObservable()
                .Subscribe(_ =>
                    {
                        //変化した瞬間に受け取る
                        Disposable = inputPositionAsObservable
                            .Select(inputPosition => inputPosition)
                            .DistinctUntilChanged()
                            .TakeUntil(mouseUpStream)
                            .Where(now =>
                            {
                                // The first position sampled after the press becomes the start
                                // point; DistinctUntilChanged lets that first value through.
                                if (!IsDragging)
                                {
                                    DragStartPosition = now;
                                    IsDragging = true;
                                }
                                // Example: with m_DragLength 50 and start x 100, a sample at x 151
                                // passes and one at x 150 does not; vertical movement never
                                // counts.
                                return Mathf.Abs(now.x - DragStartPosition.x) > m_DragLength;
                            })
                            .Take(1)
                            .TakeUntilDisable(this)
                            .Subscribe(position =>
                            {
                                // Take(1) above limits each press to at most one drag-start.
                                m_OnDragStartStream.OnNext(position);
                            })
                            .AddTo(this);
                    })
                .AddTo(this);
        }
    }
}
