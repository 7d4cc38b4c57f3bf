// Stands in for the game's server: card.* for the client's CardModule (favourite, gold frame on/off,
// status, dust to RP, create with RP, RP prices), items.useGold, and the card.* events.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		void AddCardCommands()
		{
			On("card.setFavourites", (c, p) => SetFlag(c, p, "isFavorite", "favorite", Flag(p, "isFavourite", "isFavorite", "favourite", "value")));
			On("card.setGoldEnable", (c, p) => SetFlag(c, p, "isGoldEnabled", "gold", Flag(p, "isEnabled", "isGoldEnabled", "enable", "value")));
			On("card.clearStatus", (c, p) =>
			{
				JObject user = Me(c);
				List<int> ids = OwnedIds(user, p);
				foreach (int id in ids)
				{
					user["cardInventory"][id.ToString()]["status"] = "normal";
					user["cardInventory"][id.ToString()]["seen"] = true;
				}
				Emit(c.ActorId, "card.clearStatus", new JArray(ids));
				return true;
			});
			On("card.getRP", (c, p) =>
			{
				var result = new JObject();
				foreach (int id in Ids(p))
					result[id.ToString()] = new JObject { { "create", CardRp(id, "create") }, { "dust", CardRp(id, "dust") } };
				return result;
			});
			On("card.dust", (c, p) =>
			{
				JObject user = Me(c);
				int id = Int(p, "cardId"), count = Int(p, "count", 1);
				int rp = CardRp(id, "dust");
				if (count <= 0 || CardCount(user, id) < count)
					throw new ServerException("notEnoughCards");
				if (p["rp"] != null && Int(p, "rp") != rp)
					throw new ServerException("invalidRp");
				AddCards(user, id, -count);
				if (CardCount(user, id) == 0)
					((JObject)user["cardInventory"]).Remove(id.ToString());
				user["userStats"]["rp"] = (int)user["userStats"]["rp"] + rp * count;
				RevalidateDecks(user);
				return rp * count;
			});
			On("card.createWithRp", (c, p) =>
			{
				JObject user = Me(c);
				int id = Int(p, "cardId"), count = Int(p, "count", 1);
				int rp = CardRp(id, "create");
				JToken card = Static("cards")[(id % 10000).ToString()];
				if (card == null || count <= 0 || rp <= 0)
					throw new ServerException("invalidCard");
				if (p["rp"] != null && Int(p, "rp") != rp)
					throw new ServerException("invalidRp");
				if ((int)user["userStats"]["rp"] < rp * count)
					throw new ServerException("notEnoughRp");
				if (CardCount(user, id) + count > Int(card, "maxOwnLimit", 99))
					throw new ServerException("tooManyCards");
				user["userStats"]["rp"] = (int)user["userStats"]["rp"] - rp * count;
				AddCards(user, id, count);
				RevalidateDecks(user);
				return rp * count;
			});
			On("items.useGold", (c, p) =>
			{
				JObject user = Me(c);
				int id = Int(p, "cardId");
				JToken entry = user["cardInventory"][id.ToString()];
				JToken card = Static("cards")[(id % 10000).ToString()];
				if (entry == null || card == null)
					throw new ServerException("cardNotOwned");
				if ((bool)entry["isGold"])
					throw new ServerException("alreadyGold");
				string code = Str(card, "rarity");
				JObject gold = (JObject)user["items"]["current"]["gold"];
				if (Int(gold, code) <= 0)
					throw new ServerException("noGoldFrame");
				gold[code] = Int(gold, code) - 1;
				entry["isGold"] = true;
				entry["isGoldEnabled"] = true;
				JObject frames = (JObject)user["stats"]["goldFrames"];
				frames[code] = Int(frames, code) + 1;
				Emit(c.ActorId, "card.set.gold", new JArray(id));
				return true;
			});
		}

		static bool Flag(JObject p, params string[] keys)
		{
			foreach (string key in keys)
				if (p[key] != null)
					return (bool)p[key];
			return true;
		}

		static IEnumerable<int> Ids(JObject p)
		{
			JToken ids = p["cardIds"] ?? p["ids"];
			if (ids != null)
				return ids.Select(t => (int)t).ToList();
			return p["cardId"] != null ? new List<int> { Int(p, "cardId") } : new List<int>();
		}

		List<int> OwnedIds(JObject user, JObject p)
		{
			List<int> ids = Ids(p).ToList();
			if (ids.Any(id => user["cardInventory"][id.ToString()] == null))
				throw new ServerException("cardNotOwned");
			return ids;
		}

		JToken SetFlag(Connection c, JObject p, string field, string eventName, bool value)
		{
			JObject user = Me(c);
			List<int> ids = OwnedIds(user, p);
			foreach (int id in ids)
			{
				JToken entry = user["cardInventory"][id.ToString()];
				if (field == "isGoldEnabled" && value && !(bool)entry["isGold"])
					throw new ServerException("notGold");
				entry[field] = value;
			}
			Emit(c.ActorId, "card." + (value ? "set." : "unset.") + eventName, new JArray(ids));
			return true;
		}

		/// <summary>RP to create or dust one card: cards-rp by discharge version, action, normal/foil and rarity.</summary>
		int CardRp(int cardId, string action)
		{
			JToken card = Static("cards")[(cardId % 10000).ToString()];
			if (card == null)
				throw new ServerException("invalidCard");
			string version;
			switch (Str(card, "dischargeVer"))
			{
				case "ベーシック": version = "Basic"; break;
				case "第一弾": version = "First"; break;
				case "PR": version = "PR"; break;
				default: version = Str(card, "dischargeVer"); break;
			}
			JToken table = Static("cards-rp")[version];
			if (table == null)
				return 0;
			JToken rate = table[action][cardId >= 10000 ? "foil" : "normal"][Str(card, "rarity")];
			return rate == null ? 0 : (int)rate;
		}

		void RevalidateDecks(JObject user)
		{
			foreach (JObject deck in (JArray)user["decks"])
				ValidateDeck(user, deck);
		}
	}
}
