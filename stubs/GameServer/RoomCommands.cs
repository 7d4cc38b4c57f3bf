// Stands in for the game's server: room.* — a private room for two: create, join, ready, deck choice,
// kick, leave, ping/pong; when both players have chosen a deck a "room" game starts (game.created).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		// roomId -> {hostUserId, players:[userId], ready:{userId:bool}, decks:{userId:deckId}, gameRounds, hostWonCount}
		readonly Dictionary<string, JObject> rooms = new Dictionary<string, JObject>();

		void AddRoomCommands()
		{
			On("room.create", (c, p) =>
			{
				Me(c);
				LeaveAllRooms(c.ActorId);
				string id;
				do id = random.Next(100000, 1000000).ToString(); while (rooms.ContainsKey(id));
				rooms[id] = new JObject { { "hostUserId", c.ActorId }, { "players", new JArray(c.ActorId) }, { "ready", new JObject() },
					{ "decks", new JObject() }, { "gameRounds", 0 }, { "hostWonCount", 0 } };
				return RoomJoined(id, c.ActorId);
			});
			On("room.join", (c, p) =>
			{
				Me(c);
				string id = Str(p, "roomId") ?? "";
				JObject room;
				if (!rooms.TryGetValue(id, out room))
					throw new ServerException("invalidRoomId");
				if (!RoomPlayers(room).Contains(c.ActorId))
				{
					if (RoomPlayers(room).Count >= 2)
						throw new ServerException("roomFull");
					LeaveAllRooms(c.ActorId);
					((JArray)room["players"]).Add(c.ActorId);
				}
				JObject joined = RoomJoined(id, c.ActorId);
				EmitRoom(room, "room.join", joined, c.ActorId);
				return joined;
			});
			On("room.leave", (c, p) => { Leave(MyRoom(c, p), Str(p, "roomId"), c.ActorId); return true; });
			On("room.kick", (c, p) =>
			{
				JObject room = MyRoom(c, p);
				string target = Str(p, "userId");
				if ((string)room["hostUserId"] != c.ActorId)
					throw new ServerException("notHost");
				if (target == c.ActorId || !RoomPlayers(room).Contains(target))
					throw new ServerException("notInRoom");
				Emit(target, "room.kick", new JObject { { "roomId", Str(p, "roomId") } });
				Leave(room, Str(p, "roomId"), target);
				return true;
			});
			On("room.ping", (c, p) =>
			{
				EmitRoom(MyRoom(c, p), "room.ping", new JObject { { "roomId", Str(p, "roomId") }, { "userId", c.ActorId } }, c.ActorId);
				return true;
			});
			On("room.pong", (c, p) =>
			{
				JObject room = MyRoom(c, p);
				if (RoomPlayers(room).Contains(Str(p, "userId")))
					Emit(Str(p, "userId"), "room.pong", new JObject { { "roomId", Str(p, "roomId") }, { "userId", c.ActorId } });
				return true;
			});
			On("room.setPlayerStatus", (c, p) =>
			{
				JObject room = MyRoom(c, p);
				bool ready = Bool(p, "readyStatus");
				room["ready"][c.ActorId] = ready;
				var args = new JObject { { "roomId", Str(p, "roomId") }, { "userId", c.ActorId }, { "readyStatus", ready } };
				EmitRoom(room, "room.playerReady", args, null);
				// Both ready: deck selection starts.
				if (RoomPlayers(room).Count == 2 && RoomPlayers(room).All(u => Bool(room["ready"], u)))
				{
					room["decks"] = new JObject();
					EmitRoom(room, "room.selectDeckId", new JObject { { "roomId", Str(p, "roomId") } }, null);
				}
				return true;
			});
			On("room.setDeckId", (c, p) =>
			{
				JObject room = MyRoom(c, p);
				int deckId = Int(p, "deckId");
				if (!(bool)Deck(Me(c), deckId)["isValid"])
					throw new ServerException("invalidDeck");
				room["decks"][c.ActorId] = deckId;
				List<string> players = RoomPlayers(room);
				if (players.Count == 2 && players.All(u => room["decks"][u] != null))
				{
					string host = (string)room["hostUserId"];
					string guest = players.First(u => u != host);
					JObject game = CreateGame("room", false, new List<Tuple<JObject, int>> {
						Tuple.Create(users[host], (int)room["decks"][host]), Tuple.Create(users[guest], (int)room["decks"][guest]) });
					game["room"] = Str(p, "roomId");
					room["ready"] = new JObject();
					room["decks"] = new JObject();
				}
				return true;
			});
			On("room.cancelDeckSelection", (c, p) =>
			{
				JObject room = MyRoom(c, p);
				room["ready"] = new JObject();
				room["decks"] = new JObject();
				EmitRoom(room, "room.cancelDeckSelection", new JObject { { "roomId", Str(p, "roomId") } }, null);
				return true;
			});
		}

		static List<string> RoomPlayers(JObject room)
		{
			return room["players"].Select(t => (string)t).ToList();
		}

		JObject MyRoom(Connection c, JObject p)
		{
			Me(c);
			JObject room;
			if (!rooms.TryGetValue(Str(p, "roomId") ?? "", out room) || !RoomPlayers(room).Contains(c.ActorId))
				throw new ServerException("invalidRoomId");
			return room;
		}

		void EmitRoom(JObject room, string name, JToken data, string except)
		{
			foreach (string player in RoomPlayers(room).Where(u => u != except))
				Emit(player, name, data);
		}

		JObject RoomJoined(string id, string userId)
		{
			JObject room = rooms[id];
			var info = new JObject();
			foreach (string player in RoomPlayers(room))
			{
				JObject u = users[player];
				info[player] = new JObject { { "userId", player }, { "name", u["user"]["name"] }, { "avatarId", u["user"]["avatarId"].ToString() },
					{ "rankId", u["userStats"]["ap"]["rank"] }, { "readyStatus", Bool(room["ready"], player) } };
			}
			return new JObject { { "roomId", id }, { "userId", userId }, { "hostUserId", room["hostUserId"] }, { "gameRounds", room["gameRounds"] },
				{ "hostWonCount", room["hostWonCount"] }, { "playersInfo", info } };
		}

		/// <summary>A guest leaving is told to the host (room.leave); the host leaving closes the room (room.allLeave).</summary>
		void Leave(JObject room, string id, string userId)
		{
			if ((string)room["hostUserId"] == userId)
			{
				rooms.Remove(id);
				EmitRoom(room, "room.allLeave", new JObject { { "roomId", id } }, userId);
				return;
			}
			room["players"].First(t => (string)t == userId).Remove();
			((JObject)room["ready"]).Remove(userId);
			((JObject)room["decks"]).Remove(userId);
			EmitRoom(room, "room.leave", new JObject { { "roomId", id }, { "userId", userId } }, null);
		}

		void LeaveAllRooms(string userId)
		{
			foreach (var pair in rooms.Where(r => RoomPlayers(r.Value).Contains(userId)).ToList())
				Leave(pair.Value, pair.Key, userId);
		}

		/// <summary>After a room game, the first confirmed result updates the room's score (room.stats to both).</summary>
		void RoomGameFinished(JObject game, string userId, bool won)
		{
			JObject room;
			string id = Str(game, "room");
			if (id == null || !rooms.TryGetValue(id, out room))
				return;
			bool hostWon = (string)room["hostUserId"] == userId ? won : !won;
			room["gameRounds"] = (int)room["gameRounds"] + 1;
			if (hostWon)
				room["hostWonCount"] = (int)room["hostWonCount"] + 1;
			EmitRoom(room, "room.stats", new JObject { { "roomId", id }, { "players", room["players"].DeepClone() },
				{ "gameRounds", room["gameRounds"] }, { "hostWonCount", room["hostWonCount"] } }, null);
		}
	}
}
