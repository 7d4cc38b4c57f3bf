/*
 * Shows the special-effect icons and the system status panel only while the child button is held.
 * Awake links pointer down to Open and pointer up to Close, and each forwards to both panels.
 */
using UnityEngine;

namespace Battle
{
    public class SubInfoController : MonoBehaviour
    {
        SubInfoSpEffectIconController m_SpEffectIconView;
        SubInfoSystemStatus m_SystemStatus;
        SubInfoButtonHandler m_Button;
        private static readonly string ObjPath_Button = "Button";

        void Awake()
        {
            m_SpEffectIconView = BattleObjects.Get<SubInfoSpEffectIconController>(EObject.UnitUI);
            m_SystemStatus = BattleObjects.Get<SubInfoSystemStatus>(EObject.SystemStatus);
            m_Button = transform.FindChild(ObjPath_Button).GetComponent<SubInfoButtonHandler>();
            // SetEvent takes the up action first, so Close runs on release and Open on press.
            m_Button.SetEvent(Close, Open);
        }

        void Open()
        {
            m_SpEffectIconView.Open();
            m_SystemStatus.Open();
        }

        void Close()
        {
            m_SpEffectIconView.Close();
            m_SystemStatus.Close();
        }
    }
}
