/*
 * Supplies fixed in-memory user statistics through IUserStats, with no server or persistence
 * behind them. Streak and friend counters start at constant values and have only getters, so they
 * never change for the life of an instance. The battle log list holds a single MockBattleLog, and
 * each battle record is its own new MockBattleRecord.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Data.Mock;

namespace Alralin.Modules.Data.Mock {
	public class MockUserStats : IUserStats {
		public event EventHandler OnChanged;

		private int friendRequestsSent = 0;
		private int friendRequestsReceived = 0;
		private int consecutiveWin = 4;
		private int maxConsecutiveWin = 6;
		private int consecutiveLoss = 2;
		private int maxConsecutiveLoss = 7;
		/// <summary>
		/// Holds one entry; BattleLogs wraps this list read-only on every read, so callers cannot
		/// add or remove logs through it.
		/// </summary>
		private List<IBattleLog> battleLogs = new List<IBattleLog> () { new MockBattleLog () };
		private IBattleRecord totalBattleRecord = new MockBattleRecord();
		private IBattleRecord latestBattleRecord = new MockBattleRecord();
		private int friends = 2;
		
		/// <summary>
		/// MaxAp, MaxRank and the grade and ranking properties below have private setters that
		/// nothing in this class calls, so they read as 0 or null.
		/// </summary>
		public int MaxAp { get; private set; }
		
		public int MaxRank { get; private set; }
		
		public int Friends {
			get {
				return friends;
			}
		}
		
		public int FriendRequestsSent {
			get {
				return friendRequestsSent;
			}
		}
		
		public int FriendRequestsReceived {
			get {
				return friendRequestsReceived;
			}
		}
		
		public int ConsecutiveWin {
			get {
				return consecutiveWin;
			}
		}
		
		public int MaxConsecutiveWin {
			get {
				return maxConsecutiveWin;
			}
		}
		
		public int ConsecutiveLoss {
			get {
				return consecutiveLoss;
			}
		}
		
		public int MaxConsecutiveLoss {
			get {
				return maxConsecutiveLoss;
			}
		}
		
		public IBattleGrade BattleGrades { get; private set; }
		
		public IBattleRanking RankAp { get; private set; }
		
		public IBattleRankingEvents RankEvent { get; private set; }
		
		public IBattleRankingWinLoss RankWin { get; private set; }
		
		public ReadOnlyCollection<IBattleLog> BattleLogs {
			get {
				return battleLogs.AsReadOnly ();
			}
		}
		
		public IBattleRecord TotalBattleRecord {
			get {
				return totalBattleRecord;
			}
		}
		
		public IBattleRecord LatestBattleRecord {
			get {
				return latestBattleRecord;
			}
		}
	}
}
