/*
 * Detects single and double taps on a button. A press records its time and position and waits for
 * the next left-mouse release, which is a valid tap only if the pointer moved no more than
 * TapMargin on either axis, the hold lasted no longer than CARD_LONG_TAP_TIME, and a raycast at
 * the release point hits an object with the button's name. A valid tap outside the double-tap
 * window starts a wait and emits a single tap when CARD_SINGLE_TAP_TIME has passed. A press inside
 * that window cancels the wait, and if it then ends in a valid tap, a double tap is emitted
 * instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;
using UniRx.Triggers;

namespace DeckEdit
{
    /// <summary>
    /// ボタンのシングルタップ、ダブルタップを検知する<see cref="Tapable"/>
    /// </summary>
    public class Tapable :MonoBehaviour
    {
        [SerializeField]
        private float m_DragLength = 50;
        [SerializeField]
        private Button m_Button;

        private Subject<Unit> m_OnSingleTapStream = new Subject<Unit>();
        private Subject<Unit> m_OnDoubleTapStream = new Subject<Unit>();

        protected float StartTime;
        /// <summary>
        /// Time of the last valid tap's release; both the double-tap check and WaitSingleTap
        /// measure from it.
        /// </summary>
        protected float LatestTapEndTime;

        protected Vector2 StartPosition = Vector2.zero;

        /// <summary>
        /// 許容範囲座標
        /// </summary>
        private Vector2 TapMargin = new Vector2(30f,30f);

        /// <summary>
        /// Effective only before Start, which subscribes to the button held at that time.
        /// </summary>
        public void SetButton(Button button)
        {
            this.m_Button = button;
        }
		/// <summary>
		/// シングルタップのイベント
		/// </summary>
		public IObservable<Unit> OnSingleTapAsObservable
        {
            get
            {
                return m_OnSingleTapStream.AsObservable();

            }
        }
        public IObservable<Unit> OnDoubleTapAsObservable
        {
            get
            {
                return m_OnDoubleTapStream.AsObservable();
            }
        }

        private IDisposable Disposable
        {
            get;
            set;
        }

        /// <summary>
        /// このオブジェクトのシングルタップ以外が入力された場合は1フレーム渡しでタップイベントが発生する(DoubleTapと競合する場合がある為)
        /// </summary>
        private IDisposable DisposableSingleTapWait
        {
            get;
            set;
        }
        void Awake()
        {
            // Falls back to a Button on this object when none was assigned in the inspector.
            if(m_Button==null)
            {
                m_Button = GetComponent<Button>();
            }

            if (GetComponent<Graphic>() == null)
            {
                gameObject.AddComponent<RaycastTarget>();
            }
        }

		void Start()
		{
            // Built from global mouse input, so a release anywhere on screen, not only over the
            // button, ends a press.
            IObservable<Unit> mouseUpStream = this.UpdateAsObservable().Where(_ => Input.GetMouseButtonUp(0));
            mouseUpStream.Subscribe().AddTo(this);

            //マウスダウンしたフレームを検知する
            m_Button.OnPointerDownAsObservable()
                .Subscribe(_ =>
                    {
                        // Mouse position is used rather than the pointer event's, so the release
                        // check compares values from the same source.
                        StartTime = Time.time;
                        StartPosition = Input.mousePosition;

                        // A press within CARD_SINGLE_TAP_TIME of the previous valid tap's release
                        // cancels the pending single tap, so the pair can count as a double tap.
                        bool isDoubleTapTime = (Time.time - LatestTapEndTime) < DeckEditDefine.CARD_SINGLE_TAP_TIME;
                        //DoubleTap時間ならば
                        if (isDoubleTapTime)
                        {
                            if (DisposableSingleTapWait != null)
                            {
                                DisposableSingleTapWait.Dispose();
                            }
                        }
                        // A new press drops any release wait left by the previous press, so only
                        // one press is tracked at a time.
                        if (Disposable != null)
                        {
                            Disposable.Dispose();
                        }
                        //変化した瞬間に受け取る
                        Disposable = mouseUpStream
                            .Take(1)
                            .Subscribe(x =>
                            {
                                // Example: press at (200,300) and release at (220,340) give |20|
                                // within 30 but |40| over 30, so isLimitScreenPos is true and the
                                // tap fails.
                                Vector2 distance = (Vector2)Input.mousePosition - StartPosition;

                                //カーソルが座標許容範囲に収まっているか
                                bool isLimitScreenPos = Mathf.Abs(distance.x) > TapMargin.x || Mathf.Abs(distance.y) > TapMargin.y;
                                //タップ時間チェックアウトした場合はLongTap
                                float tapTime =  (Time.time - StartTime);
                                // A hold longer than CARD_LONG_TAP_TIME is not reported as any tap
                                // here.
                                bool isLongTapTime = tapTime > DeckEditDefine.CARD_LONG_TAP_TIME;
                                
                                //他のオブジェクトの上にマウスダウンしてマウスアップした場合のチェック
                                bool isOverOtherGameObject = !IsEnableRaycast(Input.mousePosition);
                                
                                //Tapと判定する
                                if (!isLimitScreenPos && !isLongTapTime && !isOverOtherGameObject)
                                {
                                    // Updated only on a valid tap, so the double-tap window
                                    // measures from the last valid tap's release.
                                    LatestTapEndTime = Time.time;

                                    //SingleTap同フレームのDoubleTap機能
                                    if (!isDoubleTapTime)
                                    {
                                        // Replaces any single-tap wait still pending, so at most
                                        // one wait runs.
                                        if (DisposableSingleTapWait != null)
                                        {
                                            DisposableSingleTapWait.Dispose();
                                        }

                                        // FromCoroutine emits once the coroutine finishes, so the
                                        // single tap fires only if the wait runs out without being
                                        // disposed.
                                        DisposableSingleTapWait = Observable.FromCoroutine(() => WaitSingleTap()).Subscribe(wait =>
                                        {
                                            m_OnSingleTapStream.OnNext(Unit.Default);
                                        }).AddTo(this);
                                    }
                                    else
                                    {
                                        // The pending single tap was cancelled at press time, so
                                        // this pair yields only the double tap.
                                        m_OnDoubleTapStream.OnNext(Unit.Default);
                                    }
                                }
                                else
                                {
                                    // Failed taps leave LatestTapEndTime unchanged, so they
                                    // neither open nor extend the double-tap window.
                                    Debug.Log("Tap Fail");
                                }
                            }).AddTo(this);
                    })
                .AddTo(this);
        }

        /// <summary>
        /// Runs each frame until CARD_SINGLE_TAP_TIME has passed since the last valid release. A
        /// left-button press anywhere in that time disposes the wait and suppresses the single tap;
        /// otherwise the loop ends and the single tap is emitted.
        /// </summary>
        private IEnumerator WaitSingleTap()
        {
            while ((Time.time - LatestTapEndTime) < DeckEditDefine.CARD_SINGLE_TAP_TIME)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    if(DisposableSingleTapWait!=null)
                    {
                        DisposableSingleTapWait.Dispose();
                    }
                    break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// このオブジェクトより、手前にboxcolliderを持ったオブジェクトの上に、カーソルを送った時にレイキャストが発生するかチェックする
        /// falseの場合はタップのイベントを発生させないようにTap判定にチェックに加える
        /// </summary>
        /// <param name="_scrPos"></param>
        /// <returns></returns>
        public bool IsEnableRaycast(Vector3 _scrPos)
        {
            // Matching is by GameObject name, so a hit on a child of the button with a different
            // name does not count.
            var pointer = new PointerEventData(EventSystem.current);
            //タッチ/クリックした位置にRayを飛ばし結果をリストで受け取る
            pointer.position = _scrPos;

            List<RaycastResult> raycastResults = new List<RaycastResult>();
            // Requires an active EventSystem; the results hold every hit at the point, not only
            // the topmost.
            EventSystem.current.RaycastAll(pointer, raycastResults);

            // 単に何かオブジェクトにヒットしたかどうかを判定したい場合
            // 自身のオブジェクトの名前が合致しているかを調べる
            return raycastResults.Count > 0 && raycastResults.Where(obj => obj.gameObject.name.Equals(m_Button.name)).Any();
        }
	}
}
