/*
 * Plain JSON data holders for a player's match statistics, mapped to lowercase wire keys by
 * Newtonsoft.Json attributes. PlayerDataStats carries the top-level numbers and nests one
 * PlayerDataStatsBattle and one PlayerDataStatsRanking. Public setters let the deserializer fill
 * every property, and each class has a ToString that prints a few of its fields for logging.
 */
using Newtonsoft.Json;


namespace Alralin.Modules.MatchMaking.Data
{
	[System.Serializable]
	public class PlayerDataStats
    {
        public override string ToString()
        {
			// Only Ap and Rank are printed; ConsecutiveWin and both nested objects are left out.
			return $"[PlayerDataStats Ap:{Ap}, Rank:{Rank}]";
		}

		[JsonProperty(PropertyName = "ap")]
		public int Ap { get; set; }

		[JsonProperty(PropertyName = "rank")]
		public int Rank { get; set; }

		[JsonProperty(PropertyName = "consecutiveWin")]
		public int ConsecutiveWin { get; set; }

		[JsonProperty(PropertyName = "battleLog")]
		public PlayerDataStatsBattle BattleLog { get; set; }

		/// <summary>
		/// Either nested object stays null when its key is missing from the JSON, so check it
		/// before reading its fields.
		/// </summary>
		[JsonProperty(PropertyName = "ranking")]
		public PlayerDataStatsRanking Ranking { get; set; }
	}

	[System.Serializable]
	public class PlayerDataStatsBattle
    {
		public override string ToString()
		{
			return $"[PlayerDataStatsBattle Win:{TotalWin}, Total:{TotalCount}]";
		}

		[JsonProperty(PropertyName = "totalWin")]
		public int TotalWin { get; set; }

		[JsonProperty(PropertyName = "totalCount")]
		public int TotalCount { get; set; }

		[JsonProperty(PropertyName = "latestWin")]
		public int LatestWin { get; set; }

		[JsonProperty(PropertyName = "latestCount")]
		public int LatestCount { get; set; }
	}

	[System.Serializable]
	public class PlayerDataStatsRanking
	{
		public override string ToString()
		{
			return $"[PlayerDataStatsRanking Current:{CurrentAp}, Highest:{HighestAp}]";
		}

		/// <summary>
		/// The JSON keys current and highest map to properties whose names add an Ap suffix.
		/// </summary>
		[JsonProperty(PropertyName = "current")]
		public int CurrentAp { get; set; }

		[JsonProperty(PropertyName = "highest")]
		public int HighestAp { get; set; }

	}
}
