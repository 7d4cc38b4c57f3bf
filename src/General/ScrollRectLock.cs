/*
 * Extends ScrollRect to republish its begin drag, drag and end drag callbacks as public
 * UnityEvents and to track whether a drag is in progress. Each override runs the base scroll
 * handling first, then updates isDrag, then notifies listeners. LockScroll and UnlockScroll switch
 * the component off and on.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace General
{
    public class ScrollRectLock : ScrollRect
    {
        public bool isDrag { get; protected set; }

        public PointerEvent onBeginDrag = new PointerEvent();
        public PointerEvent onDrag = new PointerEvent();
        public PointerEvent onEndDrag = new PointerEvent();

        public class PointerEvent : UnityEngine.Events.UnityEvent<PointerEventData> { }

        protected override void Start()
        {
            base.Start();
            Initialize();
        }

        protected void Initialize()
        {
        }

        /// <summary>
        /// Returns true only while a drag is in progress, as tracked by isDrag.
        /// </summary>
        public bool CheckPressedStill(LongPressButton button)
        {
            if (isDrag)
            {
                return true;
            }
            return false;
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
            // Set before listeners run, so they already see the drag as active.
            isDrag = true;
            onBeginDrag.Invoke(eventData);
        }

        public override void OnDrag(PointerEventData eventData)
        {
            base.OnDrag(eventData);
            onDrag.Invoke(eventData);
        }
	
        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
            isDrag = false;
            onEndDrag.Invoke(eventData);
        }

        /// <summary>
        /// スクロール禁止
        /// </summary>
        public void LockScroll()
        {
            enabled = false;
        }

        /// <summary>
        /// スクロール許可
        /// </summary>
        public void UnlockScroll()
        {
            enabled = true;
            // Clears the flag so CheckPressedStill reports false after unlocking, even if no end
            // drag arrived.
            isDrag = false;
        }
	}
}
