/*
 * Base class for deck-edit card buttons that turns input into single-tap, double-tap and long-tap
 * callbacks for subclasses. Single and double taps come from a Tapable component's observables.
 * Long taps are timed here: pressing the button starts a frame timer, and releasing the primary
 * mouse button anywhere cancels it. Awake resolves the Tapable, then Start wires all three
 * detectors through RegisterRelation, so subclasses overriding either should call the base. Every
 * subscription is tied to this object's lifetime with AddTo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Alralin.Modules.StaticData.Types;
using UniRx;
using UniRx.Triggers;
using General;

namespace DeckEdit
{
    public abstract class ACardTapTrigger : MonoBehaviour
    {
        [SerializeField]
        protected Button m_Button;

        [SerializeField]
        protected Tapable Tapable;

        [Tooltip("長押し検出の際、X, Y座標でこの値を超える移動が行われると無効とします。")]
        protected float m_DistanceDetectLongTap = 50f;

        /// <summary>
        /// Input position captured at pointer down, compared with the current position when the
        /// long-tap timer fires.
        /// </summary>
        protected Vector2 PosStartLongTap = new Vector2();

        /// <summary>
        /// Pending long-tap timer, disposed on a new press or on mouse-up so that at most one
        /// countdown is live.
        /// </summary>
        protected IDisposable DisposableLongTapTimer { get; set; }

        protected bool IsDragging { get; set; }

        protected abstract void OnDragStart(Vector2 position);

        protected abstract void OnDragEnd(Vector2 position);
        
        protected abstract void OnLongTap();
        /// <summary>
        /// 通常、ボタンを押したときの処理を行う。
        /// </summary>
        protected abstract void OnPointerDownAsObservable();
        /// <summary>
        /// 通常、ボタンを押したあとに離した時の処理を行う。
        /// </summary>
        protected abstract void OnPointerUpAsObservable();
        /// <summary>
        /// 通常、ボタンをクリックしたときの処理を行う。
        /// </summary>
        protected abstract void OnPointerClickAsObservable();
        /// <summary>
        /// 通常、ボタンをダブルクリックしたときの処理を行う。
        /// </summary>
        protected abstract void OnPointerDoubleClickAsObservable();

        protected virtual void Awake()
        {
            // Falls back to a Tapable on the same GameObject when none is assigned in the
            // inspector; if it is still null, the single and double tap handlers are not
            // registered.
            if (Tapable == null)
            {
                Tapable = GetComponent<Tapable>();
            }
        }

        protected virtual void Start()
        {
            RegisterRelation();
        }
      
        protected virtual void RegisterRelation()
        {
            RegisterDetectSingleTap();
            RegisterDetectDoubleTap();
            RegisterDetectLongTap();
        }

        protected virtual void RegisterDetectSingleTap()
        {
            if (Tapable != null)
            {
                Tapable.OnSingleTapAsObservable.Subscribe(_ =>
                {
                    Debug.Log("Single Tap");
                    OnPointerClickAsObservable();
                }).AddTo(this);
            }
        }

        protected virtual void RegisterDetectDoubleTap()
        {
            if (Tapable != null)
            {
                Tapable.OnDoubleTapAsObservable.Subscribe(_ =>
                {
                    Debug.Log("Double Tap");
                    OnPointerDoubleClickAsObservable();
                }).AddTo(this);
            }
        }

        protected virtual void RegisterDetectLongTap()
        {
            // Checked every frame: releasing mouse button 0 anywhere, not just over the button,
            // cancels a pending long tap.
            this.UpdateAsObservable().Where(_ => Input.GetMouseButtonUp(0)).Subscribe(_ =>
            {
                if (DisposableLongTapTimer != null) DisposableLongTapTimer.Dispose();
            }).AddTo(this);

            m_Button.OnPointerDownAsObservable().Subscribe(_ =>
            {
                this.PosStartLongTap = InputUtility.GetInputPos();

                // Cancels an earlier timer so repeated presses restart the countdown instead of
                // stacking.
                if (DisposableLongTapTimer != null) DisposableLongTapTimer.Dispose();

                DisposableLongTapTimer = Observable.TimerFrame(SecondToFrame(DeckEditDefine.CARD_LONG_TAP_TIME))
                    .Subscribe(tmp =>
                    {
                        // The press must still be held when the timer expires.
                        if (!InputUtility.IsTouch())
                        {
                            return;
                        }
                        Debug.Log("now " + this.PosStartLongTap + " / " + InputUtility.GetInputPos());

                        // Example: press at (100,100), now at (140,160): x moved 40, within 50,
                        // but y moved 60, over 50, so no long tap fires.
                        if (Mathf.Abs(this.PosStartLongTap.x - InputUtility.GetInputPos().x) > this.m_DistanceDetectLongTap ||
                            Mathf.Abs(this.PosStartLongTap.y - InputUtility.GetInputPos().y) > this.m_DistanceDetectLongTap)
                        {
                            return;
                        }

                        // Skips the callback when the card was deactivated during the wait.
                        if (this.gameObject.activeInHierarchy)
                        {
                            this.OnLongTap();
                        }
                    }).AddTo(this);
            }).AddTo(this);

        }

        /// <summary>
        /// True only when the first raycast hit under the current input position is this button's
        /// own GameObject, meaning nothing else lies over it.
        /// </summary>
        protected bool IsEnableRaycast()
        {
            Vector3 vInputPos = InputUtility.GetInputPos();

            PointerEventData ped = new PointerEventData(EventSystem.current);
            ped.position = vInputPos;
            var results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(ped, results);

            return 1 <= results.Count && results[0].gameObject == this.m_Button.gameObject;
        }

        /// <summary>
        /// Converts seconds to frames at the target frame rate, using 30 when the rate is -1
        /// (unset). Example: 0.5 s at 60 gives 30 frames, and at -1 gives 15; negative results
        /// clamp to 0.
        /// </summary>
        private int SecondToFrame(float time)
        {
            var frame = Application.targetFrameRate == -1 ? 30 : Application.targetFrameRate;
            var value = (int)(time / 1f * frame);
            return value < 0 ? 0 : value;
        }

    }
}
