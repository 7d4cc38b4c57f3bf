/*
 * Connects the shop's tab buttons, found as named children of this object, to product categories,
 * and keeps the selected tab unclickable while the others stay clickable. SetupAction must run
 * first: it stores the callback and fills the category-to-button map. UpdateTab then walks that
 * map and finally passes the chosen category on to the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UniRx;
using Alralin.Modules.Data.Enums;
using System.Collections.Generic;

namespace Shop
{
	public class ShopTabController : MonoBehaviour 
	{
        private UnityAction<ProductCategory> OnClickSelectTab;
        
        private static readonly string[] ObjPath_TabButtons = new string[]{
              "TabPack"
            , "TabCardset"
            , "TabStory"
        };

        /// <summary>
        /// タブボタンのカテゴリーとリストのマップ
        /// </summary>
        private Dictionary<ProductCategory,Button> m_TabButtons = new Dictionary<ProductCategory,Button>();


        public void SetupAction(UnityAction<ProductCategory> i_action)
        {
            OnClickSelectTab = i_action;

            // The enum value also serves as the index into ObjPath_TabButtons, so the category
            // with integer value n gets the child named at position n. The loop stops once that
            // value reaches the array length.
            for (ProductCategory i = ProductCategory.CardPack; (int)i < ObjPath_TabButtons.Length; ++i)
            {
                Button button = null;

                Transform tabButtonTran = this.transform.FindChild(ObjPath_TabButtons[(int)i]);
                if (tabButtonTran != null)
                {
                    button = tabButtonTran.GetComponent<Button>();
                    if(button != null) 
                    {
                        // The category is copied into a local so that each lambda keeps its own
                        // value. The shared loop variable would have moved on by the time a click
                        // arrives.
                        ProductCategory category = i;
                        button.OnClickAsObservable().Subscribe(_ =>         
                        {
                	        UpdateTab(category);
                        })
                        .AddTo(this);
                    }
                }

                // A null is stored when the child or its Button is missing, so every category
                // still gets an entry. Add throws on a repeated key, so SetupAction is meant to
                // run once.
                m_TabButtons.Add(i,button);
            }
        }

        public void UpdateTab(ProductCategory i_category)
        {
            foreach (KeyValuePair<ProductCategory, Button> kvp in m_TabButtons)
            {
                // Only the selected tab becomes non-interactable, and its Image stops catching
                // raycasts as well.
                bool isInteracrable = kvp.Key != i_category;

                if (kvp.Value != null)
                {
                    kvp.Value.interactable = isInteracrable;
                    kvp.Value.GetComponent<Image>().raycastTarget = isInteracrable;
                }
            }

            // The callback runs even when the category was already selected.
            if (OnClickSelectTab != null) OnClickSelectTab(i_category);
        }
	}
}
