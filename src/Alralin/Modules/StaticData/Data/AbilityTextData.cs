/*
 * Serializable record holding an ability's numeric id, internal name, display name and description
 * text.
 */
using System;

namespace Alralin.Modules.StaticData.Data
{
	[Serializable]
	public class AbilityTextData
	{
		public int id { get; set; }

		public string name { get; set; }

		public string displayName { get; set; }

		public string description { get; set; }
	}
}
