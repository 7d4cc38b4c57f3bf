/*
 * Keeps an ordered in-memory list of decks where a deck's list index serves as its position. Each
 * change method applies the change synchronously, raises OnChanged, then calls the callback with
 * null on success. The setters call it with an Exception and return early, without raising
 * OnChanged, when a position is out of range. Add only appends and raises no event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Alralin.Modules.Data.interfaces;
namespace Alralin.Modules.Data.Mock
{
	public class MockDecks : IDecks
	{
		private List<IDeck> decks = new List<IDeck>();
		public event EventHandler OnChanged;

		public MockDecks()
		{	
		}

		public void Add(IDeck deck)
		{
			decks.Add(deck);
		}

		public ReadOnlyCollection<IDeck> Decks
		{
			get { return decks.AsReadOnly(); }
		}

		/// <summary>
		/// DeckId is set to the current count, so the new deck's id equals its index: with three
		/// decks it gets 3.
		/// </summary>
		public void Create(string name, List<int> cards, int jokerId, int customId, Action<Exception> callback)
		{
			decks.Add(new MockDeck(decks.Count, name, cards, jokerId, customId));

			if (OnChanged != null)
			{
				OnChanged.Invoke(this, EventArgs.Empty);
			}
			callback(null);
		}

		public void SetName(int position, string name, Action<Exception> callback)
		{
			if (position < 0 || position >= decks.Count)
			{
				callback(new Exception("Invalid DeckId"));
				return;
			}

			// Entries that are not MockDeck are left unchanged, yet OnChanged still fires and the
			// callback still reports success.
			MockDeck deck = decks[position] as MockDeck;
			if (deck != null)
			{
				deck.SetName(name);
			}

			if (OnChanged != null)
			{
				OnChanged.Invoke(this, EventArgs.Empty);
			}
			callback(null);
		}

		public void SetCards(int position, List<int> cards, Action<Exception> callback)
		{
			if (position < 0 || position >= decks.Count)
			{
				callback(new Exception("Invalid DeckId"));
				return;
			}

			MockDeck deck = decks[position] as MockDeck;
			if (deck != null)
			{
				deck.SetCards(cards);
			}

			if (OnChanged != null)
			{
				OnChanged.Invoke(this, EventArgs.Empty);
			}
			callback(null);
		}

		public void SetAgent(int position, int agentId, int jokerId, Action<Exception> callback)
		{
			if (position < 0 || position >= decks.Count)
			{
				callback(new Exception("Invalid DeckId"));
				return;
			}

			MockDeck deck = decks[position] as MockDeck;
			if (deck != null)
			{
				deck.SetAgent(agentId);
				deck.SetJokerAbility(jokerId);
			}

			if (OnChanged != null)
			{
				OnChanged.Invoke(this, EventArgs.Empty);
			}
			callback(null);
		}
		
		/// <summary>
		/// Both indexes are checked against the count before removal. For [A, B, C], moving 0 to 2
		/// removes A to give [B, C], then inserts it at 2 to give [B, C, A].
		/// </summary>
		public void SetPosition(int position, int targetPosition, Action<Exception> callback)
		{
			if (position < 0 || position >= decks.Count)
			{
				callback(new Exception("Invalid DeckId"));
				return;
			}

			if (targetPosition < 0 || targetPosition >= decks.Count)
			{
				callback(new Exception("Invalid Target DeckId"));
				return;
			}

			MockDeck deck = decks[position] as MockDeck;
			if (deck != null)
			{
				// Moving does not call SetPosition, so DeckId values keep their old numbers until
				// a Delete renumbers them.
				decks.RemoveAt(position);
				decks.Insert(targetPosition, deck);
			}

			if (OnChanged != null)
			{
				OnChanged.Invoke(this, EventArgs.Empty);
			}
			callback(null);
		}

		public void Delete(int position, Action<Exception> callback)
		{
			// There is no range check here; an out-of-range position throws from RemoveAt before
			// any event or callback.
			decks.RemoveAt(position);

			// Renumbering after removal keeps DeckId equal to the list index: deleting index 1 of
			// four decks gives the remaining three ids 0, 1 and 2.
			int i = 0;
			foreach (IDeck deck in decks)
			{
				MockDeck mockDeck = deck as MockDeck;
				if (mockDeck != null)
				{
					mockDeck.SetPosition(i);
				}
				i++;
			}
				
			if (OnChanged != null)
			{
				OnChanged.Invoke(this, EventArgs.Empty);
			}
			callback(null);
		}
	}
}
