// Stand-in for Prime31's Google Play In-App Billing plug-in (GoogleIAB, GoogleIABManager,
// GooglePurchase, GoogleSkuInfo, Utils, MonoBehaviourGUI). The store answers on a later frame
// through GoogleIABManager's events, as the plug-in does. It lists the products of the server
// stand-in's shop data at their prices, and answers unpaid: every purchase fails, nothing is owned.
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
		/// <summary>Response code of a purchase that was not paid (any code but the user's cancel).</summary>
		public const int RESPONSE_UNPAID = -1000;

		public static void init(string publicKey)
		{
			GoogleIABManager.Answer(() =>
			{
				if (GoogleIABManager.billingSupportedEvent != null) GoogleIABManager.billingSupportedEvent();
			});
		}

		/// <summary>Lists each asked product that the shop data holds as an in-app item at its price there; nothing is owned.</summary>
		public static void queryInventory(string[] skus)
		{
			List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
			foreach (string sku in skus)
			{
				int? price = GameServer.Server.Instance.ProductPrice(sku);
				if (price == null) continue;
				infos.Add(new GoogleSkuInfo { productId = sku, title = sku, description = string.Empty, price = "￥" + price.Value.ToString("N0", System.Globalization.CultureInfo.InvariantCulture), type = "inapp" });
			}
			GoogleIABManager.Answer(() =>
			{
				if (GoogleIABManager.queryInventorySucceededEvent != null) GoogleIABManager.queryInventorySucceededEvent(new List<GooglePurchase>(), infos);
			});
		}

		public static void purchaseProduct(string sku)
		{
			GoogleIABManager.Answer(() =>
			{
				if (GoogleIABManager.purchaseFailedEvent != null) GoogleIABManager.purchaseFailedEvent("unpaid: " + sku, RESPONSE_UNPAID);
			});
		}

		public static void consumeProduct(string sku)
		{
			GoogleIABManager.Answer(() =>
			{
				if (GoogleIABManager.consumePurchaseFailedEvent != null) GoogleIABManager.consumePurchaseFailedEvent("not owned: " + sku);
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
