// Stands in for the game's server: matchMaking.* — two users queued for the same type meet in one game
// (game.created to both, the first queued is the master); rankedcpu gives a ranked game against the CPU.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		// waiting players in queue order: {userId, type, deckId}
		readonly List<JObject> matchQueue = new List<JObject>();

		void AddMatchMakingCommands()
		{
			On("matchMaking.queue", (c, p) =>
			{
				JObject user = Me(c);
				string type = Str(p, "type") ?? "casual";
				int deckId = Int(p, "deckId");
				if (!(bool)Deck(user, deckId)["isValid"])
					throw new ServerException("invalidDeck");
				matchQueue.RemoveAll(q => (string)q["userId"] == c.ActorId);
				JObject waiting = matchQueue.FirstOrDefault(q => (string)q["type"] == type);
				if (waiting != null)
				{
					matchQueue.Remove(waiting);
					CreateGame(type, false, new List<Tuple<JObject, int>> {
						Tuple.Create(users[(string)waiting["userId"]], (int)waiting["deckId"]), Tuple.Create(user, deckId) });
				}
				else
					matchQueue.Add(new JObject { { "userId", c.ActorId }, { "type", type }, { "deckId", deckId } });
				return MatchingResult(user, false);
			});
			On("matchMaking.rankedcpu", (c, p) =>
			{
				JObject user = Me(c);
				matchQueue.RemoveAll(q => (string)q["userId"] == c.ActorId);
				CreateGame("ranked", true, new List<Tuple<JObject, int>> { Tuple.Create(user, Int(p, "deckId")) });
				return MatchingResult(user, true);
			});
			On("matchMaking.expand", (c, p) =>
			{
				Me(c);
				if (!matchQueue.Any(q => (string)q["userId"] == c.ActorId))
					throw new ServerException("notQueued");
				return null;
			});
			On("matchMaking.cancel", (c, p) =>
			{
				Me(c);
				matchQueue.RemoveAll(q => (string)q["userId"] == c.ActorId);
				return null;
			});
		}

		JObject MatchingResult(JObject user, bool isCpu)
		{
			JToken rank = Static("agentRanks")[user["userStats"]["ap"]["rank"].ToString()];
			int waitTime = rank == null ? 10 : Int(rank["matching"], "waitTime", 10);
			return new JObject { { "isCpu", isCpu }, { "behavior", new JObject { { "group", "A" },
				{ "expansion", new JObject { { "waitTime", waitTime }, { "groups", new JArray("B") } } } } } };
		}
	}
}
