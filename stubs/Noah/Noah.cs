// Stand-in for the Noah SDK (NoahUnity: Noah, NoahPlugin, NoahHandler), an offer wall and ad
// service. It has no service to reach here: it never connects, every request is answered at once
// with the "unconnected" result, and no banner, offer, reward, review, banner wall or shop is
// offered.
using System;
using System.Collections;
using UnityEngine;

namespace NoahUnity
{
	public class NoahPlugin
	{
		public delegate void ConnectCallback(Hashtable hashTable);
		public delegate void CommitCallback(Hashtable hashTable);
	}

	public class NoahHandler : MonoBehaviour
	{
		public static bool NoahDebug = false;

		public void Awake()
		{
		}
	}

	public class Noah
	{
		public enum ResultState
		{
			Failure = 0,
			Success = 1,
			Unconnect = 2,
			Ok = 3,
			Close = 4,
			Change = 5,
			CommitOver = 6,
			NegativePoint = 7,
			PaymentFaiulre = 8
		}

		public enum Orientation
		{
			PORTRAIT_UPRIGHT
		}

		public enum BannerSize
		{
			SIZE_320x50,
			SIZE_728x90
		}

		public enum BannerEffect
		{
			EFFECT_NONE,
			EFFECT_SLIDE_TO_LEFT
		}

		public enum RewardEffect
		{
			EFFECT_NONE,
			EFFECT_SLIDE_FROM_LEFT
		}

		private static readonly Noah s_Instance = new Noah();
		public static Noah Instance { get { return s_Instance; } }

		public NoahPlugin.ConnectCallback connectCallback;
		public NoahPlugin.CommitCallback commitCallback;

		/// <summary>A result code as the callbacks' "result" entry carries it; unknown codes are failures.</summary>
		public static ResultState ConvertResultState(int result)
		{
			return Enum.IsDefined(typeof(ResultState), result) ? (ResultState)result : ResultState.Failure;
		}

		private static void Unconnected(Action<Hashtable> callback)
		{
			Hashtable table = new Hashtable();
			table["result"] = ((int)ResultState.Unconnect).ToString();
			if (callback != null) callback(table);
		}

		public void Connect(string consumerKey, string secretKey, string actionId, NoahPlugin.ConnectCallback callback)
		{
			connectCallback = callback;
			Unconnected(callback == null ? null : new Action<Hashtable>(callback));
		}

		public void SetDebugMode(bool debug) { }
		public bool IsConnecting() { return false; }
		public string GetLastErrorMessage() { return "not connected"; }
		public string GetNoahID() { return string.Empty; }
		public void Suspend() { }
		public void Resume() { }

		public void SetGUID(string guid, Action<Hashtable> callback) { Unconnected(callback); }
		public void UsePoint(int point, Action<Hashtable> callback) { Unconnected(callback); }

		public bool GetBannerFlag() { return false; }
		public void ShowBannerView(BannerSize size, float x, float y, Action<Hashtable> callback) { Unconnected(callback); }
		public void SetBannerEffect(BannerEffect effect) { }
		public void CloseBanner() { }

		public bool GetOfferFlag() { return false; }
		public void SetOfferWebViewOrientation(Orientation orientation) { }
		public void OfferGlobalOrientation(string guid, Action<Hashtable> callback) { Unconnected(callback); }
		public void CloseOffer() { }

		public bool GetRewardFlag() { return false; }
		public int GetRewardNum() { return 0; }
		public void SetRewardEffect(RewardEffect effect) { }
		public void ShowRewardView(float x, float y, Action<Hashtable> callback) { Unconnected(callback); }

		public bool GetReviewFlag() { return false; }
		public void Review(Action<Hashtable> callback) { Unconnected(callback); }

		public bool GetBannerWallFlag() { return false; }
		public void BannerWall(Orientation orientation) { }

		public bool GetShopFlag() { return false; }
		public void Shop(string guid, Orientation orientation, Action<Hashtable> callback) { Unconnected(callback); }
		public void CloseShop() { }
	}
}
