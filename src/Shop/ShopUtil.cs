/*
 * Turns a product group into a ShopDefine.Item and appends it to a category's DetailItemList,
 * skipping groups that have no enabled product. The item takes its name from the group and its
 * pack id and detail URL from the first product. Each enabled product adds a PriceData whose price
 * prefers the billing store's figure, and an active sale label sets the item's SellType.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using General;
using UnityEngine.UI;
using UnityEngine;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Data.Enums;


namespace Shop
{
	public class ShopUtil
	{
        /// <summary>
        /// カテゴリーデータを追加する前処理
        /// </summary>
        /// <param name="i_category"></param>
        /// <param name="i_data"></param>
        public static void AddCategoryItem(ShopDefine.Param i_category, IShopProducts i_data)
        {
            //商品が存在しないならば追加しない
            int count = 0;
            foreach (var p in i_data.Products)
            {
                if (p.Enabled)++count;
            }

            if(count == 0)return;

            //ここから作成
            var item = new ShopDefine.Item();

            item.ProductName = i_data.Name;
            // Both branches yield false, so IsBuy is false for every item built here.
            item.IsBuy = i_data.Products.First<IShopProduct>().Soldout ?  false : false;
            // The first product is used even if it is disabled. First cannot throw here, because
            // count above proves the list is non-empty.
            item.PackId = i_data.Products.First<IShopProduct>().ItemId;
            item.SellType = ShopDefine.SellType.None;

            int pack_id = i_data.Products.First<IShopProduct>().ItemId;
            // When the pack id has no entry in the table, DetailUrl is left empty.
            if( ShopDefine.TEXT_SHOP_DETAIL_PACK.ContainsKey(pack_id))
            {
                item.DetailUrl = General.CommonDialogDefine.URL_INFO + ShopDefine.TEXT_SHOP_DETAIL_PACK[pack_id];
            }
            else
            {
                item.DetailUrl = string.Empty;
            }

            if (item.PriceDataList == null)
            {
                item.PriceDataList = new List<ShopDefine.PriceData>();
            }

            item.PriceDataList.Clear();
            var nowDate = DateTime.Now;
            foreach (var product in i_data.Products)
            {
                if (!product.Enabled)continue;
                var data = new ShopDefine.PriceData();
                
            
                data.ProductId = product.Id;
                data.Num = product.Number;
                int price = product.Price;
                // The store price replaces product.Price only when the store list is non-empty and
                // holds this product id.
                if (BillingStore.Instance.m_itemList.Count > 0)
                {
                    BillingStoreItem storeItem = BillingStore.Instance.FindItem(data.ProductId);
                    if (storeItem != null)
                    {
                        price = storeItem.Price;
                    }
                }
                data.Price = price;

                // The sale window is exclusive at both ends. Each product with an active sale
                // overwrites SellType, so the last such product in the list decides it, and other
                // labels leave it unchanged.
                if (product.Sale != null
                    && product.Sale.StartAt < nowDate
                    && nowDate < product.Sale.EndAt
                )
                {
                    switch (product.Sale.Label)
                    {
                        case ProductLabel.Recommandation:
                            item.SellType = ShopDefine.SellType.New;
                            break;

                        case ProductLabel.Limited:
                            item.SellType = ShopDefine.SellType.Limited;
                            break;

                        case ProductLabel.Sale:
                            item.SellType = ShopDefine.SellType.Sale;
                            break;
                    }
                }

                item.PriceDataList.Add(data);
            }

            //並び替え
            if (item.PriceDataList.Count > 1)
                item.PriceDataList.Sort((a, b) => { return a.Num - b.Num; });


            // PriceDataList is now ordered by Num ascending because the comparer subtracts a.Num -
            // b.Num; for example, Num 10, 1, 5 becomes 1, 5, 10.
            i_category.DetailItemList.Add(item);
        }
	}
}
