/*
 * Describes a regular mission read from JSON, with a single description, requirement and reward,
 * alongside display, group and scene settings. The reward is stored in a private
 * MageStaticDataReward field and is exposed only as IReward. Start and end timestamps are
 * converted on each read.
 */
#region --- Using Directives ---

using System;

using Alralin.Modules.Reward.Data;

using Newtonsoft.Json;
using Alralin.Modules.Data.interfaces;

using Dortario.Utils.ExtensionMethods;

#endregion

namespace Alralin.Modules.StaticData.Data
{
	public class MissionNormal : IMissionNormal
	{
		#region - Properties -

		[JsonProperty(PropertyName = "id")]
		public int Id { get; private set; }

		[JsonProperty(PropertyName = "description")]
		public MissionDescription Description { get; private set; }

		[JsonProperty(PropertyName = "classification")]
		public string Classification { get; private set; }

		[JsonProperty(PropertyName = "requirement")]
		public MissionRequirement Requirement { get; private set; }

		[JsonIgnore]
		public IReward Reward
		{
			get { return reward; }
		}

		[JsonProperty(PropertyName = "displayType")]
		public int DisplayType { get; private set; }

		[JsonProperty(PropertyName = "group")]
		public MissionGroup Group { get; private set; }

		[JsonProperty(PropertyName = "backgroundImage")]
		public int BackgroundImage { get; private set; }

		[JsonProperty(PropertyName = "agentId")]
		public int AgentId { get; private set; }

		[JsonProperty(PropertyName = "scene")]
		public int Scene { get; private set; }

		/// <summary>
		/// A zero timestamp means unset and yields DateTime.MinValue, and EndAt below does the
		/// same; other values go through ConvertFromUnixTimestamp.
		/// </summary>
		public DateTime StartAt
		{
			get
			{
				if (startAt != 0)
				{
					return DateTimeExtensions.ConvertFromUnixTimestamp(startAt);
				}
				return DateTime.MinValue;
			}
		}

		public DateTime EndAt
		{
			get
			{
				if (endAt != 0)
				{
					return DateTimeExtensions.ConvertFromUnixTimestamp(endAt);
				}
				return DateTime.MinValue;
			}
		}

		#endregion


		#region - Private Members -

		[JsonProperty(PropertyName = "reward")]
		MageStaticDataReward reward;

		[JsonProperty(PropertyName = "startAt")]
		double startAt;
		[JsonProperty(PropertyName = "endAt")]
		double endAt;

		#endregion


		#region - Methods -

		/// <summary>
		/// Unlike the daily version, both the template and its parameters come from this mission's
		/// own Description. An unknown language returns an empty string. The parameters are copied
		/// into an object array so string.Format spreads them over {0}, {1} and so on.
		/// </summary>
		public string DisplayDescription(string language)
		{
			if (!Description.Translations.ContainsKey(language))
			{
				return string.Empty;
			}

			object[] p = new object[Description.Parameters.Count];

			for (int i = 0; i < Description.Parameters.Count; i++)
			{
				p[i] = Description.Parameters[i];
			}

			return string.Format(Description.Translations[language], p);
		}

		public override string ToString()
		{
			return string.Format("[MissionDaily Id:{0} Description:{1} Group:{2} Requirement:{3}]", Id, Description, Group, Requirement);
		}

		#endregion
	}
}
