/*
 * Declares the callback shapes and public delegate fields through which a per-platform listener
 * reports item-list, purchase, cancel and failure replies. Callers assign the fields directly, so
 * a later assignment replaces an earlier handler.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Shop
{
	/// <summary>
	/// ストアからの応答を受け取る部分(プラットフォーム毎に派生)
	/// 応答は各デリゲートで通知する
	/// </summary>
	public abstract class BillingStoreListener : MonoBehaviour
	{
		public delegate void DelegateRequestItemListSuccess(List<BillingStoreItem> i_list, List<BillingStoreItem> i_unConsumedList);
		public delegate void DelegateRequestItemListFailed(string i_error);
		public delegate void DelegateRequestPurchaseSuccess(BillingStoreItem i_item, string i_receipt);
		/// <summary>
		/// Cancel and failure share one shape: an error text and a numeric response code.
		/// </summary>
		public delegate void DelegateRequestPurchaseCancel(string i_error, int i_response);
		public delegate void DelegateRequestPurchaseFailed(string i_error, int i_response);

		public DelegateRequestItemListSuccess OnRequestItemListSuccess;
		public DelegateRequestItemListFailed OnRequestItemListFailed;
		public DelegateRequestPurchaseSuccess OnRequestPurchaseSuccess;
		public DelegateRequestPurchaseCancel OnRequestPurchaseCancel;
		public DelegateRequestPurchaseFailed OnRequestPurchaseFailed;

		protected BillingStore m_store;
	}
}
