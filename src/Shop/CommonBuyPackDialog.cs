/*
 * Shop dialog whose mask panel click runs a caller-supplied callback. Initialize stores that
 * callback and subscribes to the panel's Button, then invokes the callback immediately.
 * SetupProductData requests product data only when the store list is empty. SetupParameter builds
 * a card-pack item list for a product id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using General;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Shop
{
	// 通常ショップの商品リスト
	public class CommonBuyPackDialog : MonoBehaviour
	{
		public ShopDetailBase ShopDetailList { get; private set; }

		[SerializeField]
		[Tooltip("詳細リスト")]
		private ShopDetailBase m_ShopDetailList;

		[SerializeField]
		[Tooltip("マスクパネル")]
		private GameObject m_MaskPanel;

		// 購入処理が押されたか(放置アイテムで使用）
		private System.Action CallbackProcessEnd;

		// 通常ショップのアイテム情報表示の初期化
		public void Initialize(int id, System.Action callbackClose)
		{
			CallbackProcessEnd = callbackClose;
			var btn = m_MaskPanel.GetComponent<Button>();
			if (btn != null) {
				// AddTo(this) disposes the subscription together with this component.
				btn.OnClickAsObservable()
				   .Subscribe(_ => BuyCallback())
				   .AddTo(this);
			}
			// データセットアップ
			Debug.Log("未実装");
			// The caller gets this callback right away, as well as on every later mask click.
			callbackClose?.Invoke();
		}

		private IEnumerator SetupProductData()
		{
			// The connecting window stays open until the request coroutine completes.
			if (BillingStore.Instance.m_itemList.Count > 0) yield break;
			LoadingWindowManager.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);
			yield return StartCoroutine(PurchaseController.Instance.RequestProductData(true));
			LoadingWindowManager.Instance.Close();
		}

		private void BuyCallback()
		{
			CallbackProcessEnd?.Invoke();
		}

		private List<ShopDefine.Item> SetupParameter(int id)
		{
			var param = new ShopDefine.Param();
			param.DetailItemList = new List<ShopDefine.Item>();
			param.Category = ProductCategory.CardPack;

			IShopProducts g = StaticDataManager.Instance.GetProducts()
				.First(p => p.ProductId == id);

			// The list starts empty, so the result holds only what AddCategoryItem adds for this
			// product.
			ShopUtil.AddCategoryItem(param, g);

			return param.DetailItemList;
		}
	}
}
