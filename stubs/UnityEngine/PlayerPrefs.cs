// Stand-in for UnityEngine.PlayerPrefs (Unity engine): a dictionary kept in a JSON file under
// Application.persistentDataPath, read when first used and written by Save.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> s_Values;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		private static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values == null)
				{
					s_Values = File.Exists(FilePath)
						? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
						: new Dictionary<string, object>();
				}
				return s_Values;
			}
		}

		public static void SetInt(string key, int value) { Values[key] = (long)value; }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is long ? (int)(long)v : defaultValue;
		}

		public static void SetString(string key, string value) { Values[key] = value; }

		public static string GetString(string key) { return GetString(key, string.Empty); }

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key) { Values.Remove(key); }

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values)); }

		/// <summary>Drops what is held in memory, so the next read comes from the saved file (a restart).</summary>
		public static void Reload() { s_Values = null; }
	}
}
