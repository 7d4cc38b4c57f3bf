// Stands in for the game's server: pack.open (consumes the user's packs, draws their cards into the
// inventory; copies beyond the owning limit come back as dusted RP) and pack.clearStatus.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		const int BonusGaugeMax = 10;

		void AddPackCommands()
		{
			On("pack.open", (c, p) =>
			{
				JObject user = Me(c);
				JArray owned = (JArray)user["packs"]["cardPack"];
				var wanted = (p["packIds"] as JArray ?? new JArray()).Select(t => (int)t).ToList();
				if (wanted.Count == 0)
					throw new ServerException("invalidPack");
				// All or nothing: every requested pack must be owned.
				var taken = new List<JToken>();
				foreach (int packId in wanted)
				{
					JToken pack = owned.FirstOrDefault(t => (int)t["id"] == packId && !taken.Contains(t));
					if (pack == null)
						throw new ServerException("packNotOwned");
					taken.Add(pack);
				}
				var results = new JArray();
				foreach (JToken pack in taken)
				{
					pack.Remove();
					results.Add(OpenPack(user, (int)pack["id"]));
				}
				RevalidateDecks(user);
				return results;
			});
			On("pack.clearStatus", (c, p) =>
			{
				foreach (JToken list in ((JObject)Me(c)["packs"]).PropertyValues())
					foreach (JToken pack in list)
						pack["isNew"] = false;
				return true;
			});
		}

		JObject OpenPack(JObject user, int packId)
		{
			JToken contents = Settings["packContents"] == null ? null : Settings["packContents"][packId.ToString()];
			List<int> pool = contents == null ? ((JObject)Static("cards")).Properties().Select(q => int.Parse(q.Name)).ToList()
				: contents["pool"].Select(t => (int)t).ToList();
			int drawCount = contents == null ? 5 : Int(contents, "cards", 5);
			var cards = new JObject();
			var dusted = new JObject();
			int rpBefore = (int)user["userStats"]["rp"], rpGain = 0;
			for (int i = 0; i < drawCount; i++)
			{
				int id = pool[random.Next(pool.Count)];
				JToken card = Static("cards")[id.ToString()];
				if (CardCount(user, id) >= Int(card, "maxOwnLimit", 99))
				{
					dusted[id.ToString()] = Int(dusted, id.ToString()) + 1;
					rpGain += CardRp(id, "dust");
				}
				else
				{
					cards[id.ToString()] = Int(cards, id.ToString()) + 1;
					AddCards(user, id, 1);
				}
			}
			user["userStats"]["rp"] = rpBefore + rpGain;
			JObject stats = (JObject)user["userStats"];
			int stoneBefore = (int)stats["stone"];
			int stoneAfter = (stoneBefore + (contents == null ? 0 : Int(contents, "stones"))) % BonusGaugeMax;
			stats["stone"] = stoneAfter;
			var result = new JObject { { "packId", packId }, { "cards", cards }, { "dusted", dusted },
				{ "rp", new JArray(rpBefore, rpBefore + rpGain) }, { "stones", new JArray(stoneBefore, stoneAfter) } };
			// A full bonus gauge gives one more card of the pool.
			if (contents != null && Int(contents, "stones") > 0 && stoneAfter < stoneBefore)
			{
				int bonus = pool[random.Next(pool.Count)];
				AddCards(user, bonus, 1);
				cards[bonus.ToString()] = Int(cards, bonus.ToString()) + 1;
				result["bonusCard"] = new JObject { { "id", bonus }, { "count", 1 } };
			}
			return result;
		}
	}
}
