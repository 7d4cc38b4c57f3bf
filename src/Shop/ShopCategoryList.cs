/*
 * Builds a list of shop categories from parameter data. Initialize first destroys the content
 * object's existing children. It enables the ScrollRect only when there are more entries than fit
 * on one screen. It then creates one list prefab child per entry and starts that child's coroutine
 * through UniRx.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UniRx;

using Alralin.Modules.Data.Enums;
using Param = Shop.ShopDefine.Param;

namespace Shop
{
    /// <summary>
    /// ショップカテゴリーリスト
    /// </summary>
    public class ShopCategoryList : MonoBehaviour
    {
        /// <summary>
        /// ショップリストのプレハブ
        /// </summary>
        [SerializeField, Tooltip("ショップリストのプレハブ")]
        private GameObject m_shopListPrefab;

        /// <summary>
        /// ビューポートのコンテンツオブジェクト
        /// </summary>
        [SerializeField, Tooltip("ビューポートのコンテンツオブジェクト")]
        private GameObject m_viewportContens;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="i_shopList">ショップデータのリスト</param>
        public void Initialize(List<Param> i_shopList)
        {
            this.Reset();

            var scrollRect = this.GetComponent<ScrollRect>();
            // Scrolling is on only when the entry count is strictly greater than
            // SCREEN_CATEGORY_LIST_NUM. A count equal to it leaves scrolling off.
            scrollRect.enabled = i_shopList.Count > ShopDefine.SCREEN_CATEGORY_LIST_NUM ? true : false; 

            foreach (var info in i_shopList)
            {
                this.SetItem(info);
            }
        }

        /// <summary>
        /// アイテム配置
        /// </summary>
        /// <param name="i_item"></param>
        private void SetItem(Param i_item)
        {
            var obj = this.m_viewportContens.CreateAddChild(this.m_shopListPrefab, true);
            var sli = obj.SafeGetComponent<ShopList>();

            // Subscribe is what starts the coroutine, since FromCoroutine does nothing until it is
            // subscribed to.
            Observable.FromCoroutine(() =>
                {
                    return sli.Initialize(i_item);
                })
            .Subscribe();
        }

        /// <summary>
        /// リセット
        /// </summary>
        private void Reset()
        {
            if (this.m_viewportContens == null)
            {
                return;
            }
            foreach (Transform n in this.m_viewportContens.transform)
            {
                // Destroy takes effect at the end of the frame, so the old children are still
                // present while new ones are added in the same Initialize call.
                Destroy(n.gameObject);
            }
        }
    }
}
