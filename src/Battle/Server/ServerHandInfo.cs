/// <summary>
/// ServerHandInfoサーバー情報クラス
/// </summary>
using System.Collections.Generic;
using Alralin.Modules.StaticData.Types;

namespace Battle.Server
{
	/// <summary>
	/// サーバー情報：手札
	/// </summary>
	[System.Serializable]
	public class ServerHandInfo
	{
		/// <summary>
		/// Next hand index, handed out by AddCard and CreateJokerCard. It is reset to 0 only by
		/// Mulligan.
		/// </summary>
		private int m_Index = default( int );
		private List<ServerCardInfo> m_CardList = new List<ServerCardInfo>();

		/// <summary>
		/// 空のコンストラクタ
		/// </summary>
		public ServerHandInfo()
		{
			m_Index = 0;
		}

		/// <summary>
		/// コピーコンストラクタ
		/// </summary>
		public ServerHandInfo( ServerHandInfo src )
		{
			for( int iLoopcard = 0; iLoopcard < src.m_CardList.Count; ++iLoopcard )
			{
				// Cards are cloned through DeepCopy, so jokers stay ServerJokerCardInfo in the
				// copy.
				m_CardList.Add( src.m_CardList[ iLoopcard ].DeepCopy() );
			}
			m_Index = src.m_Index;
		}

		/// <summary> カードリスト設定 </summary>
		public void SetCardList( List<ServerCardInfo> value )
		{
			// Keeps only cards whose int CardId is above 0. The kept cards retain their own Index
			// values, and m_Index is not changed.
			m_CardList.Clear();
			for( int iLoopCardList = 0; iLoopCardList < value.Count; ++iLoopCardList )
			{
				if( value[ iLoopCardList ].CardId > 0 )
				{
					m_CardList.Add( value[ iLoopCardList ] );
				}
			}
		}
		/// <summary> カードリスト取得 </summary>
		public List<ServerCardInfo> CardList { get { return m_CardList; } }
		
		/// <summary> インデックス設定 </summary>
		public void SetIndex( int value ) { m_Index = value; }
		/// <summary> インデックス取得 </summary>
		public int Index { get { return m_Index; } }

		/// <summary> ドロー可能枚数を取得 </summary>
		public int DrawableCount { get { return BattleDefine.NumHandCards - m_CardList.Count; } }

		/// <summary>
		/// 状態を更新
		/// </summary>
		public void StateUpdate( ServerPlayerInfo player )
		{
			foreach( ServerCardInfo c in m_CardList )
			{
				if( c.BaseCardInfo.Category != CardCategory.Joker ){
					c.StateUpdate( player );
				}else{
					// Joker-category cards must be ServerJokerCardInfo instances; the cast throws
					// InvalidCastException otherwise.
					ServerJokerCardInfo JCard = (ServerJokerCardInfo)c;
					JCard.StateUpdate( player );
				}
			}
		}

		/// <summary>
		/// カードを追加
		/// </summary>
		/// <param name="card">カード情報</param>
		/// <returns>追加したカード情報</returns>
		public ServerCardInfo AddCard( Turn turn , ServerCardInfo card )
		{
			// At NumHandCards the card is refused with null. Otherwise its Index is overwritten
			// with the hand counter.
			if( m_CardList.Count >= BattleDefine.NumHandCards )
			{
				return null;
			}

			card.SetIndex( m_Index++ );
			m_CardList.Add( card );

			return card;
		}
		/// <summary>
		/// Does not assign an index, because CreateJokerCard has already taken one from m_Index.
		/// Returns false when the hand is full.
		/// </summary>
		public bool AddJoker( ServerJokerCardInfo cardInfo ){
			if( m_CardList.Count >= BattleDefine.NumHandCards ){
				return false;
			}
			m_CardList.Add( cardInfo );
			return true;
		}
		
		/// <summary>
		/// マリガン
		/// </summary>
		/// <param name="libraryInfo">ライブラリ情報</param>
		public void Mulligan(  ServerLibraryInfo libraryInfo )
		{
			// Moves cards front to back into the library until the hand is empty.
			while( m_CardList.Count > 0 )
			{
				libraryInfo.AddCard( m_CardList[0] );
				RemoveCard( m_CardList[0] );
			}

			// Resetting the counter makes the redrawn hand's indexes start again from 0.
			m_Index = 0;
			Clear();
		}

		/// <summary>
		/// リスト初期化
		/// </summary>
		public void Clear()
		{
			m_CardList.Clear();
		}

		/// <summary>
		/// カードを取り出す
		/// </summary>
		/// <param name="index">カードインデックス</param>
		public ServerCardInfo ExtractCard( int index )
		{
			foreach( ServerCardInfo card in m_CardList )
			{
				if( card.Index == index )
				{
					RemoveCard( card );
					return card;
				}
			}

			return null;
		}

		/// <summary>
		/// 指定されたカードを手札から除外する
		/// </summary>
		/// <param name="cardInfo">除外するカード情報</param>
		public void RemoveCard( ServerCardInfo cardInfo )
		{
			m_CardList.Remove( cardInfo );
		}

		/// <summary>
		/// カードを見る
		/// </summary>
		/// <param name="index">カードインデックス</param>
		public ServerCardInfo GetCard( int index )
		{
			foreach( ServerCardInfo card in m_CardList )
			{
				if( card.Index == index )
				{
					return card;
				}
			}

			return null;
		}
		
		/// <summary>
		/// カードの情報を見る
		/// </summary>
		/// <param name="handle">カードハンドル</param>
		public ServerCardInfo GetCardInfo( CardHandle handle )
		{
			foreach( ServerCardInfo card in m_CardList )
			{
				if( card.CardHandle == handle )
				{
					return card;
				}
			}

			return null;
		}

		/// <summary>
		/// カードをオーバーライドするインデックスリストを取得
		/// </summary>
		/// <param name="cardInfo">カード情報</param>
		/// <returns>インデックスリスト</returns>
		public List<int> GetOverrideCards( ServerCardInfo cardInfo )
		{
			// Lists other cards of the same category and the same base card ID whose level is
			// below MaxUnitLevel. Example: three copies of a card at Lv1, Lv1 and Lv3, queried for
			// the first, return only the second's index.
			var retList = new List<int>();

			foreach( ServerCardInfo c in m_CardList )
			{
				if ( c.Index == cardInfo.Index )
				{ continue; }

				// カテゴリーが違う場合はスルー
				if ( c.BaseCardInfo.Category != cardInfo.BaseCardInfo.Category )
				{ continue; }

				// 合成先カードがLv3未満ならば、合成に追加する
				if ( c.BaseCardInfo.CardId == cardInfo.BaseCardInfo.CardId && c.Lv < BattleDefine.MaxUnitLevel )
				{
					retList.Add( c.Index );
				}
			}

			return retList;
		}

		/// <summary>
		/// ジョーカーカードを生成する
		/// </summary>
		public ServerJokerCardInfo CreateJokerCard(Turn turn , int jokerId , int customId){
			// The joker takes this hand's next index and a handle from the shared factory, and is
			// marked as a token. It is not put into the hand; the caller must pass it to AddJoker.
			var jokerInfo = BattleServer.Instance.ServerCardInfoFactory.CreateJokerCard( turn , new CardID( 2u, false ) , m_Index++ , jokerId , customId );
			jokerInfo.SetIsToken( true );
			return jokerInfo;
		}
	}
}
