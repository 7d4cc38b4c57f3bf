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
using Battle.Dbg;
using Battle.Server;
using Battle.Server.Ability;
using Dortario.Utils.ExtensionMethods;
using General;
using UnityEngine;
using Xunit;

public class BattleTests : Stage
{
	readonly List<string> errors = new List<string>();

	public BattleTests()
	{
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

	/// <summary>Runs frames as fast as they go: a battle takes thousands of them.</summary>
	new static bool RunUntil(Func<bool> condition, int seconds = 20)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		while (!condition())
		{
			if (DateTime.UtcNow > end) return false;
			PlayerLoop.Frame();
		}
		return true;
	}

	static T Make<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	/// <summary>The battle scene: the client singletons, the named roots BattleObjects finds, then BattleServer.</summary>
	internal static void BattleScene(GameDataManager.eBattleMode mode, int cpu)
	{
		// What the screen before left (the game data and the battle's user data), else fresh ones.
		GameDataManager data = UnityEngine.Object.FindObjectOfType<GameDataManager>() ?? Make<GameDataManager>("GameDataManager");
		BattleUserDataController users = UnityEngine.Object.FindObjectOfType<BattleUserDataController>();
		if (users == null)
		{
			// Fresh: this side moves first.
			users = Make<BattleUserDataController>("BattleUserDataController");
			users.UserDataOpponent.Turn = Turn.Second;
		}
		data.BattleMode = mode;
		data.BattleData.BattlePlayerMode = BattleData.eBattlePlayerMode.BATTLE;
		GameManager.Instance.MageNetwork = false;

		// BattleSetUpManager's LOCAL_CPU branch: the player's deck against CPU 5 + CPU - 1 and its deck;
		// its TUTORIAL branch: tutorial CPU (the tutorial's number) against the deck of the tutorial's player data.
		bool tutorial = mode == GameDataManager.eBattleMode.TUTORIAL;
		data.SelectTutorialBattleNo = cpu;
		var cpuInfo = new CPUInfo(CPUInfoDB.GetInfo(tutorial ? cpu : 5 + cpu - 1));
		var cpuDeck = new CPUDeckInfo(CPUDeckInfoDB.GetInfo(cpuInfo.DeckId));
		List<int> myDeck = tutorial ? new CPUDeckInfo(CPUDeckInfoDB.GetInfo(TutorialDataLoader.GetData(cpu).MyPlayer.UseDeckNo)).CardIds.Select(id => (int)id.Val).ToList()
			: Enumerable.Range(21, 10).SelectMany(id => Enumerable.Repeat(id, 4)).ToList();
		// The turns as BattleSetupManager.ParameterSet takes them from the user data.
		data.BattleData.MyPlayer = new BattleData.BattlePlayer(users.UserDataSelf.Param.turn, "Me", 0, 1, 0, 1, "Deck", myDeck, new List<int>());
		data.BattleData.OpponentPlayer = new BattleData.BattlePlayer(users.UserDataOpponent.Param.turn, cpuInfo.Name, 1, cpuInfo.CharacterId, cpuInfo.JokerCustomId, cpuInfo.JokerLv,
			cpuDeck.Name, cpuDeck.CardIds.Select(id => (int)id.Val).ToList(), new List<int>());

		// Every object BattleObjects looks up by its path, as the scene holds them.
		var paths = (string[,])typeof(BattleObjects).GetField("ObjectPaths", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
		var made = new Dictionary<string, GameObject>();
		for (int i = 0; i < paths.GetLength(0); i++)
		{
			string full = paths[i, 0] == string.Empty ? paths[i, 1] : paths[i, 0] + "/" + paths[i, 1];
			string at = string.Empty;
			foreach (string part in full.Split('/'))
			{
				string next = at == string.Empty ? part : at + "/" + part;
				if (!made.ContainsKey(next))
				{
					made[next] = new GameObject(part);
					if (at != string.Empty) made[next].transform.SetParent(made[at].transform);
				}
				at = next;
			}
		}
		Func<EObject, GameObject> obj = e => made[paths[(int)e, 0] == string.Empty ? paths[(int)e, 1] : paths[(int)e, 0] + "/" + paths[(int)e, 1]];
		obj(EObject.ConnectionStateViewer).AddComponent<ConnectionStateViewer>();
		foreach (string button in new[] { "Canvas/LayerFront/Players/Self/SelfHandWindowView/Large/HandWindow/ShowCemeteryWindowButton",
			"Canvas/LayerMiddle/Indicators/CP/CP_zone_01/ShowCemeteryWindowButton", "Canvas/LayerMiddle/Indicators/CP/CP_zone_02/ShowCemeteryWindowButton" })
		{
			made[button].AddComponent<UnityEngine.UI.Button>();
			made[button].AddComponent<UnityEngine.UI.Image>();
		}
		obj(EObject.TriggerZoneHandler).AddComponent<UnityEngine.UI.RaycastTarget>();
		// The turn-end checker: its base image, timer and button, the round label, then the checker itself.
		GameObject checker = obj(EObject.TurnEndChecker);
		Func<string, GameObject> child = n => { var g = new GameObject(n); g.transform.SetParent(checker.transform); return g; };
		child("Base").AddComponent<UnityEngine.UI.Image>();
		GameObject timer = child("Timer");
		timer.AddComponent<UnityStopWatch>();
		timer.AddComponent<General.SimpleNumberViewer>();
		timer.AddComponent<TimeController>();
		child("TurnEndButton").AddComponent<UnityEngine.UI.Button>();
		child("Round_Count").AddComponent<RoundUI>();
		checker.AddComponent<Animator>();
		checker.AddComponent(typeof(BattleServer).Assembly.GetType("Battle.UITurnEndChecker"));

		Make<BattleDebug>("BattleDebug");
		Make<BattleRandom>("BattleRandom");
		Make<BattleContext>("BattleContext");
		users.CPU = cpu;
		Make<AbilityManager>("AbilityManager");
		Make<BattleObjects>("BattleObjects");
		Make<Mission.MissionManager>("MissionManager");
		Make<FunctionLockController>("FunctionLockController");
		Make<UnitVoiceGenerator>("UnitVoiceGenerator");
		// The client's action queue is there for the listener; its animations are the screen's part.
		Make<BattleActionManager>("BattleActionManager").enabled = false;
		if (tutorial) TutorialObjects(obj);

		GameObject server = new GameObject("BattleServer");
		server.AddComponent<BattleServerSender>();
		server.AddComponent<BattleServerListener>();
		server.AddComponent<BattleServer>();

		// BattleInitializeTask.CPUSettings: the mode's battle manager keeps the CPU it plays.
		if (tutorial) UnityEngine.Object.FindObjectOfType<BattleManagerTutorial>().SetCPU(cpuInfo);
		else if (mode == GameDataManager.eBattleMode.LOCAL_CPU) UnityEngine.Object.FindObjectOfType<BattleManagerLocalCPU>().SetCPU(cpuInfo);
		else UnityEngine.Object.FindObjectOfType<BattlemanagerCPU>().SetCPU(cpuInfo);
	}

	/// <summary>The child at path under root, made where missing, with the components given.</summary>
	static GameObject Kid(GameObject root, string path, params Type[] components)
	{
		Transform at = root.transform;
		foreach (string part in path.Split('/'))
		{
			Transform next = at.Find(part);
			if (next == null) { next = new GameObject(part).transform; next.SetParent(at); }
			at = next;
		}
		foreach (Type t in components) at.gameObject.AddComponent(t);
		return at.gameObject;
	}

	/// <summary>
	/// What the tutorial battle finds: the mulligan window and the Actis panel of the scene, and the
	/// TutorialObjects prefab (TutorialController with its Actis window, image, touch area and cursors)
	/// that BattleSetUpManager.LoadTutorial puts in BattleResource.
	/// </summary>
	static void TutorialObjects(Func<EObject, GameObject> obj)
	{
		GameObject mulligan = obj(EObject.MulliganWindow);
		foreach (string button in new[] { "YesDrawButton", "NoDrawButton" })
			Kid(mulligan, button, typeof(UnityEngine.UI.Button), typeof(UnityEngine.UI.Image));
		Kid(mulligan, "TextWindow");
		Kid(mulligan, "Timer", typeof(TimeController));
		Kid(mulligan, "WindowObjects/Base/Window", typeof(Animator));
		Kid(mulligan, "WindowObjects/CardBlanks");
		mulligan.AddComponent<MulliganViewController>();
		var actis = new GameObject("ActisWindow");
		Kid(actis, "text_actis", typeof(UnityEngine.UI.Text));
		actis.AddComponent<ActisWindowController>();

		var prefab = new GameObject("TutorialObjects");
		GameObject window = Kid(prefab, "ActisWindow");
		Kid(window, "Window/text_actis", typeof(UnityEngine.UI.Text));
		Kid(window, "ActisTouchArea");
		window.AddComponent<TutorialActis>();
		Kid(prefab, "Image", typeof(UnityEngine.UI.Image));
		Kid(prefab, "TouchArea");
		Kid(prefab, "Objects", typeof(TutorialCursorController));
		prefab.AddComponent<TutorialController>();
		prefab.SetActive(false);
		BattleResource resource = Make<BattleResource>("BattleResource");
		var prefabs = (Dictionary<BattleResource.ERes, GameObject>)typeof(ResourceManager<BattleResource.ERes, GameObject>)
			.GetField("m_Prefabs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(resource);
		prefabs[BattleResource.ERes.TutorialCtrl] = prefab;
	}

	/// <summary>
	/// The player's side as NetworkEventSender answers it: keep the opening hand, then end each own
	/// turn at once (with eachMove, onOwnTurn answers each pause of an own turn). Returns the task names
	/// seen, until ServerTaskResult has run or the bound is reached.
	/// </summary>
	static ServerTaskBase resultTask;

	static List<string> Play(int maxFrames, Action<ServerBattleInfo> onOwnTurn = null, bool eachMove = false)
	{
		var seen = new List<string>();
		resultTask = null;
		bool mulligan = false;
		int lastRound = -1;
		ServerTaskBase blockAnswered = null;
		for (int i = 0; i < maxFrames; i++)
		{
			PlayerLoop.Frame();
			ServerBattleInfo info = BattleServer.Instance.BattleInfo;
			ServerTaskBase top = BattleServer.Instance.TaskManager.TopTask();
			string name = top == null ? "-" : top.GetType().Name;
			if (seen.Count == 0 || seen[seen.Count - 1] != name) seen.Add(name);
			if (name == "ServerTaskResult") resultTask = top;
			// The CPU's attack waits on this side's block: no block, as the block window's button answers.
			if (top is ServerTaskBlockSelectWait && top != blockAnswered && top.State == ServerTaskBase.TaskState.Exec && info.ProgressInfo.Turn != info.MyPlayer.Turn)
			{
				blockAnswered = top;
				BattleServer.Instance.Listener.OnServerUnitBlock(info.MyPlayer.Index, 60, -1);
			}
			if (info.ProgressInfo.GameState >= EGamePhase.Result && top == null) break;
			if (top != null) continue;
			int me = info.MyPlayer.Index;
			if (!mulligan)
			{
				BattleServer.Instance.Sender.SendMulligan(false, 0);
				mulligan = true;
			}
			else if (info.ProgressInfo.Turn == info.MyPlayer.Turn && info.ProgressInfo.GameState == EGamePhase.Battle_Main)
			{
				if (onOwnTurn != null && (eachMove || lastRound != info.ProgressInfo.Round)) { lastRound = info.ProgressInfo.Round; onOwnTurn(info); }
				else BattleServer.Instance.Listener.OnServerTurnEnd(me, 60, null);
			}
		}
		return seen;
	}

	/// <summary>ServerTaskResult's outcome: its result type and whether this side won.</summary>
	static string Outcome()
	{
		Assert.NotNull(resultTask);
		var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
		return resultTask.GetType().GetField("m_ResultType", flags).GetValue(resultTask) + " " + resultTask.GetType().GetField("m_Result", flags).GetValue(resultTask);
	}

	[Fact]
	public void J18_LocalCpuBattleRunsToItsResult()
	{
		StartAndLogin();
		BattleScene(GameDataManager.eBattleMode.LOCAL_CPU, 1);
		List<string> seen = Play(20000);
		ServerBattleInfo info = BattleServer.Instance.BattleInfo;
		var serverErrors = errors.Where(e => e.Contains("Battle.Server")).ToList();
		Assert.True(seen.Contains("ServerTaskCPUCommand"), string.Join(" ", seen.Take(40)));
		Assert.Empty(serverErrors);
		// The player never summons, so the CPU's units bring this side's LP to 0: a KO.
		Assert.Equal(EGamePhase.End, info.ProgressInfo.GameState);
		Assert.Equal(0, info.MyPlayer.Lp);
		Assert.True(info.OpponentPlayer.Lp > 0);
		Assert.Equal("KO Lose", Outcome());
	}

	[Fact]
	public void J19_TutorialBattleWonIsStoredAsTheCompletedStep()
	{
		StartAndLogin();
		SceneManagers();
		GameData();
		string next = null;
		UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.Scene> onChanged = (a, b) => next = b.name;
		UnityEngine.SceneManagement.SceneManager.activeSceneChanged += onChanged;
		try
		{
			// TutorialMenuController's start button: the mode, the tutorial's number and the turns, then the battle scene.
			TutorialMenu().onClick.Invoke();
			Assert.True(RunUntil(() => next != null), "no scene requested");
		}
		finally
		{
			UnityEngine.SceneManagement.SceneManager.activeSceneChanged -= onChanged;
		}
		Assert.Equal("BattleSetup", next);
		Assert.Equal(GameDataManager.eBattleMode.TUTORIAL, GameDataManager.Instance.BattleMode);
		Assert.Equal(1, GameDataManager.Instance.SelectTutorialBattleNo);
		BattleScene(GameDataManager.eBattleMode.TUTORIAL, 1);
		Assert.IsType<BattleManagerTutorial>(BattleServer.Instance.BattleManager);
		List<string> seen = Play(20000, Attack, true);
		Assert.True(seen.Contains("ServerTaskResult"), string.Join(" ", seen.Skip(Math.Max(0, seen.Count - 20))));
		// The tutorial's settings and controller: no time limit, TutorialObjects under LayerTop.
		Assert.False(FunctionLockController.Instance.Timer);
		Assert.NotNull(BattleObjects.Get(EObject.LayerTop).GetComponentInChildren<TutorialController>(true));
		Assert.DoesNotContain(errors, e => e.Contains("Battle.Server"));
		Assert.Equal("KO Win", Outcome());
		Assert.True(RunUntil(() => UserDataManager.Instance.Tutorial.LastCompletedStep == 1), "step not completed");
		string me = Dortario.MageSDK.MageClient.Mage.Instance.Session.GetActorId();
		var tome = GameServer.Server.Instance.Connect().Get("tutorial", new Newtonsoft.Json.Linq.JObject { { "userId", me } });
		Assert.Equal(1, (int)tome["lastCompletedStep"]);
	}

	/// <summary>The player's turn: summon what the CP allows, then attack with every unit that can.</summary>
	static void Attack(ServerBattleInfo info)
	{
		var me = info.MyPlayer;
		for (int i = 0; i < me.HandInfo.CardList.Count; i++)
			if (me.HandInfo.CardList[i].IsSummons) { BattleServer.Instance.Listener.OnServerUnitDrive(me.Index, 60, me.HandInfo.CardList[i].Index); return; }
		for (int i = 0; i < me.FieldInfo.UnitList.Count; i++)
			if (me.FieldInfo.UnitList[i] != null && me.FieldInfo.UnitList[i].IsAttack) { BattleServer.Instance.Listener.OnServerUnitAttack(me.Index, 60, me.FieldInfo.UnitList[i].Index); return; }
		BattleServer.Instance.Listener.OnServerTurnEnd(me.Index, 60, null);
	}

	[Fact]
	public void J18_CpuGameFromDeckSelectIsConfirmedByTheServer()
	{
		StartAndLogin();
		// Every CPU that DeckSelect draws (5 + 1..7 - 1) has its data, a 40-card deck and its AI script.
		for (int cpu = 1; cpu < 8; cpu++)
		{
			var drawn = new CPUInfo(CPUInfoDB.GetInfo(5 + cpu - 1));
			Assert.Equal(40, new CPUDeckInfo(CPUDeckInfoDB.GetInfo(drawn.DeckId)).CardIds.Count);
			Assert.NotNull(AIInfoDB.GetInfo(drawn.AiScript));
		}

		// A fresh install (no local deck file) picks a deck in CPU mode: the starter deck is saved for it,
		// a CPU and the turns are drawn, game.startCpuGame is sent and Versus requested.
		System.IO.File.Delete(DeckFilePathHelper.GetDeckFilePath(0));
		SceneManagers();
		GameData();
		GameDataManager.Instance.BattleMode = GameDataManager.eBattleMode.CPU;
		string next = null;
		UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.Scene> onChanged = (a, b) => next = b.name;
		UnityEngine.SceneManagement.SceneManager.activeSceneChanged += onChanged;
		try
		{
			DeckSelectScene().SelectDeck(0);
			Assert.True(RunUntil(() => next != null), "no scene requested");
		}
		finally
		{
			UnityEngine.SceneManagement.SceneManager.activeSceneChanged -= onChanged;
		}
		Assert.Equal("Versus", next);
		Assert.Equal(40, System.IO.File.ReadAllLines(DeckFilePathHelper.GetDeckFilePath(0)).Length);
		BattleUserDataController users = BattleUserDataController.Instance;
		Assert.InRange(users.CPU, 1, 7);
		Assert.NotEqual(users.UserDataSelf.Param.turn, users.UserDataOpponent.Param.turn);
		Assert.True(RunUntil(() => Alralin.Modules.Game.GameModule.Instance.CurrentGame != null), "no CPU game");

		// The battle with the CPU drawn; the result goes to game.confirmResult.
		BattleScene(GameDataManager.eBattleMode.CPU, users.CPU);
		List<string> seen = Play(20000);
		ServerBattleInfo info = BattleServer.Instance.BattleInfo;
		Assert.True(seen.Contains("ServerTaskResult"), string.Join(" ", seen.Skip(Math.Max(0, seen.Count - 20))));
		Assert.Equal(EGamePhase.End, info.ProgressInfo.GameState);
		Assert.NotNull(Alralin.Modules.Game.GameModule.Instance.GameResult);
		Assert.False(Alralin.Modules.Game.GameModule.Instance.GameResult.Won);
	}

	[Fact]
	public void J24_DebugCommandChangesTheLp()
	{
		StartAndLogin();
		BattleScene(GameDataManager.eBattleMode.LOCAL_CPU, 1);
		DebugCommands debug = Make<DebugCommands>("DebugCommands");
		int before = -1, after = -1;
		List<string> seen = Play(3000, info =>
		{
			// The panel's player index (the turn value it shows): one point of damage to that player.
			if (before != -1) return;
			before = info.PlayerInfo(debug.GetPlayerIndex()).Lp;
			debug.OnLpDamage();
			after = info.PlayerInfo(debug.GetPlayerIndex()).Lp;
		});
		Assert.Equal(7, before);
		Assert.Equal(6, after);
	}

	[Fact]
	public void CancelledBattle_SendsNoBattleAfterTheCancel()
	{
		StartAndLogin();
		BattleScene(GameDataManager.eBattleMode.LOCAL_CPU, 1);
		bool attacked = false;
		// The player's first attack, then the debug damage takes the CPU to 0 LP before the battle runs.
		Play(20000, info =>
		{
			var me = info.MyPlayer;
			if (!attacked && me.FieldInfo.UnitList.Any(u => u != null && u.IsAttack))
			{
				attacked = true;
				BattleServer.Instance.Listener.OnServerUnitAttack(me.Index, 60, me.FieldInfo.UnitList.First(u => u != null && u.IsAttack).Index);
				for (int i = 0; i < 7; i++) BattleServer.Instance.Listener.OnDebugLpDamage(60, info.OpponentPlayer.Index);
			}
			else if (attacked) BattleServer.Instance.Listener.OnServerTurnEnd(me.Index, 60, null);
			else Attack(info);
		}, true);
		Assert.True(attacked);
		var sent = ((List<BaseBattleAction>)typeof(BattleActionManager).GetField("m_List", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.GetValue(UnityEngine.Object.FindObjectOfType<BattleActionManager>())).Select(a => a.GetType().Name).ToList();
		int cancel = sent.IndexOf("BattleActionUnitBattleCancel");
		Assert.True(cancel >= 0, string.Join(" ", sent.Skip(Math.Max(0, sent.Count - 20))));
		Assert.DoesNotContain("BattleActionUnitBattle", sent.Skip(cancel));
	}

	[Fact]
	public void Surrender_EndsTheBattleLostForTheOneWhoGivesUp()
	{
		StartAndLogin();
		BattleScene(GameDataManager.eBattleMode.LOCAL_CPU, 1);
		Play(20000, info => BattleServer.Instance.Listener.OnServerSurrender(info.MyPlayer.Index, 60));
		ServerBattleInfo battle = BattleServer.Instance.BattleInfo;
		Assert.Equal(1, battle.ProgressInfo.Round);
		Assert.Equal(0, battle.MyPlayer.Lp);
		Assert.Equal("KO Lose", Outcome());
	}

	[Fact]
	public void DoubleKo_IsALossForBoth()
	{
		StartAndLogin();
		BattleScene(GameDataManager.eBattleMode.LOCAL_CPU, 1);
		Play(20000, info =>
		{
			for (int i = 0; i < 7; i++)
			{
				BattleServer.Instance.Listener.OnDebugLpDamage(60, info.MyPlayer.Index);
				BattleServer.Instance.Listener.OnDebugLpDamage(60, info.OpponentPlayer.Index);
			}
		});
		ServerBattleInfo battle = BattleServer.Instance.BattleInfo;
		Assert.Equal(0, battle.MyPlayer.Lp);
		Assert.Equal(0, battle.OpponentPlayer.Lp);
		Assert.Equal("DoubleKO Lose", Outcome());
	}

	[Fact]
	public void RoundLimit_TieGoesToTheSecondPlayer()
	{
		StartAndLogin();
		BattleScene(GameDataManager.eBattleMode.LOCAL_CPU, 1);
		// The CPU does nothing (the debug switch), so both sides reach the last round untouched.
		BattleServer.Instance.BattleInfo.SetCPUInvalidation(true);
		Play(60000);
		ServerBattleInfo battle = BattleServer.Instance.BattleInfo;
		Assert.Equal(10, battle.ProgressInfo.Round);
		Assert.Equal(7, battle.MyPlayer.Lp);
		Assert.Equal(7, battle.OpponentPlayer.Lp);
		// This side moved first, so the tie is lost.
		Assert.Equal("RoundLimit Lose", Outcome());
	}

	/// <summary>
	/// Has the ability manager list the targets of player's ability of the target kind and parameters given,
	/// on the trigger given, and keep them; returns whether the ability may go ahead.
	/// </summary>
	static bool ListUp(int player, BattleServerAbilityManager.AbilityTriggerInfo trigger, Ability_Target target, params int[] targetParams)
	{
		var ability = new AbilityInfo { Target = target };
		targetParams.CopyTo(ability.TargetParams, 0);
		return (bool)typeof(BattleServerAbilityManager).GetMethod("TargetListUp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null,
			new[] { typeof(int), typeof(CardHandle), typeof(AbilityInfo), typeof(bool), typeof(bool), typeof(BattleServerAbilityManager.AbilityTriggerInfo), typeof(BattleServerAbilityManager.BtlInfo) }, null)
			.Invoke(BattleServer.Instance.AbilityManager, new object[] { player, CardHandle.None, ability, false, true, trigger, null });
	}

	/// <summary>The cards that the ability manager lists for player's ability of the target kind and parameters given.</summary>
	static List<ServerCardInfo> CardTargets(int player, Ability_Target target, params int[] targetParams)
	{
		ListUp(player, new BattleServerAbilityManager.AbilityTriggerInfo(), target, targetParams);
		return BattleServer.Instance.AbilityManager.TarCardList.ToList();
	}

	/// <summary>The units that the ability manager lists for player's ability of the target kind and parameters given.</summary>
	static List<ServerUnitInfo> UnitTargets(int player, Ability_Target target, params int[] targetParams)
	{
		ListUp(player, new BattleServerAbilityManager.AbilityTriggerInfo(), target, targetParams);
		return BattleServer.Instance.AbilityManager.TarUnitList.ToList();
	}

	[Fact]
	public void TrashPicks_ForSelfTakeSelfsTrash()
	{
		StartAndLogin();
		BattleScene(GameDataManager.eBattleMode.LOCAL_CPU, 1);
		List<ServerCardInfo> trash = null, random = null, chosen = null, trigger = null;
		int triggerCount = 0;
		// The player's first move discards a card; at the next pause self (0) picks from its trash, and
		// the trash card that triggers an ability is taken as its target.
		Play(3000, info =>
		{
			var me = info.MyPlayer;
			if (me.CemeteryInfo.GetCardList().Count == 0) { BattleServer.Instance.Listener.OnServerHandDiscard(me.Index, 60, 0); return; }
			if (trash == null)
			{
				trash = me.CemeteryInfo.GetCardList().ToList();
				random = CardTargets(me.Index, Ability_Target.RandomChoiceXPlayerTrashY, 0, 1);
				chosen = CardTargets(me.Index, Ability_Target.ChoiceXPlayerTrash_YCategory_ZCount, 0, (int)trash[0].BaseCardInfo.Category, 1);
				ListUp(me.Index, new BattleServerAbilityManager.AbilityTriggerInfo { CardHandle = trash[0].CardHandle }, Ability_Target.TargetCard);
				trigger = BattleServer.Instance.AbilityManager.TarCardList.ToList();
				triggerCount = BattleServer.Instance.AbilityManager.m_SelectNum;
			}
			BattleServer.Instance.Listener.OnServerTurnEnd(me.Index, 60, null);
		}, true);
		Assert.NotNull(trash);
		Assert.Single(random);
		Assert.Contains(random[0], trash);
		Assert.Equal(trash, chosen);
		Assert.Equal(new[] { trash[0] }, trigger);
		Assert.Equal(1, triggerCount);
	}

	[Fact]
	public void RandomDeckAndHandPicks_ForSelfTakeSelfsCards()
	{
		StartAndLogin();
		BattleScene(GameDataManager.eBattleMode.LOCAL_CPU, 1);
		List<ServerCardInfo> deck = null, hand = null, library = null;
		// At the player's first pause self (0) picks one card of its deck, and one of its hand of the first card's race.
		Play(3000, info =>
		{
			var self = info.MyPlayer;
			if (deck == null)
			{
				library = self.LibraryInfo.CardIdList.ToList();
				deck = CardTargets(self.Index, Ability_Target.RandomChoiceXPlayerDeck_YSelect, 0, 1);
				hand = CardTargets(self.Index, Ability_Target.RandomChoiceXPlayerHand_YRace_ZSelect, 0, (int)self.HandInfo.CardList[0].BaseCardInfo.Race, 1);
			}
			BattleServer.Instance.Listener.OnServerTurnEnd(self.Index, 60, null);
		});
		Assert.NotNull(deck);
		Assert.Single(deck);
		Assert.Contains(deck[0], library);
		Assert.Single(hand);
	}

	[Fact]
	public void TrashPickToFillTheField_TakesOnlyItsFreePlaces()
	{
		StartAndLogin();
		BattleScene(GameDataManager.eBattleMode.LOCAL_CPU, 1);
		BattleServer.Instance.BattleInfo.SetCPUInvalidation(true);
		int round = -1, units = 0;
		List<ServerCardInfo> picked = null;
		// Each own turn the player discards a card and summons what it can, until its trash holds more monsters
		// than its field has free places (of five); then self's trash monsters of any element, race and cost
		// (0 or more) are picked to fill them.
		Play(60000, info =>
		{
			var me = info.MyPlayer;
			if (picked == null)
			{
				units = me.FieldInfo.UnitList.Count(u => u != null && !u.IsDead);
				int monsters = me.CemeteryInfo.GetCardList().Count(c => c.BaseCardInfo.Category == Alralin.Modules.StaticData.Types.CardCategory.Monster);
				if (units > 0 && units < 5 && monsters > 5 - units)
					picked = CardTargets(me.Index, Ability_Target.RandomChoiceMyTrash_XElement_YRace_ZCostA_FromRestOfField, 0, 0, 0, (int)BattleServerAbilityManager.Op.GrEq);
				else if (round != info.ProgressInfo.Round && me.HandInfo.CardList.Any(c => c.IsDiscard)) { round = info.ProgressInfo.Round; BattleServer.Instance.Listener.OnServerHandDiscard(me.Index, 60, me.HandInfo.CardList.First(c => c.IsDiscard).Index); return; }
				else if (me.HandInfo.CardList.Any(c => c.IsSummons)) { BattleServer.Instance.Listener.OnServerUnitDrive(me.Index, 60, me.HandInfo.CardList.First(c => c.IsSummons).Index); return; }
			}
			BattleServer.Instance.Listener.OnServerTurnEnd(me.Index, 60, null);
		}, true);
		Assert.NotNull(picked);
		Assert.Equal(5 - units, picked.Count);
	}

	[Fact]
	public void ChoicesByOnePlayer_TakeTheOtherPlayersCards()
	{
		StartAndLogin();
		BattleScene(GameDataManager.eBattleMode.LOCAL_CPU, 1);
		BattleServer.Instance.BattleInfo.SetCPUInvalidation(true);
		List<ServerCardInfo> trash = null, oppoHand = null, fromTrash = null, fromHand = null;
		List<ServerUnitInfo> units = null, fromField = null;
		// The player discards a card and summons a unit; then self (0) chooses from the opponent's (1) hand,
		// and the opponent (1) from self's (0) trash and units.
		Play(3000, info =>
		{
			var me = info.MyPlayer;
			if (me.CemeteryInfo.GetCardList().Count == 0) { BattleServer.Instance.Listener.OnServerHandDiscard(me.Index, 60, 0); return; }
			if (!me.FieldInfo.UnitList.Any(u => u != null)) { Attack(info); return; }
			if (trash == null)
			{
				trash = me.CemeteryInfo.GetCardList().ToList();
				oppoHand = info.OpponentPlayer.HandInfo.CardList.ToList();
				units = me.FieldInfo.UnitList.Where(u => u != null).ToList();
				fromHand = CardTargets(me.Index, Ability_Target.XPlayerChoiceYPlayerHandZ, 0, 1, 1);
				fromTrash = CardTargets(me.Index, Ability_Target.XPlayerChoiceYPlayerTrashZ, 1, 0, 1);
				fromField = UnitTargets(me.Index, Ability_Target.XPlayerChoiceYPlayerFieldMonsterZ, 1, 0, 1);
			}
			BattleServer.Instance.Listener.OnServerTurnEnd(me.Index, 60, null);
		}, true);
		Assert.NotNull(trash);
		Assert.NotEmpty(oppoHand);
		Assert.Equal(oppoHand, fromHand);
		Assert.Equal(trash, fromTrash);
		Assert.Equal(units, fromField);
	}

	[Fact]
	public void RandomPickOnTheOpponentsField_TakesNoneOfSelfsUnits()
	{
		StartAndLogin();
		BattleScene(GameDataManager.eBattleMode.LOCAL_CPU, 1);
		BattleServer.Instance.BattleInfo.SetCPUInvalidation(true);
		List<ServerUnitInfo> picked = null;
		// Once the player has summoned a unit, as many of the opponent's (1) units are picked as self has of
		// that unit's race; the idle CPU has none.
		Play(3000, info =>
		{
			var me = info.MyPlayer;
			ServerUnitInfo unit = me.FieldInfo.UnitList.FirstOrDefault(u => u != null);
			if (unit == null) { Attack(info); return; }
			if (picked == null) picked = UnitTargets(me.Index, Ability_Target.RandomChoiceYPlayerMonster_NumOfMyFieldXRace, (int)unit.CardInfo.BaseCardInfo.Race, 1);
			BattleServer.Instance.Listener.OnServerTurnEnd(me.Index, 60, null);
		}, true);
		Assert.NotNull(picked);
		Assert.Empty(picked);
	}

	[Fact]
	public void DeckPickOfTheTriggerUnitsCard_StopsOnceTheUnitHasLeftTheField()
	{
		StartAndLogin();
		BattleScene(GameDataManager.eBattleMode.LOCAL_CPU, 1);
		BattleServer.Instance.BattleInfo.SetCPUInvalidation(true);
		ServerUnitInfo gone = null;
		bool? goesAhead = null;
		// The player summons a unit and withdraws it; then its card is looked for in self's (0) deck, as the
		// unit that triggered the ability.
		Play(3000, info =>
		{
			var me = info.MyPlayer;
			ServerUnitInfo unit = me.FieldInfo.UnitList.FirstOrDefault(u => u != null);
			if (gone == null && unit == null) { Attack(info); return; }
			if (gone == null) { gone = unit; BattleServer.Instance.Listener.OnServerUnitEvacuation(me.Index, 60, unit.Index); return; }
			if (goesAhead == null && !me.FieldInfo.UnitList.Contains(gone))
				goesAhead = ListUp(me.Index, new BattleServerAbilityManager.AbilityTriggerInfo { Player = me.Turn, CardHandle = gone.CardHandle },
					Ability_Target.RandomChoiceSameTriggerCardY_FromXPlayerDeck, 0, 0, 1);
			BattleServer.Instance.Listener.OnServerTurnEnd(me.Index, 60, null);
		}, true);
		Assert.False(goesAhead);
		Assert.Empty(BattleServer.Instance.AbilityManager.TarCardList);
	}

	[Fact]
	public void CostDamageToTheOpponent_TakesTheTargetsCostOnce()
	{
		StartAndLogin();
		BattleScene(GameDataManager.eBattleMode.LOCAL_CPU, 1);
		int cost = -1, damage = -1;
		// The player summons a unit, then its cost is dealt to the opponent (param 1) by the ability's effect.
		Play(3000, info =>
		{
			var me = info.MyPlayer;
			ServerUnitInfo unit = me.FieldInfo.UnitList.FirstOrDefault(u => u != null);
			if (unit == null) { Attack(info); return; }
			if (cost == -1)
			{
				var ability = new AbilityInfo();
				ability.Efficacy.EfficacyType = Ability_Efficacy.XPlayerDamage_TargetCost;
				ability.Efficacy.EfficacyParams[0] = 1;
				int before = info.OpponentPlayer.DamageAll;
				BattleServer.Instance.AbilityManager.ApplyEfficacy(ability, false, new List<ServerUnitInfo> { unit }, new List<ServerCardInfo>(),
					new BattleServerAbilityManager.AblInfo { m_UsePlayer = me.Turn });
				cost = unit.CardInfo.BaseCardInfo.Cost;
				damage = info.OpponentPlayer.DamageAll - before;
			}
			BattleServer.Instance.Listener.OnServerTurnEnd(me.Index, 60, null);
		}, true);
		Assert.True(cost > 0);
		Assert.Equal(cost, damage);
	}

	// The battle client's cards and units, from the snapshots and input the battle gives them.

	[Fact]
	public void JokerInHand_KeepsTheSnapshotsFlags()
	{
		StartAndLogin();
		BattleScene(GameDataManager.eBattleMode.LOCAL_CPU, 1);
		Assert.True(RunUntil(() => BattleServer.Instance.BattleInfo.MyPlayer.HandInfo.CardList.Count > 0), "no hand dealt");
		// A joker as the server draws it (a token), taken into the client's hand.
		ServerPlayerInfo me = BattleServer.Instance.BattleInfo.MyPlayer;
		var hand = new ServerHandInfo();
		hand.SetCardList(new List<ServerCardInfo> { me.HandInfo.CreateJokerCard(me.Turn, me.JokerInfo.JokerID, me.JokerInfo.CustomID) });
		CardInfo joker = new HandInfo(hand).CardList[0];
		Assert.Equal(Alralin.Modules.StaticData.Types.CardCategory.Joker, joker.BaseCardInfo.Category);
		Assert.True(joker.IsToken);
	}

	/// <summary>What the battle's own side sends, by name, kept here instead of going to the server.</summary>
	public class SendRecorder : System.Reflection.DispatchProxy
	{
		public readonly List<string> Sent = new List<string>();
		protected override object Invoke(System.Reflection.MethodInfo method, object[] args) { Sent.Add(method.Name); return null; }
	}

	[Fact]
	public void UnitReleasedUpWhileAttackIsLocked_IsNotWithdrawn()
	{
		StartAndLogin();
		BattleScene(GameDataManager.eBattleMode.LOCAL_CPU, 1);
		Make<BattleSEManager>("BattleSEManager");
		// A unit as its prefab holds it (model, shadow, and the UI prefab its instantiator copies under
		// UnitUI), in the battle scene.
		BattleObjects.Get(EObject.UnitUI).AddComponent(typeof(BattleServer).Assembly.GetType("Battle.SubInfoSpEffectIconController"));
		var ui = new GameObject("UnitCanvasUI", typeof(RectTransform));
		foreach (string image in new[] { "icon_summoned", "BattleIcons/icon_buf", "Lv_BP/Lvframe", "SpIcons/icon1", "SpIcons/icon2", "SpIcons/icon3" })
			Kid(ui, image, typeof(UnityEngine.UI.Image));
		foreach (string arrow in new[] { "arrow_attack", "arrow_attack (1)", "arrow_attack (2)", "ef_attack", "arrow_pullout", "arrow_pullout (1)", "arrow_pullout (2)" })
			Kid(ui, "AttackOrPullout/" + arrow);
		Kid(ui, "AttackOrPullout", typeof(Animator), typeof(UnitUIAttackOrPullout));
		Kid(ui, "SpIcons", typeof(SubInfoUnitUISpEffectIcons));
		Kid(ui, "effect_Block", typeof(UnitUIBlockAnimation));
		Kid(ui, "TargetEffect");
		ui.AddComponent<UnitInput>();
		ui.AddComponent<UnitCanvasUIController>();
		var unitObject = new GameObject("Unit");
		unitObject.SetActive(false);
		Wire(Kid(unitObject, "UIInstantiator", typeof(InstantiatorController)).GetComponent<InstantiatorController>(), "prefab", ui);
		Kid(unitObject, "Model/UnitModel/Frame");
		Kid(unitObject, "Model", typeof(UnitModel));
		Kid(unitObject, "Model/UnitShadow", typeof(UnitShadow));
		unitObject.AddComponent<UnitViewController>();
		Unit unit = unitObject.AddComponent<Unit>();
		unitObject.SetActive(true);
		// The own side's field, left asleep: only its side and its sends are used.
		var field = new GameObject("SelfField");
		field.SetActive(false);
		SelfFieldController self = field.AddComponent<SelfFieldController>();
		Wire(self, "isSelfField", true);
		// The field that Unit.Initialize finds above the unit.
		Wire(unit, "m_ContainsField", self);
		var sender = System.Reflection.DispatchProxy.Create<Alralin.Modules.Game.Network.IEventSender, SendRecorder>();
		bool released = false;
		Play(3000, info =>
		{
			ServerUnitInfo mine = info.MyPlayer.FieldInfo.UnitList.FirstOrDefault(u => u != null);
			if (mine == null || released) { Attack(info); return; }
			released = true;
			// The tutorial's evolve step locks attacks only; the player's own unit is let go after
			// a drag up, then after a drag down.
			FunctionLockController.Instance.UnitAttack = false;
			BattleContext.Instance.SetProgress(info.ProgressInfo);
			unit.Info.Convert(mine);
			unit.SetIsMove(true);
			BattleServer.Instance.Sender.NetworkSender = sender;
			unit.OnRelease((int)UnitInput.State.MoveUp);
			unit.OnRelease((int)UnitInput.State.MoveDown);
			BattleServer.Instance.Sender.NetworkSender = GameManager.Instance.EventSender;
		}, true);
		Assert.True(released);
		Assert.Equal(new[] { "UnitEvacuation" }, ((SendRecorder)(object)sender).Sent);
	}

	// The ability manager's activate conditions, checked against the battle's own units.

	[Fact]
	public void TriggerMonsterLevel_GreaterFailsOnAnEqualLevel()
	{
		StartAndLogin();
		BattleScene(GameDataManager.eBattleMode.LOCAL_CPU, 1);
		bool? passed = null;
		// Once the player's unit is summoned, it triggers a check of "level greater than its own level".
		Play(3000, info =>
		{
			var me = info.MyPlayer;
			ServerUnitInfo unit = me.FieldInfo.UnitList.FirstOrDefault(u => u != null);
			if (unit == null) { Attack(info); return; }
			if (passed == null)
			{
				var cond = new CCond { CondType = Ability_Condition.TriggerMonsterLevelIsXY };
				cond.CondParams[0] = unit.Lv;
				cond.CondParams[1] = (int)BattleServerAbilityManager.Op.Greater;
				var check = new BattleServerAbilityManager.CheckInfo(Ability_Timing.Summon, Ability_TriggerType.Monster, me.Turn, unit.CardHandle, unit.CardHandle, me.Turn);
				passed = (bool)typeof(BattleServerAbilityManager).GetMethod("CheckActivateCondition", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
					.Invoke(BattleServer.Instance.AbilityManager, new object[] { check, me, info.OpponentPlayer, cond });
			}
			BattleServer.Instance.Listener.OnServerTurnEnd(me.Index, 60, null);
		}, true);
		Assert.False(passed);
	}
}
