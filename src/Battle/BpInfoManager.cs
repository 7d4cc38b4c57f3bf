/*
 * Pools BpInfoController popups under the BPInfoRoot object. SetWindow reuses the first pooled
 * popup whose IsEnd is true. Only when none is free does it create one from the UI_BPInfo prefab
 * and add it to the pool, so the pool grows to the largest number of popups shown at once. Setup
 * places the popup at the unit's canvas UI before SetWindow adds its offset.
 */
using UnityEngine;
using System.Collections.Generic;
using Battle;

namespace Battle
{
    public class BpInfoManager : SingletonMonoBehaviour<BpInfoManager>
    {
        RectTransform m_Prefab;
        GameObject m_Parent;

        List<BpInfoController> m_List = new List<BpInfoController>();

        /// <summary>
        /// Loads the prefab and parent once; SetWindow needs both.
        /// </summary>
        protected override void Init()
        {
            m_Prefab = ResourceManager<BattleResource.ERes, GameObject>.Get(BattleResource.ERes.UI_BPInfo).GetComponent<RectTransform>();
            m_Parent = BattleObjects.Get(EObject.BPInfoRoot);
        }

        public void SetWindow(Unit unit, BpInfoController.EWindowType type, int value, int viewCount = 0)
        {
            for(int i = 0; i < m_List.Count;i++)
            {
                if( m_List[i].IsEnd())
                {
                    Setup(m_List[i], unit, type, value, viewCount);
                    return;
                }
            }
            // Reached only when every pooled popup is still active.
            RectTransform rt = m_Parent.CreateAddChildUGUI(m_Prefab, false);
            BpInfoController window = rt.SafeGetComponent<BpInfoController>();
            Setup(window, unit, type, value, viewCount);
            m_List.Add(window);
        }

        void Setup(BpInfoController window,Unit unit, BpInfoController.EWindowType type, int value,int viewCount)
        {
            // Must come before SetWindow, which adds its spread offset to this position with +=.
            // In the reverse order the offset would start from the popup's previous position.
            window.transform.position = unit.ViewController.CanvasUIController.transform.position;
            window.SetWindow(type, value, viewCount);
            // Moves the popup to the first sibling slot, so under uGUI draw order it renders
            // behind popups already shown.
            window.transform.SetSiblingIndex(0);
        }
    }
}
