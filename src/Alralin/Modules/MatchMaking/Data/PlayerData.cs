/*
 * Holds one player's entry from a match's players array, filled from JSON by the JsonProperty
 * keys, plus an acceptance flag kept only on this side.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Alralin.Modules.MatchMaking.Data
{
	[Serializable]
	public class PlayerData 
	{
		[JsonProperty(PropertyName = "id")]
		public string Id {get;set;}
		[JsonProperty(PropertyName = "avatarId")]
		public string AvatarId {get;set;}
		[JsonProperty(PropertyName = "name")]
		public string Name {get;set;}
		[JsonProperty(PropertyName = "stats")]
		public PlayerDataStats Stats {get;set;}
		[JsonProperty(PropertyName = "deck")]
		public DeckInstance Deck {get;set;}
		[JsonProperty(PropertyName = "goldCards")]
		public List<int> GoldCards { get; set; }
		[JsonProperty(PropertyName = "jokerId")]
		public int JokerId {get;set;}
		[JsonProperty(PropertyName = "customId")]
		public int CustomId {get;set;}
		[JsonProperty(PropertyName = "jokerLevel")]
		public int JokerLevel {get;set;}
		
		/// <summary>
		/// Has no JsonProperty and a private setter, so deserialization leaves it false and only
		/// Accept changes it; nothing here resets it.
		/// </summary>
		public bool Accepted { get; private set; }

		public void Accept()
		{
			Accepted = true;
		}

		/// <summary>
		/// Shows the joker as JokerId.CustomId under the label Agent; for example, joker 5 with
		/// custom id 0 prints as "Agent:5.0".
		/// </summary>
		public override string ToString()
		{
			return string.Format("[PlayerData id:{0}, AvatarId: {1}, Name:{2}, Agent:{3}.{4}, JokerLevel:{5}, Stats:{6}, Accepted:{7}]", Id, AvatarId, Name, JokerId, CustomId, JokerLevel, Stats, Accepted);
		}
	}
}
