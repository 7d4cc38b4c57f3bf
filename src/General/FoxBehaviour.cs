/*
 * Reports sessions, conversions and game events to FoxPlugin. Start runs a coroutine that opens a
 * session and sends a default conversion, then sends GameStart one second later. Pauses end the
 * session, while resumes and level loads start one. The static methods report tutorial completion
 * and pack purchases, each tagged with the player's friend id.
 */
using UnityEngine;
using System.Collections;

namespace General
{
    public class FoxBehaviour : SingletonMonoBehaviour<FoxBehaviour> {
	const string EVT_GAME_START = "GameStart";
	const string EVT_TUTORIAL_CLEAR = "TutorialClear";
	const string EVT_PURCHASE_PACK = "PurchasePack";

	void Start () {
		StartCoroutine("CoStart");
	}

	IEnumerator CoStart () {
		Debug.Log ("FOX-Start");
		
		FoxPlugin.sendStartSession();
		FoxPlugin.sendConversion("default");
		
		yield return new WaitForSeconds(1);
		
		FoxPlugin.sendEvent (EVT_GAME_START, null, null, 0);
	}

	void OnApplicationPause (bool pauseStatus) {
		OnPause (pauseStatus);
	}
	void OnLevelWasLoaded(int level) {
		// A level load is handled as a resume, so every load sends another start-session call.
		OnPause (false);
	}
	
	void OnPause(bool pauseStatus) {
		Debug.Log ("FOX-OnPause: " + pauseStatus);
		if (pauseStatus) {
			FoxPlugin.sendEndSession();
		}
		else {
			FoxPlugin.sendStartSession();
		}
	}
	
	enum FoxCVID {
		TutorialClear = 8904,
		PurchasePack = 8905
	}
	
	public static void TutorialClear () {
		Debug.Log ("FOX-SendLTV: App.TutorialClear");
		string friendId = GameDataManager.GetFriendId();
		FoxPlugin.sendLtv((int)FoxCVID.TutorialClear, friendId);
		FoxPlugin.sendEvent (EVT_TUTORIAL_CLEAR, null, null, 0);
	}
	
	public static void PurchasePack (string product_id, int price) {
		Debug.Log ("FOX-SendLTV: App.Purchase:" + product_id + ", Price:" + price);
		FoxPlugin.addParameter("_sku", product_id);
		FoxPlugin.addParameter("_price", price.ToString());
		string friendId = GameDataManager.GetFriendId();
		FoxPlugin.sendLtv((int)FoxCVID.PurchasePack, friendId);

		// The integer price is widened to double for the purchase event, which reports a quantity
		// of 1.
		double _price = price;
		FoxPlugin.sendEventPurchase (EVT_PURCHASE_PACK, null, null, null, product_id, null, _price, 1, null);
	}
}
}
