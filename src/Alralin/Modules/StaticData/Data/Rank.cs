/*
 * Builds a rank definition from a JSON token: AP range, win and loss values, season reset, streak
 * factors and matchmaking settings. Values read through GetValueOrDefault fall back to 0 when
 * missing or not convertible to int, while the rest use ToObject directly and throw on bad input.
 * The object is fully populated in the constructor and read-only afterwards.
 */
#region --- Using Directives ---

using Alralin.Modules.Data.interfaces;

using Newtonsoft.Json.Linq;

using Dortario.Utils.Logger;

#endregion

namespace Alralin.Modules.StaticData.Data
{
	/// <summary>
	/// This class comes from the staticData database for the Rank
	/// </summary>
	public class Rank : IRank
	{
		#region - Properties -

		public int Id { get; private set; }

		public string Name { get; private set; }

		public int MinAp { get; private set; }

		public int MaxAp { get; private set; }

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

		#endregion


		#region - Constructors -

		public Rank(JToken data)
		{
			Id = data["id"].ToObject<int>();
			Name = data["rank"].ToObject<string>();
			MinAp = GetValueOrDefault(data["minAp"]);
			MaxAp = GetValueOrDefault(data["maxAp"]);
			Win = GetValueOrDefault(data["win"]);
			Lose = GetValueOrDefault(data["lose"]);
			SeasonResetAp = GetValueOrDefault(data["seasonResetAp"]);
			MinApLimit = data["minApLimit"].ToObject<int>();
			FriendMultiplier = data["friendMultiplier"].ToObject<float>();
			StreakBonusAp = data["streakBonusAp"].ToObject<int>();
			// streakFactor is an object keyed by the strings "3", "4" and "5"; each entry is read
			// as a float.
			StreakFactor3 = data["streakFactor"]["3"].ToObject<float>();
			StreakFactor4 = data["streakFactor"]["4"].ToObject<float>();
			StreakFactor5 = data["streakFactor"]["5"].ToObject<float>();
			VSRankDisplay = data["vsRankDisplay"].ToObject<bool>();
			// GetValueOrDefault only guards the last lookup: if the matching object, or roomA or
			// roomB inside it, is missing, indexing the null result throws before the helper runs.
			MatchingCpuAfterLoss = GetValueOrDefault(data["matching"]["cpuAfterLoss"]);
			MatchingWaitTime = GetValueOrDefault(data["matching"]["waitTime"]);
			MatchingRarityPoints = GetValueOrDefault(data["matching"]["rarityPoints"]);
			MatchingVictoryPoints = GetValueOrDefault(data["matching"]["victoryPoints"]);
			MatchingRoomAUpper = GetValueOrDefault(data["matching"]["roomA"]["upperLimit"]);
			MatchingRoomALower = GetValueOrDefault(data["matching"]["roomA"]["lowerLimit"]);
			MatchingRoomBUpper = GetValueOrDefault(data["matching"]["roomB"]["upperLimit"]);
			MatchingRoomBLower = GetValueOrDefault(data["matching"]["roomB"]["lowerLimit"]);
		}

		#endregion


		#region - Private Members -

		/// <summary>
		/// A null token, which the JObject indexer returns for a missing key, logs a warning and
		/// gives defaultValue. A token that ToObject cannot turn into an int is caught, logged at
		/// debug level and also gives defaultValue. With {"win": 3} and no "lose", Win is 3 and
		/// Lose is 0.
		/// </summary>
		private int GetValueOrDefault(JToken entry, int defaultValue = 0)
		{
			if (entry == null)
			{
				Log.Warning("Rank Property is null", null);
				return defaultValue;
			}

			try
			{
				return entry.ToObject<int>();
			}
			catch
			{
				Log.Debug("Rank Property is not an int", entry);
				return defaultValue;
			}
		}

		#endregion


		#region - Methods -

		public override string ToString()
		{
			return string.Format("[Rank Id:{0}, Name:{1}, MinAp:{2}, MaxAp:{3}]", Id, Name, MinAp, MaxAp);
		}

		#endregion
	}
}
