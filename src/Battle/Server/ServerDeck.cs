/// <summary>
/// ServerDeckサーバー情報クラス
/// </summary>
using System.Collections.Generic;

namespace Battle.Server
{
	/// <summary>
	/// サーバー情報：デッキ
	/// </summary>
	[System.Serializable]
	public class ServerDeck
	{
		/// <summary>
		/// Sentinel used by Verify. A deck containing any entry equal to it fails verification.
		/// </summary>
		public static CardID InvalidCardID = new CardID( 0u, false );

		public const int NumCardsInDeck = 40;

		private string m_Name;
		/// <summary>
		/// Normal and gold card IDs are stored in two separate lists, filled independently by
		/// Initialize.
		/// </summary>
		private List<CardID> cards = new List<CardID>();
		private List<CardID> goldCards = new List<CardID>();

		/// <summary>
		/// 空のコンストラクタ
		/// </summary>
		public ServerDeck()
		{}

		/// <summary>
		/// コピーコンストラクタ
		/// </summary>
		public ServerDeck( ServerDeck src )
		{
			// Copies the name and both ID lists, giving this deck its own List objects.
			m_Name = src.m_Name;
			cards.AddRange( src.cards );
			goldCards.AddRange( src.goldCards );
		}

		/// <summary> デッキ名設定 </summary>
		public void SetName( string value ) { m_Name = value; }
		/// <summary> デッキ名取得 </summary>
		public string Name { get { return m_Name; } }

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="Cards">デッキ</param>
		/// <param name="goldCards">ゴールドカード</param>
		public void Initialize( int[] Cards, int[] goldCards )
		{
			// Appends to any existing contents without clearing first, so calling it twice doubles
			// the deck. Each int is cast to uint before the CardID is built.
			uint cardId;
			foreach( var binCardId in Cards )
			{
				cardId = (uint)binCardId;
				this.cards.Add( new CardID( cardId, false ) );
			}

			foreach( var binCardId in goldCards )
			{
				cardId = (uint)binCardId;
				this.goldCards.Add( new CardID( cardId, false ) );
			}
		}

		/// <summary>
		/// Passes only with exactly NumCardsInDeck (40) entries and none equal to InvalidCardID.
		/// Gold cards are not checked.
		/// </summary>
		private bool Verify()
		{
			if( cards.Count != NumCardsInDeck )
			{
				return false;
			}

			foreach( CardID cardId in cards )
			{
				if( cardId == InvalidCardID )
					return false;
			}

			return true;
		}

		/// <summary>
		/// Unlike the copy constructor, this copies only the card list; the name and gold cards
		/// keep their defaults.
		/// </summary>
		public ServerDeck Clone()
		{
			ServerDeck clone = new ServerDeck();

			foreach( CardID cardId in cards )
				clone.cards.Add( new CardID( cardId ) );

			return clone;
		}

		public List<CardID> Cards { get { return cards; } }
		public List<CardID> GoldCards { get { return goldCards; } }
	}
}
