/*
 * Holds a read-only snapshot of one versus participant's name, rank and battle statistics. Each
 * public constructor chains to the private one, which sets Rank to 1 and every counter to 0. It
 * then overwrites fields from one of three sources: a matchmaking PlayerData, a CPU info record,
 * or the local user's own stats read from the UserDataManager singleton. No constructor here sets
 * EventStar or EventWin past those defaults.
 */
using System;
using System.Linq;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Alralin.Modules.MatchMaking.Data;

namespace Versus
{
	public class VersusPlayerInfo
	{
		private VersusPlayerInfo()
		{
			Name = string.Empty;
			Rank = 1;
			WinningStreak = 0;
			TotalCount = 0;
			TotalWin = 0;
			LatestCount = 0;
			LatestWin = 0;
			RankingAp = 0;
			OldRankingAp = 0;
			EventStar = 0;
			EventWin = 0;
		}

		/// <summary>
		/// RankingAp takes the player's current AP and OldRankingAp the highest one.
		/// </summary>
		public VersusPlayerInfo(PlayerData player) : this()
		{
			Dortario.Utils.Logger.Log.Info("Player", player);
			Name = player.Name;
			Rank = player.Stats.Rank;
			WinningStreak = player.Stats.ConsecutiveWin;
			TotalCount = player.Stats.BattleLog.TotalCount;
			TotalWin = player.Stats.BattleLog.TotalWin;
			LatestCount = player.Stats.BattleLog.LatestCount;
			LatestWin = player.Stats.BattleLog.LatestWin;
			RankingAp = player.Stats.Ranking.CurrentAp;
			OldRankingAp = player.Stats.Ranking.HighestAp;
		}

		public VersusPlayerInfo(string name, General.CPUInfo info) : this()
		{
			Dortario.Utils.Logger.Log.Info("casual CPU Player", info);
			Name = name;
			// Without CPU info the opponent mirrors the local user. LatestCount is the number of
			// stored battle logs and LatestWin counts those with a Win result, so 10 logs with 6
			// wins give 10 and 6.
			if (info == null) {
				Rank = UserDataManager.Instance.User.Rank;
				WinningStreak = UserDataManager.Instance.UserStats.ConsecutiveWin;
				TotalCount = UserDataManager.Instance.UserStats.TotalBattleRecord.TotalCount;
				TotalWin = UserDataManager.Instance.UserStats.TotalBattleRecord.WinCount;
				LatestCount = UserDataManager.Instance.UserStats.BattleLogs.Count();
				LatestWin = UserDataManager.Instance.UserStats.BattleLogs.Count(x => x.Result == BattleResult.Win);
			} else {
				Rank = info.AgentRankId;
				WinningStreak = 0;
				TotalCount = 0;
				TotalWin = 0;
				LatestCount = 0;
				LatestWin = 0;
			}
		}

		/// <summary>
		/// Always mirrors the local user's stats as the null-info branch does, but leaves both
		/// ranking AP values at 0.
		/// </summary>
		public VersusPlayerInfo(string name) : this()
		{
			Dortario.Utils.Logger.Log.Info("rank CPU Player", null);
			Name = name;

			Rank = UserDataManager.Instance.User.Rank;
			WinningStreak = UserDataManager.Instance.UserStats.ConsecutiveWin;
			TotalCount = UserDataManager.Instance.UserStats.TotalBattleRecord.TotalCount;
			TotalWin = UserDataManager.Instance.UserStats.TotalBattleRecord.WinCount;
			LatestCount = UserDataManager.Instance.UserStats.BattleLogs.Count();
			LatestWin = UserDataManager.Instance.UserStats.BattleLogs.Count(x => x.Result == BattleResult.Win);

		}

		public string Name {
			get;
			private set;
		}
		public int Rank {
			get;
			private set;
		}
		public int WinningStreak {
			get;
			private set;
		}
		public int TotalCount {
			get;
			private set;
		}
		public int TotalWin {
			get;
			private set;
		}
		public int LatestCount {
			get;
			private set;
		}
		public int LatestWin {
			get;
			private set;
		}
		public int RankingAp {
			get;
			private set;
		}
		public int OldRankingAp {
			get;
			private set;
		}
		public int EventStar {
			get;
			private set;
		}
		public int EventWin {
			get;
			private set;
		}

		public override string ToString()
		{
			return string.Format("[VersusPlayer Name:{0}, Rank:{1}]", Name, Rank);
		}
	}
}
