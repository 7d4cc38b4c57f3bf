/*
 * Controls the target cursor on a character's UI, showing or hiding the UnitTargetCursor child,
 * and keeps a self flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Battle
{
    public class PlayerCharacterUIController : MonoBehaviour
    {
        private static readonly string ObjPath_Cursor = "UnitTargetCursor";

        private GameObject m_TargetCursor;

        private bool m_IsSelf = true;
        public bool IsSelf
        {
            get { return this.m_IsSelf; }
        }

        void Awake()
        {
            // The cursor child must exist under this object when Awake runs; the Play and Stop
            // calls depend on it.
            m_TargetCursor = transform.FindChild(ObjPath_Cursor).gameObject;
        }

        public void Initialize(bool isSelf)
        {
            // Only stores the flag; IsSelf returns true until Initialize is called.
            m_IsSelf = isSelf;
        }

        public void PlayLockonMarker()
        {
            m_TargetCursor.SetActive(true);
        }

        public void StopLockonMarker()
        {
            m_TargetCursor.SetActive(false);
        }
    }
}
