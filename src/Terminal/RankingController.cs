/*
 * Fetches several ranking tables one after another through RankingManager and shows the chosen
 * table in a recycling scroll list, with menu buttons, dropdowns and a friend/overall toggle.
 * Setup runs first as a coroutine. It clears the cached data and waits on each request in turn. It
 * then builds the period dropdown from the AP entries and marks itself initialized. Initialize
 * waits a frame, hooks OnActionUpdateItem into the item controller and calls ChangeContents, which
 * picks the visible widgets for the current sub mode and sets the row count. The scroll then asks
 * OnActionUpdateItem for each row, which reads the same cached lists and dropdown indices.
 */
using Battle;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using General;

namespace Terminal
{
	public class RankingController : TerminalControllerBase
	{
		[TooltipAttribute("ランキングメニューボタン")]
		[SerializeField] List<Button> m_Buttons = new List<Button>( );

		//---------------------------------------------
		[TooltipAttribute("タイトル")]
		[SerializeField] Image m_Title = null;

		//---------------------------------------------
		[SerializeField, TooltipAttribute("準備中アクティス")]
		GameObject m_Actis = null;

		//---------------------------------------------
		[TooltipAttribute("スクロールビュー")]
		[SerializeField] GameObject m_ScrollView = null;

		//---------------------------------------------
		[SerializeField, TooltipAttribute("リスト配置用")]
		GameObject m_Layout = null;
		[TooltipAttribute("再利用スクロール")]
		[SerializeField] UtilInfiniteScroll m_InfiniteScroll = null;
		[SerializeField, TooltipAttribute("アイテム制御")]
		UtilItemControllerLimited m_ScrollItemController = null;

		[TooltipAttribute("")]
		[SerializeField] GameObject m_Dropdown_RankBase = null;
		[TooltipAttribute("")]
		[SerializeField] Dropdown m_DropDown_Rank = null;
		[SerializeField, TooltipAttribute("")]
		Text m_Dropdown_RankPeriod = null;

		[TooltipAttribute("集計期間の親")]
		[SerializeField] GameObject m_PeriodBase = null;
		[SerializeField, TooltipAttribute("集計期間")]
		Text m_Period = null;

		[TooltipAttribute("")]
		[SerializeField] GameObject m_Dropdown_PeriodBase = null;
		[SerializeField, TooltipAttribute("")]
		Dropdown m_DropDown_Period = null;

		[SerializeField, TooltipAttribute("フレンドボタンの親")]
		GameObject m_FriendButtonBase = null;
		[SerializeField, TooltipAttribute("フレンドボタン")]
		Button m_FriendButton = null;
		[SerializeField, TooltipAttribute("全体ボタン")]
		Button m_OverallButton = null;

		//---------------------------------------------
		/// <summary> カードのリストアイテム </summary>
		[TooltipAttribute("カードランキング用")]
		[SerializeField] List<GameObject> m_CardRankingItem = null;
		
		//---------------------------------------------
		/// <summary> ジョーカーのリストアイテム </summary>
		[TooltipAttribute("ジョーカーランキング用")]
		[SerializeField] List<GameObject> m_JokerRankingItem = null;
		
		//---------------------------------------------
		/// <summary> エージェントのリストアイテム </summary>
		[SerializeField, TooltipAttribute("APランキング用")]
		List<GameObject> m_AgentRankingItem = null;
		
		//---------------------------------------------
		/// <summary> 勝利数のリストアイテム </summary>
		[TooltipAttribute("勝利数ランキング用")]
		[SerializeField] List<GameObject> m_WinRankingItem = null;

		/// <summary>
		/// Filled only by GetCardRanking. An entry and a dropdown option are added together, so
		/// m_DropDown_Rank.value indexes CardList directly.
		/// </summary>
		private RankingCardList m_CardRanking = new RankingCardList( );
		/// <summary>
		/// Stays null when the response is empty or fails. ChangeContents then shows the m_Actis
		/// placeholder instead of the list.
		/// </summary>
		private RankingJoker m_JokerRanking = null;
		/// <summary>
		/// Newest season comes first. History seasons are each inserted at index 0, then the
		/// current season is inserted at 0 last. The current season's entry can hold a null
		/// RankingList when its response was empty.
		/// </summary>
		private RankingAgentList m_ApRanking = new RankingAgentList( );
		/// <summary>
		/// Only created from a non-empty response, so null means there is no friend list to offer.
		/// </summary>
		private RankingAgent m_FriendRanking = null;
		private RankingWin m_WinRanking = null;
		/// <summary>
		/// Chooses the friend list over the selected season in AP mode. Initialize and the agent
		/// and win buttons reset it; OnClickFriendButton flips it.
		/// </summary>
		private bool m_IsFriendList = false;

		public RankingController( ) : base( )
		{
		}
		public override IEnumerator Setup( )
		{
			// Once initialized, nothing is fetched again, and the cached rankings are kept for
			// later visits.
			if( m_IsInitialized == true )
			{
				yield break;
			}

			// ページ切り替え時、前回取得したデータを削除する
			if( m_CardRanking.CardList == null )
			{
				m_CardRanking.CardList = new List<RankingCard>( );
			}
			m_CardRanking.CardList.Clear( );
			m_JokerRanking = null;

			if( m_ApRanking.AgentList == null )
			{
				m_ApRanking.AgentList = new List<RankingAgent>( );
			}
			m_ApRanking.AgentList.Clear( );
			m_FriendRanking = null;
			m_WinRanking = null;

			// カードランキングの取得
			yield return GetCardRanking( );

			// ジョーカーランキングの取得
			yield return GetJokerRanking( );

			// AP取得系
			yield return GetApRankingHistory( );
			// Must run after GetApRankingHistory. Its insert at index 0 then puts the current
			// season first, which IsCurrentRanking and the isPreSeasons check rely on.
			yield return GetApRanking( );

			m_DropDown_Period.options.Clear( );
			// Options mirror AgentList in order. For example, two past seasons plus the current
			// one give three options, with option 0 being the current season.
			m_DropDown_Period.options.Capacity = m_ApRanking.AgentList.Count;
			if( m_DropDown_Period.options.Capacity != 0 )
			{
				m_ApRanking.AgentList.ForEach( ( RankingAgent info ) =>
				{
					Dropdown.OptionData item = new Dropdown.OptionData( );
					item.text = info.Period;
					item.image = null;
					m_DropDown_Period.options.Add( item );
				} );
			}

			// フレンド
			yield return GetFriendRanking( );

			// 勝利数ランキング
			yield return GetWinRanking( );

			// Set only after every fetch above has returned, so an unfinished Setup fetches
			// everything again on its next run.
			m_IsInitialized = true;
		}
		public override void Initialize( )
		{
			m_IsFriendList = false;
			StartCoroutine( this.InitializeList( ) );
		}
		private IEnumerator InitializeList( )
		{
			// Waits one frame; the rest of the setup runs on the next frame.
			yield return null;

			foreach( Transform tf in m_Layout.transform )
			{
				// Destroy takes effect at the end of the frame, so removing children while looping
				// over the transform is allowed.
				UnityEngine.Object.Destroy( tf.gameObject );
			}

			// Assigned before ChangeContents so that the scroll setup done there builds its rows
			// through this controller.
			m_ScrollItemController.OnActionUpdateItem = OnActionUpdateItem;
			m_ScrollView.SetActive( true );

			// In ranking-result mode the AP ranking opens, whatever SubMode was before.
			if( GameDataManager.Instance.IsRankingResultMode == true )
			{
				ChangeContents( eSubMode.TOP_MESSAGE );
			}
			else
			{
				ChangeContents( this.SubMode );
			}
		}
		public override void OnClickBack( )
		{
			TerminalController.Instance.SetNextMode( eTerminalMenu.TOP , eSubMode.TOP_MAIN );
		}
		private void ChangeContents( eSubMode i_nextMode )
		{
			// SubMode cast to int indexes both SPRITE_NAME_RANKING_TITLE and m_Buttons, so every
			// mode reaching here needs a valid index in each.
			SubMode = i_nextMode;
			// The sprite loads asynchronously; the title changes only when the load finishes.
			DeckEdit.DeckEditHelper.LoadSpriteAsObservable( TerminalDefine.TEXTURE_PATH_TERMINAL_WINDOW , TerminalDefine.SPRITE_NAME_RANKING_TITLE[ ( int )SubMode ] )
				.StartAsCoroutine( ( Sprite sprite ) =>
				{
					m_Title.sprite = sprite;
				} );

			m_Buttons.ForEach( ( Button button ) =>
			{
				button.interactable = true;
			} );
			// Re-enables every menu button, then disables the one for the mode now shown.
			m_Buttons[ ( int )SubMode ].interactable = false;
			// All optional panels are hidden first; the switch turns on only what the chosen mode
			// needs.
			m_Actis.SetActive( false );
			m_ScrollView.SetActive( false );
			m_Dropdown_RankBase.SetActive( false );
			m_PeriodBase.SetActive( false );
			m_Dropdown_PeriodBase.SetActive( false );
			m_FriendButtonBase.SetActive( false );

			switch( SubMode )
			{
				case eSubMode.TOP_MAIN:
					// カードランキング
					m_Buttons[ 0 ].interactable = false;
					// No card bands were fetched, so the placeholder replaces the list.
					if( m_CardRanking.CardList.Count == 0 )
					{
						m_Actis.SetActive( true );
					}
					else
					{
						m_ScrollView.SetActive( true );
						m_Dropdown_RankBase.SetActive( true );
						m_Dropdown_RankPeriod.text = m_CardRanking.Period;
						// Sets the caption from the option at the current value, keeping it in
						// step with the band being shown.
						m_DropDown_Rank.captionText.text = m_DropDown_Rank.options[ m_DropDown_Rank.value ].text;
					}
					break;
				case eSubMode.TOP_NAME:
					// ジョーカーランキング
					m_Buttons[ 1 ].interactable = false;
					if( m_JokerRanking == null )
					{
						m_Actis.SetActive( true );
					}
					else
					{
						m_ScrollView.SetActive( true );
						m_PeriodBase.SetActive( true );
						m_Period.text = m_JokerRanking.Period;
					}
					break;
				case eSubMode.TOP_MESSAGE:
					// AP
					{
						bool isPreSeasons = false;
						// A past season is selected when there are at least two options and the
						// value is not 0, because option 0 is the current season.
						if( ( m_DropDown_Period.options.Capacity >= 2 ) && ( m_DropDown_Period.value != 0 ) )
						{
							isPreSeasons = true;
						}

						m_Buttons[ 2 ].interactable = false;
						// Shows the placeholder when the selected index is past the end, for
						// example value 0 with an empty AgentList. It also does so when the
						// selected season stored a null list.
						if( ( m_DropDown_Period.value >= m_ApRanking.AgentList.Count ) || ( m_ApRanking.AgentList[ m_DropDown_Period.value ].RankingList == null ) )
						{
							m_Actis.SetActive( true );
							// With two or more periods, the dropdown stays visible so another
							// season can still be picked.
							if( m_ApRanking.AgentList.Count >= 2 )
							{
								m_Dropdown_PeriodBase.SetActive( true );
								m_DropDown_Period.captionText.text = m_DropDown_Period.options[ m_DropDown_Period.value ].text;
							}
						}
						else
						{
							m_ScrollView.SetActive( true );
							// The period dropdown is hidden while the friend list is shown.
							m_Dropdown_PeriodBase.SetActive( !m_IsFriendList );
							m_DropDown_Period.captionText.text = m_DropDown_Period.options[ m_DropDown_Period.value ].text;

							// The friend/overall toggle appears only for the current season with a
							// non-empty friend ranking. Of the two buttons, only the one for the
							// other view is shown.
							if( ( isPreSeasons == false ) &&
								( m_FriendRanking != null ) )
							{
								if( m_FriendRanking.RankingList.Count > 0 )
								{
									m_FriendButtonBase.SetActive( true );
									m_FriendButton.gameObject.SetActive( !m_IsFriendList );
									m_OverallButton.gameObject.SetActive( m_IsFriendList );
								}
							}
						}
					}
					break;

				case eSubMode.TOP_AVATER:
					// 勝利数ランキング
					m_Buttons[ 3 ].interactable = false;
					if( m_WinRanking == null )
					{
						m_Actis.SetActive( true );
					}
					else
					{
						m_ScrollView.SetActive( true );
					}
					break;
			}

			// Row count and rebuild happen only when a list is shown; the placeholder path skips
			// them.
			if( m_Actis.activeSelf != true )
			{
				// ランキングによる表示数
				switch( SubMode )
				{
					case eSubMode.TOP_MAIN:
						// The dropdown value is used as the CardList index; the rows built later
						// use the same list.
						m_ScrollItemController.ListItemMax = m_CardRanking.CardList[ m_DropDown_Rank.value ].RankingList.Count;
						break;
					case eSubMode.TOP_NAME:
						m_ScrollItemController.ListItemMax = (m_JokerRanking != null) ? m_JokerRanking.RankingList.Count : 0;
						break;
					case eSubMode.TOP_MESSAGE:
						// Must pick the same list that OnActionUpdateItem picks, or the row count
						// and the row contents disagree.
						m_ScrollItemController.ListItemMax = (m_IsFriendList && m_FriendRanking != null) ? m_FriendRanking.RankingList.Count : m_ApRanking.AgentList[ m_DropDown_Period.value ].RankingList.Count;
						break;
					case eSubMode.TOP_AVATER:
						m_ScrollItemController.ListItemMax = (m_WinRanking != null) ? m_WinRanking.RankingList.Count : 0;
						break;
					default:
						break;
				}

				foreach(Transform child in m_Layout.transform)
				{
					// Old rows are removed before the scroll is reset and set up again.
					GameObject.Destroy(child.gameObject);
				}
				m_InfiniteScroll.ResetParam( );
				m_InfiniteScroll.Setup( true , 2 , true , 0 );
			}
		}
		/// <summary>
		/// The scroll item controller calls this with a row index and a cell object. The cell's
		/// children are cleared, then one row prefab is built for the entry. The index is clamped
		/// into 0..Count-1; for example, index 7 with 5 entries gives entry 4, and -2 gives entry
		/// 0.
		/// </summary>
		private void OnActionUpdateItem( int i_itemCount , GameObject i_obj )
		{
			int itemCount = i_itemCount;
			if( itemCount < 0 )
			{
				itemCount = 0;
			}

			// 削除予定の子要素
			foreach( Transform child in i_obj.transform )
			{
				UnityEngine.Object.Destroy( child.gameObject );
			}

			switch( SubMode )
			{
				case eSubMode.TOP_MAIN:
					{
						// カードランキング
						List<ICardRanking> selectRanking = m_CardRanking.CardList[ m_DropDown_Rank.value ].RankingList;
						if( itemCount >= selectRanking.Count )
						{
							itemCount = ( selectRanking.Count - 1 );
						}
						ICardRanking info = selectRanking[ itemCount ];
						// RankPos 1 to 3 use prefab indices 1 to 3, and ranks above 3 use index 0.
						// For example, RankPos 2 gives index 2 and RankPos 15 gives index 0, so
						// each prefab list needs at least four entries.
						int rankingTypeIndex = ( info.RankPos > 3 ) ? 0 : info.RankPos;
						GameObject obj = UnityEx.CreateAddChild( i_obj , m_CardRankingItem[ rankingTypeIndex ] , false );
						RankingListItem_Card script = obj.GetComponentInChildren<RankingListItem_Card>( );
						// When the prefab has no row script, the row is left without data.
						if( script != null )
						{
							script.SetParam( info );
						}
					}
					break;
				case eSubMode.TOP_NAME:
					{
						// ジョーカーランキング
						if( itemCount >= m_JokerRanking.RankingList.Count )
						{
							itemCount = ( m_JokerRanking.RankingList.Count - 1 );
						}
						IJokerRanking info = m_JokerRanking.RankingList[ itemCount ];
						int rankingTypeIndex = ( info.RankPos > 3 ) ? 0 : info.RankPos;
						GameObject obj = UnityEx.CreateAddChild( i_obj , m_JokerRankingItem[ rankingTypeIndex ] , false );
						RankingListItem_Joker script = obj.GetComponentInChildren<RankingListItem_Joker>( );
						if( script != null )
						{
							script.SetParam( info );
						}
					}
					break;
				case eSubMode.TOP_MESSAGE:
					{
						// AP
						List<IPlayerRanking> selectRanking = (m_IsFriendList && m_FriendRanking != null) ? m_FriendRanking.RankingList : m_ApRanking.AgentList[ m_DropDown_Period.value ].RankingList;
						if( itemCount >= selectRanking.Count )
						{
							itemCount = ( selectRanking.Count - 1 );
						}
						IPlayerRanking info = selectRanking[ itemCount ];
						int rankingTypeIndex = ( info.RankPos > 3 ) ? 0 : info.RankPos;
						GameObject obj = UnityEx.CreateAddChild( i_obj , m_AgentRankingItem[ rankingTypeIndex ] , false );
						RankingListItem_Agent script = obj.GetComponentInChildren<RankingListItem_Agent>( );
						if( script != null )
						{
							script.SetParam( info );
						}
					}
					break;
				case eSubMode.TOP_AVATER:
					{
						// 勝利数ランキング
						if( itemCount >= m_WinRanking.RankingList.Count )
						{
							itemCount = ( m_WinRanking.RankingList.Count - 1 );
						}
						IWinLossRanking info = m_WinRanking.RankingList[ itemCount ];
						// Same prefab choice as for cards: ranks 1 to 3 get their own prefab, and
						// all other ranks use index 0.
						int rankingTypeIndex = ( info.RankPos > 3 ) ? 0 : info.RankPos;
						GameObject obj = UnityEx.CreateAddChild( i_obj , m_WinRankingItem[ rankingTypeIndex ] , false );
						RankingListItem_Win script = obj.GetComponentInChildren<RankingListItem_Win>( );
						if( script != null )
						{
							script.SetParam( info );
						}
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// True only in AP mode with option 0 selected, which Setup arranges to be the current
		/// season.
		/// </summary>
		public bool IsCurrentRanking( )
		{
			if( ( this.SubMode == eSubMode.TOP_MESSAGE ) && 
				( m_DropDown_Period.value == 0 ) )
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Requests bands 0 to 9 one at a time, waiting for each response before sending the next.
		/// All bands share one period text taken from the ranking validity period.
		/// </summary>
		private IEnumerator GetCardRanking( )
		{
			Debug.Log( "GetRankingStart : Card" );
			m_DropDown_Rank.options.Clear( );

			DateTime sTime , eTime;
			TerminalUtility.GetRankingValidityPeriod( out sTime , out eTime );
			m_CardRanking.Period = string.Format( TerminalDefine.RANKING_PERIOD_FORMAT , sTime , eTime );

			for( int dop_i = 0 ; dop_i < 10 ; dop_i++ )
			{
				bool IsFinished = false;
				// Gives each callback its own copy of the loop counter to store as Dop.
				int dopCnt = dop_i;
				RankingManager.Instance.GetCardRanking( dopCnt , ( List<ICardRanking> ranking , Exception ex ) =>
				{
					if( ex != null )
					{
						// Only ignorable errors end the wait here; other errors are passed to the
						// error logger.
						if (ErrorLogging.Instance.IsIgnoreError(ex.Message)){
							IsFinished = true;
						}else{
							ErrorLogging.Instance.OnNetworkErrorFromErrorList(ex.Message);
						}
						return;
					}

					// Empty responses add neither an entry nor an option, which keeps CardList and
					// the dropdown options aligned.
					if( ( ranking != null ) && ( ranking.Count != 0 ) )
					{
						// 順位順で並び替え
						ranking.Sort( ( ICardRanking a , ICardRanking b ) =>
						{
							// Sorts ascending by rank, so element 0 is the top rank and the last
							// element is the bottom one, as the option text needs.
							return ( a.RankPos - b.RankPos );
						} );

						RankingCard rakingData = new RankingCard( );
						rakingData.Dop = dopCnt;
						rakingData.RankingList = ranking;
						m_CardRanking.CardList.Add( rakingData );

						Dropdown.OptionData item = new Dropdown.OptionData( );
						// For example, ranks 1 to 50 whose first entry has Dop 300 give the text
						// "1～50位 OP:300pt".
						item.text = string.Format( "{0}～{1}位 OP:{2}pt" , ranking[ 0 ].RankPos , ranking[ ranking.Count - 1 ].RankPos , ranking[ 0 ].Dop );
						item.image = null;
						m_DropDown_Rank.options.Add( item );
					}
					IsFinished = true;
				} );
				// レスポンスを待つ
				while( IsFinished == false )
				{
					yield return null;
				}
			}
		}

		/// <summary>
		/// Makes a single request. A non-empty result is sorted by rank and stored with a period
		/// text, which ChangeContents shows.
		/// </summary>
		private IEnumerator GetJokerRanking( )
		{
			Debug.Log( "GetRankingStart : Joker" );
			bool IsFinished = false;
			RankingManager.Instance.GetJokerRanking( ( List<IJokerRanking> ranking , Exception ex ) =>
			{
				if( ex != null )
				{
					if (ErrorLogging.Instance.IsIgnoreError(ex.Message)){
						IsFinished = true;
					}else{
						ErrorLogging.Instance.OnNetworkErrorFromErrorList(ex.Message);
					}
					return;
				}

				if( ( ranking != null ) && ( ranking.Count != 0 ) )
				{
					// 順位順で並び替え
					ranking.Sort( ( IJokerRanking a , IJokerRanking b ) =>
					{
						return ( a.RankPos - b.RankPos );
					} );
					m_JokerRanking = new RankingJoker( );
					m_JokerRanking.RankingList = ranking;

					DateTime sTime , eTime;
					TerminalUtility.GetRankingValidityPeriod( out sTime , out eTime );
					m_JokerRanking.Period = string.Format( TerminalDefine.RANKING_PERIOD_FORMAT , sTime , eTime );

				}
				IsFinished = true;
			} );

			// レスポンスを待つ
			while( IsFinished == false )
			{
				yield return null;
			}
		}

		/// <summary>
		/// Fetches the current season. Unlike the history, it inserts an entry even for an empty
		/// response, with a null list, so the current season still gets a dropdown option.
		/// </summary>
		private IEnumerator GetApRanking( )
		{
			Debug.Log( "GetRankingStart : AP" );
			bool IsFinished = false;
			RankingManager.Instance.GetApRanking( 0 , 100 , ( List<IPlayerRanking> ranking , Exception ex ) =>
			{
				if( ex != null )
				{
					if (ErrorLogging.Instance.IsIgnoreError(ex.Message)){
						IsFinished = true;
					}else{
						ErrorLogging.Instance.OnNetworkErrorFromErrorList(ex.Message);
					}
					return;
				}
				var currentScheduleData = Alralin.Modules.Managers.RankingManager.Instance.CurrentSeason;
				RankingAgent agentData = new RankingAgent( );
				if( ( ranking != null ) && ( ranking.Count != 0 ) )
				{
					// 順位順で並び替え
					ranking.Sort( ( IPlayerRanking a , IPlayerRanking b ) =>
					{
						return ( a.RankPos - b.RankPos );
					} );
					// RankingId is the list size before the insert, so later-added entries get
					// higher ids.
					agentData.RankingId = m_ApRanking.AgentList.Count;
					agentData.RankingList = ranking;

				}
				else
				{
					agentData.RankingId = 0;
					agentData.RankingList = null;
				}
				// The season name from RankingManager.CurrentSeason becomes the dropdown text.
				agentData.Period = currentScheduleData.Name;
				m_ApRanking.AgentList.Insert( 0 , agentData );

				IsFinished = true;
			} );

			// レスポンスを待つ
			while( IsFinished == false )
			{
				yield return null;
			}
		}
		/// <summary>
		/// Loads past seasons in start order and inserts each at index 0, so later seasons end up
		/// first.
		/// </summary>
		private IEnumerator GetApRankingHistory( )
		{
			Debug.Log( "GetRankingStart : HistoryAP" );
			var rankingMSchedule = Alralin.Modules.Managers.StaticDataManager.Instance.GetRankingApSchedule( ).ToList( );
			rankingMSchedule.Sort( ( IRankingSchedule a , IRankingSchedule b ) =>
			{
				return ( a.StartAt.CompareTo( b.StartAt ) );
			} );

			int i = 0;
			while( i < rankingMSchedule.Count )
			{
				// A season is fetched only if the next one has already started, or if it is the
				// last in the list. For example, with A and B started and C in the future: A is
				// fetched, then the loop stops at B because C has not started.
				if( ( i != ( rankingMSchedule.Count - 1 ) ) &&
					( rankingMSchedule[ i + 1 ].StartAt > DateTime.Now ) )
				{
					break;
				}
				var info = rankingMSchedule[ i ];
				bool IsFinished = false;
				RankingManager.Instance.GetApRankingHistory( info.Id.ToString( ) , ( List<IPlayerRanking> ranking , Exception ex ) =>
				{
					if( ex != null )
					{
						if (ErrorLogging.Instance.IsIgnoreError(ex.Message)){
							IsFinished = true;
						}else{
							ErrorLogging.Instance.OnNetworkErrorFromErrorList(ex.Message);
						}
						return;
					}

					if( ( ranking != null ) && ( ranking.Count != 0 ) )
					{
						// 順位順で並び替え
						ranking.Sort( ( IPlayerRanking a , IPlayerRanking b ) =>
						{
							return ( a.RankPos - b.RankPos );
						} );
						RankingAgent agentData = new RankingAgent( );
						agentData.Period = info.Name;
						agentData.RankingId = m_ApRanking.AgentList.Count;
						agentData.RankingList = ranking;
						m_ApRanking.AgentList.Insert( 0 , agentData );
					}
					IsFinished = true;
				} );

				// レスポンスを待つ
				while( IsFinished == false )
				{
					yield return null;
				}
				i++;
			}
		}

		/// <summary>
		/// Stores the friend ranking sorted by rank, but only when the response is non-empty.
		/// </summary>
		private IEnumerator GetFriendRanking( )
		{
			Debug.Log( "GetRankingStart : Friend" );
			bool IsFinished = false;
			RankingManager.Instance.GetApFriendRanking( ( List<IPlayerRanking> ranking , Exception ex ) =>
			{
				if( ex != null )
				{
					if (ErrorLogging.Instance.IsIgnoreError(ex.Message)){
						IsFinished = true;
					}else{
						ErrorLogging.Instance.OnNetworkErrorFromErrorList(ex.Message);
					}
					return;
				}

				if( ( ranking != null ) && ( ranking.Count != 0 ) )
				{
					// 順位順で並び替え
					ranking.Sort( ( IPlayerRanking a , IPlayerRanking b ) =>
					{
						return ( a.RankPos - b.RankPos );
					} );
					m_FriendRanking = new RankingAgent( );
					m_FriendRanking.RankingId = 0;
					m_FriendRanking.RankingList = ranking;

				}
				IsFinished = true;
			} );

			// レスポンスを待つ
			while( IsFinished == false )
			{
				yield return null;
			}
		}

		/// <summary>
		/// Unlike the other fetches, this keeps the rows in response order without sorting them.
		/// </summary>
		private IEnumerator GetWinRanking( )
		{
			Debug.Log( "GetRankingStart : Win" );
			bool IsFinished = false;
			RankingManager.Instance.GetWinLossRanking( 0 , 100 , ( List<IWinLossRanking> ranking , Exception ex ) =>
			{
				if( ex != null )
				{
					if (ErrorLogging.Instance.IsIgnoreError(ex.Message)){
						IsFinished = true;
					}else{
						ErrorLogging.Instance.OnNetworkErrorFromErrorList(ex.Message);
					}
					return;
				}

				if( ( ranking != null ) && ( ranking.Count != 0 ) )
				{
					m_WinRanking = new RankingWin( );
					m_WinRanking.RankingList = ranking;
				}

				IsFinished = true;
			} );

			// レスポンスを待つ
			while( IsFinished == false )
			{
				yield return null;
			}
		}

		//-----------------------------------------------
		// ボタン・スライダー系
		//-----------------------------------------------
		/// <summary> カードランキングボタン </summary>
		public void OnClickRankingCard( )
		{
			Debug.Log( "OnClickRankingCard" );
			ChangeContents( eSubMode.TOP_MAIN );
		}
		/// <summary> ジョーカーランキングボタン </summary>
		public void OnClickRankingJoker( )
		{
			Debug.Log( "OnClickRankingJoker" );
			ChangeContents( eSubMode.TOP_NAME );
		}
		/// <summary> エージェントランキングボタン </summary>
		public void OnClickRankingAgent( )
		{
			Debug.Log( "OnClickRankingAgent" );
			// Switching to the AP ranking always opens the overall list, not the friend list.
			m_IsFriendList = false;
			ChangeContents( eSubMode.TOP_MESSAGE );
		}
		/// <summary> 勝利数ランキングボタン </summary>
		public void OnClickRankingWin( )
		{
			Debug.Log( "OnClickRankingWin" );
			m_IsFriendList = false;
			ChangeContents( eSubMode.TOP_AVATER );
		}
		/// <summary> フレンド・全体切り替えボタン </summary>
		public void OnClickFriendButton( )
		{
			Debug.Log( "OnClickFriendButton" );
			// Flips between the friend and overall views, then redraws the same mode.
			m_IsFriendList = ( !m_IsFriendList );

			ChangeContents( SubMode );
		}

		/// <summary> ドロップダウン </summary>
		public void OnClickDropdown_Card( )
		{
			Debug.Log( "OnClickDropdown_Card : " + m_DropDown_Rank.value );
			// Redraws using the newly selected band index.
			ChangeContents( eSubMode.TOP_MAIN );
		}
		/// <summary> ドロップダウン </summary>
		public void OnClickDropdown_Agent( )
		{
			Debug.Log( "OnClickDropdown_Agent : " + m_DropDown_Period.value );
			ChangeContents( eSubMode.TOP_MESSAGE );
		}
	}
}
