/*
 * Shows a unit's level number through the child SimpleNumberViewer named LvNumber.
 */
#pragma warning disable 219

using UnityEngine;
using UnityEngine.UI;
using General;

namespace Battle
{
    public class UnitLevelViewController : MonoBehaviour
    {
        private static readonly string ObjPath_Number = "LvNumber";

        private SimpleNumberViewer m_Viewer;

        void Awake()
        {
            m_Viewer = transform.FindChild(ObjPath_Number).GetComponent<SimpleNumberViewer>();
        }

        public void UpdateLevel(int lv)
        {
            m_Viewer.OnValueChange(lv);
        }
    }
}
