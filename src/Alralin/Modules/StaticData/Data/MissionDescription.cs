/*
 * Holds a mission text template keyed by language code, plus the ordered string parameters that
 * fill its placeholders.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace Alralin.Modules.StaticData.Data
{
	[System.Serializable]
	public class MissionDescription
	{
		#region - Properties -

		[JsonProperty(PropertyName = "text")]
		public Dictionary<string,string> Translations { get; private set; }

		[JsonProperty(PropertyName = "param")]
		public List<string> Parameters { get; private set; }

		#endregion

		/// <summary>
		/// Starting with empty collections keeps Count and lookups working when the JSON omits text
		/// or param.
		/// </summary>
		public MissionDescription()
		{
			Translations = new Dictionary<string, string>();
			Parameters = new List<string>();
		}

		public override string ToString()
		{
			return string.Format("[MissionDescription Translation Count:{0} Params Count:{1}]", Translations.Count, Parameters.Count);
		}
	}
}
