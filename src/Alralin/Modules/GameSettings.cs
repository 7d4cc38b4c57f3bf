using UnityEngine;

namespace Alralin.Modules
{
	/// <summary>
	/// The client's account and server settings. UserId and UserPass are kept in PlayerPrefs so a
	/// later launch logs in with the account registered on the first one.
	/// </summary>
	public static class GameSettings
	{
		const string UserIdKey = "Alralin.UserId";
		const string UserPassKey = "Alralin.UserPass";

		public static string UserId
		{
			get { return PlayerPrefs.GetString(UserIdKey, string.Empty); }
			set { PlayerPrefs.SetString(UserIdKey, value ?? string.Empty); PlayerPrefs.Save(); }
		}

		public static string UserPass
		{
			get { return PlayerPrefs.GetString(UserPassKey, string.Empty); }
			set { PlayerPrefs.SetString(UserPassKey, value ?? string.Empty); PlayerPrefs.Save(); }
		}

		/// <summary>Name of the server environment to connect to; set before MageManager.Init.</summary>
		public static string Environment { get; set; }

		/// <summary>Language code of the static data texts ("cards-text_ja", pack names, ...).</summary>
		public static string GetLanguage()
		{
			return "ja";
		}
	}
}
