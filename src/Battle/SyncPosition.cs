/*
 * Moves m_Target in LateUpdate so that, on each axis whose flag is set, it takes this object's
 * world coordinate. Axes without a flag keep the target's own value.
 */
#pragma warning disable 219

using UnityEngine;

namespace Battle
{
    public class SyncPosition : MonoBehaviour
    {
        [SerializeField]
        private bool m_PostionX;

        [SerializeField]
        private bool m_PostionY;

        [SerializeField]
        private bool m_PostionZ;

        /// <summary>
        /// Assigned only through the inspector; while it is null LateUpdate does nothing.
        /// </summary>
        [SerializeField]
        private Transform m_Target;

        public void SetPostionX(bool value)
        {
            m_PostionX = value;
        }

        public void SetPostionY(bool value)
        {
            m_PostionY = value;
        }

        public void SetPostionZ(bool value)
        {
            m_PostionZ = value;
        }

        /// <summary>
        /// LateUpdate runs after every Update, so the target gets this object's position after its
        /// movement for the frame.
        /// </summary>
        void LateUpdate()
        {
            if (m_Target == null)
            {
                return;
            }

            // Starts from the target's own position, so with every flag false the write leaves the
            // target unchanged.
            Vector3 targetPosition = m_Target.transform.position;

            if (m_PostionX)
            {
                targetPosition.x = this.transform.position.x;
            }

            if (m_PostionY)
            {
                targetPosition.y = this.transform.position.y;
            }

            if (m_PostionZ)
            {
                targetPosition.z = this.transform.position.z;
            }

            m_Target.transform.position = targetPosition;
        }
    }
}
