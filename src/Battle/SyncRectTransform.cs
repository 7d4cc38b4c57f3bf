/*
 * Makes this RectTransform follow m_Target every LateUpdate. It copies world position, sizeDelta,
 * world rotation, local scale and active state, each switched by its own flag that is set in the
 * inspector or through the setters. The target can come from the inspector or from SetTarget;
 * while it is null nothing is copied.
 */
#pragma warning disable 219

using UnityEngine;

namespace Battle
{
    [RequireComponent(typeof(RectTransform))]
    public class SyncRectTransform : MonoBehaviour
    {
        [SerializeField]
        private bool m_Postion;

        [SerializeField]
        private bool m_Size;

        [SerializeField]
        private bool m_Rotation;

        [SerializeField]
        private bool m_Scale;

        [SerializeField]
        private bool m_Active;

        private RectTransform m_Self;

        [SerializeField]
        private RectTransform m_Target;

        public RectTransform Target { get { return m_Target; } }

        public void SetPosition(bool value)
        {
            m_Postion = value;
        }

        public void SetSize(bool value)
        {
            m_Size = value;
        }

        public void SetRotation(bool value)
        {
            m_Rotation = value;
        }

        public void SetScale(bool value)
        {
            m_Scale = value;
        }

        public void SetActive(bool value)
        {
            m_Active = value;
        }

        void Awake()
        {
            m_Self = gameObject.SafeGetComponent<RectTransform>();

        }

        public void SetTarget(RectTransform target)
        {
            m_Target = target;
        }

        /// <summary>
        /// Runs after every Update, so it copies the target's values as they stand at the end of
        /// the frame.
        /// </summary>
        void LateUpdate()
        {
            if (m_Target == null)
            {
                return;
            }

            if (m_Postion)
            {
                m_Self.position = m_Target.position;
            }

            if (m_Size)
            {
                // sizeDelta is size relative to the anchors, so the two rects match in size only
                // when their anchor setups match.
                m_Self.sizeDelta = m_Target.sizeDelta;
            }

            if (m_Rotation)
            {
                m_Self.rotation = m_Target.rotation;
            }

            if (m_Scale)
            {
                // Only local scale is copied, so world scale matches only when the parents' scales
                // match.
                m_Self.localScale = m_Target.localScale;
            }

            if (m_Active)
            {
                // Uses the target's own activeSelf flag, not its state in the hierarchy. Once this
                // deactivates the object, its LateUpdate no longer runs, so this script will not
                // reactivate it.
                gameObject.SetActive(m_Target.gameObject.activeSelf);
            }
        }
    }

}
