using Billing;

namespace Shop
{
	/// <summary>
	/// Android用: 端末の課金サービスへ要求を送り、応答をストアの状態とリスナーのデリゲートへ返す
	/// </summary>
	public class BillingStoreController_Android : BillingStoreController
	{
		void Awake()
		{
			m_store = GetComponent<BillingStore>();
		}

		public override void RequestItemList(string[] productIdList)
		{
			m_store.m_stateRequestItemList = BillingStore.State.Process;
			BillingService.QueryInventory(productIdList, (skus, purchases) =>
			{
				foreach (var sku in skus)
				{
					m_store.m_itemList.Add(new BillingStoreItem { ProductId = sku.ProductId, Name = sku.Title, Description = sku.Description, Price = sku.Price, Type = BillingStoreItem.ItemType.Consumable });
				}
				foreach (var purchase in purchases)
				{
					var item = m_store.FindItem(purchase.ProductId);
					if (item != null)
					{
						item.RestoreReceipt = purchase.PurchaseToken;
						m_store.m_unConsumedItemList.Add(item);
					}
				}
				m_store.SortItemList();
				var listener = m_store.EventListner;
				if (listener.OnRequestItemListSuccess != null)
				{
					listener.OnRequestItemListSuccess(m_store.m_itemList, m_store.m_unConsumedItemList);
				}
				m_store.m_stateRequestItemList = BillingStore.State.Done;
			});
		}

		public override void RequestPurchase(string i_productId)
		{
			m_store.m_stateRequestPurchase = BillingStore.State.Process;
			var listener = m_store.EventListner;
			BillingService.Purchase(i_productId, purchase =>
			{
				m_store.m_stateRequestPurchase = BillingStore.State.GameServer;
				if (listener.OnRequestPurchaseSuccess != null)
				{
					listener.OnRequestPurchaseSuccess(m_store.FindItem(purchase.ProductId), purchase.PurchaseToken);
				}
			}, (error, response) =>
			{
				m_store.m_stateRequestPurchase = BillingStore.State.Error;
				if (listener.OnRequestPurchaseFailed != null)
				{
					listener.OnRequestPurchaseFailed(error, response);
				}
			});
		}

		public override void RequestConsume(string i_productId)
		{
			m_store.m_stateRequestPurchase = BillingStore.State.Consume;
			BillingService.Consume(i_productId,
				() => m_store.m_stateRequestPurchase = BillingStore.State.Done,
				error => m_store.m_stateRequestPurchase = BillingStore.State.Error);
		}

		public override bool IsCanMakePayments()
		{
			return BillingService.CanMakePayments;
		}
	}
}
