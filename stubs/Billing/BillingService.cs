// Stand-in for the device store's in-app billing service (Google Play Billing / App Store), the side
// that the store plug-in talks to. It lists the products put on sale with AddProduct and answers every
// purchase unpaid: no money is taken here, so nothing is bought. Only a test's own call to MarkPaid
// lets the next purchase of that product be paid.
using System;
using System.Collections.Generic;

namespace Billing
{
	public class BillingSku
	{
		public string ProductId;
		public string Title;
		public string Description;
		public int Price;
	}

	public class BillingPurchase
	{
		public string ProductId;
		public string PurchaseToken;
	}

	public static class BillingService
	{
		/// <summary>The store's answer code for a purchase that was not paid.</summary>
		public const int RESPONSE_UNPAID = 6;

		static readonly Dictionary<string, BillingSku> s_skus = new Dictionary<string, BillingSku>();
		static readonly HashSet<string> s_paid = new HashSet<string>();
		static readonly List<BillingPurchase> s_owned = new List<BillingPurchase>();

		public static bool CanMakePayments { get { return true; } }

		public static void Reset()
		{
			s_skus.Clear();
			s_paid.Clear();
			s_owned.Clear();
		}

		/// <summary>Puts a product on sale in the store (as the store's console would).</summary>
		public static void AddProduct(string productId, string title, int price)
		{
			s_skus[productId] = new BillingSku { ProductId = productId, Title = title, Description = title, Price = price };
		}

		/// <summary>Test only: the next purchase of this product is paid.</summary>
		public static void MarkPaid(string productId)
		{
			s_paid.Add(productId);
		}

		/// <summary>Answers the products on sale among those asked for, and the paid purchases not consumed yet.</summary>
		public static void QueryInventory(string[] productIds, Action<List<BillingSku>, List<BillingPurchase>> onSuccess)
		{
			var skus = new List<BillingSku>();
			foreach (var id in productIds)
			{
				BillingSku sku;
				if (s_skus.TryGetValue(id, out sku)) skus.Add(sku);
			}
			onSuccess(skus, new List<BillingPurchase>(s_owned));
		}

		public static void Purchase(string productId, Action<BillingPurchase> onPaid, Action<string, int> onFailed)
		{
			if (!s_skus.ContainsKey(productId) || !s_paid.Remove(productId))
			{
				onFailed("unpaid", RESPONSE_UNPAID);
				return;
			}
			var purchase = new BillingPurchase { ProductId = productId, PurchaseToken = Guid.NewGuid().ToString("N") };
			s_owned.Add(purchase);
			onPaid(purchase);
		}

		public static void Consume(string productId, Action onConsumed, Action<string> onFailed)
		{
			var purchase = s_owned.Find(p => p.ProductId == productId);
			if (purchase == null)
			{
				onFailed("not owned");
				return;
			}
			s_owned.Remove(purchase);
			onConsumed();
		}
	}
}
