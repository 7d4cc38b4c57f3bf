// Stands in for the game's server: friend.* — requests, acceptance, removal, blocking, the daily friend
// bonus and friend battles, with the friend.* events to both users.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		// battleId -> {from, to, accepted, decks:{userId:deckIndex}}
		readonly Dictionary<string, JObject> friendBattles = new Dictionary<string, JObject>();

		void AddFriendCommands()
		{
			On("friend.list", (c, p) =>
			{
				JObject me = Me(c);
				JObject f = (JObject)me["friends"];
				return new JObject { { "friendId", f["friendId"] },
					{ "friends", new JArray(f["friends"].Select(id => FriendData(users[(string)id], 0))) },
					{ "sent", new JArray(f["requests"].Select(r => FriendData(users[(string)r["userId"]], (long)r["timestamp"]))) },
					{ "received", new JArray(f["invitations"].Select(r => FriendData(users[(string)r["userId"]], (long)r["timestamp"]))) },
					{ "blocking", f["blocking"] != null ? f["blocking"].DeepClone() : new JArray() } };
			});
			On("friend.getDetailsByFriendId", (c, p) =>
			{
				Me(c);
				JObject user = users.Values.FirstOrDefault(u => Str(u["friends"], "friendId") == Str(p, "friendId"));
				if (user == null)
					throw new ServerException("friendIdNotFound");
				return FriendDetail(user);
			});
			On("friend.getDetailsByUserId", (c, p) => { Me(c); return FriendDetail(User(Str(p, "userId"))); });
			On("friend.request", (c, p) =>
			{
				JObject me = Me(c), other = Other(c, p);
				if (IsFriend(me, other) || Pending(me, "requests", other) != null)
					throw new ServerException("alreadyRequested");
				if (Blocks(other, me))
					throw new ServerException("blocked");
				// A request to someone who already asked us makes friends at once.
				if (Pending(me, "invitations", other) != null)
					return MakeFriends(me, other);
				long now = Now();
				((JArray)me["friends"]["requests"]).Add(new JObject { { "userId", UserId(other) }, { "timestamp", now } });
				((JArray)other["friends"]["invitations"]).Add(new JObject { { "userId", UserId(me) }, { "timestamp", now } });
				Emit(UserId(other), "friend.request.add", FriendData(me, now));
				return FriendData(other, now);
			});
			On("friend.accept", (c, p) =>
			{
				JObject me = Me(c), other = Other(c, p);
				if (Pending(me, "invitations", other) == null)
					throw new ServerException("requestNotFound");
				return MakeFriends(me, other);
			});
			On("friend.reject", (c, p) => DropRequest(Me(c), Other(c, p), "invitations"));
			On("friend.cancel", (c, p) => DropRequest(Me(c), Other(c, p), "requests"));
			On("friend.unfriend", (c, p) =>
			{
				JObject me = Me(c), other = Other(c, p);
				if (!IsFriend(me, other))
					throw new ServerException("notFriends");
				Unfriend(me, other);
				return true;
			});
			On("friend.block", (c, p) =>
			{
				JObject me = Me(c), other = Other(c, p);
				if (IsFriend(me, other))
					Unfriend(me, other);
				if (Pending(me, "requests", other) != null)
					DropRequest(me, other, "requests");
				if (Pending(me, "invitations", other) != null)
					DropRequest(me, other, "invitations");
				if (me["friends"]["blocking"] == null)
					me["friends"]["blocking"] = new JArray();
				((JArray)me["friends"]["blocking"]).Add(UserId(other));
				return true;
			});
			On("friend.getBonus", (c, p) =>
			{
				JObject me = Me(c);
				long today = Now() / 86400;
				if (Int(me["friends"], "bonusDay", -1) == today)
					return null;
				me["friends"]["bonusDay"] = today;
				int count = me["friends"]["friends"].Count();
				return GrantReward(me, new JObject { { "rp", 5 * Math.Min(count, 10) } });
			});
			On("friend.battleRequest", (c, p) =>
			{
				JObject me = Me(c), other = Other(c, p);
				if (!IsFriend(me, other))
					throw new ServerException("notFriends");
				string id = "fb" + NewId();
				friendBattles[id] = new JObject { { "from", UserId(me) }, { "to", UserId(other) }, { "accepted", false }, { "decks", new JObject() } };
				Emit(UserId(other), "friend.battle.request", new JObject { { "name", me["user"]["name"] }, { "userId", UserId(me) }, { "battleId", id } });
				return id;
			});
			On("friend.battleAccept", (c, p) =>
			{
				JObject battle = FriendBattle(c, p);
				if ((string)battle["to"] != c.ActorId)
					throw new ServerException("notInvited");
				battle["accepted"] = true;
				EmitBoth(battle, "friend.battle.accept", Str(p, "battleId"));
				return true;
			});
			On("friend.battleSetDeck", (c, p) =>
			{
				JObject battle = FriendBattle(c, p);
				if (!(bool)battle["accepted"])
					throw new ServerException("notAccepted");
				int deck = Int(p, "deckIndex", Int(p, "deckId"));
				if (!(bool)Deck(Me(c), deck)["isValid"])
					throw new ServerException("invalidDeck");
				battle["decks"][c.ActorId] = deck;
				if (battle["decks"][(string)battle["from"]] != null && battle["decks"][(string)battle["to"]] != null)
				{
					friendBattles.Remove(Str(p, "battleId"));
					CreateGame("friend", false, new List<Tuple<JObject, int>> {
						Tuple.Create(users[(string)battle["from"]], (int)battle["decks"][(string)battle["from"]]),
						Tuple.Create(users[(string)battle["to"]], (int)battle["decks"][(string)battle["to"]]) });
				}
				return true;
			});
			On("friend.battleCancel", (c, p) =>
			{
				JObject battle = FriendBattle(c, p);
				friendBattles.Remove(Str(p, "battleId"));
				EmitBoth(battle, "friend.battle.cancel", Str(p, "battleId"));
				return true;
			});
		}

		JObject Other(Connection c, JObject p)
		{
			JObject other = User(Str(p, "userId"));
			if (UserId(other) == c.ActorId)
				throw new ServerException("self");
			return other;
		}

		JObject FriendBattle(Connection c, JObject p)
		{
			Me(c);
			JObject battle;
			if (!friendBattles.TryGetValue(Str(p, "battleId") ?? "", out battle) || ((string)battle["from"] != c.ActorId && (string)battle["to"] != c.ActorId))
				throw new ServerException("battleNotFound");
			return battle;
		}

		void EmitBoth(JObject battle, string name, JToken data)
		{
			Emit((string)battle["from"], name, data);
			Emit((string)battle["to"], name, data);
		}

		static bool IsFriend(JObject me, JObject other)
		{
			return me["friends"]["friends"].Any(id => (string)id == UserId(other));
		}

		static bool Blocks(JObject user, JObject other)
		{
			return user["friends"]["blocking"] != null && user["friends"]["blocking"].Any(id => (string)id == UserId(other));
		}

		static JToken Pending(JObject user, string list, JObject other)
		{
			return user["friends"][list].FirstOrDefault(r => (string)r["userId"] == UserId(other));
		}

		JToken MakeFriends(JObject me, JObject other)
		{
			RemovePending(me, other);
			((JArray)me["friends"]["friends"]).Add(UserId(other));
			((JArray)other["friends"]["friends"]).Add(UserId(me));
			Emit(UserId(me), "friend.request.del", UserId(other));
			Emit(UserId(other), "friend.request.del", UserId(me));
			Emit(UserId(other), "friend.list.add", FriendData(me, Now()));
			Emit(UserId(me), "friend.list.add", FriendData(other, Now()));
			return FriendData(other, Now());
		}

		static void RemovePending(JObject a, JObject b)
		{
			foreach (string list in new[] { "requests", "invitations" })
			{
				JToken x = Pending(a, list, b), y = Pending(b, list, a);
				if (x != null) x.Remove();
				if (y != null) y.Remove();
			}
		}

		JToken DropRequest(JObject me, JObject other, string list)
		{
			if (Pending(me, list, other) == null)
				throw new ServerException("requestNotFound");
			RemovePending(me, other);
			Emit(UserId(me), "friend.request.del", UserId(other));
			Emit(UserId(other), "friend.request.del", UserId(me));
			return true;
		}

		void Unfriend(JObject me, JObject other)
		{
			me["friends"]["friends"].First(id => (string)id == UserId(other)).Remove();
			other["friends"]["friends"].First(id => (string)id == UserId(me)).Remove();
			Emit(UserId(me), "friend.list.del", UserId(other));
			Emit(UserId(other), "friend.list.del", UserId(me));
		}

		JObject FriendData(JObject user, long timestamp)
		{
			return new JObject { { "userId", UserId(user) }, { "name", user["user"]["name"] }, { "friendId", user["friends"]["friendId"] },
				{ "avatarId", user["user"]["avatarId"].ToString() }, { "rank", user["userStats"]["ap"]["rank"].ToString() },
				{ "lastLoginAt", (long?)user["_private"]["lastLoginAt"] ?? 0 }, { "timestamp", timestamp } };
		}

		JObject FriendDetail(JObject user)
		{
			JObject stats = (JObject)user["userStats"];
			JObject ranking = RankingStats(user);
			return new JObject { { "userId", UserId(user) }, { "friendId", user["friends"]["friendId"] }, { "name", user["user"]["name"] },
				{ "description", user["user"]["description"] }, { "lastLoginAt", (long?)user["_private"]["lastLoginAt"] ?? 0 },
				{ "avatarId", user["user"]["avatarId"].ToString() }, { "rank", stats["ap"]["rank"].ToString() }, { "ap", stats["ap"]["count"] },
				{ "rp", stats["rp"] }, { "highestRank", stats["ap"]["maxRank"] }, { "apRankPos", ranking["apRankPos"] },
				{ "consecutiveWin", stats["battleLog"]["consecutive"]["win"] }, { "score", user["stats"]["score"] },
				{ "totalBattleLog", stats["battleLog"]["total"].DeepClone() },
				{ "lastBattleLog", new JObject { { "win", stats["battleLog"]["lastGames"].Count(g => Str(g, "result") == "win") },
					{ "loss", stats["battleLog"]["lastGames"].Count(g => Str(g, "result") == "loss") } } } };
		}
	}
}
