/*
 * Keeps an ordered list of server card records for one group of cards. Cards can be added as
 * prepared records or created from ids through BattleServer's ServerCardInfoFactory, and the list
 * can be shuffled, searched by handle or trimmed by id. The random pickers filter by static data
 * read from General.BaseCardInfoDB and pass the matching list positions to GetRandomFromIndexes.
 * That method removes the chosen card from the group and returns it, so every successful random
 * pick shrinks the group by one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alralin.Modules.StaticData.Types;

namespace Battle.Server
{
	/// <summary>
	/// サーバカードグループベースクラス
	/// </summary>
	[Serializable]
	public class ServerCardGroupBase
	{
		/// <summary>
		/// サーバカード参照リスト
		/// </summary>
		protected List<ServerCardInfo> cards = new List<ServerCardInfo>();

		/// <summary>
		/// Initializes a new instance of the <see cref="Battle.Server.ServerCardGroupBase"/> class.
		/// </summary>
		public ServerCardGroupBase(){
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Battle.Server.ServerCardGroupBase"/> class with src.
		/// </summary>
		public ServerCardGroupBase( ServerCardGroupBase src ){
			// Builds the new list from each source card's DeepCopy result, in the same order.
			for ( int i = 0; i < src.cards.Count; i++ )
			{
				this.cards.Add ( src.cards[i].DeepCopy () );
			}
		}

		public List<ServerCardInfo> CardIdList
		{
			get
			{
				// Returns the live list, so a caller's changes alter the group itself.
				return this.cards;
			}
		}

		public bool IsEmpty
		{
			get
			{
				return ( this.cards.Count == 0 );
			}
		}

		public int CountAll
		{
			get
			{
				return this.cards.Count;
			}
		}

		public void AddCard( ServerCardInfo card)
		{
			// A card whose CardId.Val is 0 is dropped without any signal.
			if ( card.BaseCardInfo.CardId.Val > 0u )
			{
				this.cards.Add ( card );
			}
		}

		public void AddCards( Turn turn, IEnumerable<CardID> cardIds, IEnumerable<CardID> goldCardIds){
			foreach(CardID info in cardIds){ 
				// Gold status is a Contains check against goldCardIds. The position passed to
				// CreateCard is the current count, so a group holding 3 cards creates the next
				// card with 3; skipped zero ids do not advance it.
				bool isGold = goldCardIds.Contains ( info );
				if(info.Val > 0u){
					this.cards.Add ( BattleServer.Instance.ServerCardInfoFactory.CreateCard( turn, info, this.cards.Count, isGold ) );
				}
			}
		}

		public void Shuffle( int seed )
		{
			this.cards.Shuffle ( seed );
		}

		public void Clear()
		{
			this.cards.Clear ();
		}

		public ServerCardInfo GetCardInfo( CardHandle handle )
		{
			foreach(var card in cards){
				// The first card whose handle has the same Value wins; null is returned when none
				// matches.
				if(card.CardHandle == handle ){
					return card;
				}
			}

			return null;
		}

		public bool FindCardIdWereRemove(CardID id)
        {
            // Only the first card with that id is removed. Returning right after Remove matters,
            // because continuing the foreach over a modified List would throw
            // InvalidOperationException.
            foreach (ServerCardInfo c in cards)
            {
                if(c.BaseCardInfo.CardId==id)
                {
                    cards.Remove(c);
                    return true;
                }
            }
            return false;
        }

		// カテゴリでカードを検索し、存在していればその中からランダムで1枚を返す
		public bool TryGetCardRandomByCategory( CardCategory category, out ServerCardInfo result )
		{
			// The query is lazy and runs again on each Count and ElementAt in
			// GetRandomFromIndexes. The category comes from BaseCardInfoDB, not from the card's
			// own BaseCardInfo.
			var indexes = cards
				.Where ( c => General.BaseCardInfoDB.GetInfo (c.BaseCardInfo.CardId).Category == category)
				.Select ( id => cards.IndexOf ( id ) );

			return GetRandomFromIndexes( indexes, out result );
		}

		// カテゴリの配列でカードを検索し、存在していればその中からランダムで1枚を返す
		public bool TryGetCardRandomByCategory( CardCategory[] category, out ServerCardInfo result )
		{
			// A card matches when its category equals any element of the array; an empty array
			// matches nothing and the method returns false.
			var indexes = cards
				.Where ( cardInfo => category.Any( key => General.BaseCardInfoDB.GetInfo ( cardInfo.BaseCardInfo.CardId ).Category == key ) )
				.Select ( id => cards.IndexOf ( id ) );

			return GetRandomFromIndexes( indexes, out result );
		}

		// 属性でカードを検索し、存在していればその中からランダムで1枚を返す
		public bool TryGetCardRandomByElement( CardColor element, out ServerCardInfo result )
		{
			var indexes = cards
				.Where ( c => General.BaseCardInfoDB.GetInfo (c.BaseCardInfo.CardId).Color == element )
				.Select ( id => cards.IndexOf ( id ) );

			return GetRandomFromIndexes( indexes, out result );
		}

		// 種族でカードを検索し、存在していればその中からランダムで1枚を返す
		public bool TryGetCardRandomByRace( CardRace race, out ServerCardInfo result )
		{
			var indexes = cards
				.Where ( c => General.BaseCardInfoDB.GetInfo (c.BaseCardInfo.CardId).Race == race )
				.Select ( id => cards.IndexOf ( id ) );

			return GetRandomFromIndexes( indexes, out result );
		}

		// カテゴリと属性でカードを検索し、存在していればその中からランダムで1枚を返す
		public bool TryGetCardRandomByCategory_Element( CardCategory category, CardColor element, out ServerCardInfo result )
		{
			var indexes = cards
				.Where ( c => General.BaseCardInfoDB.GetInfo (c.BaseCardInfo.CardId).Category == category )
				.Where ( c => General.BaseCardInfoDB.GetInfo (c.BaseCardInfo.CardId).Color == element )
				.Select ( id => cards.IndexOf ( id ) );

			return GetRandomFromIndexes( indexes, out result );
		}

		// カテゴリと種族でカードを検索し、存在していればその中からランダムで1枚を返す
		public bool TryGetCardRandomByCategory_Race( CardCategory category, CardRace race, out ServerCardInfo result )
		{
			var indexes = cards
				.Where ( c => General.BaseCardInfoDB.GetInfo (c.BaseCardInfo.CardId).Category == category )
				.Where ( c => General.BaseCardInfoDB.GetInfo (c.BaseCardInfo.CardId).Race == race )
				.Select ( id => cards.IndexOf ( id ) );

			return GetRandomFromIndexes( indexes, out result );
		}

		// 属性と種族でカードを検索し、存在していればその中からランダムで1枚を返す
		public bool TryGetCardRandomByElement_Race( CardColor element, CardRace race, out ServerCardInfo result )
		{
			var indexes = cards
				.Where ( c => General.BaseCardInfoDB.GetInfo (c.BaseCardInfo.CardId).Color == element )
				.Where ( c => General.BaseCardInfoDB.GetInfo (c.BaseCardInfo.CardId).Race == race )
				.Select ( id => cards.IndexOf ( id ) );

			return GetRandomFromIndexes( indexes, out result );
		}

		// カテゴリと属性と種族でカードを検索し、存在していればその中からランダムで1枚を返す
		public bool TryGetCardRandomByCategory_Element_Race( CardCategory category, CardColor element, CardRace race, out ServerCardInfo result )
		{
			var indexes = cards
				.Where ( c => General.BaseCardInfoDB.GetInfo (c.BaseCardInfo.CardId).Category == category )
				.Where ( c => General.BaseCardInfoDB.GetInfo (c.BaseCardInfo.CardId).Color == element )
				.Where ( c => General.BaseCardInfoDB.GetInfo (c.BaseCardInfo.CardId).Race == race )
				.Select ( id => cards.IndexOf ( id ) );

			return GetRandomFromIndexes( indexes, out result );
		}

		// コストでカードを検索し、存在していればその中からランダムで1枚を返す
		public bool TryGetCardRandomByCost( CardCategory category, int cost, out ServerCardInfo result )
		{
			// Despite its name, this filter also requires the given category, not just the cost.
			var indexes = cards
				.Where ( c => General.BaseCardInfoDB.GetInfo (c.BaseCardInfo.CardId).Category == category )
				.Where ( c => General.BaseCardInfoDB.GetInfo (c.BaseCardInfo.CardId).Cost == cost )
				.Select ( id => cards.IndexOf ( id ) );

			return GetRandomFromIndexes( indexes, out result );
		}

		// 指定カテゴリのカード枚数を取得する
		public int GetCountByCategory(CardCategory category)
		{
			// The count methods only count and never remove cards.
			return cards.Where ( c => General.BaseCardInfoDB.GetInfo (c.BaseCardInfo.CardId).Category == category ).Count ();
		}

		// 指定属性のカード枚数を取得する
		public int GetCountByElement(CardColor element)
		{
			return cards.Where ( c => General.BaseCardInfoDB.GetInfo (c.BaseCardInfo.CardId).Color == element ).Count ();
		}

		// 指定種族のカード枚数を取得する
		public int GetCountByRace(CardRace race)
		{
			return cards.Where ( c => General.BaseCardInfoDB.GetInfo (c.BaseCardInfo.CardId).Race == race ).Count ();
		}

		// 該当カードが 0 枚の場合はランダムで引けないため失敗を返す
		private bool GetRandomFromIndexes( IEnumerable<int> indexes, out ServerCardInfo result )
		{
			// An empty match set returns false with a null result before any random number is
			// drawn.
			if ( indexes.Count() == 0 )
			{
				result = null;
				return false;
			}

			// The random number picks a position among the matches. For example, with matches at
			// list indexes 1, 4 and 6, a value of 2 selects cards[6].
			int rnd = BattleRandom.Instance.Next( indexes.Count() );
			
			// ElementAt runs before RemoveAt, so the lazy index list is still read from the
			// unchanged list.
			var index = indexes.ElementAt ( rnd );
			result = cards[ index ];
			// Removal shifts later cards down by one, so the returned card is no longer in the
			// group.
			cards.RemoveAt ( index );
			
			return true;
		}
	}

}
