// Stand-in for UnityEngine.Debug and its logger (Unity engine): messages go to the console and to
// Application.logMessageReceived, as the player's log does.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public interface ILogger
	{
		bool logEnabled { get; set; }
	}

	public class Logger : ILogger
	{
		public bool logEnabled { get; set; } = true;
	}

	public static class Debug
	{
		private static readonly Logger s_Logger = new Logger();

		public static ILogger logger { get { return s_Logger; } }

		/// <summary>A development build, as in the editor: logging stays on.</summary>
		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message) { Write(LogType.Log, message); }

		public static void Log(object message, Object context) { Write(LogType.Log, message); }

		public static void LogWarning(object message) { Write(LogType.Warning, message); }

		public static void LogError(object message) { Write(LogType.Error, message); }

		public static void LogException(Exception exception) { LogException(exception, null); }

		public static void LogException(Exception exception, Object context)
		{
			if (!s_Logger.logEnabled) return;
			Console.WriteLine(exception);
			Application.RaiseLog(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
		}

		private static void Write(LogType type, object message)
		{
			if (!s_Logger.logEnabled) return;
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.RaiseLog(text, string.Empty, type);
		}
	}
}
