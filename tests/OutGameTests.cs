// J4, J5, J9, J10, J11, J14, J20, J22, J23: the out-game screens' jobs, through the classes the screens
// call (managers, modules, the screens' own helpers) on the stand-ins, after Title's start and login.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Alralin.Modules;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Alralin.Modules.Missions.Data;
using Alralin.Modules.StaticData;
using Dortario.Utils.ExtensionMethods;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Title's start and LoginManager's login, as the game does them, and the frame-loop waits.</summary>
public static class OutGame
{
	/// <summary>Runs frames until the condition holds, at most about ten seconds.</summary>
	public static bool RunUntil(Func<bool> condition)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(10);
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

	/// <summary>Title: sources on Mage, Mage set up, static data loaded; then register and log in.</summary>
	public static void StartAndLogin()
	{
		GameSettings.Environment = "QA";
		AuthManager.Instance.SetSource(DataSource.Mage);
		UserDataManager.Instance.SetSource(DataSource.Mage);
		StaticDataManager.Instance.SetSource(DataSource.Mage);
		FriendManager.Instance.SetSource(DataSource.Mage);
		RankingManager.Instance.SetSource(DataSource.Mage);
		ReplayManager.Instance.SetSource(DataSource.Mage);
		RoomManager.Instance.SetSource(DataSource.Mage);
		DobManager.Instance.SetSource(DataSource.Mage);
		ShopManager.Instance.SetSource(DataSource.Mage);
		Assert.Null(Wait(cb => AuthManager.Instance.Init(cb)));
		Assert.Null(Wait(cb => StaticDataManager.Instance.Load(cb)));
		Assert.True(RunUntil(() => StaticDataModule.Instance.State == ModuleState.Ready), "static data not ready");
		if (string.IsNullOrEmpty(GameSettings.UserId))
		{
			string password = StringExtensions.GeneratePassword(32, true, true, true);
			Assert.Null(Wait(cb => AuthManager.Instance.Register(password, string.Empty, string.Empty, cb)));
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

public class OutGameTests : Stage
{
	public OutGameTests()
	{
		GameServer.Server.Reset();
	}

	/// <summary>The name dialogs' shared check, as UserNameEditFirstController runs it.</summary>
	class NameCheck : UserNameInput.UserNameEditControllerBase
	{
		public ErrorType Error { get { return m_errorType; } }
		public IEnumerator Check(InputField field, Action<Exception> callback) { return CheckName(field, callback); }
	}

	static Exception CheckName(string text, out NameCheck check)
	{
		check = new GameObject("UserNameEdit").AddComponent<NameCheck>();
		InputField field = new GameObject("Input").AddComponent<InputField>();
		field.text = text;
		NameCheck c = check;
		return OutGame.Wait(cb => c.StartCoroutine(c.Check(field, cb)));
	}

	[Fact]
	public void J4_PlayerNameIsCheckedAndStored()
	{
		OutGame.StartAndLogin();
		NameCheck check;
		Assert.Null(CheckName("Alice", out check));
		Assert.Equal(UserNameInput.UserNameEditControllerBase.ErrorType.NONE, check.Error);
		Assert.Equal("Alice", UserDataManager.Instance.User.Name);
	}

	[Fact]
	public void J4_NgWordIsRefused()
	{
		OutGame.StartAndLogin();
		NameCheck check;
		Assert.NotNull(CheckName("a badword b", out check));
		Assert.Equal(UserNameInput.UserNameEditControllerBase.ErrorType.NETWORK_ERROR, check.Error);
		Assert.Equal(string.Empty, UserDataManager.Instance.User.Name);
	}

	[Fact]
	public void J4_BlankNameIsRefusedWithoutAsking()
	{
		OutGame.StartAndLogin();
		NameCheck check;
		Assert.Null(CheckName(" 　 ", out check));
		Assert.Equal(UserNameInput.UserNameEditControllerBase.ErrorType.EMPTY_NAME, check.Error);
		Assert.Equal(string.Empty, UserDataManager.Instance.User.Name);
	}
}
