/*
 * Wraps a matchmaking DeckInstance as an IDeck. The constructor copies the joker and custom ids
 * and the name, and expands the card-count map into a flat read-only list of card ids. It gives
 * the deck DeckEditDefine.INVALID_DECK_ID, and IsValid reports true whatever the contents.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Alralin.Modules.Data.interfaces;

namespace DeckEdit
{
	/// <summary>
	/// D-MATで対戦相手のデッキを適用するためのデータ
	/// </summary>
	public class OtherPlayerDeck : IDeck
	{
		public OtherPlayerDeck ( Alralin.Modules.MatchMaking.Data.DeckInstance _deckInstance )
		{
			var src = _deckInstance;
			m_AgentId = src.JokerId;
			m_JokerAbilityId = src.CustomId;
			m_Name = src.Name;
			m_DeckId = DeckEditDefine.INVALID_DECK_ID;
			var cards = new List<int>();
			// Each entry adds its key Value times, so {101: 3} gives 101, 101, 101; a count of
			// zero or below adds nothing.
			src.Cards.ForEach( (dicCards) =>
				{
					for( var i = 0; i < dicCards.Value; i++ )
					{
						cards.Add( dicCards.Key );
					}
				} );
			m_Cards = cards.AsReadOnly();
		}

		int m_AgentId = 0;
		ReadOnlyCollection<int> m_Cards;
		int m_DeckId = 0;
		int m_JokerAbilityId = 0;
		string m_Name = null;

		public int AgentId { get { return m_AgentId; } }
		public ReadOnlyCollection<int> Cards { get { return m_Cards; } }
		public int DeckId { get { return m_DeckId; } }
		public bool IsValid { get { return true; } }
		public int JokerAbilityId { get { return m_JokerAbilityId; } }
		public string Name { get { return m_Name; } }
	}
}
