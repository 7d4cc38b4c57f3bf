/*
 * Serves ranking data and season schedule lookups through one lazily created shared instance.
 * Every fetch method switches on the source set by SetSource. Mock requests go to MockRankings,
 * and Mage requests go to RankingModule, DobModule or RewardModule. Results come back through the
 * callback rather than a return value. A source with no matching case makes the method throw
 * synchronously, so callers must be ready for an exception as well as for an error in the
 * callback. The season properties read the AP schedule from StaticDataManager on every access and
 * find entries by their position in that list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using System.Linq;
using Alralin.Modules.Data.Mock;
using Alralin.Modules.Dob;
using Alralin.Modules.Interfaces;
using Alralin.Modules.Ranking;
using Alralin.Modules.Reward;
using Dortario.MageSDK.Utils;

namespace Alralin.Modules.Managers
{
	public class RankingManager : IRankingManager
	{
		/// <summary>
		/// The constructor is private, so the only instance comes from Instance.
		/// </summary>
		RankingManager() { }
		
		private static RankingManager instance = null;
		
		public static RankingManager Instance
		{
			get
			{
				// Created on first read; later reads return the same object, so the source chosen
				// with SetSource applies to every caller.
				if(instance == null) {
					instance = new RankingManager();
				}
				return instance; 
			}
		}

		/// <summary>
		/// Until SetSource runs, this holds the enum's default value. Each fetch dispatches on
		/// whatever value is here at call time.
		/// </summary>
		private DataSource dataSource;
		public DataSource DataSource { get { return this.dataSource; } }

		public void SetSource(DataSource source) {
			this.dataSource = source;
		}

		public IRankingSchedule CurrentSeason
		{
			get
			{
				ReadOnlyCollection<IRankingSchedule> schedule = StaticDataManager.Instance.GetRankingApSchedule();
				// LastOrDefault picks the last entry in list order whose StartAt is at or before
				// the local clock, so the list is expected in ascending start order. With starts
				// t1 < t2 < t3 and now between t2 and t3, the result is the t2 entry. Null when
				// the list is empty or nothing has started.
				return schedule.LastOrDefault(x => x.StartAt <= DateTime.Now);
			}
		}

		/// <summary>
		/// The entry just before the current season in schedule order, or null when no season has
		/// started yet or the current season is the first entry.
		/// </summary>
		public IRankingSchedule LastSeason 
		{
			get
			{
				ReadOnlyCollection<IRankingSchedule> schedule = StaticDataManager.Instance.GetRankingApSchedule();
				IRankingSchedule currentSeason = this.CurrentSeason;
				if (currentSeason != null)
				{
					// The first season in the list has no predecessor.
					int currentSeasonIndex = schedule.IndexOf(currentSeason);
					// IndexOf returns -1 when the entry isn't found, and this check turns that
					// into null as well.
					if (currentSeasonIndex <= 0) return null;
					IRankingSchedule lastSeason = schedule[currentSeasonIndex - 1];
					return lastSeason;
				}

				return null;
			}
		}

		public IRankingSchedule NextSeason
		{
			get
			{
				ReadOnlyCollection<IRankingSchedule> schedule = StaticDataManager.Instance.GetRankingApSchedule();
				IRankingSchedule currentSeason = this.CurrentSeason;
				if (currentSeason == null) return null;

				int currentSeasonIndex = schedule.IndexOf(currentSeason);

				// When the current season is the final entry, the current entry itself is returned
				// instead of null. With three entries and the current one at index 2, 2 + 1 >= 3
				// selects schedule[2].
				if (currentSeasonIndex + 1 >= schedule.Count)
				{
					return schedule[currentSeasonIndex];										
				}

				return schedule[currentSeasonIndex + 1];				
			}
		}

		public void GetApRanking(int offset, int limit, Action<List<IPlayerRanking>, Exception> callback)
		{
			// Mock and Mage forward offset and limit unchanged. Any other source throws here
			// before the callback is invoked.
			switch (dataSource)
			{
				case DataSource.Mock: { MockRankings.GetApRanking(offset, limit, callback); } break;
				case DataSource.Mage: { RankingModule.Instance.GetApRanking(offset, limit, callback); } break;
				default: { throw new Exception(this + " DataSource unknown"); }
			}
		}

		public void GetWinLossRanking(int offset, int limit, Action<List<IWinLossRanking>, Exception> callback)
		{
			switch (dataSource)
			{
				case DataSource.Mock: { MockRankings.GetWinLossRanking(offset, limit, callback); } break;
				case DataSource.Mage: { RankingModule.Instance.GetWinLossRanking(offset, limit, callback); } break;
				default: { throw new Exception(this + " DataSource unknown"); }
			}
		}

		public void GetCardRanking(int offset, int limit, Action<List<ICardRanking>, Exception> callback)
		{
			switch (dataSource)
			{
				case DataSource.Mock: { MockRankings.GetCardRanking(offset, limit, callback); } break;
				case DataSource.Mage: { RankingModule.Instance.GetCardRanking(offset, limit, callback); } break;
				default: { throw new Exception(this + " DataSource unknown"); }
			}
		}

		/// <summary>
		/// The Mock path ignores dop and asks for offset 0, limit 20. Only the Mage path uses dop,
		/// and it goes through DobModule rather than RankingModule.
		/// </summary>
		public void GetCardRanking(int dop, Action<List<ICardRanking>, Exception> callback)
		{
			switch (dataSource)
			{
				case DataSource.Mock: { MockRankings.GetCardRanking(0, 20, callback); } break;
				case DataSource.Mage: { DobModule.Instance.GetCardRankingByDop(dop, callback); } break;
				default: { throw new Exception(this + " DataSource unknown"); }
			}
		}

		/// <summary>
		/// No paging parameters: both sources are asked for offset 0 and limit 50.
		/// </summary>
		public void GetJokerRanking(Action<List<IJokerRanking>, Exception> callback)
		{
			switch (dataSource)
			{
				case DataSource.Mock: { MockRankings.GetJokerRanking(0, 50, callback); } break;
				case DataSource.Mage: { RankingModule.Instance.GetJokerRanking(0, 50, callback); } break;
				default: { throw new Exception(this + " DataSource unknown"); }
			}
		}

		public void GetApRankingHistory(string rankingId, Action<List<IPlayerRanking>, Exception> callback)
		{
			switch (dataSource)
			{
				// The mock ignores rankingId and answers with the AP ranking mock at offset 0,
				// limit 20.
				case DataSource.Mock: { MockRankings.GetApRanking(0, 20, callback); } break;
				case DataSource.Mage: { RankingModule.Instance.GetApRankingHistory(rankingId, callback); } break;
				default: { throw new Exception(this + " DataSource unknown"); }
			}
		}
		
		public void GetApRankingHistory(List<string> rankingIds, Action<Dictionary<string, List<IPlayerRanking>>, Exception> callback)
		{
			// There is no Mock case, so with the Mock source this throws the DataSource unknown
			// exception.
			switch (dataSource)
			{
				case DataSource.Mage: { RankingModule.Instance.GetApRankingHistory(rankingIds, callback); } break;
				default: { throw new Exception(this + " DataSource unknown"); }
			}
		}

		public void GetApFriendRanking(Action<List<IPlayerRanking>, Exception> callback)
		{
			switch (dataSource)
			{
				// Mock stands in with the general AP ranking list, offset 0 and limit 20.
				case DataSource.Mock: { MockRankings.GetApRanking(0, 20, callback); } break;
				case DataSource.Mage: { RankingModule.Instance.GetFriendsApRanking(callback); } break;
				default: { throw new Exception(this + " DataSource unknown"); }
			}
		}

		public void GetSeasonRewards(Action<ISeasonReward, Exception> callback)
		{
			switch (dataSource)
			{
				case DataSource.Mock: { MockRankings.GetSeasonRewards(callback); } break;
				// With the Mage source, the season reward comes from RewardModule.ClaimApRanking,
				// not from RankingModule.
				case DataSource.Mage: { RewardModule.Instance.ClaimApRanking(callback); } break;
				default: { throw new Exception(this + " DataSource unknown"); }
			}
		}
	}
}
