/*
 * Serializable type and value pair, both kept as strings, that states what a mission requires.
 */
using Newtonsoft.Json;

namespace Alralin.Modules.StaticData.Data
{
	[System.Serializable]
	public class MissionRequirement
	{
		#region -- Properties -

		[JsonProperty(PropertyName = "type")]
		public string Type { get; private set; }

		[JsonProperty(PropertyName = "value")]
		public string Value { get; private set; }

		#endregion


		#region - Constructors -

		/// <summary>
		/// With no parameterless constructor, Json.NET creates instances through this one, matching
		/// its parameters to the type and value keys by name.
		/// </summary>
		public MissionRequirement(string type, string value)
		{
			Type = type;
			Value = value;
		}

		#endregion


		#region - Methods -

		public override string ToString()
		{
			return string.Format("[MissionRequirement Type: {0}, Value: {1}]", Type, Value);
		}

		#endregion
	}
}
