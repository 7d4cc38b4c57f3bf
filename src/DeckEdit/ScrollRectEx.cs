/*
 * Extends ScrollRect with public drag events and a drag lock, and treats a drag that ends near its
 * start as a click on the pressed button. OnBeginDrag records the start position, OnDrag is
 * skipped while locked, and OnEndDrag compares the start-to-end distance with MAX_DISTANCE before
 * raising onEndDrag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace DeckEdit
{
    public class ScrollRectExEvent : UnityEngine.Events.UnityEvent<PointerEventData> { }

    public class PointerEvent : UnityEngine.Events.UnityEvent<PointerEventData> { }

    /// <summary>
    /// 拡張したScrollRect
    /// </summary>
    public class ScrollRectEx : ScrollRect
    {
        /// <summary>
        /// Created in Start when the inspector leaves it null.
        /// </summary>
        public ScrollRectExEvent onClicked;

        public PointerEvent onBeginDrag = new PointerEvent();
        public PointerEvent onDrag = new PointerEvent();
        public PointerEvent onEndDrag = new PointerEvent();

        private const float MAX_DISTANCE = 20f;

        private Vector2 startPos;

        private bool IsLockedScroll
        {
            get;
            set;
        }

        /// <summary>
        /// スクロールを停止する
        /// </summary>
        public void LockScroll()
        {
            IsLockedScroll = true;
        }

        /// <summary>
        /// スクロールを可能にする
        /// </summary>
        public void UnlockScroll()
        {
            IsLockedScroll = false;
        }

        // Use this for initialization
        new protected void Start()
        {
            base.Start();
            
            // インスペクタで設定しなくても初めからコールバックを入れておく
            if (onClicked == null)
                onClicked = new ScrollRectExEvent();
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            startPos = eventData.position;
            base.OnBeginDrag(eventData);
            onBeginDrag.Invoke(eventData);
        }

        public override void OnDrag(PointerEventData eventData)
        {
            // Locking drops OnDrag only; begin and end still run, so onBeginDrag and onEndDrag
            // keep firing and a short locked drag can still click.
            if (IsLockedScroll)
            {
                return;
            }
            base.OnDrag(eventData);
            onDrag.Invoke(eventData);

        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);

            var distance = Vector2.Distance(startPos, eventData.position);
            // Example: start (100,100) and end (110,112) give a distance of about 15.6, under 20,
            // so the drag counts as a click.
            if (distance < MAX_DISTANCE)
            {
                OnClicked(eventData);
            }

            onEndDrag.Invoke(eventData);
        }
        /// <summary>
        /// Invokes onClick on the Button of the object hit when the press began; nothing happens if
        /// that object has no Button, and a hit object must exist.
        /// </summary>
        public void OnClicked(PointerEventData eventData)
        {
            // OKボタンは元から登録しているボタンのイベントを使うと楽
            Button button = eventData.pointerPressRaycast.gameObject.GetComponent<Button>();
            if (button != null)
            {
                button.onClick.Invoke();
            }
        }
    }
}
