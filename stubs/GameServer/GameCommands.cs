// Stands in for the game's server: game.* (CPU games, accept, message relay, ping/pong, no-contest,
// result confirmation with AP / joker growth, scores) and replay.* (the recorded history of finished games).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		const string CpuId = "cpu";
		const int LastGamesKept = 20;
		// gameId -> {public: the game.created payload, players: [userId], accepted, confirmed, finished, room}
		readonly Dictionary<string, JObject> games = new Dictionary<string, JObject>();
		readonly List<JObject> replays = new List<JObject>();

		void AddGameCommands()
		{
			// Replays of games played before, from the data set.
			if (Settings["replays"] != null)
				replays.AddRange(Settings["replays"].Select(r => (JObject)r.DeepClone()));
			On("game.startCpuGame", (c, p) =>
			{
				JObject user = Me(c);
				CreateGame("casual", true, new List<Tuple<JObject, int>> { Tuple.Create(user, Int(p, "deckId")) });
				return null;
			});
			On("game.accept", (c, p) =>
			{
				JObject game = MyGame(c, p);
				JArray accepted = (JArray)game["accepted"];
				if (!accepted.Any(a => (string)a == c.ActorId))
					accepted.Add(c.ActorId);
				foreach (string player in Humans(game))
					Emit(player, "game.accepted", new JObject { { "gameId", Str(p, "gameId") }, { "userId", c.ActorId } });
				return null;
			});
			On("game.sendMessage", (c, p) => Relay(c, p, "game.message", new JObject { { "gameId", Str(p, "gameId") }, { "message", p["message"] } }));
			On("game.ping", (c, p) => Relay(c, p, "ping", new JObject { { "gameId", Str(p, "gameId") } }));
			On("game.pong", (c, p) => Relay(c, p, "pong", new JObject { { "gameId", Str(p, "gameId") } }));
			On("game.noContest", (c, p) =>
			{
				JObject game = MyGame(c, p);
				game["finished"] = true;
				foreach (string player in Humans(game))
					Emit(player, "game.noContest", new JObject { { "gameId", Str(p, "gameId") }, { "userId", c.ActorId }, { "reason", Int(p, "reason") } });
				return null;
			});
			On("game.confirmResult", (c, p) => ConfirmResult(c, p));
			On("game.submitScores", (c, p) =>
			{
				JObject user = Me(c);
				JObject game = MyGame(c, p);
				JObject data = p["scoresData"] as JObject ?? new JObject();
				if (game["scored"].Any(s => (string)s == c.ActorId))
					throw new ServerException("alreadySubmitted");
				string grade = Str(data, "grade");
				JObject stats = (JObject)user["stats"];
				if (grade == null || stats["grades"][grade] == null || Int(data, "score", -1) < 0)
					throw new ServerException("invalidScore");
				((JArray)game["scored"]).Add(c.ActorId);
				stats["score"] = (int)stats["score"] + Int(data, "score");
				stats["grades"][grade] = (int)stats["grades"][grade] + 1;
				return true;
			});
			On("replay.getPlayer", (c, p) =>
			{
				string userId = Str(p, "userId") ?? c.ActorId;
				JObject replay = replays.LastOrDefault(r => r["game"]["players"].Any(pl => (string)pl["id"] == userId));
				if (replay == null)
					throw new ServerException("replayNotFound");
				return replay;
			});
			On("replay.getRankingList", (c, p) =>
			{
				var list = new JArray();
				int pos = 0;
				foreach (JObject replay in RankedReplays())
					list.Add(new JObject { { "clientVersion", replay["clientVersion"] }, { "rankPos", ++pos }, { "replayId", replay["game"]["id"] },
						{ "rounds", replay["rounds"] }, { "players", new JArray(replay["game"]["players"].Select(pl => new JObject {
							{ "userId", pl["id"] }, { "avatarId", Int(pl, "avatarId") }, { "name", pl["name"] }, { "isWon", pl["result"]["won"] },
							{ "dobRank", pl["deck"]["dobRank"] }, { "cards", pl["deck"]["cards"] }, { "goldCards", pl["goldCards"] } })) } });
				return list;
			});
			On("replay.getRankingReplay", (c, p) =>
			{
				JObject replay = replays.FirstOrDefault(r => (string)r["game"]["id"] == Str(p, "replayId"));
				if (replay == null)
					throw new ServerException("replayNotFound");
				return replay;
			});
		}

		/// <summary>Replays of finished games, the highest-AP players first.</summary>
		IEnumerable<JObject> RankedReplays()
		{
			return replays.OrderByDescending(r => r["game"]["players"].Max(pl => Int(pl["stats"], "ap")));
		}

		JObject MyGame(Connection c, JObject p)
		{
			Me(c);
			JObject game;
			if (!games.TryGetValue(Str(p, "gameId") ?? "", out game) || !Humans(game).Contains(c.ActorId))
				throw new ServerException("gameNotFound");
			return game;
		}

		static List<string> Humans(JObject game)
		{
			return game["players"].Select(t => (string)t).Where(id => id != CpuId).ToList();
		}

		JToken Relay(Connection c, JObject p, string name, JObject data)
		{
			JObject game = MyGame(c, p);
			if ((bool)game["finished"])
				throw new ServerException("gameFinished");
			foreach (string player in Humans(game).Where(id => id != c.ActorId))
				Emit(player, name, data);
			return null;
		}

		/// <summary>A new game between the given players (user, deck index); a CPU joins when isCpu. Raises game.created to each player.</summary>
		JObject CreateGame(string type, bool isCpu, List<Tuple<JObject, int>> players)
		{
			string id = "";
			while (id.Length < 16)
				id += random.Next(10).ToString();
			if (id[0] == '0')
				id = "1" + id.Substring(1);
			var data = new JArray(players.Select(pl => PlayerData(pl.Item1, pl.Item2)));
			if (isCpu)
				data.Add(CpuPlayer());
			var created = new JObject { { "id", id }, { "type", type }, { "isCpu", isCpu }, { "players", data } };
			var game = new JObject { { "public", created }, { "type", type }, { "isCpu", isCpu },
				{ "players", new JArray(data.Select(pl => pl["id"])) }, { "accepted", new JArray() }, { "confirmed", new JObject() },
				{ "scored", new JArray() }, { "finished", false }, { "createdAt", Now() } };
			games[id] = game;
			foreach (string player in Humans(game))
				Emit(player, "game.created", created);
			return game;
		}

		JObject PlayerData(JObject user, int deckIndex)
		{
			JObject deck = Deck(user, deckIndex);
			if (!(bool)deck["isValid"])
				throw new ServerException("invalidDeck");
			JObject stats = (JObject)user["userStats"];
			var gold = ((JObject)user["cardInventory"]).Properties().Where(q => (bool)q.Value["isGold"] && (bool)q.Value["isGoldEnabled"]).Select(q => int.Parse(q.Name));
			JToken joker = user["userJokers"][deck["jokerId"].ToString()]["abilities"][deck["customId"].ToString()];
			int wins = (int)stats["battleLog"]["total"]["win"], total = wins + (int)stats["battleLog"]["total"]["loss"];
			var last = stats["battleLog"]["lastGames"];
			return new JObject {
				{ "id", UserId(user) }, { "avatarId", user["user"]["avatarId"].ToString() }, { "name", user["user"]["name"] },
				{ "stats", new JObject { { "ap", stats["ap"]["count"] }, { "rank", stats["ap"]["rank"] }, { "consecutiveWin", stats["battleLog"]["consecutive"]["win"] },
					{ "battleLog", new JObject { { "totalWin", wins }, { "totalCount", total },
						{ "latestWin", last.Count(g => (string)g["result"] == "win") }, { "latestCount", last.Count() } } },
					{ "ranking", new JObject { { "current", stats["ap"]["count"] }, { "highest", stats["ap"]["maxAp"] } } } } },
				{ "deck", new JObject { { "name", deck["name"] }, { "jokerId", deck["jokerId"] }, { "customId", deck["customId"] },
					{ "cards", deck["cards"].DeepClone() }, { "isValid", deck["isValid"] }, { "dobRank", DobRankOf(deck) } } },
				{ "goldCards", new JArray(gold) }, { "jokerId", deck["jokerId"] }, { "customId", deck["customId"] }, { "jokerLevel", joker["level"] } };
		}

		JObject CpuPlayer()
		{
			var cards = new JObject();
			for (int i = 1; i <= 10; i++)
				cards[i.ToString()] = 4;
			int joker = 1 + random.Next(7);
			return new JObject {
				{ "id", CpuId }, { "avatarId", "1" }, { "name", "CPU" },
				{ "stats", new JObject { { "ap", 0 }, { "rank", 1 }, { "consecutiveWin", 0 },
					{ "battleLog", new JObject { { "totalWin", 0 }, { "totalCount", 0 }, { "latestWin", 0 }, { "latestCount", 0 } } },
					{ "ranking", new JObject { { "current", 0 }, { "highest", 0 } } } } },
				{ "deck", new JObject { { "name", "CPU Deck" }, { "jokerId", joker }, { "customId", 0 }, { "cards", cards }, { "isValid", true }, { "dobRank", "C" } } },
				{ "goldCards", new JArray() }, { "jokerId", joker }, { "customId", 0 }, { "jokerLevel", 1 } };
		}

		JToken ConfirmResult(Connection c, JObject p)
		{
			JObject user = Me(c);
			JObject game = MyGame(c, p);
			JObject confirmed = (JObject)game["confirmed"];
			if (confirmed[c.ActorId] != null)
				return confirmed[c.ActorId]["result"];
			JObject data = p["clientGameData"] as JObject ?? new JObject();
			// Both sides report; a claim of victory counts only when the player does not also report the opponent's.
			bool won = Bool(data, "iWon") && !Bool(data, "opponentWon");
			JToken other = confirmed.Properties().Select(q => q.Value).FirstOrDefault();
			if (other != null && (bool)other["result"]["won"] == won)
				won = false;
			string type = (string)game["type"];
			JObject stats = (JObject)user["userStats"];
			JToken me = game["public"]["players"].First(pl => (string)pl["id"] == c.ActorId);
			JToken opponent = game["public"]["players"].First(pl => (string)pl["id"] != c.ActorId);

			// Battle log and streaks.
			JObject consecutive = (JObject)stats["battleLog"]["consecutive"];
			consecutive["win"] = won ? (int)consecutive["win"] + 1 : 0;
			consecutive["loss"] = won ? 0 : (int)consecutive["loss"] + 1;
			consecutive["maxWin"] = Math.Max((int)consecutive["maxWin"], (int)consecutive["win"]);
			consecutive["maxLoss"] = Math.Max((int)consecutive["maxLoss"], (int)consecutive["loss"]);
			JObject total = (JObject)stats["battleLog"]["total"];
			total[won ? "win" : "loss"] = (int)total[won ? "win" : "loss"] + 1;
			JArray lastGames = (JArray)stats["battleLog"]["lastGames"];
			lastGames.Insert(0, new JObject { { "timestamp", Now() }, { "type", type }, { "opponentName", opponent["name"] },
				{ "opponentId", opponent["id"] }, { "result", won ? "win" : "loss" }, { "isCpu", game["isCpu"] } });
			while (lastGames.Count > LastGamesKept)
				lastGames.RemoveAt(lastGames.Count - 1);

			// AP: ranked games only, by the rank table (win, lose, streak bonus, floor).
			int apFrom = (int)stats["ap"]["count"], rankFrom = (int)stats["ap"]["rank"], apTo = apFrom, bonus = 0;
			if (type == "ranked")
			{
				JToken rank = Static("agentRanks")[rankFrom.ToString()];
				if (won)
				{
					bonus = (int)consecutive["win"] >= 3 ? Int(rank, "streakBonusAp") : 0;
					apTo = apFrom + Int(rank, "win") + bonus;
				}
				else
					apTo = Math.Max(Int(rank, "minApLimit"), apFrom - Int(rank, "lose"));
			}
			int rankTo = RankOf(apTo);
			stats["ap"]["count"] = apTo;
			stats["ap"]["rank"] = rankTo;
			stats["ap"]["maxAp"] = Math.Max((int)stats["ap"]["maxAp"], apTo);
			stats["ap"]["maxRank"] = Math.Max((int)stats["ap"]["maxRank"], rankTo);
			stats["ranking"]["ap"]["current"]["count"] = apTo;
			stats["ranking"]["winLoss"]["current"]["count"] = total["win"];

			// Joker experience and level from the joker's level table.
			string jokerId = me["jokerId"].ToString(), customId = me["customId"].ToString();
			JObject joker = (JObject)user["userJokers"][jokerId]["abilities"][customId];
			int levelFrom = (int)joker["level"], expFrom = (int)joker["exp"], expTo = expFrom + (won ? 20 : 10);
			JToken levels = Static("jokers")[jokerId][customId]["level"];
			int levelTo = Math.Max(levelFrom, Math.Min(10, levels.Count(l => expTo >= (int)l)));
			joker["exp"] = expTo;
			joker["level"] = levelTo;
			joker["battle"][won ? "win" : "lose"] = (int)joker["battle"][won ? "win" : "lose"] + 1;
			JObject agents = (JObject)user["stats"]["agents"];
			if (agents[jokerId] == null)
				agents[jokerId] = new JObject { { "usage", 0 }, { "win", 0 } };
			agents[jokerId]["usage"] = (int)agents[jokerId]["usage"] + 1;
			if (won)
				agents[jokerId]["win"] = (int)agents[jokerId]["win"] + 1;

			var result = new JObject { { "won", won },
				{ "ap", new JObject { { "count", new JArray(apFrom, apTo) }, { "rank", new JArray(rankFrom, rankTo) }, { "dobBonus", 0 },
					{ "friendBonus", 0 }, { "consecutiveWinBonus", bonus } } },
				{ "joker", new JObject { { "level", new JArray(levelFrom, levelTo) }, { "exp", new JArray(expFrom, expTo) } } } };
			if (won)
				result["reward"] = GrantReward(user, new JObject { { "rp", 10 } });
			if (type == "room" && confirmed.Count == 0)
				RoomGameFinished(game, c.ActorId, won);
			confirmed[c.ActorId] = new JObject { { "result", result }, { "data", data } };
			if (confirmed.Count >= Humans(game).Count)
				RecordReplay(game);
			return result;
		}

		int RankOf(int ap)
		{
			int rank = 1;
			foreach (JToken r in ((JObject)Static("agentRanks")).PropertyValues())
				if (ap >= Int(r, "minAp"))
					rank = Math.Max(rank, Int(r, "id"));
			return rank;
		}

		/// <summary>Keeps the finished game with the first reporter's history for replay.*.</summary>
		void RecordReplay(JObject game)
		{
			game["finished"] = true;
			JObject first = (JObject)((JObject)game["confirmed"]).Properties().First().Value;
			JObject created = (JObject)game["public"].DeepClone();
			foreach (JObject player in created["players"])
			{
				JToken mine = game["confirmed"][(string)player["id"]];
				bool won = mine != null ? (bool)mine["result"]["won"] : !(bool)first["result"]["won"];
				player["result"] = mine != null ? mine["result"].DeepClone() : new JObject { { "won", won } };
			}
			created["createdAt"] = game["createdAt"];
			replays.Add(new JObject { { "game", created }, { "history", first["data"]["history"] ?? new JArray() },
				{ "clientVersion", Str(first["data"], "clientVersion") ?? "" }, { "rounds", Int(first["data"], "rounds") } });
		}
	}
}
