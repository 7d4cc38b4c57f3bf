/// <summary>
/// ServerCardInfoFactory
/// </summary>

namespace Battle.Server
{
	/// <summary>
	/// ServerCardInfoクラス用実体ファクトリ
	/// </summary>
	public class ServerCardInfoFactory
	{
		/// <summary>
		/// Handle counter shared by both create methods. Each card gets the current value and the
		/// counter then moves on, so the first card gets handle 0 and the next, normal or joker,
		/// gets 1.
		/// </summary>
		public int NextHandle;

		public ServerCardInfoFactory()
		{
			NextHandle = 0;
		}

		//マスターデータからサーバー情報カードクラスを生成
		public ServerCardInfo CreateCard( Turn turn, CardID cardId, int index, bool isGold )
		{
			var cardInfo = new ServerCardInfo( turn, cardId, index, new CardHandle( NextHandle++ ), isGold );
			return cardInfo;
		}

		public ServerJokerCardInfo CreateJokerCard( Turn turn, CardID cardId, int index, int jokerId , int customId )
		{
			// Jokers draw from the same counter, so their handles never repeat those of normal
			// cards made by this factory.
			var cardInfo = new ServerJokerCardInfo(turn , cardId , index , jokerId , customId , new CardHandle( NextHandle++ ) );
			return cardInfo;		
		}
	}
}
