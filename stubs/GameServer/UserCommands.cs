// Stands in for the game's server: the user.* commands (register, login, profile, version check,
// account-transfer sign-in) and the state a new user starts with.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		void AddUserCommands()
		{
			On("user.register", (c, p) => Register(Str(p["options"], "password") ?? "", (JObject)p["options"]));
			On("user.testRegister", (c, p) => Register("", (JObject)p["options"]));
			On("user.login", (c, p) =>
			{
				JObject user = User(Str(p, "userId"));
				if ((string)user["_private"]["password"] != (Str(p["options"], "password") ?? ""))
					throw new ServerException("invalidPassword");
				return SignIn(c, user);
			});
			On("user.testLogin", (c, p) => SignIn(c, User(Str(p, "userId"))));
			On("user.update", (c, p) =>
			{
				JObject user = (JObject)Me(c)["user"];
				JObject options = (JObject)p["options"] ?? new JObject();
				foreach (string key in new[] { "name", "description" })
				{
					string text = Str(options, key);
					if (text == null)
						continue;
					if (ContainsNgWord(text))
						throw new ServerException("NGWord");
					user[key] = text;
				}
				if (options["dateOfBirth"] != null)
				{
					DateTime dob;
					if (!DateTime.TryParse(Str(options, "dateOfBirth"), out dob))
						throw new ServerException("invalidDateOfBirth");
					user["dateOfBirth"] = dob.ToString("yyyy-MM-dd");
				}
				if (options["avatarId"] != null)
					user["avatarId"] = Int(options, "avatarId");
				return true;
			});
			On("user.clientNotifyAbs", (c, p) => { Me(c)["userStats"]["forceHoney"] = true; return true; });
			On("user.clientNotifyRel", (c, p) =>
			{
				JObject stats = (JObject)Me(c)["userStats"];
				stats["cheatRank"] = (int)stats["cheatRank"] + 1;
				return true;
			});
			On("user.isValidClientVersion", (c, p) => CompareVersions(Str(p, "version") ?? "", Str(Settings, "minClientVersion") ?? "0") >= 0);
			On("user.getStats", (c, p) => RankingStats(User(Str(p, "userId") ?? c.ActorId)));
			On("user.dorbetorLogin", (c, p) =>
			{
				JObject user = Me(c);
				string name = Str(p, "username"), password = Str(p, "password");
				if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password))
					throw new ServerException("invalidCredentials");
				JObject owner = users.Values.FirstOrDefault(u => Str(u["_private"], "dorbetorName") == name);
				if (owner != null && owner != user)
					throw new ServerException("usernameTaken");
				if (owner == user && Str(user["_private"], "dorbetorPassword") != password)
					throw new ServerException("invalidCredentials");
				if (p["check"] != null && (bool)p["check"])
					return true;
				user["_private"]["dorbetorName"] = name;
				user["_private"]["dorbetorPassword"] = password;
				user["user"]["hasDorbetorKey"] = true;
				return true;
			});
			On("user.dorbetorTakeover", (c, p) =>
			{
				string name = Str(p, "username");
				JObject user = users.Values.FirstOrDefault(u => name != null && Str(u["_private"], "dorbetorName") == name);
				if (user == null || Str(user["_private"], "dorbetorPassword") != Str(p, "password"))
					throw new ServerException("invalidCredentials");
				user["_private"]["password"] = Str(p, "newPassword") ?? "";
				return UserId(user);
			});
			On("user.testDorbetorCleanup", (c, p) =>
			{
				foreach (JObject u in users.Values.Where(u => Str(u["_private"], "dorbetorName") == Str(p, "username")))
				{
					u["_private"]["dorbetorName"] = null;
					u["user"]["hasDorbetorKey"] = false;
				}
				return true;
			});
		}

		JToken SignIn(Connection connection, JObject user)
		{
			connection.ActorId = UserId(user);
			user["_private"]["lastLoginAt"] = Now();
			ResetDailyMissions(user);
			Emit(connection, "session.set", new JObject { { "actorId", connection.ActorId }, { "key", NewId() } });
			return null;
		}

		static int CompareVersions(string a, string b)
		{
			string[] x = a.Split('.'), y = b.Split('.');
			for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
			{
				int m = 0, n = 0;
				if (i < x.Length) int.TryParse(x[i], out m);
				if (i < y.Length) int.TryParse(y[i], out n);
				if (m != n)
					return m.CompareTo(n);
			}
			return 0;
		}

		bool ContainsNgWord(string text)
		{
			JToken words = Static("ngWords");
			string lower = text.Normalize(System.Text.NormalizationForm.FormKC).ToLowerInvariant();
			return words != null && words.Children<JProperty>().Any(w => lower.Contains(((string)w.Value["text"]).ToLowerInvariant()));
		}

		JToken Register(string password, JObject options)
		{
			options = options ?? new JObject();
			string userId = "u" + NewId().PadLeft(6, '0');
			JObject starter = (JObject)Settings["starter"] ?? new JObject();
			var user = new JObject
			{
				{ "_private", new JObject { { "password", password } } },
				{ "user", new JObject {
					{ "userId", userId }, { "name", Str(options, "name") ?? "" }, { "description", Str(options, "description") ?? "" },
					{ "hasDorbetorKey", false }, { "dateOfBirth", "" }, { "avatarId", 1 },
					{ "iap", new JObject { { "spent", 0 }, { "monthId", DateTime.UtcNow.ToString("yyyyMM") } } } } },
				{ "userStats", new JObject {
					{ "userId", userId }, { "rp", options["rp"] != null ? Int(options, "rp") : Int(starter, "rp") }, { "stone", 0 },
					{ "forceHoney", false }, { "cheatRank", 0 },
					{ "ap", new JObject { { "rank", 1 }, { "count", 0 }, { "maxAp", 0 }, { "maxRank", 1 } } },
					{ "battleLog", new JObject {
						{ "lastGames", new JArray() },
						{ "consecutive", new JObject { { "win", 0 }, { "loss", 0 }, { "maxWin", 0 }, { "maxLoss", 0 } } },
						{ "total", new JObject { { "win", 0 }, { "loss", 0 } } } } },
					{ "ranking", new JObject {
						{ "ap", RankTriple(new JObject { { "count", 0 }, { "rankPos", 0 }, { "seasonId", "" } }) },
						{ "winLoss", RankTriple(new JObject { { "count", 0 }, { "rankPos", 0 }, { "timestamp", 0 } }) },
						{ "event", RankTriple(new JObject { { "name", "" }, { "rankPos", 0 } }) } } } } },
				{ "stats", new JObject {
					{ "userId", userId }, { "score", 0 },
					{ "grades", new JObject { { "S", 0 }, { "A+", 0 }, { "A-", 0 }, { "B+", 0 }, { "B-", 0 }, { "C+", 0 }, { "C-", 0 }, { "D", 0 } } },
					{ "goldFrames", new JObject() },
					{ "agents", new JObject() } } },
				{ "cardInventory", new JObject() },
				{ "userJokers", new JObject() },
				{ "decks", new JArray() },
				{ "items", new JObject { { "current", new JObject { { "gold", starter["gold"] != null ? starter["gold"].DeepClone() : new JObject() } } } } },
				{ "packs", new JObject { { "cardPack", new JArray() }, { "goldFrame", new JArray() }, { "rpPack", new JArray() } } },
				{ "tutorial", new JObject { { "lastCompletedStep", 0 }, { "receivedReward", false }, { "skipped", false } } },
				{ "userMissions", new JObject { { "normal", new JObject() }, { "daily", new JObject { { "lastResetAt", Now() }, { "missions", new JObject() } } } } },
				{ "friends", new JObject { { "friendId", NewFriendId() }, { "friends", new JArray() }, { "requests", new JArray() }, { "invitations", new JArray() } } },
				{ "replays", new JArray() },
				{ "claimedSeasons", new JArray() }
			};
			users[userId] = user;
			bool allCards = options["maxAllCards"] != null && (bool)options["maxAllCards"];
			JToken cardSource = allCards ? Static("cards") : starter["cards"];
			if (cardSource != null)
				foreach (JProperty card in ((JObject)cardSource).Properties())
					AddCards(user, int.Parse(card.Name), allCards ? 4 : (int)card.Value);
			bool allJokers = options["allJokers"] != null && (bool)options["allJokers"];
			foreach (JProperty joker in ((JObject)Static("jokers")).Properties())
				foreach (JProperty custom in ((JObject)joker.Value).Properties())
					if (allJokers || custom.Name == "0")
						GrantJoker(user, int.Parse(joker.Name), int.Parse(custom.Name));
			if (starter["packs"] != null)
				foreach (JToken pack in starter["packs"])
					GrantPack(user, (int)pack);
			if (starter["deck"] != null)
			{
				JObject deck = (JObject)starter["deck"].DeepClone();
				((JArray)user["decks"]).Add(deck);
				ValidateDeck(user, deck);
			}
			ResetDailyMissions(user);
			return userId;
		}

		/// <summary>A friend ID: nine digits, as the game shows them (3-3-3), unique among the users.</summary>
		string NewFriendId()
		{
			string id;
			do id = random.Next(100000000, 1000000000).ToString(); while (users.Values.Any(u => Str(u["friends"], "friendId") == id));
			return id;
		}

		static JObject RankTriple(JObject zero)
		{
			return new JObject { { "highest", zero.DeepClone() }, { "current", zero.DeepClone() }, { "last", zero.DeepClone() } };
		}

		void GrantJoker(JObject user, int jokerId, int customId)
		{
			JObject jokers = (JObject)user["userJokers"];
			if (jokers[jokerId.ToString()] == null)
				jokers[jokerId.ToString()] = new JObject { { "abilities", new JObject() } };
			JObject abilities = (JObject)jokers[jokerId.ToString()]["abilities"];
			if (abilities[customId.ToString()] == null)
				abilities[customId.ToString()] = new JObject { { "level", 1 }, { "exp", 0 }, { "battle", new JObject { { "win", 0 }, { "lose", 0 } } } };
		}

		void GrantPack(JObject user, int packId)
		{
			((JArray)user["packs"]["cardPack"]).Add(new JObject { { "id", packId }, { "timestamp", Now() }, { "isNew", true }, { "tenjou", false } });
		}

		/// <summary>Adds cards to the inventory (a new card is flagged "new").</summary>
		void AddCards(JObject user, int cardId, int count)
		{
			JObject inventory = (JObject)user["cardInventory"];
			JToken entry = inventory[cardId.ToString()];
			if (entry == null)
				inventory[cardId.ToString()] = new JObject { { "count", count }, { "status", "new" }, { "isGold", false },
					{ "isGoldEnabled", false }, { "isFavorite", false }, { "seen", false } };
			else
				entry["count"] = (int)entry["count"] + count;
		}

		int CardCount(JObject user, int cardId)
		{
			JToken entry = user["cardInventory"][cardId.ToString()];
			return entry == null ? 0 : (int)entry["count"];
		}

		JObject RankingStats(JObject user)
		{
			JObject stats = (JObject)user["userStats"];
			int ap = (int)stats["ap"]["count"];
			var ordered = users.Values.OrderByDescending(u => (int)u["userStats"]["ap"]["count"]).ToList();
			int pos = ordered.IndexOf(user) + 1;
			return new JObject { { "ap", ap }, { "apRankPercentage", 100f * pos / ordered.Count }, { "apRankPos", pos },
				{ "highestRankId", stats["ap"]["maxRank"] }, { "rankId", stats["ap"]["rank"] }, { "rp", stats["rp"] } };
		}
	}
}
