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

	public SocialTests()
	{
		GameServer.Server.Reset();
	}

	GameServer.Connection Other(string name, out string userId)
	{
		GameServer.Connection c = OutGame.SecondUser(name, out userId);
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
		OutGame.StartAndLogin();
		string me = GameSettings.UserId;
		string bobId;
		GameServer.Connection bob = Other("Bob", out bobId);

		// Found by friend ID, as FriendSearchDialog does, then asked.
		Exception error;
		var detail = OutGame.Wait<Alralin.Modules.Data.interfaces.IFriendDetail>(cb => FriendManager.Instance.GetDetailsByFriendId("F" + bobId, (e, d) => cb(d, e)), out error);
		Assert.Null(error);
		Assert.NotNull(detail);
		Assert.Null(OutGame.Wait(cb => FriendManager.Instance.SendFriendRequest(bobId, cb)));
		Assert.True(OutGame.RunUntil(() => FriendManager.Instance.Requests.Any(f => f.UserId == bobId)));
		Assert.Contains(bob.Call("friend.list", new JObject())["received"], f => (string)f["userId"] == me);

		// Bob accepts: both lists change.
		bob.Call("friend.accept", With("userId", me));
		Assert.True(OutGame.RunUntil(() => FriendManager.Instance.Friends.Any(f => f.UserId == bobId)), "friend not added");
		Assert.Empty(FriendManager.Instance.Requests);
		Assert.Contains(bob.Call("friend.list", new JObject())["friends"], f => (string)f["userId"] == me);

		// The daily bonus once a day.
		var bonus = OutGame.Wait<Alralin.Modules.Data.interfaces.IReward>(cb => FriendManager.Instance.GetBonus((e, r) => cb(r, e)), out error);
		Assert.Null(error);
		Assert.NotNull(bonus);

		// Removed: gone on both sides.
		Assert.Null(OutGame.Wait(cb => FriendManager.Instance.DeleteFriend(bobId, cb)));
		Assert.True(OutGame.RunUntil(() => !FriendManager.Instance.Friends.Any(f => f.UserId == bobId)));
		Assert.Empty(bob.Call("friend.list", new JObject())["friends"]);
	}

	[Fact]
	public void J12_RequestsAreRejectedAndCancelled()
	{
		OutGame.StartAndLogin();
		string me = GameSettings.UserId;
		string bobId, carolId;
		GameServer.Connection bob = Other("Bob", out bobId);
		Other("Carol", out carolId);

		bob.Call("friend.request", With("userId", me));
		Assert.True(OutGame.RunUntil(() => FriendManager.Instance.Invitations.Any(f => f.UserId == bobId)), "invitation not received");
		Assert.Null(OutGame.Wait(cb => FriendManager.Instance.RejectFriendRequest(bobId, cb)));
		Assert.True(OutGame.RunUntil(() => FriendManager.Instance.Invitations.Count == 0));
		Assert.Empty(bob.Call("friend.list", new JObject())["sent"]);

		Assert.Null(OutGame.Wait(cb => FriendManager.Instance.SendFriendRequest(carolId, cb)));
		Assert.NotNull(OutGame.Wait(cb => FriendManager.Instance.SendFriendRequest(carolId, cb)));
		Assert.Null(OutGame.Wait(cb => FriendManager.Instance.CancelFriendRequest(carolId, cb)));
		Assert.True(OutGame.RunUntil(() => FriendManager.Instance.Requests.Count == 0));
		Assert.Empty(FriendManager.Instance.Friends);
	}

	[Fact]
	public void J13_FriendBattleRequestAcceptedLeadsToAGame()
	{
		OutGame.StartAndLogin();
		string me = GameSettings.UserId;
		string bobId;
		GameServer.Connection bob = Other("Bob", out bobId);
		bob.Call("friend.request", With("userId", me));
		Assert.True(OutGame.RunUntil(() => FriendManager.Instance.Invitations.Any(f => f.UserId == bobId)));
		Assert.Null(OutGame.Wait(cb => FriendManager.Instance.AcceptFriendRequest(bobId, cb)));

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
			Assert.True(OutGame.RunUntil(() => battleId != null), "request not received");
			Assert.Equal(requested, battleId);

			Assert.Null(OutGame.Wait(cb => FriendManager.Instance.AcceptBattleRequest(battleId, cb)));
			Assert.True(OutGame.RunUntil(() => accepted), "accept not seen");
			Assert.Contains("friend.battle.accept", otherEvents);

			// Both pick a deck (DeckSelect in FRIEND mode): the server creates the game.
			Assert.Null(OutGame.Wait(cb => FriendManager.Instance.SelectBattleDeck(0, cb)));
			bob.Call("friend.battleSetDeck", new JObject { { "battleId", battleId }, { "deckIndex", 0 } });
			Assert.True(OutGame.RunUntil(() => started), "game.created not seen");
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
		OutGame.StartAndLogin();
		string bobId;
		Other("Bob", out bobId);
		Exception error;
		OutGame.Wait<string>(cb => FriendManager.Instance.RequestBattle(bobId, cb), out error);
		Assert.NotNull(error);
	}

	[Fact]
	public void J16_RoomCreateJoinReadyKickLeave()
	{
		OutGame.StartAndLogin();
		string me = GameSettings.UserId;
		string bobId;
		GameServer.Connection bob = Other("Bob", out bobId);
		var joined = new List<string>();
		var left = new List<string>();
		bool kicked = false;
		EventHandler<RoomJoinedData> onJoin = (s, a) => joined.Add(a.UserId);
		EventHandler<RoomIdUserIdArgs> onLeave = (s, a) => left.Add(a.UserId);
		RoomManager.Instance.RoomJoin += onJoin;
		RoomManager.Instance.RoomLeave += onLeave;
		try
		{
			// We host (RoomBattleEntryDialog → RoomBattleHelper.Create); Bob enters the 6-digit ID.
			Exception error;
			RoomJoinedData room = OutGame.Wait<RoomJoinedData>(cb => RoomManager.Instance.Create(cb), out error);
			Assert.Null(error);
			Assert.Equal(6, room.RoomId.Length);
			bob.Call("room.join", With("roomId", room.RoomId));
			Assert.True(OutGame.RunUntil(() => joined.Contains(bobId)), "join not seen");

			// Ready: Bob sees our status.
			Assert.Null(OutGame.Wait(cb => RoomManager.Instance.SetPlayerStatus(room.RoomId, true, cb)));
			Assert.True(OutGame.RunUntil(() => { lock (otherEvents) return otherEvents.Contains("room.playerReady"); }));

			// Kick: Bob is told and leaves the room.
			Assert.Null(OutGame.Wait(cb => RoomManager.Instance.Kick(room.RoomId, bobId, cb)));
			Assert.True(OutGame.RunUntil(() => { lock (otherEvents) return otherEvents.Contains("room.kick"); }));
			Assert.True(OutGame.RunUntil(() => left.Contains(bobId)), "kick not seen");

			// Bob comes back, then leaves himself; only the host may kick.
			bob.Call("room.join", With("roomId", room.RoomId));
			Assert.Throws<GameServer.ServerException>(() => bob.Call("room.kick", new JObject { { "roomId", room.RoomId }, { "userId", me } }));
			left.Clear();
			bob.Call("room.leave", With("roomId", room.RoomId));
			Assert.True(OutGame.RunUntil(() => left.Contains(bobId)), "leave not seen");

			// We leave too; the room is gone.
			Assert.Null(OutGame.Wait(cb => RoomManager.Instance.Leave(room.RoomId, cb)));
			Assert.Throws<GameServer.ServerException>(() => bob.Call("room.join", With("roomId", room.RoomId)));
		}
		finally
		{
			RoomManager.Instance.RoomJoin -= onJoin;
			RoomManager.Instance.RoomLeave -= onLeave;
		}
	}
}
