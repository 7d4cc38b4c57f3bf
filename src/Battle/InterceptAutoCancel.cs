/*
 * Sets IsTouch when the pointer enters this object while the primary mouse button is held. Update
 * clears it on any frame the button is up, and Init clears it on demand.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Battle
{
    public class InterceptAutoCancel : MonoBehaviour, IPointerEnterHandler
    {
        private bool m_IsTouch;
        public bool IsTouch { get { return m_IsTouch; } }

        void Update()
        {
            if ( !Input.GetMouseButton( 0 ) )
            {
                m_IsTouch = false;
            }
        }

        public void Init()
        {
            m_IsTouch = false;
        }

        public void OnPointerEnter( PointerEventData eventData )
        {
            if ( Input.GetMouseButton( 0 ) )
            {
                m_IsTouch = true;
            }
        }
    }
}
