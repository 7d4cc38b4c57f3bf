/*
 * Holds one editable deck: an id, a name, a list of card ids, an agent id and a joker ability id.
 * The owning collection changes these through the Set methods, while readers get values through
 * the IDeck getters. IsValid is computed on each read against the current user's inventory rather
 * than cached.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;

namespace Alralin.Modules.Data.Mock
{
	public class MockDeck : IDeck
	{
		private int deckId;
		private bool isValid;
		private string name = "deck default";
		/// <summary>
		/// The default list holds exactly 40 entries, the count IsValid requires, so a deck made
		/// with the parameterless constructor passes the size check.
		/// </summary>
		private List<int> cards = new List<int>() { 1, 1, 2, 2, 4, 4, 5, 5, 9, 9, 105, 105, 107, 107, 108, 108, 111, 111, 113, 113, 11, 11, 120, 120, 141, 141, 148, 175, 175, 149, 149, 145, 145, 165, 165, 174, 189, 189, 239, 239 };
		private int agentId = 1;
		private int jokerAbilityId = 1;

		public MockDeck()
		{
			deckId = 0;
			name = "Starter Deck";
			agentId = 1;
			jokerAbilityId = 1;
		}

		/// <summary>
		/// The list reference is kept, not copied, so later changes the caller makes to that list
		/// show up in Cards and IsValid; a null list makes both throw.
		/// </summary>
		public MockDeck(int deckId, string name, List<int> cards, int agentId, int jokerAbilityId)
		{
			this.deckId = deckId;
			this.name = name;
			this.cards = cards;
			this.agentId = agentId;
			this.jokerAbilityId = jokerAbilityId;
		}

		public int DeckId
		{
			get { return deckId; }
		}

		public string Name
		{
			get { return name; }
		}

		public ReadOnlyCollection<int> Cards
		{
			// AsReadOnly wraps the live list, so the returned view follows later SetCards changes
			// only if the caller re-reads Cards.
			get { return cards.AsReadOnly(); }
		}

		public int AgentId
		{
			get { return agentId; }
		}

		public int JokerAbilityId
		{
			get { return jokerAbilityId; }
		}

		public bool IsValid
		{
			get
			{
				// Any size other than 40 fails at once, before the inventory is touched.
				if (cards.Count != 40)
				{
					return false;
				}
				// Each entry is looked up on its own, so a card listed twice passes when the
				// inventory holds it with any Count above 0.
				foreach (int cardTid in cards)
				{
					IUserCard card = UserDataManager.Instance.Inventory.LoadCard(cardTid);
					if (card == null || card.Count == 0)
					{
						return false;
					}
				}
				return true;
			}
		}

		public void SetPosition(int position)
		{
			deckId = position;
		}

		public void SetName(string name)
		{
			this.name = name;
		}

		public void SetCards(List<int> cards)
		{
			this.cards = cards;
		}

		public void SetAgent(int agentId)
		{
			this.agentId = agentId;
		}

		public void SetJokerAbility(int jokerAbilityId)
		{
			this.jokerAbilityId = jokerAbilityId;
		}

		public override string ToString()
		{
			// For a deck from the parameterless constructor this gives "[MockDeck 0, Starter Deck,
			// 1:1 -> 40 cards]".
			return string.Format("[MockDeck {0}, {1}, {2}:{3} -> {4} cards]", DeckId, Name, AgentId, JokerAbilityId, Cards.Count);
		}
	}
}
