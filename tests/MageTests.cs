// J2, J3, J25: the game's MAGE modules and managers against the in-process server stand-in, driven
// as Title, LoginManager and the module test scene drive them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Alralin.Modules;
using General;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData;
using Alralin.Modules.User;
using Dortario.Utils.ExtensionMethods;
using Alralin.Modules.Tests;
using Dortario.Utils.Logger;
using Dortario.Utils.Logger.Service;
using UnityEngine;
using Xunit;

public class MageTests : Stage
{
	readonly List<string> errors = new List<string>();
	readonly List<string> logs = new List<string>();

	public MageTests()
	{
		Application.logMessageReceived += OnLog;
	}

	public override void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		Log.ClearServices();
		Log.AddService(new ConsoleService(LogLevel.Info));
		base.Dispose();
	}

	void OnLog(string message, string stack, LogType type)
	{
		// Worker threads log too.
		lock (logs)
		{
			logs.Add(message);
			if (type == LogType.Error || type == LogType.Exception) errors.Add(message);
		}
	}

	/// <summary>The Title scene's LoginManager, beside the ErrorLogging it reports to.</summary>
	static LoginManager TitleLogin()
	{
		LoginManager login = UnityEngine.Object.FindObjectOfType<LoginManager>();
		if (login != null) return login;
		GameObject title = new GameObject("Title");
		title.AddComponent<ErrorLogging>();
		return title.AddComponent<LoginManager>();
	}

	/// <summary>Runs one of LoginManager's coroutines as Title starts them, until it ends.</summary>
	static void Run(LoginManager login, IEnumerator routine)
	{
		bool done = false;
		login.StartCoroutine(Then(routine, () => done = true));
		Assert.True(RunUntil(() => done), "the login step did not end");
	}

	static IEnumerator Then(IEnumerator routine, Action after)
	{
		yield return routine;
		after();
	}

	/// <summary>Title's account steps: LoginManager registers on a first launch, then logs in (waiting for IsDataReady).</summary>
	static Exception Login()
	{
		LoginManager login = TitleLogin();
		Exception error = null;
		if (string.IsNullOrEmpty(GameSettings.UserId))
		{
			Run(login, login.RegisterUser(e => error = e));
			if (error != null) return error;
		}
		Run(login, login.LoginUser(e => error = e));
		if (error == null) Assert.True(AuthManager.Instance.IsDataReady(), "data not ready");
		return error;
	}

	/// <summary>
	/// Runs the Title scene's controller as a player does, until the condition holds in a state: taps the
	/// screen when it waits for a tap and answers yes to each dialog (terms, download, download done); gives
	/// the states it went through.
	/// </summary>
	static List<Title.eState> PlayTitle(Title.TitleController title, Func<Title.eState, bool> until)
	{
		var states = new List<Title.eState>();
		Func<object, string, object> field = (o, name) => o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(o);
		Assert.True(RunUntil(() =>
		{
			var state = (Title.eState)field(title, "currentState");
			if (states.Count == 0 || states[states.Count - 1] != state) states.Add(state);
			if (until(state)) return true;
			var ui = (Title.UiTitleManager)field(title, "ui");
			var tap = (UnityEngine.UI.Button)field(ui.GetUiTapFilter(), "btnTap");
			if (tap.gameObject.activeSelf) tap.onClick.Invoke();
			if (ui.GetUiTermsOfService().IsOpen()) ((UnityEngine.UI.Button)field(ui.GetUiTermsOfService(), "m_btnYes")).onClick.Invoke();
			if (CommonDialogManager.Instance.DialogSelect.IsOpen()) ((UnityEngine.UI.Button)field(CommonDialogManager.Instance.DialogSelect, "m_YesButton")).onClick.Invoke();
			if (CommonDialogManager.Instance.DialogOK.IsOpen())
				Array.Find((UnityEngine.UI.Button[])field(CommonDialogManager.Instance.DialogOK, "m_ButtonList"), b => b.gameObject.activeSelf).onClick.Invoke();
			return false;
		}, 60), "Title stopped in " + states[states.Count - 1]);
		return states;
	}

	[Fact]
	public void J2_FirstLaunchRegistersLogsInAndLoadsData()
	{
		string next = null;
		UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.Scene> onChanged = (a, b) => next = b.name;
		UnityEngine.SceneManagement.SceneManager.activeSceneChanged += onChanged;
		int sessions = 0;
		Action<object, Newtonsoft.Json.Linq.JToken> onSession = (sender, session) => sessions++;
		List<Title.eState> states;
		try
		{
			Title.TitleController title = TitleScene();
			PlayerLoop.Frame();
			Dortario.MageSDK.MageClient.Mage.Instance.EventManager.On("session.set", onSession);
			states = PlayTitle(title, state => next != null);
		}
		finally
		{
			UnityEngine.SceneManagement.SceneManager.activeSceneChanged -= onChanged;
			Dortario.MageSDK.MageClient.Mage.Instance.EventManager.Off("session.set", onSession);
		}
		// Each step as the frames saw it (CheckCloseApplicationSupport, with nothing to show, passes within a frame).
		Assert.Equal(new[] { Title.eState.Logo, Title.eState.Warning, Title.eState.Title, Title.eState.TermsOfService, Title.eState.CheckGameVersion,
			Title.eState.CheckMaintenance, Title.eState.CheckAssetBundle, Title.eState.CheckUserRegister, Title.eState.CheckUserLogin,
			Title.eState.CheckUserLoginAfter }, states);
		Assert.Equal("Tutorial", next);
		Assert.Equal(1, sessions);

		string userId = GameSettings.UserId;
		Assert.False(string.IsNullOrEmpty(userId));
		Assert.False(string.IsNullOrEmpty(GameSettings.UserPass));
		Assert.Equal(userId, Dortario.MageSDK.MageClient.Mage.Instance.Session.GetActorId());
		Assert.Equal(Title.TitleDefine.TEXT_REGISTER_DEFAULT_MESSAGE, UserModule.Instance.UserData.Description);

		// Every card, ability and joker of the server's data set is parsed.
		string data = System.IO.Path.Combine(AppContext.BaseDirectory, "GameServer", "data");
		Func<string, Newtonsoft.Json.Linq.JObject> read = name => Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(data, name)));
		int jokers = 0;
		foreach (var joker in read("jokers.json").Properties()) jokers += ((Newtonsoft.Json.Linq.JObject)joker.Value).Count;
		Assert.Equal(read("cards.json").Count, StaticDataManager.Instance.GetCardIds(null, true).Count);
		Assert.Equal(read("abilities.json").Count, StaticDataManager.Instance.GetAbilityIds().Count);
		Assert.Equal(jokers, StaticDataManager.Instance.GetJokers().Count);
		Assert.NotNull(StaticDataManager.Instance.GetCard(2));
		Assert.NotNull(StaticDataManager.Instance.GetJoker(1, 0));
		Assert.NotEmpty(UserDataManager.Instance.Inventory.GetIds());
		Assert.Empty(errors);
	}

	[Fact]
	public void J2_SecondLaunchLogsInWithStoredAccount()
	{
		StartTitle();
		Assert.Null(Login());
		string userId = GameSettings.UserId;

		// A new launch: the frame loop starts again; the account is the one kept in PlayerPrefs.
		PlayerLoop.Reset();
		StartTitle();
		Assert.Null(Login());
		Assert.Equal(userId, GameSettings.UserId);
		Assert.Equal(userId, Dortario.MageSDK.MageClient.Mage.Instance.Session.GetActorId());
	}

	[Fact]
	public void J2_AnotherAccountLoggingInLaterIsServedItsOwnData()
	{
		StartAndLogin();
		Assert.Null(Wait(cb => UserDataManager.Instance.LoadDecks(UserDeckType.Normal).SetName(0, "first account", cb)));
		Assert.Null(Wait(cb => UserDataManager.Instance.Inventory.SetFavourites(new List<int> { 1 }, true, cb)));
		Assert.True(UserDataManager.Instance.Inventory.LoadCard(1).IsFavourite);

		// Another account logs in on the same run; a screen still reads the player data while it loads.
		Assert.Null(Wait(cb => AuthManager.Instance.Register("second password", "second", string.Empty, cb)));
		AuthManager.Instance.Login(GameSettings.UserId, GameSettings.UserPass, e => { });
		Assert.True(RunUntil(() => !AuthManager.Instance.IsDataReady()), "no new session");
		Assert.NotNull(UserDataManager.Instance.User);
		Assert.NotNull(UserDataManager.Instance.Inventory);
		UserDataManager.Instance.LoadDecks(UserDeckType.Normal);
		Assert.True(RunUntil(() => AuthManager.Instance.IsDataReady()), "data not ready");
		Assert.Equal("second", UserDataManager.Instance.User.Name);
		Assert.False(UserDataManager.Instance.Inventory.LoadCard(1).IsFavourite);
		Assert.NotEqual("first account", UserDataManager.Instance.LoadDecks(UserDeckType.Normal).Decks[0].Name);
	}

	[Fact]
	public void J2_WrongPasswordIsRefused()
	{
		PlayTitle(TitleScene(), state => state == Title.eState.CheckUserLoginAfter);
		string userId = GameSettings.UserId;

		// The next launch, with a password the server does not hold: Title's login step ends in the list's dialog.
		PlayerLoop.Reset();
		GameSettings.UserPass = "not the password";
		Title.TitleController title = TitleScene();
		string message = ErrorListManager.Instance.GetError("invalidPassword").ErrorMessage;
		CommonDialogOK dialog = CommonDialogManager.Instance.DialogOK;
		List<Title.eState> states = PlayTitle(title, state => dialog.IsOpen() && dialog.GetComponentInChildren<UnityEngine.UI.Text>(true).text == message);
		Assert.Equal(Title.eState.CheckUserLogin, states[states.Count - 1]);
		Assert.True(LoginManager.Instance.IsSystemError);
		Assert.Equal(userId, GameSettings.UserId);
		Assert.Empty(errors);
	}

	[Fact]
	public void J3_ClientVersionCheckAnswersCurrentAndOutdated()
	{
		StartTitle();
		LoginManager login = TitleLogin();
		bool current = false;
		Exception error = null;
		Run(login, login.CheckGameVersion((ok, e) => { current = ok; error = e; }));
		Assert.Null(error);
		Assert.True(current);
		Assert.False(login.IsSystemError || login.IsMaintenance);

		// An older install asks the same question with its own version.
		bool? outdated = null;
		UserDataManager.Instance.IsValidClientVersion("0.1.0", (ok, e) => { outdated = ok; error = e; });
		Assert.True(RunUntil(() => outdated.HasValue));
		Assert.Null(error);
		Assert.False(outdated.Value);

		// A launch while the server is in maintenance: the Title stops at its version check in the
		// maintenance state, with its maintenance dialog; its static data load and a new setup end in
		// maintenance too.
		GameServer.Server.Instance.Settings["maintenance"] = true;
		// (On the Title scene ErrorLogging leaves maintenance to the Title.)
		PlayerLoop.Reset();
		UnityEngine.SceneManagement.SceneManager.LoadScene("Title");
		PlayerLoop.Frame();
		Title.TitleController title = TitleScene();
		PlayerLoop.Frame();
		Assert.Equal(Title.eState.CheckGameVersion, PlayTitle(title, state => CommonDialogManager.Instance.DialogOK.IsOpen()).Last());
		Assert.True(LoginManager.Instance.IsMaintenance);
		Assert.Equal(Title.TitleDefine.TEXT_MAINTENANCE_DIALOG_TEXT, CommonDialogManager.Instance.DialogOK.GetComponentInChildren<UnityEngine.UI.Text>(true).text);
		Assert.IsType<SetupMaintenanceException>(Wait(cb => StaticDataManager.Instance.Load(cb)));
		Assert.IsType<SetupMaintenanceException>(Wait(cb => AuthManager.Instance.Init(cb)));
	}

	/// <summary>
	/// TestFriend's other side: once its new player is logged in, a player on another install asks it
	/// as a friend (accepted on the Friend screen), challenges it and picks a deck after its accept.
	/// </summary>
	void BefriendAndChallenge()
	{
		Assert.True(RunUntil(() => { lock (logs) return logs.Exists(l => l.Contains("[User] Login -> OK !")); }), "TestFriend did not log in");
		string bobId;
		GameServer.Connection bob = SecondUser("Bob", out bobId);
		bob.Call("friend.request", new Newtonsoft.Json.Linq.JObject { { "userId", GameSettings.UserId } });
		Assert.True(RunUntil(() => FriendManager.Instance.Invitations.Any(f => f.UserId == bobId)), "invitation not received");
		Assert.Null(Wait(cb => FriendManager.Instance.AcceptFriendRequest(bobId, cb)));
		var battleId = (string)bob.Call("friend.battleRequest", new Newtonsoft.Json.Linq.JObject { { "userId", GameSettings.UserId } });
		Assert.True(RunUntil(() => { lock (logs) return logs.Exists(l => l.Contains("Selected Battle Deck")); }), "TestFriend did not pick a deck");
		bob.Call("friend.battleSetDeck", new Newtonsoft.Json.Linq.JObject { { "battleId", battleId }, { "deckIndex", 0 } });
	}

	public static IEnumerable<object[]> ModuleChecks()
	{
		yield return new object[] { "TestCheatNotify", "[CheatNotify] Test Complete !!!" };
		yield return new object[] { "TestInventory", "[Inventory] Test Complete !!!" };
		yield return new object[] { "TestMissions", "[Missions] Test Complete !!!" };
		yield return new object[] { "TestTurorial", "[Tutorial] Test Complete !!!" };
		yield return new object[] { "TestDob", "[Dob] Jop Complete !!!" };
		yield return new object[] { "TestRoomManager", "[Room] Test Complete !!!" };
		yield return new object[] { "TestGameCpu", "[Test Game CPU] Test Complete !!!" };
		yield return new object[] { "TestMatchManager", "[Deck] Test Complete !!!" };
		yield return new object[] { "TestStaticData", "[Static Data] Test Complete !!!" };
		yield return new object[] { "TestDeck", "[Deck] Test Complete !!!" };
		yield return new object[] { "TestPack", "[Pack] Basic Test Complete !!!" };
		yield return new object[] { "TestRanking", "[Ranking] Test Complete !!!" };
		yield return new object[] { "TestClientVersion", "[ClientVersion] Test Complete !!!" };
		yield return new object[] { "TestFriend", "Battle started should go to game screen" };
	}

	/// <summary>
	/// The debug scene's module checks, each started as TestModulesScript starts: verbose console
	/// log, sources on Mage, the server picked on the debug server select (which signs in a test
	/// account), static data, data ready. TestFriend's friend is a second player on another install.
	/// The checks the README names as not run are left out.
	/// </summary>
	[Theory]
	[MemberData(nameof(ModuleChecks))]
	public void J25_ModuleCheckCompletes(string check, string completeLine)
	{
		Log.ClearServices();
		Log.AddService(new ConsoleService(LogLevel.Verbose));
		EventHandler select = (sender, e) => AuthManager.Instance.Mage.SetEnvironment("QA");
		AuthManager.Instance.Mage.SetupDebugServerSelect += select;
		try
		{
			GameSettings.Environment = null;
			AuthManager.Instance.SetSource(DataSource.Mage);
			UserDataManager.Instance.SetSource(DataSource.Mage);
			StaticDataManager.Instance.SetSource(DataSource.Mage);
			MatchManager.Instance.SetSource(DataSource.Mage);
			FriendManager.Instance.SetSource(DataSource.Mage);
			RankingManager.Instance.SetSource(DataSource.Mage);
			ReplayManager.Instance.SetSource(DataSource.Mage);
			RoomManager.Instance.SetSource(DataSource.Mage);
			DobManager.Instance.SetSource(DataSource.Mage);
			ShopManager.Instance.SetSource(DataSource.Mage);
			Assert.Null(Wait(cb => AuthManager.Instance.Init(cb)));
			Assert.Null(Wait(cb => StaticDataManager.Instance.Load(cb)));
			Assert.True(RunUntil(() => AuthManager.Instance.IsDataReady()), "data not ready");
		}
		finally
		{
			AuthManager.Instance.Mage.SetupDebugServerSelect -= select;
		}

		switch (check)
		{
			case "TestCheatNotify": new TestCheatNotify(); break;
			case "TestInventory": new TestInventory(); break;
			case "TestMissions": new TestMissions(); break;
			case "TestTurorial": new TestTurorial(); break;
			case "TestDob": new TestDob(); break;
			case "TestRoomManager": new TestRoomManager(); break;
			case "TestGameCpu": new TestGameCpu(); break;
			case "TestMatchManager": new TestMatchManager(); break;
			case "TestStaticData": new TestStaticData(); break;
			case "TestDeck": new TestDeck(); break;
			case "TestPack": new TestPack(); break;
			case "TestRanking": new TestRanking(); break;
			case "TestClientVersion": new TestClientVersion(); break;
			case "TestFriend": new TestFriend(); BefriendAndChallenge(); break;
		}

		Assert.True(RunUntil(() => { lock (logs) return errors.Count > 0 || logs.Exists(l => l.Contains(completeLine)); }), check + " did not complete");
		Assert.Empty(errors);
		// TestFriend never removes its handlers; they would answer the next test's friend battles.
		if (check == "TestFriend")
			foreach (string handler in new[] { "ReceivedBattleRequest", "BattleAccepted", "BattleStarted", "BattleCanceled" })
				Wire(Alralin.Modules.Friend.FriendModule.Instance, handler, null);
		// The matchmaking check ends queued; the player leaves the queue as the matching screen does.
		if (check == "TestMatchManager") Assert.Null(Wait(cb => MatchManager.Instance.Cancel(cb)));
		// The pack check goes on to buy packs for stones (shop.buy), which the server stand-in refuses.
		if (check == "TestPack")
		{
			Assert.True(RunUntil(() => { lock (logs) return errors.Count > 0; }), "the purchase got no answer");
			Assert.Contains("paymentRequired", errors[0]);
		}
	}
}
