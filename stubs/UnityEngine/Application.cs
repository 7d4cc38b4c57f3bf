// Stand-in for UnityEngine.Application (Unity engine): the player's facts, its paths under the
// system temp folder, and the log event.
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		// Under the temp folder, one folder a build, so test runs of other checkouts never share the saved files.
		private static readonly string s_Root = Path.Combine(Path.GetTempPath(), "Assembly-CSharp",
			System.AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '_'));

		public static bool isShowingSplashScreen { get { return false; } }

		public static bool isPlaying { get { return true; } }

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static int targetFrameRate { get; set; } = -1;

		public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }

		public static string persistentDataPath { get { return Folder("persistent"); } }

		public static string temporaryCachePath { get { return Folder("cache"); } }

		public static string dataPath { get { return Path.Combine(System.AppContext.BaseDirectory, "Data"); } }

		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		private static string Folder(string name)
		{
			string path = Path.Combine(s_Root, name);
			Directory.CreateDirectory(path);
			return path;
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			LogCallback handler = logMessageReceived;
			if (handler != null) handler(condition, stackTrace, type);
		}
	}
}
