/*
 * Describes one rank by id, name and an inclusive AP range, and formats those four values in
 * ToString.
 */
using Alralin.Modules.Data.interfaces;

namespace Alralin.Modules.Data.Mock
{
	public class MockRank : IRank
	{	
		public MockRank(int id, string name, int minAp, int maxAp)
		{
			Id = id;
			Name = name;
			MinAp = minAp;
			MaxAp = maxAp;
		}

		public int Id { get; private set; }

		public string Name { get; private set; }

		public int MinAp { get; private set; }

		public int MaxAp { get; private set; }
		
		/// <summary>
		/// None of the properties from here down is assigned in this class, so they read as 0, 0f
		/// or false.
		/// </summary>
		public int Win { get; private set; }
		public int Lose { get; private set; }
		public int SeasonResetAp { get; private set; }
		public int MinApLimit { get; private set; }
		public float FriendMultiplier { get; private set; }
		public int StreakBonusAp { get; private set; }
		public float StreakFactor3 { get; private set; }
		public float StreakFactor4 { get; private set; }
		public float StreakFactor5 { get; private set; }
		public bool VSRankDisplay { get; private set; }
		public int MatchingCpuAfterLoss { get; private set; }
		public int MatchingWaitTime { get; private set; }
		public int MatchingRarityPoints { get; private set; }
		public int MatchingVictoryPoints { get; private set; }
		public int MatchingRoomAUpper { get; private set; }
		public int MatchingRoomALower { get; private set; }
		public int MatchingRoomBUpper { get; private set; }
		public int MatchingRoomBLower { get; private set; }

		public override string ToString() 
		{
			// MockRank(3, "x", 20, 29) would print "[MockRank Id:3, Name:x, [20:29]]".
			return string.Format("[MockRank Id:{0}, Name:{1}, [{2}:{3}]]", Id, Name, MinAp, MaxAp);
		}
	}
}
