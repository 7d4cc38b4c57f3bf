// Stand-in for the game's asset download server (the CDN that AssetLoader reads through WWW and
// ObservableWWW): the files of this folder, answered for the URLs under the address that settings.json
// names. Nothing is sent anywhere: a URL outside that address fails as an unreachable host would, and
// one the folder has no file for as a missing file would.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace AssetServer
{
	internal static class Files
	{
		private static readonly string s_Root = Path.Combine(AppContext.BaseDirectory, "AssetServer");

		private static readonly string s_Url = (string)JObject.Parse(File.ReadAllText(Path.Combine(s_Root, "settings.json")))["url"];

		/// <summary>The text of the file the URL names (its query left out), or null and the download's error.</summary>
		public static string Get(string url, out string error)
		{
			string path = url.Split('?')[0];
			if (!path.StartsWith(s_Url, StringComparison.Ordinal))
			{
				error = "Cannot resolve destination host";
				return null;
			}
			string file = Path.Combine(s_Root, path.Substring(s_Url.Length));
			if (!File.Exists(file))
			{
				error = "404 Not Found";
				return null;
			}
			error = null;
			return File.ReadAllText(file);
		}
	}
}
