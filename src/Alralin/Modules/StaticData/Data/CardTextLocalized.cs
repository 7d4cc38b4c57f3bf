/*
 * Serializable localized text for one card id. Card.SetTranslation copies name, description and
 * flavorText into the card, but does not read readings.
 */
using System;
using Alralin.Modules.StaticData.Types;

namespace Alralin.Modules.StaticData.Data
{
	[Serializable]
	public class CardTextLocalized
	{
		public int id { get; set; }

		public string name { get; set; }

		public string description { get; set; }

		public string flavorText { get; set; }

		public string readings { get; set; }

		public override string ToString ()
		{
			return string.Format ("[CardTextLocalized id:{0} name:{1}]", id, name);
		}
	}
}
