// Stands in for the game's server: ranking.* (AP, win/loss, card and joker rankings computed from all
// users' state), dob.* (card/joker usage points), rewards.claimApRanking (once per season) and the
// apRankingHistories / apRankingHistory topics.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		const int StatusSame = 2;

		void AddRankingCommands()
		{
			On("ranking.getRankingByRange", (c, p) =>
			{
				JArray list = Ranking(Str(p, "type") ?? "ap", users.Values);
				int offset = Math.Max(0, Int(p, "offset")), limit = Int(p, "limit", 100);
				return new JArray(list.Skip(offset).Take(limit));
			});
			On("ranking.getFriendsRanking", (c, p) =>
			{
				JObject me = Me(c);
				var circle = new List<JObject> { me };
				circle.AddRange(me["friends"]["friends"].Select(f => users[(string)f]));
				return Ranking(Str(p, "type") ?? "ap", circle);
			});
			On("ranking.getSeasonRewards", (c, p) => new JArray(EndedSeasons().Select(id => SeasonReward(Me(c), id, false))));
			On("rewards.claimApRanking", (c, p) =>
			{
				JObject user = Me(c);
				// The season just ended; its reward is granted once, later claims answer without a reward.
				string season = EndedSeasons().LastOrDefault();
				if (season == null)
					throw new ServerException("noSeason");
				bool claimed = user["claimedSeasons"].Any(s => (string)s == season);
				if (!claimed)
					((JArray)user["claimedSeasons"]).Add(season);
				return SeasonReward(user, season, !claimed);
			});
			On("dob.getCardsDop", (c, p) =>
			{
				Dictionary<int, int> points = CardPoints();
				var result = new JObject();
				foreach (JToken id in p["cardIds"] ?? new JArray())
					result[id.ToString()] = Dop(points.ContainsKey((int)id) ? points[(int)id] : 0);
				return result;
			});
			On("dob.getJokersJop", (c, p) =>
			{
				Dictionary<string, int> points = JokerPoints();
				var result = new JObject();
				foreach (JToken id in p["jokerIds"] ?? new JArray())
				{
					var customs = new JObject();
					JToken joker = Static("jokers")[id.ToString()];
					if (joker != null)
						foreach (JProperty custom in ((JObject)joker).Properties())
						{
							int point;
							points.TryGetValue(id + "." + custom.Name, out point);
							customs[custom.Name] = Dop(point);
						}
					result[id.ToString()] = customs;
				}
				return result;
			});
			On("dob.getByDop", (c, p) =>
			{
				var result = new JObject();
				foreach (JToken entry in Ranking("card", users.Values).Where(e => (int)e["dop"] == Int(p, "dop")))
					result[entry["cardId"].ToString()] = entry;
				return result;
			});
			On("dob.getByJop", (c, p) =>
			{
				var result = new JObject();
				foreach (JToken entry in Ranking("joker", users.Values).Where(e => (int)e["jop"] == Int(p, "jop")))
					result[entry["jokerId"] + "." + entry["customId"]] = entry;
				return result;
			});
		}

		/// <summary>The AP seasons of ranking-ap-schedule in start order.</summary>
		List<JToken> Seasons()
		{
			return ((JObject)Static("ranking-ap-schedule")).PropertyValues().OrderBy(t => (double)t["startAt"]).ToList();
		}

		/// <summary>Ids of the seasons that have ended (the next one has started).</summary>
		List<string> EndedSeasons()
		{
			List<JToken> seasons = Seasons();
			var ended = new List<string>();
			for (int i = 0; i + 1 < seasons.Count && (double)seasons[i + 1]["startAt"] <= Now(); i++)
				ended.Add(seasons[i]["id"].ToString());
			return ended;
		}

		JObject apRankingHistory
		{
			get
			{
				var result = new JObject();
				foreach (string season in EndedSeasons())
					result[season] = new JObject { { "list", Ranking("ap", users.Values) } };
				return result;
			}
		}

		JArray Ranking(string type, IEnumerable<JObject> pool)
		{
			var list = new JArray();
			switch (type)
			{
				case "card":
				{
					Dictionary<int, int> points = CardPoints();
					int pos = 0;
					foreach (var pair in points.OrderByDescending(q => q.Value).ThenBy(q => q.Key))
						list.Add(new JObject { { "cardId", pair.Key }, { "dop", Dop(pair.Value) }, { "point", pair.Value },
							{ "rankPos", ++pos }, { "rpFluctuation", 0 }, { "status", StatusSame } });
					return list;
				}
				case "joker":
				{
					int pos = 0;
					foreach (var pair in JokerPoints().OrderByDescending(q => q.Value).ThenBy(q => q.Key))
					{
						string[] key = pair.Key.Split('.');
						list.Add(new JObject { { "jokerId", int.Parse(key[0]) }, { "customId", int.Parse(key[1]) }, { "jop", Dop(pair.Value) },
							{ "point", pair.Value }, { "rankPos", ++pos }, { "status", StatusSame } });
					}
					return list;
				}
			}
			bool winLoss = type == "winLoss";
			List<JObject> ordered = pool.Distinct().OrderByDescending(u => winLoss ? (int)u["userStats"]["battleLog"]["total"]["win"] : (int)u["userStats"]["ap"]["count"])
				.ThenBy(u => UserId(u)).ToList();
			for (int i = 0; i < ordered.Count; i++)
			{
				JObject stats = (JObject)ordered[i]["userStats"];
				var entry = new JObject { { "userId", UserId(ordered[i]) }, { "name", ordered[i]["user"]["name"] }, { "avatarId", ordered[i]["user"]["avatarId"] },
					{ "ap", stats["ap"]["count"] }, { "percentage", 100f * (i + 1) / ordered.Count }, { "rankId", stats["ap"]["rank"] },
					{ "rankPos", i + 1 }, { "status", StatusSame } };
				if (winLoss)
					entry["win"] = stats["battleLog"]["total"]["win"];
				list.Add(entry);
			}
			return list;
		}

		/// <summary>Usage points of each card: copies in every user's decks.</summary>
		Dictionary<int, int> CardPoints()
		{
			var points = new Dictionary<int, int>();
			foreach (JProperty card in ((JObject)Static("cards")).Properties())
				points[int.Parse(card.Name)] = 0;
			foreach (JObject user in users.Values)
				foreach (JToken deck in user["decks"])
					foreach (JProperty entry in ((JObject)deck["cards"]).Properties())
					{
						int id = int.Parse(entry.Name) % 10000;
						if (points.ContainsKey(id))
							points[id] += (int)entry.Value;
					}
			return points;
		}

		Dictionary<string, int> JokerPoints()
		{
			var points = new Dictionary<string, int>();
			foreach (JProperty joker in ((JObject)Static("jokers")).Properties())
				foreach (JProperty custom in ((JObject)joker.Value).Properties())
					points[joker.Name + "." + custom.Name] = 0;
			foreach (JObject user in users.Values)
				foreach (JToken deck in user["decks"])
				{
					string key = deck["jokerId"] + "." + deck["customId"];
					if (points.ContainsKey(key))
						points[key]++;
				}
			return points;
		}

		/// <summary>The dob tier of a point count: index of the highest dob-rank whose minPoint it reaches.</summary>
		int Dop(int point)
		{
			List<int> mins = ((JObject)Static("dob-rank")).PropertyValues().Select(r => Int(r, "minPoint")).OrderBy(m => m).ToList();
			return Math.Max(0, mins.Count(m => point >= m) - 1);
		}

		string DobRankOf(JToken deck)
		{
			int point = 0;
			Dictionary<int, int> points = CardPoints();
			foreach (JProperty entry in ((JObject)deck["cards"]).Properties())
			{
				int id = int.Parse(entry.Name) % 10000;
				point += points.ContainsKey(id) ? points[id] : 0;
			}
			List<JToken> ranks = ((JObject)Static("dob-rank")).PropertyValues().OrderBy(r => Int(r, "minPoint")).ToList();
			return (string)ranks[Math.Min(ranks.Count - 1, Dop(point / 40))]["id"];
		}

		/// <summary>A season's reward by the user's AP rank ({info, rewards}); rewards is null unless granted now.</summary>
		JObject SeasonReward(JObject user, string season, bool grant)
		{
			JArray ranking = Ranking("ap", users.Values);
			JToken me = ranking.First(e => (string)e["userId"] == UserId(user));
			List<JToken> seasons = Seasons();
			int index = seasons.FindIndex(t => t["id"].ToString() == season);
			JToken schedule = seasons[index];
			double end = index + 1 < seasons.Count ? (double)seasons[index + 1]["startAt"] : (double)schedule["startAt"];
			int rankId = (int)user["userStats"]["ap"]["rank"];
			var reward = new JObject { { "rp", 50 * rankId }, { "packs", new JObject { { "cardPacks", new JArray(1) } } }, { "items", new JArray() } };
			JToken names = schedule["name"];
			var info = new JObject { { "backgroundId", Int(schedule, "backgroundId") },
				{ "name", Str(names, "ja") ?? Str(names, "en") ?? season }, { "currentAp", me["ap"] },
				{ "currentApRankPos", me["rankPos"] }, { "rewardRankId", rankId },
				{ "startAt", schedule["startAt"] }, { "endAt", end }, { "remainingTime", Math.Max(0, end - Now()) } };
			return new JObject { { "info", info }, { "rewards", grant ? GrantReward(user, reward) : null } };
		}
	}
}
