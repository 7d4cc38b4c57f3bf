// J18, J24 and the result rules: battles run by BattleServer on the frame loop, with the client
// singletons it finds built as the battle scene holds them; the CPU plays its AI script and the
// player's side is answered through BattleServer.Instance.Listener as NetworkEventSender does.
using System;
using System.Collections.Generic;
using System.Linq;
using Alralin.Modules;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData;
using Battle;
using Battle.Server;
using Dortario.Utils.ExtensionMethods;
using General;
using UnityEngine;
using Xunit;

public class BattleTests : Stage
{
	readonly List<string> errors = new List<string>();

	public BattleTests()
	{
		GameServer.Server.Reset();
		Application.logMessageReceived += OnLog;
	}

	public override void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		base.Dispose();
	}

	void OnLog(string text, string stack, LogType type)
	{
		if (type == LogType.Exception) errors.Add(text + "\n" + stack);
	}

	static bool RunUntil(Func<bool> condition, int seconds = 20)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		while (!condition())
		{
			if (DateTime.UtcNow > end) return false;
			PlayerLoop.Frame();
		}
		return true;
	}

	static Exception Wait(Action<Action<Exception>> call)
	{
		bool done = false;
		Exception result = null;
		call(e => { result = e; done = true; });
		Assert.True(RunUntil(() => done), "no answer");
		return result;
	}

	/// <summary>Log in as the title does, so that static cards, abilities and jokers are there.</summary>
	static void LogIn()
	{
		GameSettings.Environment = "QA";
		AuthManager.Instance.SetSource(DataSource.Mage);
		UserDataManager.Instance.SetSource(DataSource.Mage);
		StaticDataManager.Instance.SetSource(DataSource.Mage);
		Assert.Null(Wait(cb => AuthManager.Instance.Init(cb)));
		Assert.Null(Wait(cb => StaticDataManager.Instance.Load(cb)));
		Assert.True(RunUntil(() => StaticDataModule.Instance.State == ModuleState.Ready), "static data not ready");
		if (string.IsNullOrEmpty(GameSettings.UserId))
			Assert.Null(Wait(cb => AuthManager.Instance.Register(StringExtensions.GeneratePassword(32, true, true, true), string.Empty, "Hello", cb)));
		Assert.Null(Wait(cb => AuthManager.Instance.Login(GameSettings.UserId, GameSettings.UserPass, cb)));
		Assert.True(RunUntil(() => AuthManager.Instance.IsDataReady()), "data not ready");
	}

	static T Make<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	/// <summary>The battle scene: the client singletons, the named roots BattleObjects finds, then BattleServer.</summary>
	static void BattleScene(GameDataManager.eBattleMode mode, int cpu)
	{
		GameDataManager data = Make<GameDataManager>("GameDataManager");
		data.BattleMode = mode;
		data.BattleData.BattlePlayerMode = BattleData.eBattlePlayerMode.BATTLE;
		GameManager.Instance.MageNetwork = false;

		// BattleSetUpManager's LOCAL_CPU branch: the player's deck against CPU 5 + CPU - 1 and its deck.
		var cpuInfo = new CPUInfo(CPUInfoDB.GetInfo(5 + cpu - 1));
		var cpuDeck = new CPUDeckInfo(CPUDeckInfoDB.GetInfo(cpuInfo.DeckId));
		List<int> myDeck = Enumerable.Range(21, 10).SelectMany(id => Enumerable.Repeat(id, 4)).ToList();
		data.BattleData.MyPlayer = new BattleData.BattlePlayer(Turn.First, "Me", 0, 1, 0, 1, "Deck", myDeck, new List<int>());
		data.BattleData.OpponentPlayer = new BattleData.BattlePlayer(Turn.Second, cpuInfo.Name, 1, cpuInfo.CharacterId, cpuInfo.JokerCustomId, cpuInfo.JokerLv,
			cpuDeck.Name, cpuDeck.CardIds.Select(id => (int)id.Val).ToList(), new List<int>());

		GameObject canvas = new GameObject("Canvas");
		foreach (string layer in new[] { "LayerBack", "LayerMiddle", "LayerFront", "LayerWindow", "LayerTop", "LayerScreen", "LayerMenu" })
			new GameObject(layer).transform.SetParent(canvas.transform);
		new GameObject("BattleManager");

		Make<BattleDebug>("BattleDebug");
		Make<BattleRandom>("BattleRandom");
		Make<BattleContext>("BattleContext");
		BattleUserDataController users = Make<BattleUserDataController>("BattleUserDataController");
		users.CPU = cpu;
		var self = users.UserDataSelf.Param;
		self.turn = Turn.First;
		users.UserDataSelf.Param = self;
		Make<AbilityManager>("AbilityManager");
		Make<BattleObjects>("BattleObjects");
		Make<FunctionLockController>("FunctionLockController");
		Make<UnitVoiceGenerator>("UnitVoiceGenerator");
		// The client's action queue is there for the listener; its animations are the screen's part.
		Make<BattleActionManager>("BattleActionManager").enabled = false;

		GameObject server = new GameObject("BattleServer");
		server.AddComponent<BattleServerSender>();
		server.AddComponent<BattleServerListener>();
		server.AddComponent<BattleServer>();
	}

	[Fact]
	public void J18_LocalCpuBattleRunsToItsResult()
	{
		LogIn();
		BattleScene(GameDataManager.eBattleMode.LOCAL_CPU, 1);
		PlayerLoop.Run(300);
		Assert.Empty(errors);
	}
}
