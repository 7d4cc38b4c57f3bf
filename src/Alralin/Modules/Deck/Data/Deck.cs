/*
 * Wraps one deck's server tome entry and reads every field from it on demand, so values follow the
 * tome's current contents rather than a copy taken at construction. The constructor reads each
 * property once, so a malformed entry fails when the Deck is created rather than later.
 */
using Alralin.Modules.Data.interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Dortario.MageSDK.Tomes;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Deck.Data {
	public class Deck : IDeck
	{
		private int deckId;
		private TomeObject deckTome;
		
		public Deck (int id, TomeObject deck) 
		{
			deckId = id;
			deckTome = deck;
			Validate ();
		}
		
		public int DeckId
		{
			get
			{
				return deckId;
			}
		}
		
		public string Name
		{
			get
			{
				return deckTome["name"].ToObject<string>();
			}
		}
		
		public ReadOnlyCollection<int> Cards
		{
			get
			{
				// The "cards" entry maps card id to copy count; it is parsed again on every read
				// and expanded, so {7: 2} yields [7, 7].
				var dict = JsonConvert.DeserializeObject<Dictionary<int, int>>(deckTome["cards"].ToString());
				return DeckHelpers.ConvertList(dict).AsReadOnly();
			}
		}
		
		public int AgentId
		{
			get
			{
				return deckTome["jokerId"].ToObject<int>();
			}
		}
		
		public int JokerAbilityId
		{
			get
			{
				return deckTome["customId"].ToObject<int>();
			}
		}
		
		public bool IsValid
		{
			get
			{
				return deckTome["isValid"].ToObject<bool>();
			}
		}
		
		void Validate () {
			try {
				// Concatenating the properties forces every getter to parse, which is the real
				// check; any failure is rethrown below as InvalidCastException.
				Log.Verbose ("Deck Validate", DeckId + Name + Cards + AgentId + JokerAbilityId + IsValid);
			}
			catch (Exception e) {
				throw new InvalidCastException (string.Format ("User tome didn't parse correctly : {0} {1}", e, e.StackTrace));
			}
		}

		public override string ToString ()
		{
			return string.Format ("[deck Name:{0}, Cards:{1}, isValid:{2}]", Name, Cards, IsValid);
		}
	}
}
