/*
 * Shows a trigger zone card's parameter panels and its cover. It keeps three child panels keyed by
 * TriggerZoneViewType and writes cost and color into all of them, so a later size change needs no
 * refresh. SetViewType shows at most one panel, and it reads state that SetCategory and
 * SetParameterView must have set first.
 */
using UnityEngine;
using System.Collections.Generic;
using Alralin.Modules.StaticData.Types;
using General;

namespace Battle
{
    [RequireComponent(typeof(TriggerZoneCardController))]
    class TriggerZoneCardView : MonoBehaviour
    {
        private static readonly string ObjPath_Small = "TriggerUI_small";
        private static readonly string ObjPath_Middle = "TriggerUI_middle";
        private static readonly string ObjPath_Big = "TriggerUI_big";
        private static readonly string ObjPath_Cover = "CardCover";

        
        private GameObject m_Cover;
        /// <summary>
        /// Filled in Awake from fixed child names, which must exist under this object.
        /// </summary>
        private Dictionary<TriggerZoneViewType, GameObject> m_List = new Dictionary<TriggerZoneViewType, GameObject>();
        private CardCategory m_CardCategory;

        private bool m_ParameterIsView = false;

        void Awake()
        {
            m_List.Add(TriggerZoneViewType.Small, transform.FindChild(ObjPath_Small).gameObject);
            m_List.Add(TriggerZoneViewType.Medium, transform.FindChild(ObjPath_Middle).gameObject);
            m_List.Add(TriggerZoneViewType.Large, transform.FindChild(ObjPath_Big).gameObject);
            m_Cover = transform.FindChild(ObjPath_Cover).gameObject;

            // Parameters are shown by default until SetParameterView says otherwise.
            m_ParameterIsView = true;

            //初期状態非表示
            foreach (var item in m_List)
            {
                // Turning each panel on once lets Unity run Awake on components under it that
                // start inactive, before the panel is hidden.
                item.Value.SetActive(true);
                item.Value.SetActive(false);
            }
        }

        /// <summary>
        /// パラメーターを表示するかどうか。
        /// カード表示については取り扱わない。
        /// </summary>
        /// <param name="isView"></param>
        public void SetParameterView(bool isView)
        {
            m_ParameterIsView = isView;
        }

        public void SetCost(int cost)
        {
            foreach (var item in m_List)
            {
                // Each panel root must carry a SimpleNumberViewer.
                var viewer = item.Value.GetComponent<SimpleNumberViewer>();
                viewer.OnValueChange(cost);
            }
        }

        public void SetCategory(CardCategory category)
        {
            m_CardCategory = category;
        }

        public void SetElement(CardColor element)
        {
            foreach (var item in m_List)
            {
                // Each panel needs a child named triggercost that holds an Image.
                var objElemenet = item.Value.transform.FindChild("triggercost");
                objElemenet.GetComponent<UnityEngine.UI.Image>().sprite = AtlasSpritesManager.Instance.GetCardCostElementSprite(element);
            }
        }

        public void SetViewType(TriggerZoneViewType viewType)
        {
            foreach (var item in m_List)
            {
                // A panel shows only for the matching size, with parameters visible, on an
                // Intercept card; for example, a Trigger card at Large shows no panel.
                item.Value.SetActive(item.Key == viewType && m_ParameterIsView && m_CardCategory == CardCategory.Intercept);
            }
        }

        public void SetCardCover(bool isView)
        {
            m_Cover.SetActive(isView);
        }
    }
}
