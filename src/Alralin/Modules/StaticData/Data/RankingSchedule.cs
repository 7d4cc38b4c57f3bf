/*
 * Describes a ranking period read from JSON or built in code: an id, a localized name, a
 * background, a repeat interval with its unit, a display hour and a start timestamp converted to
 * DateTime on each read. Name is looked up in the current game language.
 */
using System;
using System.Collections.Generic;

using Alralin.Modules.Data.interfaces;

using Newtonsoft.Json;

using Dortario.Utils.ExtensionMethods;

using Dortario.Utils.Logger;

namespace Alralin.Modules.StaticData.Data
{
    public class RankingSchedule : IRankingSchedule
    {
        #region - Properties -
        
        [JsonProperty(PropertyName = "id")]
        public int Id { get; private set; }

		[JsonProperty(PropertyName = "name")]
		private Dictionary<string, string> nameText;
		/// <summary>
		/// A language without an entry logs a warning and returns an empty string.
		/// </summary>
		public string Name
		{
			get
			{
				var name = string.Empty;

				if (nameText.ContainsKey(GameSettings.GetLanguage()))
				{
					name = nameText[GameSettings.GetLanguage()];
				}
				else
				{
					Log.Warning("No description for language: " + GameSettings.GetLanguage());
				}

				return name;
			}
		}

		[JsonProperty(PropertyName = "backgroundId")]
        public int BackgroundId { get; private set; }

        [JsonProperty(PropertyName = "interval")]
        public int Interval { get; private set; }

        [JsonProperty(PropertyName = "unit")]
        public string Unit { get; private set; }

        [JsonProperty(PropertyName = "displayAt")]
        public int DisplayHour { get; private set; }

        [JsonProperty(PropertyName = "startAt")]
        private double startAt;
        public DateTime StartAt
        {
            get { return DateTimeExtensions.ConvertFromUnixTimestamp(startAt); }
        }

        #endregion


        #region - Constructors -

        /// <summary>
        /// Creating the empty map here lets Name work when no names are added; Json.NET uses this
        /// parameterless constructor when deserializing.
        /// </summary>
        public RankingSchedule()
        {
            nameText = new Dictionary<string, string>();
            startAt = 0;
        }
        /// <summary>
        /// Chains to the parameterless constructor first so the map exists before the name is
        /// added, and the name is stored under the current language only, so other languages read
        /// back as empty.
        /// </summary>
        public RankingSchedule(int id, string name, int backgroundId, int interval, string unit, int displayHour, double start) : this()
	    {
			Id = id;
			nameText.Add (GameSettings.GetLanguage (),name);
		    BackgroundId = backgroundId;
		    Interval = interval;
		    Unit = unit;
		    DisplayHour = displayHour;
		    startAt = start;
	    }

		#endregion


		#region - Methods -

		public override string ToString()
		{
			return string.Format("[RankingSchedule Id:{0}, Name:{1}, StartAt:{2} ({3})]", Id, Name, StartAt, startAt);
		}

		#endregion
    }
}
