/*
 * Makes a UI panel draggable. Each drag event moves the panel's RectTransform by the pointer delta
 * of that event. A pointer-down on the panel reports the panel's GameObject to
 * OnPointerDownEventListener.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Sandbox
{
    /// <summary>
    /// ドラック可能なパネルのコントローラ
    /// </summary>
    public class DragablePanelController : MonoBehaviour, IDragHandler,IBeginDragHandler,IEndDragHandler,IPointerDownHandler
    {
        /// <summary>
        /// Gets this panel's GameObject on each pointer-down, for example so the panel can be
        /// brought to the front.
        /// </summary>
        public Action<GameObject> OnPointerDownEventListener { get; set; }

        public void OnPointerDown(PointerEventData eventData)
        {
            OnPointerDownEventListener?.Invoke(base.gameObject);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            Debug.Log("OnDrag");
        }

        public void OnDrag(PointerEventData eventData)
        {
            // The delta is in screen pixels and is added to the world position, so the panel
            // follows the pointer one-to-one only where world units equal pixels.
            Vector3 deltaMove = new Vector3(eventData.delta.x, eventData.delta.y, 0);
            Position += deltaMove;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
        }
        
		public void OnDrop(PointerEventData eventdata)
		{
			Debug.Log("OnDrop eventdata.pointerDrag.name" + eventdata.pointerDrag.name);
		}
        /// <summary>
        /// Fetches the RectTransform again on every read and every write.
        /// </summary>
        private Vector3 Position { get { return GetComponent<RectTransform>().position; } set { GetComponent<RectTransform>().position = value; } }

        /// <summary>
        /// Puts the panel at an absolute world position, not at an offset.
        /// </summary>
        public void SetPos(Vector3 pos)
        {
            Position = pos;
        }
    }
}
