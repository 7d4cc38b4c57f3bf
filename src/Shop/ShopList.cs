/*
 * Builds the shop's product list. Initialize destroys previous rows, stores the shop parameter,
 * toggles the empty marker and creates one ShopListItem child per product in list order. Each
 * row's button carries its index. Clicking it opens the detail list positioned on that product
 * through ShopUIManager, with a back action that undoes that setup. OnActionUpdateItem gives the
 * same binding to rows recycled by an infinite scroll.
 */
using Alralin.Modules.Data.Enums;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Shop
{
    public class ShopList : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("ショップリストアイテムのプレハブ")]
        private GameObject m_shopListItemPrefab = null;

        [SerializeField]
        [Tooltip("ビューポートのコンテンツオブジェクト")]
        private GameObject m_viewportContens = null;

        [SerializeField]
        [Tooltip("空リストのときに表示するアクティス")]
        private GameObject m_emptyActis = null;

        //表示対象
        private ShopDefine.Param m_shopData;
        //表示リスト
        private List<ShopDefine.Item> m_detailItemList;

        /// <summary>
        /// ショップの商品リストを生成します。
        /// </summary>
        public IEnumerator Initialize(ShopDefine.Param i_shopParam)
        {
            //各アイテム要素を削除
            this.Reset();

            // CallShopDetailList later reads this list and category, so it must be set before any
            // row is clicked.
            this.m_shopData = i_shopParam;

            List<ShopDefine.Item> itemList = this.m_shopData.DetailItemList;

            //商品がない場合は空の表示にする
            if (itemList.Count == 0)
            {
                this.SetEnableEmpty(true);
            }
            else
            {
                this.SetEnableEmpty(false);
            }

            int size = itemList.Count;

            for (int i = 0; i < size; i++)
            {
                SetItem(itemList[i], i);
            }
            // All rows are created synchronously; their own Initialize coroutines finish in later
            // frames.
            yield break;
        }

        //商品アイテムのオブジェクトを生成(ビューポート)
        private void SetItem(ShopDefine.Item i_item, int i_count)
        {
            //オブジェクト生成
            var itemObj = UnityEx.CreateAddChild(m_viewportContens, m_shopListItemPrefab)
                .SafeGetComponent<ShopListItem>();

            //ボタン押下時に行う処理をセット
            itemObj.ItemButton.onClick.RemoveAllListeners();
            // RemoveAllListeners only drops listeners added from script. The subscription captures
            // i_count and i_item, so each row reports its own position.
            itemObj.ItemButton.OnClickAsObservable().Subscribe(_ => this.OnClickItem(i_count, i_item));

            //アイテムの初期化
            Observable.FromCoroutine(() => itemObj.Initialize(i_item, m_shopData.Category)).Subscribe();
        }

        private void SetEnableEmpty(bool i_enabled)
        {
            this.m_emptyActis.SetActive(i_enabled);
        }

        /// <summary>
        /// 要素を削除します
        /// </summary>
        private void Reset()
        {
            //表示非表示のみだと子要素の全幅に対して描画処理が走りやすいため、
            //オブジェクト自体を物理削除してる
            foreach (Transform child in m_viewportContens.transform)
            {
                // Destroy takes effect at the end of the frame, so old children are still under
                // the content object while the new rows are added.
                Destroy(child.gameObject);
            }

            //エンプティー表示は非表示
            //後続処理でアクティブ化されていなければそのまま
            this.m_emptyActis.SetActive(false);
        }

        /////////////////////////////////////////////////////////
        // 以下無限スクロールで使用する

        private void OnActionUpdateItem(int i_itemCount, GameObject i_obj)
        {
            ShopListItem itemInfo = i_obj.GetComponentInChildren<ShopListItem>();
            // i_itemCount is the product index the scroll assigns to this recycled object, and it
            // picks the entry from DetailItemList.
            var item = m_shopData.DetailItemList[i_itemCount];

            // Recycled objects keep earlier click subscriptions, so those are removed before
            // binding to the new product.
            itemInfo.ItemButton.onClick.RemoveAllListeners();
            itemInfo.ItemButton.OnClickAsObservable().Subscribe(_ => this.OnClickItem(i_itemCount, item));

            StartCoroutine(itemInfo.Initialize(item, m_shopData.Category));

            string s = string.Format("{0}:{1}:{2}", i_obj.name, i_itemCount, item.ProductName);
            Debug.Log(s);
        } // 無限スクロール用 end
        
        private void OnClickItem(int i_itemCount, ShopDefine.Item i_item)
        {
            CallShopDetailList(i_itemCount);
        }

        public void CallShopDetailList(int i_itemCount)
        {
            // Finds the controller by the object name ShopController on each call. The detail list
            // is created and opened at i_itemCount with the header back button hidden. Its back
            // action restores the button, deletes the list and hides the filter.
            ShopUIManager ui = GameObject.Find("ShopController").GetComponent<ShopUIManager>();
            ui.CreateShopDetailList();
            ui.ShopDetailList.gameObject.SetActive(true);
            ui.ShopDetailList.Initialize(m_shopData.DetailItemList, m_shopData.Category, i_itemCount, true);
            ui.SetVisibleShopDetailListFilter(true);
            ui.ShopHeader.SetVisibleBackButton(false);
            ui.ShopDetailList.SetButtonBack(() =>
            {
                ui.ShopHeader.SetVisibleBackButton(true);
                ui.DeleteShopDetailList();
                ui.SetVisibleShopDetailListFilter(false);
            });
            // The age check runs only after the list is set up and visible.
            ui.ShopDetailList.CheckAgeAuth();
        }
    }
}
