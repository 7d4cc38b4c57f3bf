/*
 * Keeps a parsed list of Deck objects in step with the server's deck tome array and forwards edit
 * requests to DeckModule. The constructor subscribes to the tome's change event, then parses once.
 * Each change rebuilds the whole list before raising this object's OnChanged, so listeners see the
 * new decks. The editing methods never modify the local list themselves.
 */
using Alralin.Modules.Data.interfaces;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Dortario.MageSDK.Tomes;
using Dortario.Utils.Logger;
using Dortario.MageSDK.Utils;
using Alralin.Modules.Deck;

namespace Alralin.Modules.Deck.Data {
	public class DeckList : IDecks
	{
		public event EventHandler OnChanged;
		
		public DeckList (TomeArray data)
		{
			data.OnChanged += (JToken token) => {
				ParseTome (data);
				
				if (OnChanged != null)
					OnChanged (this, EventArgs.Empty);
			};
			
			ParseTome (data);
		}
		
		List<IDeck> decks;
		
		public ReadOnlyCollection<IDeck> Decks
		{
			get
			{
				return decks.AsReadOnly ();
			}
		}
		
		void ParseTome (TomeArray data)
		{
			// A new list is assigned rather than clearing the old one, so a ReadOnlyCollection
			// taken from Decks earlier keeps showing the previous decks.
			decks = new List<IDeck> ();
			int index = -1;
			
			foreach (var deckTome in data.Children()) {
				index++;
				// Empty or non-object entries are skipped but still take an index, so DeckId
				// matches the server array position.
				if (!deckTome.HasValues)
					continue;
				TomeObject tObject = deckTome as TomeObject;
				if (tObject == null)
					continue;
				
				decks.Add (new Data.Deck (index, tObject));
			}
		}

		public void Create (string name, List<int> cards, int jokerId, int customId, Action<Exception> callback)
		{
			// The flat card list becomes an id-to-count map before sending, e.g. [3,3,8] becomes
			// {3:2, 8:1}.
			DeckModule.Instance.Create(name,  DeckHelpers.ConvertDict(cards), jokerId, customId, callback);
		}
		
		/// <summary>
		/// position is an index into the server deck array, the same index each parsed Deck holds
		/// as DeckId.
		/// </summary>
		public void SetName (int position, string name, Action<Exception> callback)
		{
			DeckModule.Instance.UpdateName(position, name, callback);
		}
		
		public void SetCards (int position, List<int> cards, Action<Exception> callback)
		{
			DeckModule.Instance.UpdateCards(position, DeckHelpers.ConvertDict(cards), callback);
		}
		
		public void SetAgent (int position, int agentId, int jokerAbilityId, Action<Exception> callback)
		{
			DeckModule.Instance.UpdateAgent(position, agentId, jokerAbilityId, callback);
		}
		
		public void SetPosition (int position, int targetPosition, Action<Exception> callback)
		{
			DeckModule.Instance.Reorder(position, targetPosition, callback);
		}
		
		public void Delete (int position, Action<Exception> callback)
		{
			DeckModule.Instance.Delete(position,  callback);
		}

		public override string ToString ()
		{
			return string.Format ("[DeckList {0} {1}]", Decks.Count, Decks.First());
		}
	}
}
