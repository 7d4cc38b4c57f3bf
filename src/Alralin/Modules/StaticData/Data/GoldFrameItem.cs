/*
 * Maps a JSON entry with an id, an icon id and per-language names, and picks the name for the
 * current game language when it is read.
 */
using System.Collections.Generic;

using Alralin.Modules.Data.interfaces;

using Newtonsoft.Json;
using Dortario.Utils.Logger;

namespace Alralin.Modules.StaticData.Data {
	public class GoldFrameItem : IGoldFrameItem{
		#region - Properties -
		
		[JsonProperty(PropertyName = "id")]
		public string Id { get; private set; }

		[JsonProperty(PropertyName = "iconId")]
		public int IconId { get; private set; }

		[JsonProperty(PropertyName = "name")]
		private Dictionary<string, string> nameText;

		/// <summary>
		/// Looks the current language up in the name map; a missing language logs a warning and
		/// returns an empty string instead of throwing.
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
		#endregion

	}
}
