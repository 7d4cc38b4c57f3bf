/*
 * Makes this Transform follow m_Target every LateUpdate. It copies world position, world rotation,
 * local scale and active state, each switched by its own flag. The target is not serialized and
 * comes only from SetTarget.
 */
#pragma warning disable 219

using UnityEngine;

namespace Battle
{
    [RequireComponent(typeof(Transform))]
    public class SyncTransform : MonoBehaviour
    {
        [SerializeField]
        private bool m_Postion;

        [SerializeField]
        private bool m_Rotation;

        [SerializeField]
        private bool m_Scale;

        [SerializeField]
        private bool m_Active;

        private Transform m_Self;

        /// <summary>
        /// Stays null until SetTarget is called, so nothing is copied before then.
        /// </summary>
        private Transform m_Target;

        /// <summary>
        /// Defaults to true, so calling SetPosition() with no argument turns position following on.
        /// </summary>
        public void SetPosition(bool value = true)
        {
            m_Postion = value;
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
            m_Self = gameObject.transform;
        }

        public void SetTarget(Transform target)
        {
            m_Target = target;
        }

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

            if (m_Rotation)
            {
                m_Self.rotation = m_Target.rotation;
            }

            if (m_Scale)
            {
                m_Self.localScale = m_Target.localScale;
            }

            if (m_Active)
            {
                // Uses the target's activeSelf. After this object is deactivated here its
                // LateUpdate stops, so this script will not turn it back on.
                gameObject.SetActive(m_Target.gameObject.activeSelf);
            }
        }
    }
}
