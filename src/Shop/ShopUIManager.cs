/*
 * Holds the shop screen's scene references and builds one category panel for each parameter entry,
 * then switches which panel is open. Initialize is a coroutine: for each entry it instantiates the
 * prefab matching the category under CategoryRoot, waits on that panel's own initialization, and
 * records it in m_CategoryList. Only after the whole list is done does m_IsInit let ChangeCategory
 * act. The detail list is a separate overlay, created on the Canvas and destroyed on request, and
 * its filter object is toggled independently.
 */
using UnityEngine;
using System.Collections.Generic;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;

namespace Shop
{
    public class ShopUIManager : MonoBehaviour
    {
        /// <summary>
        /// Initialize instantiates these prefabs once for each matching category entry, and the
        /// prefabs themselves are left unchanged.
        /// </summary>
        [SerializeField][Tooltip("カードパック詳細リスト")]
        ShopCategoryControllerBase m_ShopCategoryCardPackPrefab;
		
        [SerializeField][Tooltip("カードセット詳細リスト")]
        ShopCategoryControllerBase m_ShopCategoryCardSetPrefab;

        [SerializeField][Tooltip("ストーリ詳細リスト")]
        ShopCategoryControllerBase m_ShopCategoryStoryPrefab;

        [SerializeField][Tooltip("Canvas")]
        GameObject m_canvas = null;
        public GameObject Canvas
        {
            get
            {
                return m_canvas;
            }
        }

        [SerializeField][Tooltip("カテゴリールート")]
        GameObject m_CategoryRoot = null;
        public GameObject CategoryRoot
        {
            get
            {
                return m_CategoryRoot;
            }
        }

        
        [SerializeField][Tooltip("ヘッダー")]
        ShopHeader m_shopHeader = null;
        public ShopHeader ShopHeader
        {
            get
            {
                return m_shopHeader;
            }
        }

        [SerializeField][Tooltip("フッター")]
        FooterController m_footer = null;
        public FooterController Footer
        {
            get
            {
                return m_footer;
            }
        }

        [SerializeField]
        [Tooltip("年齢認証ダイアログ")]
        AgeAuthController m_AgeAuthController = null;
        public AgeAuthController AgeAuthController
        {
            get
            {
                return m_AgeAuthController;
            }
        }

        [SerializeField][Tooltip("商品詳細リスト")]
        ShopDetailList m_ShopDetailListPrefab = null;

        [SerializeField][Tooltip("商品詳細リスト表示中のフィルター")]
        GameObject m_ShopDetailListFilter = null;

        /// <summary>
        /// 商品詳細リスト(CreateShopDetailListで生成、DeleteShopDetailListで破棄)
        /// </summary>
        public ShopDetailList ShopDetailList { get; private set; }

        public void CreateShopDetailList()
        {
            // Deleting first keeps at most one detail list referenced. Unity's Destroy is deferred
            // to the end of the frame, so the old object lingers briefly beside the new one.
            DeleteShopDetailList();
            ShopDetailList = GameObject.Instantiate(m_ShopDetailListPrefab);
            // With worldPositionStays false, the prefab keeps its own local layout under the
            // canvas.
            ShopDetailList.transform.SetParent(Canvas.transform, false);
        }

        public void DeleteShopDetailList()
        {
            if (ShopDetailList != null)
            {
                GameObject.Destroy(ShopDetailList.gameObject);
            }
            // The reference is cleared even when nothing existed, so ShopDetailList reads null
            // after any delete.
            ShopDetailList = null;
        }

        public void SetVisibleShopDetailListFilter(bool i_visible)
        {
            m_ShopDetailListFilter.SetActive(i_visible);
        }

        bool m_IsInit = false;
        public System.Collections.IEnumerator Initialize(System.Collections.Generic.List<ShopDefine.Param> categoryParamList) 
        {
            // Entries are handled strictly in order, and each panel finishes initializing before
            // the next is instantiated. A category with no matching case is skipped.
            for (int i = 0; i < categoryParamList.Count; ++i)
            {
                var category = categoryParamList[i];
                switch (category.Category)
                {
                    case ProductCategory.CardPack:
                        { 
                            var prefab = m_ShopCategoryCardPackPrefab;
                            var categoryController = GameObject.Instantiate(prefab);
                            categoryController.gameObject.transform.SetParent(CategoryRoot.transform, false);
                            // The panel is added to the map only after this yield resumes.
                            yield return categoryController.Initialize(category);
                            // Because the indexer is used, a repeated category overwrites the
                            // earlier map entry, while the earlier panel object stays under
                            // CategoryRoot.
                            m_CategoryList[category.Category] = categoryController;
                        }

                        break;

                    case ProductCategory.CardSet:
                        { 
                            var prefab = m_ShopCategoryCardSetPrefab;
                            var categoryController = GameObject.Instantiate(prefab);
                            categoryController.gameObject.transform.SetParent(CategoryRoot.transform, false);
                            // CardSet and Story panels are reset to the local origin, while the
                            // CardPack panel keeps the prefab's local position.
                            categoryController.gameObject.transform.localPosition = new Vector3(0,0,0);
                            yield return categoryController.Initialize(category);
                            m_CategoryList[category.Category] = categoryController;
                        }

                        break;

                    case ProductCategory.Story:
                        { 
                            var prefab = m_ShopCategoryStoryPrefab;
                            var categoryController = GameObject.Instantiate(prefab);
                            categoryController.gameObject.transform.SetParent(CategoryRoot.transform, false);
                            categoryController.gameObject.transform.localPosition = new Vector3(0,0,0);
                            yield return categoryController.Initialize(category);
                            m_CategoryList[category.Category] = categoryController;
                        }

                        break;
                }
            }

            // This is set only after every entry has finished. Until then, ChangeCategory logs and
            // returns without doing anything.
            m_IsInit = true;
        }


        Dictionary<ProductCategory, ShopCategoryControllerBase> m_CategoryList = new Dictionary<ProductCategory, ShopCategoryControllerBase>();

        /// <summary>
        /// The selection starts at CardPack, so calling ChangeCategory(CardPack) right after
        /// Initialize opens and closes nothing.
        /// </summary>
        ProductCategory m_SelectCategory = ProductCategory.CardPack;

        public void ChangeCategory(ProductCategory category)
        {
            if (!m_IsInit)
            {
                Debug.Log("<color=red>未初期化</color>");
                return;
            }

            if (m_SelectCategory != category)
            {
                _ChangeCategory(category);
            }
        }

        void _ChangeCategory(ProductCategory category)
        {
            m_SelectCategory = category;
            // With an empty map, the selection is still stored before returning.
            if (m_CategoryList.Count == 0)
            {
                return;
            }

            // The selected category's panel is opened and every other panel is closed. If the
            // selection has no panel, all panels end up closed.
            foreach(var kvp in m_CategoryList)
            {
                if(kvp.Key == m_SelectCategory)
                {
                    kvp.Value.Open();
                }
                else
                {
                    kvp.Value.Close();
                }
            }
            
        }

    }
}
