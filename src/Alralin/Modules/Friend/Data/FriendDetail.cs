/*
 * Holds a friend's full profile as deserialized by Json.NET: identity, description, rank and point
 * figures, and the total and most recent battle records. Private fields marked with JsonProperty
 * receive the timestamp and the two records, which are exposed read-only through interface-typed
 * getters.
 */
using System;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.User.Data;
using Newtonsoft.Json;
using Dortario.Utils.ExtensionMethods;

namespace Alralin.Modules.Friend.Data {
	
	[Serializable]
	public class FriendDetail : IFriendDetail
	{
		
		public FriendDetail ()
		{
		}
		
		[JsonProperty (PropertyName = "userId")]
		public string UserId {
			get;
			private set;
		}

		[JsonProperty (PropertyName = "friendId")]
		public string FriendId {
			get;
			private set;
		}

		[JsonProperty (PropertyName = "name")]
		public string Name {
			get;
			private set;
		}
		
		[JsonProperty (PropertyName = "description")]
		public string Description {
			get;
			private set;
		}
		
		/// <summary>
		/// Server Unix timestamp; converted to DateTime on each read of LastLogin.
		/// </summary>
		[JsonProperty (PropertyName = "lastLoginAt")]
		double lastLogin;
		public DateTime LastLogin {
			get {
				return lastLogin.ConvertFromUnixTimestamp ();
			}
		}
		
		[JsonProperty (PropertyName = "avatarId")]
		public string AvatarId {
			get;
			private set;
		}
		
		[JsonProperty (PropertyName = "rank")]
		public string Rank {
			get;
			private set;
		}
		
		[JsonProperty (PropertyName = "ap")]
		public int Ap {
			get;
			private set;
		}
		
		[JsonProperty (PropertyName = "rp")]
		public int Rp {
			get;
			private set;
		}
		
		/// <summary>
		/// The property name differs from the server field highestRank; only the JsonProperty name
		/// has to match the JSON.
		/// </summary>
		[JsonProperty (PropertyName = "highestRank")]
		public int HightestRank {
			get;
			private set;
		}
		
		[JsonProperty (PropertyName = "apRankPos")]
		public int ApRankPosition {
			get;
			private set;
		}
		
		[JsonProperty (PropertyName = "consecutiveWin")]
		public int ConsecutiveWins {
			get;
			private set;
		}
		
		[JsonProperty (PropertyName = "score")]
		public int Score {
			get;
			private set;
		}
		
		/// <summary>
		/// Stored as the concrete BattleRecord so Json.NET has a type to create; the getter hands
		/// it out as IBattleRecord. Stays null if the JSON lacks totalBattleLog.
		/// </summary>
		[JsonProperty (PropertyName = "totalBattleLog")]
		BattleRecord totalBattleRecord;
		public IBattleRecord TotalBattleRecord {
			get {
				return totalBattleRecord;
			}
		}
		
		/// <summary>
		/// Filled from lastBattleLog; null when that field is absent.
		/// </summary>
		[JsonProperty (PropertyName = "lastBattleLog")]
		BattleRecord latestBattleRecord;
		public IBattleRecord LatestBattleRecord {
			get {
				return latestBattleRecord;
			}
		}
	}
}
