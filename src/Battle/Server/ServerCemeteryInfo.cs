/// <summary>
/// ServerCemeteryInfoサーバー情報クラス
/// </summary>
using System.Collections.Generic;

namespace Battle.Server
{
	/// <summary>
	/// サーバー情報：墓地
	/// </summary>
	[System.Serializable]
	public class ServerCemeteryInfo
	{
		/// <summary>
		/// Holds both cemetery cards and excluded cards; each card's IsExclusion flag tells the two
		/// apart.
		/// </summary>
		private List<ServerCardInfo> m_CardList = new List<ServerCardInfo>();

		/// <summary>
		/// 空のコンストラクタ
		/// </summary>
		public ServerCemeteryInfo()
		{}

		/// <summary>
		/// コピーコンストラクタ
		/// </summary>
		public ServerCemeteryInfo( ServerCemeteryInfo src )
		{
			// Each card is cloned with DeepCopy, so the cemetery copy shares no card objects with
			// the source.
			for( int iLoopCemeteryCard = 0; iLoopCemeteryCard < src.m_CardList.Count; ++iLoopCemeteryCard )
			{
				m_CardList.Add( src.m_CardList[ iLoopCemeteryCard ].DeepCopy() );
			}
		}

		/// <summary> カードリスト設定 </summary>
		public void SetCardList( List<ServerCardInfo> value )
		{
			// Stores the given references as they are. Unlike AddList, it does not skip jokers or
			// duplicate handles.
			m_CardList.Clear();
			for( int iLoopCardList = 0; iLoopCardList < value.Count; ++iLoopCardList )
			{
				m_CardList.Add( value[ iLoopCardList ] );
			}
		}
		/// <summary> カードリスト取得 </summary>
		public List<ServerCardInfo> CardList { get { return m_CardList; } }

		/// <summary>
		/// カード情報を追加する
		/// </summary>
		/// <param name="card">カード情報</param>
		/// <param name="isExclusion">除外フラグ</param>
		public void AddList( ServerCardInfo card , bool isExclusion = false )
		{
			// ジョーカーカードは追加しない
			if( card.BaseCardInfo.Category == Alralin.Modules.StaticData.Types.CardCategory.Joker )
			{
				return;
			}
			
			// A card whose handle is already listed is not added a second time.
			bool error = false;
			foreach( ServerCardInfo c in m_CardList )
			{
				if( c.CardHandle == card.CardHandle )
				{
					error = true;
					break;
				}
			}

			// The exclusion flag is written to the passed card whether or not it is then added.
			card.SetIsExclusion( isExclusion );

			if( !error )
			{
				m_CardList.Add( card );
			}
		}

		/// <summary>
		/// カード情報を取得
		/// </summary>
		/// <param name="cardHandle">カードハンドル</param>
		/// <returns>カード情報</returns>
		public ServerCardInfo GetCard( CardHandle cardHandle )
		{
			for( int i = 0; i < m_CardList.Count; ++i )
			{
				if( m_CardList[i].CardHandle == cardHandle )
				{
					return m_CardList[i];
				}
			}
			return null;
		}

		/// <summary>
		/// カード情報を墓地から抽出する
		/// </summary>
		/// <param name="cardHandle">カードハンドル</param>
		/// <returns>カード情報</returns>
		public ServerCardInfo ExtractCard( CardHandle cardHandle )
		{
			foreach( ServerCardInfo c in m_CardList )
			{
				if( c.CardHandle == cardHandle )
				{
					// Returning right after Remove keeps the foreach from moving on over the
					// changed list. The exclusion flag is cleared so the card leaves with a
					// neutral state.
					m_CardList.Remove( c );
					c.SetIsExclusion( false );
					return c;
				}
			}
			return null;
		}

		/// <summary>
		/// 墓地にあるカード情報一覧を取得
		/// </summary>
		/// <param name="isExclusion">除外フラグ</param>
		/// <returns>カード情報一覧</returns>
		public List<ServerCardInfo> GetCardList( bool isExclusion = false )
		{
			// Returns a new list. The default (false) gives cemetery cards only; true gives
			// excluded cards only.
			var ret = new List<ServerCardInfo>(); 
			foreach( ServerCardInfo c in m_CardList )
			{
				if( c.IsExclusion == isExclusion )
				{
					ret.Add( c );
				}
			}

			return ret;
		}

		/// <summary>
		/// 墓地にあるカード情報を取得
		/// </summary>
		/// <param name="cardHandle">カードハンドル</param>
		/// <returns>カード情報</returns>
		public ServerCardInfo GetCardInfo( CardHandle cardHandle )
		{
			foreach( ServerCardInfo c in m_CardList )
			{
				if( c.CardHandle == cardHandle )
				{
					return c;
				}
			}

			return null;
		}

		/// <summary>
		/// リスト初期化
		/// </summary>
		public void Clear()
		{
			m_CardList.Clear();
		}
	}
}
