// J15, J17, J21: matching, the game channel, result and replays through the game's MAGE modules and
// managers against the in-process server stand-in; a second user is a plain server connection.
using System;
using System.Collections.Generic;
using System.Linq;
using Alralin.Modules;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Game;
using Alralin.Modules.Game.Network;
using Alralin.Modules.Game.Results;
using Alralin.Modules.Managers;
using Alralin.Modules.MatchMaking;
using Alralin.Modules.MatchMaking.Data;
using Alralin.Modules.Replay.Data;
using Alralin.Modules.StaticData;
using Dortario.Utils.ExtensionMethods;
using Newtonsoft.Json.Linq;
using UniRx;
using UnityEngine;
using Xunit;

public class VersusTests : Stage
{
	readonly List<KeyValuePair<string, JToken>> rivalEvents = new List<KeyValuePair<string, JToken>>();

	public override void Dispose()
	{
		GameManager.Instance.Cleanup();
		GameModule.Instance.CleanupCurrentGame();
		MatchMakingModule.Instance.AcceptMatchRequest = false;
		base.Dispose();
	}

	/// <summary>The other player: a second install, registered and logged in, its events recorded.</summary>
	GameServer.Connection Rival()
	{
		GameServer.Connection rival = GameServer.Server.Instance.Connect();
		var userId = (string)rival.Call("user.testRegister", new JObject { { "options", new JObject() } });
		rival.Call("user.testLogin", new JObject { { "userId", userId } });
		rival.EventReceived += (name, data) => rivalEvents.Add(new KeyValuePair<string, JToken>(name, data));
		return rival;
	}

	JToken RivalEvent(string name)
	{
		return rivalEvents.Where(e => e.Key == name).Select(e => e.Value).LastOrDefault();
	}

	/// <summary>A CPU game as DeckSelect starts it, ended as ServerTaskResult confirms it.</summary>
	static GameResult PlayCpuGame(List<ReplayHistory> history, bool won)
	{
		Assert.Null(Wait(cb => GameModule.Instance.StartCpuGame(0, cb)));
		Assert.True(RunUntil(() => GameModule.Instance.CurrentGame != null), "no CPU game");
		Assert.True(GameModule.Instance.CurrentGame.IsCpu);
		Assert.Null(Wait(cb => GameModule.Instance.ConfirmResult(won, !won, history, 7, cb)));
		return GameModule.Instance.GameResult;
	}

	[Fact]
	public void J17_TwoPlayersAreMatchedAndTheirMessagesRelayed()
	{
		StartAndLogin();
		GameServer.Connection rival = Rival();

		// The matching screen joins the ranked queue; the server answers with a search to widen.
		bool accepted = false;
		EventHandler onAccepted = (s, e) => accepted = true;
		MatchManager.Instance.GameAccepted += onAccepted;
		Assert.Null(Wait(cb => MatchManager.Instance.Join(BattleType.Ranked, 0, false, cb)));
		Assert.True(MatchMakingModule.Instance.AcceptMatchRequest);
		for (int i = 0; i < 5; i++) PlayerLoop.Frame();

		// The rival queues too: the game is created for both; the client accepts, then the rival.
		rival.Call("matchMaking.queue", new JObject { { "type", "ranked" }, { "deckId", 0 } });
		var gameId = (string)RivalEvent("game.created")["id"];
		Assert.True(RunUntil(() => rivalEvents.Any(e => e.Key == "game.accepted" && (string)e.Value["userId"] == GameSettings.UserId)), "client did not accept");
		rival.Call("game.accept", new JObject { { "gameId", gameId } });
		Assert.True(RunUntil(() => accepted), "game not accepted");
		MatchManager.Instance.GameAccepted -= onAccepted;
		Assert.False(MatchMakingModule.Instance.AcceptMatchRequest);
		Assert.Equal(gameId, GameManager.Instance.GameId);
		Assert.False(GameManager.Instance.IsCpu);
		Assert.Equal("ranked", (string)RivalEvent("game.created")["type"]);

		// Battle messages go each way; a ping is answered with a pong.
		GameModule.Instance.RegisterMessageStream();
		GameMessage received = null;
		EventHandler<GameMessageReceived> onMessage = (s, e) => received = e.Message;
		GameModule.Instance.MessageReceived += onMessage;
		rival.Call("game.sendMessage", new JObject { { "gameId", gameId },
			{ "message", new JObject { { "OpCode", 12 }, { "RawData", "{\"card\":3}" }, { "CRC", "x" } } } });
		Assert.True(RunUntil(() => received != null), "message not relayed");
		GameModule.Instance.MessageReceived -= onMessage;
		Assert.Equal(12, received.OpCode);
		Assert.Equal("{\"card\":3}", received.RawData);

		Assert.Null(Wait(cb => GameModule.Instance.SendMessage(new GameMessage { OpCode = 7, RawData = "turnEnd" }, cb)));
		Assert.Equal("turnEnd", (string)RivalEvent("game.message")["message"]["RawData"]);

		rival.Call("game.ping", new JObject { { "gameId", gameId } });
		Assert.True(RunUntil(() => RivalEvent("pong") != null), "no pong");

		// The rival leaves: the client hears of the no-contest.
		bool noContest = false;
		EventHandler onNoContest = (s, e) => noContest = true;
		MatchMakingModule.Instance.GameNoContest += onNoContest;
		rival.Call("game.noContest", new JObject { { "gameId", gameId }, { "reason", 1 } });
		Assert.True(RunUntil(() => noContest), "no-contest not heard");
		MatchMakingModule.Instance.GameNoContest -= onNoContest;
		GameModule.Instance.DeregisterMessageStream();
	}

	[Fact]
	public void J17_ANoContestWhileTheVersusScreenWaitsToStartEndsInTheErrorDialog()
	{
		StartAndLogin();
		GameServer.Connection rival = Rival();
		Assert.Null(Wait(cb => MatchManager.Instance.Join(BattleType.Ranked, 0, false, cb)));
		rival.Call("matchMaking.queue", new JObject { { "type", "ranked" }, { "deckId", 0 } });
		var gameId = (string)RivalEvent("game.created")["id"];
		Assert.True(RunUntil(() => rivalEvents.Any(e => e.Key == "game.accepted")), "client did not accept");
		rival.Call("game.accept", new JObject { { "gameId", gameId } });
		Assert.True(RunUntil(() => GameManager.Instance.GameId == gameId), "game not accepted");

		// The Versus scene: both sides ping and pong until accepted; the cooldown passes, the screen
		// waits out its time (here long), and then the rival leaves.
		Versus.VersusController versus = VersusScene();
		General.GameDataManager.Instance.BattleMode = General.GameDataManager.eBattleMode.RANK;
		Wire(versus, "m_Time", 60f);
		versus.gameObject.SetActive(true);
		PlayerLoop.Frame();
		for (int i = 0; i < 3; i++)
		{
			rival.Call("game.ping", new JObject { { "gameId", gameId } });
			rival.Call("game.pong", new JObject { { "gameId", gameId } });
		}
		Assert.True(RunUntil(() => Part<object>(versus, "mAcceptState").ToString() == "WaitSuccess"), "not waiting to start");
		rival.Call("game.noContest", new JObject { { "gameId", gameId }, { "reason", 1 } });
		Assert.True(RunUntil(() => General.CommonDialogManager.Instance.DialogOK.IsOpen()), "no error dialog");
		Assert.Equal("Failed", Part<object>(versus, "mAcceptState").ToString());
	}

	[Fact]
	public void J17_RankedCpuFallbackStartsACpuGame()
	{
		StartAndLogin();
		bool toCpu = false;
		EventHandler onCpu = (s, e) => toCpu = true;
		MatchManager.Instance.GameToCpu += onCpu;
		Assert.Null(Wait(cb => MatchManager.Instance.Join(BattleType.Ranked, 0, true, cb)));
		Assert.True(RunUntil(() => toCpu), "no CPU fallback");
		MatchManager.Instance.GameToCpu -= onCpu;
		Assert.False(MatchMakingModule.Instance.AcceptMatchRequest);
		Assert.True(RunUntil(() => GameManager.Instance.IsInGame), "no CPU game");
		Assert.True(GameManager.Instance.IsCpu);
	}

	[Fact]
	public void J17_AJoinAfterACpuResultAndAQueueErrorHearsTheNextGameOnce()
	{
		StartAndLogin();
		GameServer.Connection rival = Rival();
		bool toCpu = false;
		int accepted = 0;
		EventHandler onCpu = (s, e) => toCpu = true;
		EventHandler onAccepted = (s, e) => accepted++;
		MatchManager.Instance.GameToCpu += onCpu;
		MatchManager.Instance.GameAccepted += onAccepted;
		try
		{
			Assert.Null(Wait(cb => MatchManager.Instance.Join(BattleType.Ranked, 0, true, cb)));
			Assert.True(RunUntil(() => toCpu), "no CPU fallback");
			// The server refuses a deck that is not there; the caller joins again with its deck.
			Assert.NotNull(Wait(cb => MatchManager.Instance.Join(BattleType.Ranked, 99, false, cb)));
			Assert.Null(Wait(cb => MatchManager.Instance.Join(BattleType.Ranked, 0, false, cb)));
			rival.Call("matchMaking.queue", new JObject { { "type", "ranked" }, { "deckId", 0 } });
			var gameId = (string)RivalEvent("game.created")["id"];
			Assert.True(RunUntil(() => rivalEvents.Count(e => e.Key == "game.accepted") == 1), "client did not accept");
			rival.Call("game.accept", new JObject { { "gameId", gameId } });
			Assert.True(RunUntil(() => accepted > 0), "game not accepted");
			PlayerLoop.Run(5);
			Assert.Equal(1, accepted);
		}
		finally
		{
			MatchManager.Instance.GameToCpu -= onCpu;
			MatchManager.Instance.GameAccepted -= onAccepted;
		}
	}

	[Fact]
	public void J17_ACancelWhileTheSearchWidensForcesNoCpuLater()
	{
		StartAndLogin();
		int forced = 0;
		EventHandler onForced = (s, e) => forced++;
		MatchManager.Instance.ForceCPU += onForced;
		try
		{
			Assert.Null(Wait(cb => MatchManager.Instance.Join(BattleType.Ranked, 0, false, cb)));
			// The server's wait passes and the expand goes out; the player cancels before its answer.
			Assert.True(RunUntil(() => Part<List<string>>(MatchManager.Instance, "expandGroups").Count == 0), "no expand");
			Assert.Null(Wait(cb => MatchManager.Instance.Cancel(cb)));
			PlayerLoop.Run(60 * 30);
			Assert.Equal(0, forced);
		}
		finally
		{
			MatchManager.Instance.ForceCPU -= onForced;
		}
	}

	[Fact]
	public void J17_ARejoinDuringTheHandshakeCanBeCancelled()
	{
		StartAndLogin();
		GameServer.Connection rival = Rival();
		Assert.Null(Wait(cb => MatchManager.Instance.Join(BattleType.Ranked, 0, false, cb)));
		rival.Call("matchMaking.queue", new JObject { { "type", "ranked" }, { "deckId", 0 } });
		Assert.True(RunUntil(() => rivalEvents.Any(e => e.Key == "game.accepted")), "client did not accept");
		// The rival does not accept; the client searches again and then leaves.
		Assert.Null(Wait(cb => MatchManager.Instance.ScheduleRejoin(false, cb)));
		Assert.Null(Wait(cb => MatchManager.Instance.Cancel(cb)));
	}

	[Fact]
	public void J17_CancelLeavesTheQueueSoNoOneIsMatched()
	{
		StartAndLogin();
		GameServer.Connection rival = Rival();
		Assert.Null(Wait(cb => MatchManager.Instance.Join(BattleType.Ranked, 0, false, cb)));
		for (int i = 0; i < 5; i++) PlayerLoop.Frame();
		Assert.Null(Wait(cb => MatchManager.Instance.Cancel(cb)));
		Assert.False(MatchMakingModule.Instance.AcceptMatchRequest);
		rival.Call("matchMaking.queue", new JObject { { "type", "ranked" }, { "deckId", 0 } });
		Assert.Null(RivalEvent("game.created"));
		// Expanding a search that is not queued is refused.
		Assert.NotNull(Wait(cb => MatchMakingModule.Instance.Expand("ranked", 0, new List<string> { "B" }, cb)));
	}

	[Fact]
	public void J21_ResultValuesComeFromGameResultAndTheScoreIsStored()
	{
		StartAndLogin();
		// A ranked game against the CPU, ended as ServerTaskResult confirms it.
		bool toCpu = false;
		EventHandler onCpu = (s, e) => toCpu = true;
		MatchManager.Instance.GameToCpu += onCpu;
		Assert.Null(Wait(cb => MatchManager.Instance.Join(BattleType.Ranked, 0, true, cb)));
		Assert.True(RunUntil(() => toCpu && GameManager.Instance.IsInGame), "no CPU game");
		MatchManager.Instance.GameToCpu -= onCpu;
		Assert.Null(Wait(cb => GameManager.Instance.ConfirmResult(true, false, 7, cb)));

		// What ResultPanelAgentRank, ResultPanelJokerGrowth and the reward dialog read.
		IGameResult result = GameManager.Instance.GameResult;
		Assert.True(result.Won);
		Assert.Equal(0, result.ApResult.ApFrom);
		Assert.Equal(11, result.ApResult.ApTo);          // rank 1 wins 11 AP
		Assert.Equal(result.JokerResult.ExpFrom + 20, result.JokerResult.ExpTo);
		Assert.NotNull(result.Reward);

		// ResultPanelScore sends the battle mode's name and its grade.
		var score = new GameScore();
		score.SetScore(1234);
		score.SetRank(Result.ResultDefine.eTotalRank.A_PLUS);
		Assert.Null(Wait(cb => GameManager.Instance.SendScore(General.GameDataManager.eBattleMode.RANK.ToString().ToLowerInvariant(), score, cb)));
		JToken stats = GameServer.Server.Instance.Connect().Get("stats", new JObject { { "userId", GameSettings.UserId } });
		Assert.Equal(1234, (int)stats["score"]);
		Assert.Equal(1, (int)stats["grades"]["A+"]);

		// A score goes in once a game; an empty one never leaves the client.
		Assert.NotNull(Wait(cb => GameManager.Instance.SendScore("rank", score, cb)));
		Assert.NotNull(Wait(cb => GameModule.Instance.SendScore(GameManager.Instance.GameId, "rank", new GameScore(), cb)));

		// Two result screens in a row show the agent-rank panel with the rank's icon (the rank art is
		// loaded on the first and kept for the next), set up and started as ResultPanelController does.
		SceneManagers();
		new GameObject("GameDataManager").AddComponent<General.GameDataManager>().BattleMode = General.GameDataManager.eBattleMode.RANK;
		for (int screen = 1; screen <= 2; screen++)
		{
			Result.ResultPanelAgentRank panel = AgentRankPanel();
			bool ready = false;
			Observable.FromCoroutine(() => panel.Initialize()).Subscribe(_ => { }, () => ready = true);
			Assert.True(RunUntil(() => ready), "agent-rank panel aborted on screen " + screen);
			Assert.False(panel.IsError);
			panel.StartResult();
			PlayerLoop.Run(10);
			Assert.True(panel.gameObject.activeSelf);
			Assert.Equal(1, panel.transform.Find("m_RankArea").childCount);
		}
	}

	[Fact]
	public void J15_AFinishedBattleIsReplayedFromItsHistory()
	{
		StartAndLogin();
		// Mulligan, a check message the log drops, and a turn end, as the battle sent them.
		var history = new List<ReplayHistory> {
			new ReplayHistory(0.5f, (int)GameEventOps.Mulligan, "{\"sendPlayer\":0,\"remainingSecond\":30,\"cards\":[1,3]}"),
			new ReplayHistory(1f, (int)GameEventOps.CheckParameter, "{\"sendPlayer\":1,\"remainingSecond\":30}"),
			new ReplayHistory(2f, (int)GameEventOps.TurnEnd, "{\"sendPlayer\":0,\"remainingSecond\":12}") };
		PlayCpuGame(history, false);
		string gameId = GameModule.Instance.CurrentGame.Id;

		IReplay replay = null;
		Assert.Null(Wait(cb => ReplayManager.Instance.GetLastUserReplay((r, e) => { replay = r; cb(e); })));
		Assert.Equal(gameId, replay.GameId);
		Assert.Equal(7, replay.Rounds);
		Assert.Equal(new[] { 18, 12, 16 }, replay.History.Select(h => h.OpCode));

		// The Terminal's replay player turns it into the battle log that BattleSetUpManager plays in REPLAY mode.
		Battle.BattleLogData log = Battle.BattleLogData.IReplayToData(replay, true);
		Assert.Equal(gameId, log.InitParam.GameId);
		Assert.Equal(UserDataManager.Instance.User.Name, log.Players.Players[0].PlayerName);
		Assert.Equal("CPU", log.Players.Players[1].PlayerName);
		Assert.Equal(40, log.Players.Players[1].Deck.Count);
		Assert.Equal(new[] { 0, 11 }, log.Commands.Commands.Select(c => c.CommandType));
		Assert.Equal(new[] { 1, 3 }, log.Commands.Commands[0].Parameters);
		Assert.Equal(12, log.Commands.Commands[1].Time);

		// In REPLAY mode the battle's tasks take the recorded commands by their timing, each side in order.
		var commands = new Battle.Replay.CommandData(log);
		Assert.Equal(new[] { 1, 3 }, commands.GetCommand(Battle.Replay.CommandData.Timing.Mulligan, 0).Parameters);
		Assert.Null(commands.GetCommand(Battle.Replay.CommandData.Timing.Mulligan, 1));
		Assert.Equal(11, commands.GetCommand(Battle.Replay.CommandData.Timing.Main, 0).CommandType);
		Assert.Null(commands.GetCommand(Battle.Replay.CommandData.Timing.Main, 0));

		List<IReplayMeta> ranking = null;
		Assert.Null(Wait(cb => ReplayManager.Instance.GetRankingList((r, e) => { ranking = r; cb(e); })));
		Assert.Contains(ranking, m => m.ReplayId == gameId);
		IReplay ranked = null;
		Assert.Null(Wait(cb => ReplayManager.Instance.GetRankingReplay(gameId, (r, e) => { ranked = r; cb(e); })));
		Assert.Equal(replay.History.Count, ranked.History.Count);

		Assert.NotNull(Wait(cb => ReplayManager.Instance.GetRankingReplay("0", (r, e) => cb(e))));
	}

	[Fact]
	public void J17_ChoosingADeckForARankedMatchGoesToMatching()
	{
		SceneManagers();
		string next = null;
		UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.Scene> onChanged = (a, b) => next = b.name;
		UnityEngine.SceneManagement.SceneManager.activeSceneChanged += onChanged;
		try
		{
			// Footer's RANK button, then a deck cell of DeckSelect.
			new GameObject("GameDataManager").AddComponent<General.GameDataManager>().BattleMode = General.GameDataManager.eBattleMode.RANK;
			DeckSelectScene().SelectDeck(2);
			Assert.True(PlayerLoop.RunUntil(() => next != null, 300), "no scene requested");
			Assert.Equal("Matching", next);
			Assert.Equal(2, PlayerPrefs.GetInt(DeckEdit.DeckEditDefine.KEY_LOAD_DECK_ID));
		}
		finally
		{
			UnityEngine.SceneManagement.SceneManager.activeSceneChanged -= onChanged;
		}
	}

	[Fact]
	public void J21_AfterARoomBattleTheResultReturnsToTheRoom()
	{
		SceneManagers();
		string next = null;
		UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.Scene> onChanged = (a, b) => next = b.name;
		UnityEngine.SceneManagement.SceneManager.activeSceneChanged += onChanged;
		try
		{
			// The result scene after a room battle, its panels already out of view, waiting for the last tap.
			var scene = new GameObject("Result");
			var result = scene.AddComponent<Result.ResultController>();
			result.enabled = false;
			var panels = scene.AddComponent<Result.ResultPanelController>();
			var hidden = new GameObject("Panels");
			hidden.SetActive(false);
			Wire(panels, "m_ScoreResult", hidden.AddComponent<Result.ResultPanelScore>());
			Wire(panels, "m_EventResult", hidden.AddComponent<Result.ResultPanelEvent>());
			Wire(panels, "m_AgentRankResult", hidden.AddComponent<Result.ResultPanelAgentRank>());
			Wire(panels, "m_JokerGrowthResult", hidden.AddComponent<Result.ResultPanelJokerGrowth>());
			var character = scene.AddComponent<Result.ResultCharacterController>();
			Wire(character, "m_Animator", new GameObject("Character").AddComponent<Animator>());
			Wire(result, "m_PanelController", panels);
			Wire(result, "m_CharacterController", character);
			Wire(result, "m_ResultTitleAnimator", new GameObject("Title").AddComponent<Animator>());
			Wire(result, "m_BattleMode", General.GameDataManager.eBattleMode.ROOM);
			Wire(result, "m_Sequence", Result.ResultController.eSequence.WAIT);
			result.GotoNextSequence();
			Assert.True(PlayerLoop.RunUntil(() => next != null, 300), "no scene requested");
			Assert.Equal(RoomBattle.RoomBattleDefine.SCENE_NAME_ROOM_BATTLE, next);
		}
		finally
		{
			UnityEngine.SceneManagement.SceneManager.activeSceneChanged -= onChanged;
		}
	}

	[Fact]
	public void J15_TheEngineReplaysTheRecordedBattleToItsResult()
	{
		StartAndLogin();
		// The recorded battle: both keep their hands, then this side surrenders with 55 s of its turn left.
		var history = new List<ReplayHistory> {
			new ReplayHistory(0.5f, (int)GameEventOps.Mulligan, "{\"sendPlayer\":0,\"remainingSecond\":30,\"isDone\":false}"),
			new ReplayHistory(0.6f, (int)GameEventOps.Mulligan, "{\"sendPlayer\":1,\"remainingSecond\":30,\"isDone\":false}"),
			new ReplayHistory(3f, (int)GameEventOps.Surrender, "{\"sendPlayer\":0,\"remainingSecond\":5500}") };
		PlayCpuGame(history, false);
		GameModule.Instance.CleanupCurrentGame();
		IReplay replay = null;
		Assert.Null(Wait(cb => ReplayManager.Instance.GetLastUserReplay((r, e) => { replay = r; cb(e); })));

		// The battle scene as BattleTests builds it, then switched to REPLAY as the Terminal's replay player does.
		BattleTests.BattleScene(General.GameDataManager.eBattleMode.LOCAL_CPU, 1);
		General.GameDataManager.Instance.BattleData.BattlePlayerMode = General.BattleData.eBattlePlayerMode.REPLAY;
		General.GameDataManager.Instance.BattleData.ReplayData = Battle.BattleLogData.IReplayToData(replay, true);
		// The self player's controller the battle scene wires into BattleContext.
		var self = new GameObject("Self");
		Battle.PlayerController selfPlayer = self.AddComponent<Battle.PlayerController>();
		Wire(Battle.BattleContext.Instance, "m_playerSelf", selfPlayer);
		// BattleServer picks the operation controller by the player mode; the scene above was made for BATTLE.
		var battleControls = UnityEngine.Object.FindObjectOfType<Battle.OperationControllerBattle>();
		GameObject battleManager = battleControls.gameObject;
		UnityEngine.Object.DestroyImmediate(battleControls);
		battleManager.AddComponent<Battle.OperationControllerReplay>();

		// The mulligan window's part: this side's recorded mulligan, sent as the window sends it.
		var controller = (Battle.OperationControllerReplay)Battle.OperationControllerBase.Instance;
		var info = Battle.Server.BattleServer.Instance.BattleInfo;
		var seen = new List<string>();
		bool mulligan = false, timer = false;
		for (int i = 0; i < 6000; i++)
		{
			PlayerLoop.Frame();
			var top = Battle.Server.BattleServer.Instance.TaskManager.TopTask();
			string name = top == null ? "-" : top.GetType().Name;
			if (seen.Count == 0 || seen[seen.Count - 1] != name) seen.Add(name);
			if (seen.Contains("ServerTaskResult") && top == null) break;
			// The turn-start action's part: the turn timer runs, and the recorded command fires at its time.
			if (name == "ServerTaskToBattleMainAction" && !timer)
			{
				Component checker = (Component)UnityEngine.Object.FindObjectOfType(typeof(Battle.Server.BattleServer).Assembly.GetType("Battle.UITurnEndChecker"));
				checker.GetType().GetMethod("OnTimerStart").Invoke(checker, null);
				timer = true;
			}
			if (top == null && !mulligan && seen.Contains("ServerTaskMulligan"))
			{
				var command = controller.GetCommnad(Battle.Replay.CommandData.Timing.Mulligan, info.MyPlayer.Index);
				Battle.Server.BattleServer.Instance.Sender.SendMulligan(command.Parameters[0] == 1, command.Time);
				mulligan = true;
			}
		}
		Assert.True(seen.Contains("ServerTaskResult"), string.Join(" ", seen.Take(60)));
		// The same result as recorded: this side lost by its surrender.
		Assert.False(replay.Results[replay.Players.FindIndex(p => p.Id == GameSettings.UserId)].Won);
		Assert.Equal(0, info.MyPlayer.Lp);
		Assert.True(info.OpponentPlayer.Lp > 0);
	}
}
