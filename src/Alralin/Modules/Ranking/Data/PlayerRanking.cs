using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;

using Newtonsoft.Json;

namespace Alralin.Modules.Ranking.Data
{
	/// <summary>
	/// One player's leaderboard entry; AvatarId is not set by the constructor and stays 0 unless
	/// deserialization fills it.
	/// </summary>
	public class PlayerRanking : IPlayerRanking
	{
		public PlayerRanking(string userId, string name, int ap, float percentage, int rankId, int rankPos)
		{
			UserId = userId;
			Name = name;
			Ap = ap;
			Percentage = percentage;
			RankId = rankId;
			RankPos = rankPos;

			// Status always starts as New here; it is not part of the constructor arguments.
			Status = RankingStatus.New;
		}

		/// <summary>
		/// Gets the player user identifier.
		/// </summary>
		/// <value>The user identifier.</value>
		[JsonProperty(PropertyName = "userId")]
		public string UserId { get; private set; }

		/// <summary>
		/// Gets the name of the player.
		/// </summary>
		/// <value>The name of the player.</value>
		[JsonProperty(PropertyName = "name")]
		public string Name { get; private set; }

		/// <summary>
		/// Gets the avatar identifier.
		/// </summary>
		/// <value>The avatar identifier.</value>
		[JsonProperty(PropertyName = "avatarId")]
		public int AvatarId { get; private set; }

		/// <summary>
		/// Gets the ap.
		/// </summary>
		/// <value>The ap.</value>
		[JsonProperty(PropertyName = "ap")]
		public int Ap { get; private set; }

		/// <summary>
		/// Gets the percentage.
		/// </summary>
		/// <value>The percentage.</value>
		[JsonProperty(PropertyName = "percentage")]
		public float Percentage { get; private set; }

		/// <summary>
		/// Gets the rank identifier.
		/// </summary>
		/// <value>The rank identifier.</value>
		[JsonProperty(PropertyName = "rankId")]
		public int RankId { get; private set; }
		
		/// <summary>
		/// Gets the position of the rank.
		/// </summary>
		/// <value>The position of the rank.</value>
		[JsonProperty(PropertyName = "rankPos")]
		public int RankPos { get; private set; }

		/// <summary>
		/// Gets the status.
		/// </summary>
		/// <value>The status.</value>
		[JsonProperty(PropertyName = "status")]
		public RankingStatus Status { get; private set; }
		
		/// <summary>
		/// AvatarId, Percentage and RankId are left out of the text, so two entries can print the
		/// same yet differ.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[PlayerRanking Name:{0} Ap:{1} Position:{2}, Status:{3}]",
			                      Name, Ap, RankPos, Status);
		}
	}
}
