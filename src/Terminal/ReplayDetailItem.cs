/*
 * Fills one replay header: the title is shown depending on the mode, then the battle date in local
 * time, then either a round number or a round-limit label, then two player panels. ReplayInfo
 * carries the data. SetParam reads entries 0 and 1 of Players and Results and fills the first two
 * panels.
 */
using Alralin.Modules.Game.Results;
using Alralin.Modules.MatchMaking.Data;
using System;
using System.Collections.Generic;
using Alralin.Modules.Data.interfaces;
using General;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Terminal
{
	public class ReplayDetailItem : MonoBehaviour
	{
		[TooltipAttribute("見出し")]
		[SerializeField] Image m_Title = null;

		[SerializeField, TooltipAttribute("対戦日")]
		Text m_Date = null;
		[SerializeField, TooltipAttribute("ラウンド数")]
		SimpleNumberViewer m_RoundNumber = null;
		[TooltipAttribute("「ROUND」")]
		[SerializeField] Image m_Round = null;
		[SerializeField, TooltipAttribute("「ROUND LIMIT」")]
		Image m_RoundLimit = null;

		[SerializeField, TooltipAttribute("プレイヤー情報")]
		List<ReplayPlayerInfo> m_PlayerInfo = new List<ReplayPlayerInfo>( );

		// Use this for initialization
		void Start( )
		{

		}

		/// <summary> パラメータを設定する </summary>
		public void SetParam( eSubMode i_Mode , ReplayInfo i_Replay )
		{
			// The title image is shown only for TOP_NAME.
			m_Title.gameObject.SetActive( i_Mode == eSubMode.TOP_NAME );

			DateTime time = i_Replay.Replay.Date;
			m_Date.text = string.Format( TerminalDefine.REPLAY_DATE_FORMAT , time.ToLocalTime( ) );

			int tmpRound = i_Replay.Round;
			// Rounds up to 10 are shown as a number; for example, 10 shows the number and 11 shows
			// the round-limit image instead.
			if( tmpRound <= 10 )
			{
				m_Round.gameObject.SetActive( true );
				m_RoundNumber.gameObject.SetActive( true );
				m_RoundNumber.OnValueChange( tmpRound );
				m_RoundLimit.gameObject.SetActive( false );
			}
			else
			{
				m_RoundLimit.gameObject.SetActive( true );
				m_Round.gameObject.SetActive( false );
				m_RoundNumber.gameObject.SetActive( false );
			}
			// FirstIndex 0 makes player 0 go first and player 1 second; any other value swaps the
			// turns.
			Battle.Turn myTurn = ( i_Replay.FirstIndex == 0 ) ? Battle.Turn.First : Battle.Turn.Second;
			Battle.Turn op1Turn = ( i_Replay.FirstIndex == 0 ) ? Battle.Turn.Second : Battle.Turn.First;

			m_PlayerInfo[ 0 ].SetParam_Detail( i_Replay.Replay , i_Replay.Players[ 0 ] , i_Replay.Results[ 0 ] , myTurn , 0 );
			m_PlayerInfo[ 1 ].SetParam_Detail( i_Replay.Replay , i_Replay.Players[ 1 ] , i_Replay.Results[ 1 ] , op1Turn , 1 );
		}
	}

	/// <summary> Replay見出しとして表示するデータ </summary>
	public class ReplayInfo
	{
		/// <summary> 見出しのパラメータ </summary>
		public IReplay Replay = null;
		/// <summary> 先行後攻 </summary>
		public int FirstIndex = 0;
		/// <summary> ラウンド数 </summary>
		public int Round = 0;
		/// <summary> プレイヤーデータ </summary>
		public List<PlayerData> Players = new List<PlayerData>( );
		/// <summary> ゲーム結果 </summary>
		public List<GameResult> Results = new List<GameResult>( );
	}
}
