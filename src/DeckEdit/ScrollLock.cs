/*
 * A LongPressScroll whose drag handling can be switched off: while locked, OnDrag events are
 * dropped before they reach the base class, and the other handlers pass through unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace DeckEdit
{
    /// <summary>
    /// LongPressScrollを拡張して、機能のオンオフを可能にするクラス
    /// </summary>
    public class ScrollLock :LongPressScroll
    {
        /// <summary>
        /// 自身のスクロールが機能するのか
        /// </summary>
        protected bool IsEnabled
        {
            get;
            set;
        }

        protected override void Awake()
        {
            base.Awake();
            // Unlocked by default, set after the base setup has run.
            IsEnabled = true;
        }

        /// <summary>
        /// スクロールのオンオフ切り替え用のメソッド
        /// </summary>
        /// <param name="isLock"></param>
        public void ChangeLock(bool isLock)
        {
            IsEnabled = !isLock;
        }

        public override void OnDrag(PointerEventData eventData)
        {
            if (IsEnabled)
            {
                base.OnDrag(eventData);
            }
        }
    }
}
