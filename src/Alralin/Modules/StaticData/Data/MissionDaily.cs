/*
 * Describes a daily mission read from JSON: a shared id, a translated description template, group
 * and display settings, plus a normal and a pickup variant. Each variant is a DailyData with its
 * own parameters, requirement and reward. Start and end times arrive as raw Unix timestamps and
 * are converted on each read.
 */
#region --- Using Directives ---

using Alralin.Modules.Reward.Data;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using Alralin.Modules.Data.interfaces;

using Dortario.Utils.ExtensionMethods;

#endregion

namespace Alralin.Modules.StaticData.Data
{
    public class DailyData
    {
        #region - Properties -

        [JsonProperty(PropertyName = "description")]
        public MissionDescription Description { get; private set; }

        [JsonProperty(PropertyName = "requirement")]
        public MissionRequirement Requirement { get; private set; }

        /// <summary>
        /// JsonIgnore keeps this read-only view out of serialization; Json.NET fills the private
        /// reward field below instead.
        /// </summary>
        [JsonIgnore]
        public IReward Reward
        {
            get { return reward; }
        }

        #endregion


        #region - Private Members -

        [JsonProperty(PropertyName = "reward")]
        MageStaticDataReward reward;

        #endregion


        #region - Methods -

        public override string ToString()
        {
            return string.Format("[DailyData Description:{0} Requirement{1}", Description, Requirement);
        }

        #endregion
    }


	[Serializable]
	public class MissionDaily : IMissionDaily
	{
		#region - Properties -

		[JsonProperty(PropertyName = "id")]
		public int Id { get; private set; }
		[JsonProperty(PropertyName = "description")]
		public MissionDescription Description { get; private set; }
		[JsonProperty(PropertyName = "classification")]
		public string Classification { get; private set; }
		
		[JsonProperty(PropertyName = "normal")]
		public DailyData Normal { get; private set; }
		
		[JsonProperty(PropertyName = "pickup")]
		public DailyData PickUp { get; private set; }

        [JsonProperty(PropertyName = "displayType")]
		public int DisplayType { get; private set; }

		[JsonProperty(PropertyName = "group")]
		public MissionGroup Group { get; private set; }

		[JsonProperty(PropertyName = "backgroundImage")]
		public int BackgroundImage { get; private set; }

		[JsonProperty(PropertyName = "agentId")]
		public int AgentId { get; private set; }
		
		[JsonProperty(PropertyName = "jumpToScene")]
		public int Scene { get; private set; }

		/// <summary>
		/// A zero timestamp stands for no time and yields DateTime.MinValue; EndAt follows the same
		/// rule.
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

		[JsonProperty(PropertyName = "startAt")]
		double startAt;
		[JsonProperty(PropertyName = "endAt")]
		double endAt;

		#endregion


		#region - Methods -


		/// <summary>
		/// Returns an empty string when the top-level description has no template for the language.
		/// Otherwise Normal selects the normal variant's parameters and any other type selects the
		/// pickup ones. The parameters are copied into an object array so string.Format receives
		/// them as separate arguments rather than as one list. With the template "Win {0} times"
		/// and parameters ["3"], the result is "Win 3 times"; a placeholder index beyond the
		/// parameter count makes string.Format throw FormatException.
		/// </summary>
		public string DisplayDescription(string language, MissionDailyType type)
		{
			if (!Description.Translations.ContainsKey(language))
			{
				return string.Empty;
			}
		    
			List<string> parameters = type == MissionDailyType.Normal ? Normal.Description.Parameters : PickUp.Description.Parameters;

			object[] p = new object[parameters.Count];

			for (int i = 0; i < parameters.Count; i++)
			{
				p[i] = parameters[i];
			}

			return string.Format(Description.Translations[language], p);
		}

		public override string ToString()
		{
			return string.Format("[MissionDaily Id:{0} Description:{1} Normal Data:{2} PickUp Data:{3}]", Id, Description, Normal, PickUp);
		}

		#endregion
	}
}
