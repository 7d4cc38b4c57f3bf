/*
 * Forwards store requests to the GoogleIAB plugin. Before each call it sets the matching request
 * state on the BillingStore of the same GameObject, which Awake fetches, so requests need Awake to
 * have run.
 */
using Prime31;

namespace Shop
{
	/// <summary>
	/// Android用: Google Play課金プラグインへ要求を送る
	/// 応答はプラグインのイベントでBillingStoreListener_Androidへ届く
	/// </summary>
	public class BillingStoreController_Android : BillingStoreController
	{
		void Awake()
		{
			m_store = GetComponent<BillingStore>();
		}

		void Start()
		{
			GoogleIAB.init(string.Empty);
		}

		public override void RequestItemList(string[] productIdList)
		{
			m_store.m_stateRequestItemList = BillingStore.State.Process;
			GoogleIAB.queryInventory(productIdList);
		}

		public override void RequestPurchase(string i_productId)
		{
			m_store.m_stateRequestPurchase = BillingStore.State.Process;
			GoogleIAB.purchaseProduct(i_productId);
		}

		public override void RequestConsume(string i_productId)
		{
			// Consume has no state field of its own: it marks the purchase state as Consume.
			m_store.m_stateRequestPurchase = BillingStore.State.Consume;
			GoogleIAB.consumeProduct(i_productId);
		}

		/// <summary>
		/// Google Playには端末側の支払い制限の問い合わせがないため常に可
		/// </summary>
		public override bool IsCanMakePayments()
		{
			return true;
		}
	}
}
