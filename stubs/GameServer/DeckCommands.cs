// Stands in for the game's server: deck.* (create/update/delete/reorder on the decks tome; isValid is
// computed from the card count and the cards the user owns).
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		const int MaxDecks = 9;

		void AddDeckCommands()
		{
			On("deck.create", (c, p) =>
			{
				JObject user = Me(c);
				JArray decks = (JArray)user["decks"];
				if (decks.Count >= MaxDecks)
					throw new ServerException("tooManyDecks");
				JObject data = p["deckData"] as JObject ?? new JObject();
				var deck = new JObject { { "name", Str(data, "name") ?? "" }, { "cards", data["cards"] ?? new JObject() },
					{ "jokerId", Int(data, "jokerId", 1) }, { "customId", Int(data, "customId") } };
				decks.Add(deck);
				ValidateDeck(user, deck);
				return decks.Count - 1;
			});
			On("deck.update", (c, p) =>
			{
				JObject user = Me(c);
				JObject deck = Deck(user, Int(p, "deckIndex", -1));
				JObject data = p["deckData"] as JObject ?? new JObject();
				if (data["name"] != null) deck["name"] = Str(data, "name") ?? "";
				if (data["cards"] != null) deck["cards"] = data["cards"].DeepClone();
				if (data["jokerId"] != null) deck["jokerId"] = Int(data, "jokerId");
				if (data["customId"] != null) deck["customId"] = Int(data, "customId");
				ValidateDeck(user, deck);
				return true;
			});
			On("deck.delete", (c, p) =>
			{
				JObject user = Me(c);
				Deck(user, Int(p, "deckIndex", -1)).Remove();
				return true;
			});
			On("deck.reorder", (c, p) =>
			{
				JObject user = Me(c);
				JArray decks = (JArray)user["decks"];
				JObject deck = Deck(user, Int(p, "deckIndex", -1));
				int to = Int(p, "newDeckIndex", -1);
				if (to < 0 || to >= decks.Count)
					throw new ServerException("invalidDeckIndex");
				deck.Remove();
				decks.Insert(to, deck);
				return true;
			});
		}

		static JObject Deck(JObject user, int index)
		{
			JArray decks = (JArray)user["decks"];
			if (index < 0 || index >= decks.Count)
				throw new ServerException("invalidDeckIndex");
			return (JObject)decks[index];
		}

		/// <summary>A deck is valid with exactly the deck size in cards, each within its deck limit and owned, and a joker the user has.</summary>
		void ValidateDeck(JObject user, JObject deck)
		{
			int size = Int(Settings, "deckSize", 40);
			JToken cards = Static("cards");
			bool valid = true;
			int total = 0;
			foreach (JProperty entry in ((JObject)deck["cards"]).Properties())
			{
				int id, count = (int)entry.Value;
				int.TryParse(entry.Name, out id);
				total += count;
				JToken card = cards == null ? null : cards[(id % 10000).ToString()];
				if (card == null || count > Int(card, "deckLimit", 4) || count > CardCount(user, id))
					valid = false;
			}
			JToken joker = user["userJokers"][Int(deck, "jokerId").ToString()];
			if (joker == null || joker["abilities"][Int(deck, "customId").ToString()] == null)
				valid = false;
			deck["isValid"] = valid && total == size;
		}
	}
}
