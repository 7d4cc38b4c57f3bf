/*
 * Turns pointer down and pointer up on this UI object into two callbacks. An unset callback makes
 * its event do nothing.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;

namespace Battle
{
    public class SubInfoButtonHandler : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
    {
        UnityEngine.Events.UnityAction onPointerUp;
        UnityEngine.Events.UnityAction onPointerDown;

        /// <summary>
        /// Replaces both callbacks; the up action comes first, then the down action.
        /// </summary>
        public void SetEvent(UnityEngine.Events.UnityAction up, UnityEngine.Events.UnityAction down)
        {
            onPointerUp = up;
            onPointerDown = down;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (onPointerUp != null)
            {
                onPointerUp();
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (onPointerDown != null)
            {
                onPointerDown();
            }
        }
    }
}
