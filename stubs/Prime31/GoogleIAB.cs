// Stand-in for Prime31's Google Play In-App Billing plug-in (GoogleIAB, GoogleIABManager,
// GooglePurchase, GoogleSkuInfo, Utils, MonoBehaviourGUI). The store answers on a later frame
// through GoogleIABManager's events, as the plug-in does. It answers unpaid: a purchase fails
// unless a test has called GoogleIAB.MarkPaid for that product first.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;
		public string purchaseToken;

		public override string ToString()
		{
			return string.Format("<GooglePurchase> productId: {0}, purchaseToken: {1}", productId, purchaseToken);
		}
	}

	public class GoogleSkuInfo
	{
		public string title;
		public string price;
		public string type;
		public string description;
		public string productId;

		public override string ToString()
		{
			return string.Format("<GoogleSkuInfo> productId: {0}, title: {1}, price: {2}, type: {3}", productId, title, price, type);
		}
	}

	public class MonoBehaviourGUI : MonoBehaviour
	{
	}

	public static class Utils
	{
		public static void logObject(object obj)
		{
			Debug.Log(obj);
		}
	}

	public static class GoogleIAB
	{
		// Products a test marked paid, and purchases made but not consumed yet.
		private static readonly HashSet<string> s_Paid = new HashSet<string>();
		private static readonly List<GooglePurchase> s_Owned = new List<GooglePurchase>();
		private static int s_TokenCount;

		/// <summary>Response code of a purchase that was not paid (any code but the user's cancel).</summary>
		public const int RESPONSE_UNPAID = -1000;

		/// <summary>For tests only: the next purchase of the product is paid.</summary>
		public static void MarkPaid(string productId)
		{
			s_Paid.Add(productId);
		}

		public static void init(string publicKey)
		{
			GoogleIABManager.Answer(() =>
			{
				if (GoogleIABManager.billingSupportedEvent != null) GoogleIABManager.billingSupportedEvent();
			});
		}

		/// <summary>Lists each asked product as an in-app item priced 0, with the purchases not consumed.</summary>
		public static void queryInventory(string[] skus)
		{
			List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
			foreach (string sku in skus)
			{
				infos.Add(new GoogleSkuInfo { productId = sku, title = sku, description = string.Empty, price = "0", type = "inapp" });
			}
			List<GooglePurchase> owned = new List<GooglePurchase>(s_Owned);
			GoogleIABManager.Answer(() =>
			{
				if (GoogleIABManager.queryInventorySucceededEvent != null) GoogleIABManager.queryInventorySucceededEvent(owned, infos);
			});
		}

		public static void purchaseProduct(string sku)
		{
			if (!s_Paid.Remove(sku))
			{
				GoogleIABManager.Answer(() =>
				{
					if (GoogleIABManager.purchaseFailedEvent != null) GoogleIABManager.purchaseFailedEvent("unpaid: " + sku, RESPONSE_UNPAID);
				});
				return;
			}
			s_TokenCount++;
			GooglePurchase purchase = new GooglePurchase { productId = sku, purchaseToken = "test-token-" + s_TokenCount };
			s_Owned.Add(purchase);
			GoogleIABManager.Answer(() =>
			{
				if (GoogleIABManager.purchaseSucceededEvent != null) GoogleIABManager.purchaseSucceededEvent(purchase);
			});
		}

		public static void consumeProduct(string sku)
		{
			GooglePurchase purchase = s_Owned.Find(p => p.productId == sku);
			if (purchase != null) s_Owned.Remove(purchase);
			GoogleIABManager.Answer(() =>
			{
				if (purchase == null)
				{
					if (GoogleIABManager.consumePurchaseFailedEvent != null) GoogleIABManager.consumePurchaseFailedEvent("not owned: " + sku);
				}
				else if (GoogleIABManager.consumePurchaseSucceededEvent != null)
				{
					GoogleIABManager.consumePurchaseSucceededEvent(purchase);
				}
			});
		}
	}

	/// <summary>Raises the store's answers; one hidden instance delivers them on its next Update.</summary>
	public class GoogleIABManager : MonoBehaviour
	{
		public static Action billingSupportedEvent;
		public static Action<string> billingNotSupportedEvent;
		public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static Action<string> queryInventoryFailedEvent;
		public static Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static Action<GooglePurchase> purchaseSucceededEvent;
		public static Action<string, int> purchaseFailedEvent;
		public static Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static Action<string> consumePurchaseFailedEvent;

		private static GoogleIABManager s_Instance;
		private readonly List<Action> m_Answers = new List<Action>();

		internal static void Answer(Action answer)
		{
			if (s_Instance == null)
			{
				GameObject go = new GameObject("GoogleIABManager");
				DontDestroyOnLoad(go);
				s_Instance = go.AddComponent<GoogleIABManager>();
			}
			s_Instance.m_Answers.Add(answer);
		}

		private void Update()
		{
			Action[] answers = m_Answers.ToArray();
			m_Answers.Clear();
			foreach (Action answer in answers) answer();
		}
	}
}
