/*
 * Forwards UI pointer clicks on this object to a UnityEvent configured in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Utilities.UI
{
    /// <summary>
    /// The required RaycastTarget gives the object an invisible hit area, so clicks register
    /// without any visible graphic.
    /// </summary>
    [RequireComponent(typeof(RaycastTarget))]
    public class PointerClickDetector : MonoBehaviour, IPointerClickHandler
    {
        #region Event

        // Properties
        public UnityEvent OnPointerClicked { get { return m_onPointerClicked; } }


        // Fields
        [SerializeField] private UnityEvent m_onPointerClicked;

        #endregion

        #region override method

        /// <summary>
        /// クリックハンドラ
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            // Skips the call when no event is assigned.
            if (m_onPointerClicked != null) {
                m_onPointerClicked.Invoke();
            }
        }

        #endregion
    }
}
