/*
 * Bundles a player with a deck for deck display. It is built from an IDeck directly, or from a
 * matchmaking DeckInstance, which is wrapped in an OtherPlayerDeck. Name and rank come from the
 * IUser when one is given, otherwise from values passed to the constructor.
 */
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.MatchMaking.Data;

namespace DeckEdit
{
	/// <summary>
	/// プレイヤーのデッキ情報。
	/// </summary>
	public class PlayerDeckInfo : IPlayerDeckInfo
	{
		public PlayerDeckInfo(IUser user, IDeck deck)
		{
			m_User = user;
			m_Deck = deck;
		}
		/// <summary>
		/// Needs m_DeckInstance set before the next line, because OtherPlayerDeck is built from the
		/// DeckInstance property that reads that field.
		/// </summary>
		public PlayerDeckInfo(IUser user, DeckInstance deckInstance)
		{	
			m_User = user;
			m_DeckInstance = deckInstance;
			m_Deck = new OtherPlayerDeck( DeckInstance );
		}
		/// <summary>
		/// Leaves User null, so PlayerName and PlayerRank fall back to the stored name and rank.
		/// </summary>
		public PlayerDeckInfo(string playerName, int playerRank, DeckInstance deckInstance)
		{
			m_PlayerName = playerName;
			m_PlayerRank = playerRank;
			m_DeckInstance = deckInstance;
			m_Deck = new OtherPlayerDeck( DeckInstance );
		}

		IDeck m_Deck		{ get; set; }
		IUser m_User 		{ get; set; }
		string m_PlayerName	{ get; set; }
		int m_PlayerRank	{ get; set; }

		/// <summary>
		/// データベース上のデッキ。
		/// </summary>
		public IDeck Deck  => m_Deck;
		/// <summary>
		/// プレイヤーデータ。
		/// </summary>
		public IUser User  => m_User;
		/// <summary>
		/// プレイヤー名。
		/// </summary>
		public string PlayerName => ( User != null ) ? User.Name : m_PlayerName;
		/// <summary>
		/// プレイヤーランク。
		/// </summary>
		public int PlayerRank  => ( User != null ) ? User.Rank : m_PlayerRank;
		/// <summary>
		/// マッチメイキングで取得できるデッキ情報。
		/// </summary>
		public DeckInstance DeckInstance => m_DeckInstance;
		DeckInstance m_DeckInstance;
	}

	/// <summary>
	/// 他プレイヤーのデッキ情報。
	/// </summary>
	public class OtherPlayerDeckInfo : PlayerDeckInfo
	{
		public OtherPlayerDeckInfo(IUser user, DeckInstance deckInstance)
			:base( user, deckInstance )
		{
		}
		public OtherPlayerDeckInfo(string playerName, int playerRank, DeckInstance deckInstance)
			:base( playerName, playerRank, deckInstance )
		{
		}
	}
}
