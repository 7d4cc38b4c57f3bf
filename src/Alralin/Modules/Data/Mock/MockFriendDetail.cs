/*
 * Holds a fixed friend profile for the mock data layer. The constructor copies each given value
 * into a read-only property and fills LastLogin, AvatarId and Rank itself. Nothing can change the
 * values after construction.
 */
using Alralin.Modules.Data.interfaces;
using System;

namespace Alralin.Modules.Data.Mock
{
	/// <summary>
	/// Profile details of a mock friend; avatar and rank are "0" and the last login is now.
	/// </summary>
	public class MockFriendDetail : IFriendDetail
	{
		public MockFriendDetail(string userId, string friendId, int ap, int rp, int highestRank, int apRankPosition, int score,
			string name, string description, IBattleRecord totalBattleRecord, IBattleRecord latestBattleRecord, int consecutiveWins)
		{
			UserId = userId;
			FriendId = friendId;
			Ap = ap;
			Rp = rp;
			HightestRank = highestRank;
			ApRankPosition = apRankPosition;
			Score = score;
			Name = name;
			Description = description;
			TotalBattleRecord = totalBattleRecord;
			LatestBattleRecord = latestBattleRecord;
			ConsecutiveWins = consecutiveWins;
			// LastLogin is read from the clock once, when the instance is made, so it does not
			// advance afterwards.
			LastLogin = DateTime.Now;
			// AvatarId and Rank are not constructor parameters, so every mock detail shows the
			// same avatar and rank.
			AvatarId = "0";
			Rank = "0";
		}

		public string UserId { get; private set; }
		public string FriendId { get; private set; }
		public string Name { get; private set; }
		public string Description { get; private set; }
		public DateTime LastLogin { get; private set; }
		public string AvatarId { get; private set; }
		public string Rank { get; private set; }
		public int Ap { get; private set; }
		public int Rp { get; private set; }
		public int HightestRank { get; private set; }
		public int ApRankPosition { get; private set; }
		public int ConsecutiveWins { get; private set; }
		public int Score { get; private set; }
		/// <summary>
		/// Both battle records are kept as the references passed in.
		/// </summary>
		public IBattleRecord TotalBattleRecord { get; private set; }
		public IBattleRecord LatestBattleRecord { get; private set; }
	}
}
