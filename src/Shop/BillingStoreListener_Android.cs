/*
 * Bridges the Prime31 Google in-app billing events to the shared BillingStore. Handlers are
 * subscribed in OnEnable and removed in OnDisable. Each one logs the event to LogText and the
 * debug log, moves the store's request state, and forwards the result through the OnRequest
 * delegates inherited from BillingStoreListener. A successful inventory query turns every SKU into
 * a BillingStoreItem in m_itemList and copies owned consumable purchases, with their purchase
 * tokens, into m_unConsumedItemList before marking the item-list request Done. The handlers rely
 * on the m_store reference cached in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Prime31;
using System.Text.RegularExpressions;

namespace Shop
{
    /// <summary>
	/// BillingStore for Android.
	/// </summary>
    public class BillingStoreListener_Android : BillingStoreListener
    {
        private static Dictionary<string, int> dek;

		/// <summary>
		/// Subscribing here and unsubscribing in OnDisable ties the handlers to the component's
		/// enabled period. The manager's events are static and would otherwise keep calling a
		/// disabled or destroyed listener.
		/// </summary>
		private void OnEnable()
		{
			// Listen to the relevant events
			GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		}

		private void OnDisable()
		{
			// Remove all event handlers
			GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
		}

        /// <summary>
		/// Start this instance.
		/// </summary>
		void Start()
		{
            // Every handler below writes to m_store, so the billing events are only handled
            // correctly after this lookup has run.
            m_store = this.SafeGetComponent<BillingStore>();
		}

        /// <summary>
		/// Billings the supported event.
		/// </summary>
		void billingSupportedEvent()
		{
			m_store.LogText = "billingSupportedEvent";
			Debug.Log("billingSupportedEvent");
		}

		/// <summary>
		/// Billings the not supported event.
		/// </summary>
		/// <param name="error">Error.</param>
		void billingNotSupportedEvent(string error)
		{
            m_store.LogText = "billingNotSupportedEvent: " + error;
			Debug.Log("billingNotSupportedEvent: " + error);
		}

		/// <summary>
		/// Queries the inventory succeeded event.
		/// </summary>
		/// <param name="purchases">Purchases.</param>
		/// <param name="skus">Skus.</param>
		void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
            m_store.LogText = string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count);
			Debug.Log(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));
			if (Debug.isDebugBuild)
			{
				Prime31.Utils.logObject(purchases);
				Prime31.Utils.logObject(skus);
			}
			BillingStoreItem billingItem = null;
			if (skus.Count > 0)
			{
				// Each SKU becomes a new BillingStoreItem appended to m_itemList. This handler
				// does not clear that list first.
				foreach (GoogleSkuInfo item in skus)
				{
					Debug.Log(item.ToString() + "\n");
					billingItem = new BillingStoreItem();
					billingItem.ProductId = item.productId;
					billingItem.Name = item.title;
					billingItem.Description = item.description;
					// Price comes from ConvertPrice, so a display string such as "¥1,200" is
					// stored as the integer 1200.
					billingItem.Price = ConvertPrice(item.price);
					billingItem.Type = ConvertType(item.type);
					m_store.m_itemList.Add(billingItem);
				}
			}
			if (purchases.Count > 0)
			{
				// Owned purchases are matched to catalogue items by product id. Only Consumable
				// items, which ConvertType derives from the Google type "inapp", are queued as
				// unconsumed so that a restore can complete them later.
				foreach (GooglePurchase item in purchases)
				{
				  billingItem = m_store.FindItem(item.productId);
				  List<BillingStoreItem> list = m_store.m_unConsumedItemList;
				  if (billingItem.Type == BillingStoreItem.ItemType.Consumable)
					{
						list.Add(billingItem);	// addunconsumed list
						// The purchase token is written through the entry just added. It becomes
						// the RestoreReceipt that PurchaseController.RequestRestore sends to the
						// game server.
						list[list.Count-1].RestoreReceipt = item.purchaseToken;
					}
				}
            }
            // The list is sorted before the success delegate receives it.
            m_store.SortItemList();
            if(OnRequestItemListSuccess!=null)
            {
                OnRequestItemListSuccess(m_store.m_itemList, m_store.m_unConsumedItemList);
            }
			// Done is set only after the delegate has returned, so a coroutine polling this state
			// sees the end of the request after the delegate's work.
			m_store.m_stateRequestItemList = BillingStore.State.Done;
		}

		/// <summary>
		/// Queries the inventory failed event.
		/// </summary>
		/// <param name="error">Error.</param>
		void queryInventoryFailedEvent(string error)
		{
            m_store.LogText = "queryInventoryFailedEvent: " + error;
			Debug.Log("queryInventoryFailedEvent: " + error);
			if (OnRequestItemListFailed != null)
			{
				OnRequestItemListFailed(error);
			}
			// The Error state is what ends PurchaseController's wait loop and makes
			// IsErrorRequestItemList report the failure.
			m_store.m_stateRequestItemList = BillingStore.State.Error;
		}

		/// <summary>
		/// Purchases the complete awaiting verification event.
		/// </summary>
		/// <param name="purchaseData">Purchase data.</param>
		/// <param name="signature">Signature.</param>
		void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
		{
			// Only logs. This event changes no state and triggers no verification.
			Debug.Log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
		}

		/// <summary>
		/// Purchases the succeeded event.
		/// </summary>
		/// <param name="purchase">Purchase.</param>
		void purchaseSucceededEvent(GooglePurchase purchase)
		{
            m_store.LogText = "purchaseSucceededEvent: " + purchase.ToString();
			Debug.Log("purchaseSucceededEvent: " + purchase.ToString());
            // Find returns null when the product is not in m_itemList, for example if no inventory
            // query has filled it.
            BillingStoreItem item = m_store.m_itemList.Find(p => p.ProductId == purchase.productId);
			if (OnRequestPurchaseSuccess != null)
			{
                // GameServer is set only when a success delegate is registered. That delegate then
                // starts the game-server completion for this purchase token.
                m_store.m_stateRequestPurchase = BillingStore.State.GameServer;
				OnRequestPurchaseSuccess(item, purchase.purchaseToken);
			}
        }

		/// <summary>
		/// Purchases the failed event.
		/// </summary>
		/// <param name="error">Error.</param>
		/// <param name="response">Response.</param>
		void purchaseFailedEvent(string error, int response)
		{
            m_store.LogText = "purchaseFailedEvent: " + error + ", response: " + response;
            Debug.Log("purchaseFailedEvent: " + error + ", response: " + response);
			// Only response -1005 counts as a user cancel. For example, -1005 leads to Cancel and
			// OnRequestPurchaseCancel, while any other code such as 7 leads to Error and
			// OnRequestPurchaseFailed.
			const int BILLING_RESPONSE_RESULT_USER_CANCELED = -1005;	// response
			bool isCancel = (response == BILLING_RESPONSE_RESULT_USER_CANCELED);
			m_store.m_stateRequestPurchase = (isCancel) ? BillingStore.State.Cancel : BillingStore.State.Error;
			if (OnRequestPurchaseCancel != null && isCancel)
			{
				OnRequestPurchaseCancel(error, response);
			}
			else if (OnRequestPurchaseFailed != null && !isCancel)
			{
				OnRequestPurchaseFailed(error, response);
			}
		}

		/// <summary>
		/// Consumes the purchase succeeded event.
		/// </summary>
		/// <param name="purchase">Purchase.</param>
		void consumePurchaseSucceededEvent(GooglePurchase purchase)
		{
            m_store.LogText = "consumePurchaseSucceededEvent: " + purchase;
            Debug.Log("consumePurchaseSucceededEvent: " + purchase);
			// Consumption is requested after the game server accepted the receipt, so Done here
			// marks the end of a complete purchase.
			m_store.m_stateRequestPurchase = BillingStore.State.Done;
		}

		/// <summary>
		/// Consumes the purchase failed event.
		/// </summary>
		/// <param name="error">Error.</param>
		void consumePurchaseFailedEvent(string error)
		{
            m_store.LogText = "consumePurchaseFailedEvent: " + error;
            Debug.Log("consumePurchaseFailedEvent: " + error);
			// RequestCompleteBuy treats this Error like a failed server attempt when it checks the
			// purchase state.
			m_store.m_stateRequestPurchase = BillingStore.State.Error;
		}

		/// <summary>
		/// Only "inapp" maps to Consumable. Any other type, for example "subs", becomes Unknown and
		/// is never queued as unconsumed.
		/// </summary>
		BillingStoreItem.ItemType ConvertType( string i_type )
		{
			BillingStoreItem.ItemType retType = BillingStoreItem.ItemType.Unknown;
			switch( i_type )
			{
			case "inapp":
				retType = BillingStoreItem.ItemType.Consumable;
				break;
			default:
				retType = BillingStoreItem.ItemType.Unknown;
				break;
			}
			return retType;
		}

		/// <summary>
		/// Every non-digit character is removed before parsing. For example, "¥1,200" becomes
		/// "1200", giving 1200, and "$0.99" becomes "099", giving 99. A price with no digits leaves
		/// an empty string, and int.Parse throws a FormatException.
		/// </summary>
		int ConvertPrice( string i_string )
		{
			var removeUnitPattern = @"[^0-9]";
			Regex regex = new Regex(removeUnitPattern);
			return int.Parse(regex.Replace(i_string, string.Empty));
		}
	}
}
