// J12, J13, J16: friends, friend battles and private rooms between the game (FriendManager,
// RoomManager, as the Friend and RoomBattle screens call them) and a second player on another install.
using System;
using System.Collections.Generic;
using System.Linq;
using Alralin.Modules;
using Alralin.Modules.Managers;
using Alralin.Modules.Room.Data;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class SocialTests : Stage
{
	readonly List<string> otherEvents = new List<string>();

	GameServer.Connection Other(string name, out string userId)
	{
		GameServer.Connection c = SecondUser(name, out userId);
		c.EventReceived += (e, data) => { lock (otherEvents) otherEvents.Add(e); };
		return c;
	}

	static JObject With(string key, JToken value)
	{
		return new JObject { { key, value } };
	}

	[Fact]
	public void J12_FriendsBetweenTwoPlayers()
	{
		StartAndLogin();
		string me = GameSettings.UserId;
		string bobId;
		GameServer.Connection bob = Other("Bob", out bobId);

		// The Friend screen's search: the dialog shows our own ID 3-3-3, and a wrong ID gets the game's
		// "not found" notice.
		Friend.FriendController friend = FriendScene();
		Friend.FriendSearchDialog search = Search(friend, "000000000");
		string mine = FriendManager.Instance.MyFriendId;
		Assert.Equal(mine.Substring(0, 3) + " " + mine.Substring(3, 3) + " " + mine.Substring(6, 3), Part<UnityEngine.UI.Text>(search, "myUserID").text);
		UnityEngine.UI.Text notice = Part<UnityEngine.UI.Text>(General.CommonDialogManager.Instance.DialogOK, "m_Contents");
		Assert.True(RunUntil(() => General.CommonDialogManager.Instance.DialogOK.IsOpen()), "no notice");
		Assert.Equal("該当プレイヤーが\n見つかりませんでした。", notice.text);

		// Bob's ID, as his screens show it, finds him: his detail with the request button, which asks him.
		Search(friend, (string)bob.Call("friend.list", new JObject())["friendId"]);
		Friend.FriendDetailController detail = Part<GameObject>(friend, "friendDetail").GetComponent<Friend.FriendDetailController>();
		Assert.True(RunUntil(() => Part<GameObject>(detail, "footerObject") != null), "detail not shown");
		Assert.Equal("Bob", Part<UnityEngine.UI.Text>(Part<Friend.FriendRecordBoard>(detail, "recordBoardArea"), "m_PlayerName").text);
		Part<GameObject>(detail, "footerObject").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Assert.True(RunUntil(() => notice.text == "フレンド申請を送信しました。"), "request not sent");
		Exception error;
		Assert.True(RunUntil(() => FriendManager.Instance.Requests.Any(f => f.UserId == bobId)));
		Assert.Contains(bob.Call("friend.list", new JObject())["received"], f => (string)f["userId"] == me);

		// Bob accepts: both lists change.
		bob.Call("friend.accept", With("userId", me));
		Assert.True(RunUntil(() => FriendManager.Instance.Friends.Any(f => f.UserId == bobId)), "friend not added");
		Assert.Empty(FriendManager.Instance.Requests);
		Assert.Contains(bob.Call("friend.list", new JObject())["friends"], f => (string)f["userId"] == me);

		// The daily bonus once a day.
		var bonus = Wait<Alralin.Modules.Data.interfaces.IReward>(cb => FriendManager.Instance.GetBonus((e, r) => cb(r, e)), out error);
		Assert.Null(error);
		Assert.NotNull(bonus);

		// Removed: gone on both sides.
		Assert.Null(Wait(cb => FriendManager.Instance.DeleteFriend(bobId, cb)));
		Assert.True(RunUntil(() => !FriendManager.Instance.Friends.Any(f => f.UserId == bobId)));
		Assert.Empty(bob.Call("friend.list", new JObject())["friends"]);
	}

	[Fact]
	public void J12_FriendDetailHasTheLastLogin()
	{
		StartAndLogin();
		string bobId;
		Other("Bob", out bobId);
		Exception error;
		var detail = Wait<Alralin.Modules.Data.interfaces.IFriendDetail>(cb => FriendManager.Instance.GetDetailsByUserId(bobId, (e, d) => cb(d, e)), out error);
		Assert.Null(error);
		Assert.InRange(DateTime.UtcNow - detail.LastLogin, TimeSpan.Zero, TimeSpan.FromMinutes(5));
	}

	/// <summary>The Friend screen's search button, then the ID typed into the dialog it opens and its search button.</summary>
	static Friend.FriendSearchDialog Search(Friend.FriendController friend, string friendId)
	{
		Part<Friend.FriendSearchButton>(friend, "searchButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Friend.FriendSearchDialog dialog = UnityEngine.Object.FindObjectOfType<Friend.FriendSearchDialog>();
		Part<UnityEngine.UI.InputField>(dialog, "inputField").text = friendId;
		Part<UnityEngine.UI.Button>(dialog, "searchButton").onClick.Invoke();
		return dialog;
	}

	[Fact]
	public void J12_AFriendFooterClosedBeforeTheReplayAnswerIsLeftAlone()
	{
		StartAndLogin();
		UnityEngine.SceneManagement.SceneManager.LoadScene("TopMenu");
		PlayerLoop.Frame();
		// The data set's ranked replay: its player has a replay with a history.
		var friend = new Alralin.Modules.Data.Mock.MockFriend("u900001", "900001", "Ranker A", "1", "1", DateTime.Now, DateTime.Now);
		Friend.FriendListNormalFooter footer = Screen<Friend.FriendListNormalFooter>();
		foreach (string button in new[] { "replayButton", "friendBattleButton" })
			Part<UnityEngine.UI.Button>(footer, button).gameObject.AddComponent<General.CommonButtonSEListener>();
		footer.gameObject.SetActive(true);
		var exceptions = new List<string>();
		Application.LogCallback onLog = (message, stack, type) => { if (type == LogType.Exception) exceptions.Add(message); };
		Application.logMessageReceived += onLog;
		try
		{
			footer.StartCoroutine(footer.Initialize(friend));
			UnityEngine.Object.Destroy(footer.gameObject);
			PlayerLoop.Run(10);
		}
		finally
		{
			Application.logMessageReceived -= onLog;
		}
		Assert.Empty(exceptions);
	}

	[Fact]
	public void J12_AFriendFooterShownAgainBeforeTheReplayAnswerStartsNoReplayOfTheFirstFriend()
	{
		StartAndLogin();
		UnityEngine.SceneManagement.SceneManager.LoadScene("TopMenu");
		PlayerLoop.Frame();
		SceneManagers();
		GameData();
		new GameObject("TouchPointer", typeof(Canvas)).AddComponent<TouchPointer>();
		Friend.FriendListNormalFooter footer = Screen<Friend.FriendListNormalFooter>();
		foreach (string button in new[] { "replayButton", "friendBattleButton" })
			Part<UnityEngine.UI.Button>(footer, button).gameObject.AddComponent<General.CommonButtonSEListener>();
		footer.gameObject.SetActive(true);
		// Both players of the data set's ranked replay: the second is shown before the first's answer
		// comes, and the button is tapped before the second's answer.
		foreach (string id in new[] { "900001", "900002" })
		{
			footer.StartCoroutine(footer.Initialize(new Alralin.Modules.Data.Mock.MockFriend("u" + id, id, "Ranker", "1", "1", DateTime.Now, DateTime.Now)));
			PlayerLoop.Frame();
		}
		Part<UnityEngine.UI.Button>(footer, "replayButton").OnPointerClick(null);
		PlayerLoop.Run(120);
		Assert.Null(General.GameDataManager.Instance.SelectReplay);
	}

	[Fact]
	public void J12_RequestsAreRejectedAndCancelled()
	{
		StartAndLogin();
		string me = GameSettings.UserId;
		string bobId, carolId;
		GameServer.Connection bob = Other("Bob", out bobId);
		Other("Carol", out carolId);

		bob.Call("friend.request", With("userId", me));
		Assert.True(RunUntil(() => FriendManager.Instance.Invitations.Any(f => f.UserId == bobId)), "invitation not received");
		Assert.Null(Wait(cb => FriendManager.Instance.RejectFriendRequest(bobId, cb)));
		Assert.True(RunUntil(() => FriendManager.Instance.Invitations.Count == 0));
		Assert.Empty(bob.Call("friend.list", new JObject())["sent"]);

		Assert.Null(Wait(cb => FriendManager.Instance.SendFriendRequest(carolId, cb)));
		// A second request from Carol's detail: FriendDemandButton shows the refusal in the error list's dialog.
		var demand = new GameObject("Demand", typeof(UnityEngine.UI.Button)).AddComponent<Friend.FriendDemandButton>();
		demand.Initialize(carolId);
		Assert.Equal(General.ErrorListManager.Instance.GetError("alreadyRequested").ErrorMessage,
			ErrorDialogMessage(() => demand.GetComponent<UnityEngine.UI.Button>().onClick.Invoke()));
		Assert.Null(Wait(cb => FriendManager.Instance.CancelFriendRequest(carolId, cb)));
		Assert.True(RunUntil(() => FriendManager.Instance.Requests.Count == 0));
		Assert.Empty(FriendManager.Instance.Friends);
	}

	[Fact]
	public void J13_FriendBattleRequestAcceptedLeadsToAGame()
	{
		StartAndLogin();
		string me = GameSettings.UserId;
		string bobId;
		GameServer.Connection bob = Other("Bob", out bobId);
		bob.Call("friend.request", With("userId", me));
		Assert.True(RunUntil(() => FriendManager.Instance.Invitations.Any(f => f.UserId == bobId)));
		Assert.Null(Wait(cb => FriendManager.Instance.AcceptFriendRequest(bobId, cb)));

		// Bob challenges; the request reaches us (FriendBattleRequestReceiver listens for it).
		string battleId = null;
		bool accepted = false, started = false;
		EventHandler<Alralin.Modules.Friend.Data.FriendBattleRequestArgs> onRequest = (s, a) => battleId = a.BattleId;
		EventHandler onAccepted = (s, a) => accepted = true;
		EventHandler onStarted = (s, a) => started = true;
		FriendManager.Instance.ReceivedBattleRequest += onRequest;
		FriendManager.Instance.BattleAccepted += onAccepted;
		FriendManager.Instance.BattleStarted += onStarted;
		try
		{
			string requested = (string)bob.Call("friend.battleRequest", With("userId", me));
			Assert.True(RunUntil(() => battleId != null), "request not received");
			Assert.Equal(requested, battleId);

			Assert.Null(Wait(cb => FriendManager.Instance.AcceptBattleRequest(battleId, cb)));
			Assert.True(RunUntil(() => accepted), "accept not seen");
			Assert.Contains("friend.battle.accept", otherEvents);

			// Both pick a deck (DeckSelect in FRIEND mode): the server creates the game.
			Assert.Null(Wait(cb => FriendManager.Instance.SelectBattleDeck(0, cb)));
			bob.Call("friend.battleSetDeck", new JObject { { "battleId", battleId }, { "deckIndex", 0 } });
			Assert.True(RunUntil(() => started), "game.created not seen");
			Assert.Contains("game.created", otherEvents);
		}
		finally
		{
			FriendManager.Instance.ReceivedBattleRequest -= onRequest;
			FriendManager.Instance.BattleAccepted -= onAccepted;
			FriendManager.Instance.BattleStarted -= onStarted;
		}
	}

	[Fact]
	public void J13_OnlyFriendsCanBeChallenged()
	{
		StartAndLogin();
		string bobId;
		Other("Bob", out bobId);
		Exception error;
		Wait<string>(cb => FriendManager.Instance.RequestBattle(bobId, cb), out error);
		// The friend module's own check: Bob is not in the friend list, so nothing is sent.
		Assert.Equal("InvalidFriendId", error.Message);
		PlayerLoop.Run(3);
		lock (otherEvents) Assert.DoesNotContain("friend.battle.request", otherEvents);
	}

	[Fact]
	public void J16_RoomCreateJoinReadyKickLeave()
	{
		StartAndLogin();
		string me = GameSettings.UserId;
		string bobId;
		GameServer.Connection bob = Other("Bob", out bobId);
		var data = new GameObject("GameDataManager");
		data.AddComponent<General.GameDataManager>();
		PlayerLoop.Frame();

		// RoomBattleEntryDialog creates the room as host; RoomBattleController listens for join, leave and kick.
		RoomBattle.RoomBattleHelper.Initialize();
		General.GameDataManager.Instance.RoomBattlePlayerSide = RoomBattle.RoomPlayerSide.Host;
		RoomBattle.RoomPlayerInfo opponent = null;
		string leftName = null;
		RoomBattle.RoomBattleHelper.SetEventRoomJoin(info => opponent = info);
		RoomBattle.RoomBattleHelper.SetEventRoomLeave((side, name) => leftName = name);
		bool kicked = false;
		RoomBattle.RoomBattleHelper.SetEventRoomKick(args => kicked = true);
		try
		{
			string roomId = null;
			Exception error = Wait(cb => RoomBattle.RoomBattleHelper.Create((e, id) => { roomId = id; cb(e); }));
			Assert.Null(error);
			Assert.Equal(6, roomId.Length);
			Assert.Equal(me, RoomBattle.RoomBattleHelper.MyPlayerInfo.GetPlayerData().UserId);

			// Bob enters the 6-digit ID on his install.
			bob.Call("room.join", With("roomId", roomId));
			Assert.True(RunUntil(() => opponent != null), "join not seen");
			Assert.Equal(bobId, opponent.GetPlayerData().UserId);

			// Ready: Bob sees our status.
			Assert.Null(Wait(cb => RoomBattle.RoomBattleHelper.Ready(roomId, true, cb)));
			Assert.True(RoomBattle.RoomBattleHelper.MyPlayerInfo.IsBattleRequested);
			Assert.True(RunUntil(() => { lock (otherEvents) return otherEvents.Contains("room.playerReady"); }));

			// Kick: Bob is told and is out of the room.
			Assert.Null(Wait(cb => RoomBattle.RoomBattleHelper.Kick(roomId, cb)));
			Assert.Null(RoomBattle.RoomBattleHelper.OpponentPlayerInfo);
			Assert.True(RunUntil(() => { lock (otherEvents) return otherEvents.Contains("room.kick"); }));
			Assert.True(RunUntil(() => leftName != null), "kick's leave not seen");

			// Bob comes back, may not kick the host, then leaves himself.
			opponent = null;
			leftName = null;
			bob.Call("room.join", With("roomId", roomId));
			Assert.True(RunUntil(() => opponent != null), "second join not seen");
			try { bob.Call("room.kick", new JObject { { "roomId", roomId }, { "userId", me } }); }
			catch (GameServer.ServerException) { }
			PlayerLoop.Run(3);
			Assert.False(kicked);
			Assert.Null(leftName);
			Assert.Equal(bobId, RoomBattle.RoomBattleHelper.OpponentPlayerInfo.GetPlayerData().UserId);
			bob.Call("room.leave", With("roomId", roomId));
			Assert.True(RunUntil(() => leftName != null), "leave not seen");
			Assert.Equal("Bob", leftName);
			Assert.Null(RoomBattle.RoomBattleHelper.OpponentPlayerInfo);

			// We leave too; the room is gone, and entering its ID again is refused.
			Assert.Null(Wait(cb => RoomBattle.RoomBattleHelper.Leave(roomId, cb)));
			Assert.NotNull(Wait(cb => RoomBattle.RoomBattleHelper.Join(roomId, cb)));

			// Entering a wrong room ID in the entry dialog gets the re-input dialog, which asks again.
			RoomBattle.RoomBattleEntryDialog entry = RoomEntry();
			Part<UnityEngine.UI.Button>(entry, "m_BtnEnterRoom").onClick.Invoke();
			General.CommonDialogInputSelect input = General.CommonDialogManager.Instance.DialogInputSelect;
			PlayerLoop.Frame();
			input.GetInputField().text = roomId;
			Part<UnityEngine.UI.Button[]>(input, "m_ButtonList")[0].onClick.Invoke();
			RoomBattle.DialogReInputRoomID reInput = null;
			Assert.True(RunUntil(() => (reInput = UnityEngine.Object.FindObjectOfType<RoomBattle.DialogReInputRoomID>()) != null), "no re-input dialog");
			Assert.Equal(RoomBattle.RoomBattleDefine.MSG_ENTER_ROOM_ERROR_NOT_FOUND, Part<UnityEngine.UI.Text>(reInput, "m_Text").text);
			Part<UnityEngine.UI.Button>(reInput, "m_BtnReInput").onClick.Invoke();
			Assert.True(RunUntil(() => input.IsOpen() && !reInput), "no new ID asked");

			// A full room is refused with the error list's dialog.
			string fullId = (string)bob.Call("room.create", new JObject())["roomId"];
			string carolId;
			Other("Carol", out carolId).Call("room.join", With("roomId", fullId));
			Assert.Equal(General.ErrorListManager.Instance.GetError("roomFull").ErrorMessage, ErrorDialogMessage(() =>
			{
				input.GetInputField().text = fullId;
				Part<UnityEngine.UI.Button[]>(input, "m_ButtonList")[0].onClick.Invoke();
			}));
		}
		finally
		{
			RoomBattle.RoomBattleHelper.FinalizeProcess();
		}
	}
}
