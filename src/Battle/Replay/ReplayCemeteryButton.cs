/*
 * Blocks raycasts on this button until the mulligan ends: Awake turns the RaycastTarget off, and
 * Update checks each frame until BattleObjects no longer returns a mulligan window, then turns it
 * on once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle.Replay
{
    public class ReplayCemeteryButton : MonoBehaviour
    {
        private RaycastTarget m_Raycast;

        private bool m_MulliganLock;

        private void Awake()
        {
            m_Raycast = GetComponent<RaycastTarget>();

            m_MulliganLock = true;
            SetActive(false);
        }

        private void Update()
        {
            // マリガン中はRaycast切っておくお
            if (m_MulliganLock)
            {
                if (BattleObjects.Get(EObject.MulliganWindow) == null)
                {
                    m_MulliganLock = false;
                    SetActive(true);
                }
                return;
            }
        }

        private void SetActive(bool value)
        {
            m_Raycast.raycastTarget = value;
        }
    }
}
