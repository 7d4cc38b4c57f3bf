/*
 * Holds the deck sent inside a player's match data, filled from JSON through the JsonProperty keys
 * into private setters; GetCards turns the Cards dictionary into a list with
 * DeckHelpers.ConvertList.
 */
using System;
using System.Collections.Generic;
using Alralin.Modules.Deck.Data;
using Newtonsoft.Json;

namespace Alralin.Modules.MatchMaking.Data
{
	[Serializable]
	public class DeckInstance
	{
	  [JsonProperty(PropertyName = "name")]
		public string Name {get; private set;}
		[JsonProperty(PropertyName = "jokerId")]
		public int JokerId {get; private set;}
		[JsonProperty(PropertyName = "customId")]
		public int CustomId {get; private set;}
		[JsonProperty(PropertyName = "cards")]
		public Dictionary<int, int> Cards {get; private set;}
		[JsonProperty(PropertyName = "isValid")]
		public bool IsValid {get; private set;}
		[JsonProperty(PropertyName = "dobRank")]
		public string DobRank { get;  private set; }

		public List<int> GetCards()
		{
			// A deck with no cards field yields an empty list instead of passing null to the
			// converter.
			if (Cards == null)
			{
				return new List<int>();
			}

			return DeckHelpers.ConvertList(Cards);
		}

		public override string ToString()
		{
			return string.Format("[DeckInstance {0}]", Name);
		}
	}
}
