/*
 * Json.NET targets for a season reward reply. SeasonReward reads an "info" object into
 * SeasonDetails and a "rewards" object into MageReward, and exposes both only through their
 * interfaces.
 */
using System;
using Alralin.Modules.Data.interfaces;
using Newtonsoft.Json;
using Dortario.Utils.ExtensionMethods;

namespace Alralin.Modules.Reward.Data
{
	[Serializable]
	public class SeasonDetails : ISeasonDetails
	{
		[JsonProperty( PropertyName = "backgroundId")]
		public int BackgroundId { get; private set; }

		[JsonProperty( PropertyName = "name")]
		public string Name { get; private set; }

		[JsonProperty( PropertyName = "currentAp")]
		public int CurrentAp { get; private set; }

		[JsonProperty( PropertyName = "currentApRankPos")]
		public int CurrentApRankPos { get; private set; }

		[JsonProperty( PropertyName = "rewardRankId")]
		public int rewardRankId { get; private set; }

		/// <summary>
		/// Timestamps are kept as the raw doubles from the JSON and converted to DateTime by
		/// ConvertFromUnixTimestamp on each read of StartAt and EndAt.
		/// </summary>
		[JsonProperty( PropertyName = "startAt")] 
		private double startAt;

		[JsonProperty( PropertyName = "endAt")] 
		private double endAt;

		[JsonProperty( PropertyName = "remainingTime")] 
		private double remainingTime;

		public DateTime StartAt {
			get {
				return DateTimeExtensions.ConvertFromUnixTimestamp(startAt);
			}
		}

		public DateTime EndAt {
			get {
				return DateTimeExtensions.ConvertFromUnixTimestamp(endAt);
			}
		}

	}

	public class SeasonReward : ISeasonReward
	{
		[JsonProperty( PropertyName = "info")] 
		private SeasonDetails details;

		/// <summary>
		/// Typed as MageReward, so season rewards are read with packs.cardPacks as a flat list of
		/// pack ids.
		/// </summary>
		[JsonProperty( PropertyName = "rewards")]
		private MageReward reward;

		public SeasonReward()
		{
		}

		public IReward Reward { get { return reward; } }

		public ISeasonDetails Details { get { return details; } }
	}
}
