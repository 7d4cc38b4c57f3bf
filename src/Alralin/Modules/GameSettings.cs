using UnityEngine;

namespace Alralin.Modules
{
	/// <summary>
	/// The client's account and server settings. UserId and UserPass are kept in PlayerPrefs for
	/// each server environment ("userId_" + Environment, as the debug server reset clears them), so
	/// a later launch logs in with the account registered on the first one.
	/// </summary>
	public static class GameSettings
	{
		public static string UserId
		{
			get { return PlayerPrefs.GetString("userId_" + Environment, string.Empty); }
			set { PlayerPrefs.SetString("userId_" + Environment, value ?? string.Empty); PlayerPrefs.Save(); }
		}

		public static string UserPass
		{
			get { return PlayerPrefs.GetString("userPass_" + Environment, string.Empty); }
			set { PlayerPrefs.SetString("userPass_" + Environment, value ?? string.Empty); PlayerPrefs.Save(); }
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
