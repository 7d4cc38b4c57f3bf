/*
 * Bridges the game to native functions in the "cojp" library. Start calls the library's
 * Initialize, then calls CheckNotify every 30 seconds and IsSessionRight every minute, logging a
 * network error through ErrorLogging each time the session check returns false. On each level load
 * it tells the library which screen was entered.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;
using System;

namespace General
{
	public class Notify : SingletonMonoBehaviour<Notify>
	{
		[DllImport("cojp")]
		static extern void CheckNotify();
		[DllImport("cojp")]
		static extern bool IsSessionRight();
		[DllImport("cojp")]
		static extern void Initialize();
		[DllImport("cojp")]
		static extern void ToTopMenu();
		[DllImport("cojp")]
		static extern void ToCasualMenu();
		[DllImport("cojp")]
		static extern void ToTerminal();
		[DllImport("cojp")]
		static extern void ToPackOpen();
		[DllImport("cojp")]
		static extern void ToShop();
		[DllImport("cojp")]
		static extern void ToDeckEdit();
		[DllImport("cojp")]
		static extern void ToBattle();

		void Start()
		{
			Initialize();
			Observable.Interval(TimeSpan.FromSeconds(30))
				.Subscribe(_ =>
			{
				CheckNotify();
			}).AddTo(this);
			Observable.Interval(TimeSpan.FromMinutes(1))
				.Where(_ => !IsSessionRight())
				.Subscribe(_ => ErrorLogging.Instance.OnNetworkErrorFromErrorList("session error."))
				.AddTo(this);
		}

		void OnLevelWasLoaded()
		{
			// The scene name is lowercased before matching. "matching" maps to ToBattle and
			// "decklist" to ToDeckEdit, and any other scene calls nothing.
			var sceneName = SceneManager.GetActiveScene().name.ToLower();
			switch (sceneName)
			{
				case "topmenu":
					ToTopMenu();
					break;
				case "casualmenu":
					ToCasualMenu();
					break;
				case "terminal":
					ToTerminal();
					break;
				case "packopen":
					ToPackOpen();
					break;
				case "shop":
					ToShop();
					break;
				case "matching":
					ToBattle();
					break;
				case "decklist":
					ToDeckEdit();
					break;
			}
		}
	}
}
