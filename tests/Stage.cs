// What each test starts from: a fresh frame loop, fresh saved preferences and a fresh server; and
// the frame-loop waits and Title's start and login, as the game does them.
using System;
using Alralin.Modules;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData;
using Dortario.Utils.ExtensionMethods;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Stage : IDisposable
{
	protected Stage()
	{
		PlayerLoop.Reset();
		PlayerPrefs.DeleteAll();
		GameServer.Server.Reset();
	}

	public virtual void Dispose()
	{
		PlayerLoop.Reset();
	}

	/// <summary>
	/// Runs frames until the condition holds, at most about the given seconds: static data is parsed on
	/// worker threads that the game polls once a frame, so frames here take a little real time.
	/// </summary>
	public static bool RunUntil(Func<bool> condition, int seconds = 10)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		while (!condition())
		{
			if (DateTime.UtcNow > end) return false;
			PlayerLoop.Frame();
			System.Threading.Thread.Sleep(1);
		}
		return true;
	}

	/// <summary>Runs the call and the frame loop until its callback came; gives the callback's error.</summary>
	public static Exception Wait(Action<Action<Exception>> call)
	{
		bool done = false;
		Exception result = null;
		call(e => { result = e; done = true; });
		Assert.True(RunUntil(() => done), "no answer");
		return result;
	}

	/// <summary>Runs the call and the frame loop until its callback came; gives the callback's value.</summary>
	public static T Wait<T>(Action<Action<T, Exception>> call, out Exception error)
	{
		bool done = false;
		T value = default(T);
		Exception e2 = null;
		call((v, e) => { value = v; e2 = e; done = true; });
		Assert.True(RunUntil(() => done), "no answer");
		error = e2;
		return value;
	}

	/// <summary>Title's start: the managers on Mage as TitleController sets them, Mage set up, static data loaded.</summary>
	public static void StartTitle()
	{
		GameSettings.Environment = "QA";
		AuthManager.Instance.SetSource(DataSource.Mage);
		UserDataManager.Instance.SetSource(DataSource.Mage);
		StaticDataManager.Instance.SetSource(DataSource.Mage);
		FriendManager.Instance.SetSource(DataSource.Mage);
		ShopManager.Instance.SetSource(DataSource.Mage);
		RankingManager.Instance.SetSource(DataSource.Mage);
		ReplayManager.Instance.SetSource(DataSource.Mage);
		RoomManager.Instance.SetSource(DataSource.Mage);
		DobManager.Instance.SetSource(DataSource.Mage);
		MatchManager.Instance.SetSource(DataSource.Mage);
		GameManager.Instance.SetSource(DataSource.Mage);
		Assert.Null(Wait(cb => AuthManager.Instance.Init(cb)));
		Assert.Null(Wait(cb => StaticDataManager.Instance.Load(cb)));
		Assert.True(RunUntil(() => StaticDataModule.Instance.State == ModuleState.Ready), "static data not ready");
	}

	/// <summary>Title's start, then register (on a first launch) and log in until the player data is ready.</summary>
	public static void StartAndLogin()
	{
		StartTitle();
		if (string.IsNullOrEmpty(GameSettings.UserId))
		{
			string password = StringExtensions.GeneratePassword(32, true, true, true);
			Assert.Null(Wait(cb => AuthManager.Instance.Register(password, string.Empty, "Hello", cb)));
		}
		Assert.Null(Wait(cb => AuthManager.Instance.Login(GameSettings.UserId, GameSettings.UserPass, cb)));
		Assert.True(RunUntil(() => AuthManager.Instance.IsDataReady()), "data not ready");
	}

	/// <summary>A second player on another install: a plain connection to the server stand-in, registered and logged in.</summary>
	public static GameServer.Connection SecondUser(string name, out string userId)
	{
		GameServer.Connection c = GameServer.Server.Instance.Connect();
		userId = (string)c.Call("user.register", new JObject { { "options", new JObject { { "password", "pw" }, { "name", name } } } });
		c.Call("user.login", new JObject { { "userId", userId }, { "options", new JObject { { "password", "pw" } } } });
		return c;
	}
}
