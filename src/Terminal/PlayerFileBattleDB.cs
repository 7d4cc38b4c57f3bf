/*
 * Fills the player's battle record screen from the user data manager's user statistics and
 * aggregate statistics when `Initialize` is called. Totals, streak, best rank and best AP go
 * straight into their text and rank widgets. Per-character results, battle grade counts and
 * ranking rows are written into serialized item lists by position, so each list's length and order
 * in the inspector must match the data written to it. The best AP ranking row is labelled with a
 * season name looked up in static schedule data. The best win ranking row is labelled with a
 * formatted timestamp.
 */
using System;
using System.Collections.Generic;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using UnityEngine;
using UnityEngine.UI;
using General;
using System.Linq;

namespace Terminal
{
	public class PlayerFileBattleDB : TerminalSubBase
	{
		[SerializeField][Tooltip("通算成績：対戦数")]
		private Text m_BattleCount;
		[SerializeField][Tooltip("通算成績：勝利数")]
		private Text m_BattleWins;
		[SerializeField][Tooltip("最大連勝数")]
		private Text m_MaxStreakWins;
		[SerializeField][Tooltip("過去最高ランク")]
		private GameObject m_MaxRank;
		[SerializeField][Tooltip("過去最高AP")]
		private Text m_MaxAP;
		[SerializeField][Tooltip("キャラクター別戦績")]
		private List<BattleDBItem_Character> m_Character;
		[SerializeField][Tooltip("作戦評価獲得回数")]
		private List<BattleDBItem_Character> m_Record;
		[SerializeField][Tooltip("現在のランキング")]
		private List<BattleDBItem_Ranking> m_LatestRanking;
		[SerializeField][Tooltip("過去最高ランキング")]
		private List<BattleDBItem_Ranking> m_BestRanking;

		void Start ()
		{
		}

		public override void Initialize ()
		{
			// `UserStats` supplies totals, streaks and ranking entries, while `Stats` supplies
			// per-agent usage and grade tallies.
			var userStats = UserDataManager.Instance.UserStats;
			var statsData = UserDataManager.Instance.Stats;

			m_BattleCount.text = TerminalUtility.ValueToCommaString ( userStats.TotalBattleRecord.TotalCount );
			m_BattleWins.text = TerminalUtility.ValueToCommaString ( userStats.TotalBattleRecord.WinCount );

			m_MaxStreakWins.text = TerminalUtility.ValueToCommaString( userStats.MaxConsecutiveWin );
			General.RankPrefabManger.SetRank ( m_MaxRank, userStats.MaxRank );
			m_MaxAP.text = TerminalUtility.ValueToCommaString( userStats.MaxAp );

			// キャラクター別戦績
			var count = 0;
			// Entries go into `m_Character` slots in the dictionary's enumeration order, so the
			// list needs at least as many slots as there are agents or indexing throws; any extra
			// slots keep their previous values.
			foreach ( var agentStats in statsData.AgentStats )
			{
				m_Character[count].SetCount ( agentStats.Value.Usage );
				m_Character[count].SetWins ( agentStats.Value.Win );
				count++;
			}

			// 作戦評価獲得回数
			m_Record[ 0 ].SetCount( statsData.BattleGrades.S );
			m_Record[ 1 ].SetCount( statsData.BattleGrades.APlus );
			m_Record[ 2 ].SetCount( statsData.BattleGrades.AMinus );
			m_Record[ 3 ].SetCount( statsData.BattleGrades.BPlus );
			m_Record[ 4 ].SetCount( statsData.BattleGrades.BMinus );
			m_Record[ 5 ].SetCount( statsData.BattleGrades.CPlus );
			m_Record[ 6 ].SetCount( statsData.BattleGrades.CMinus );
			m_Record[ 7 ].SetCount( statsData.BattleGrades.D );

			// 現在ランキング
			m_LatestRanking[ 0 ].SetInfo( string.Empty, userStats.RankAp.Current.Rank, userStats.RankAp.Current.Count );
			m_LatestRanking[ 1 ].SetInfo( string.Empty, userStats.RankWin.Current.Rank, userStats.RankWin.Current.Count );
			var seasons = StaticDataManager.Instance.GetRankingApSchedule().ToList();
			var seasonName = string.Empty;
			var seasonId = 0;
			// If `SeasonId` does not parse, `TryParse` leaves `seasonId` at 0 and the lookup runs
			// with 0; when no season matches, the label stays empty.
			int.TryParse( userStats.RankAp.Highest.SeasonId, out seasonId );
			var latestSeason = seasons.Find( season => season.Id == seasonId );
			if ( latestSeason != null )
			{
				seasonName = latestSeason.Name;
			}
			m_BestRanking[ 0 ].SetInfo( seasonName, userStats.RankAp.Highest.Rank, userStats.RankAp.Highest.Count );

			// 過去最高ランキング
			var time = DateTime.FromOADate( userStats.RankWin.Highest.Timestamp );

			// The best win ranking row is labelled with that time, rendered through the shared
			// format constant.
			m_BestRanking[ 1 ].SetInfo( string.Format( TerminalDefine.BEST_RANKING_DATE_FORMAT, time ), userStats.RankWin.Highest.Rank, userStats.RankWin.Highest.Count );
		}
	}
}
