// Stand-in for the Dortario logger (Dortario.Utils.Logger): Log hands each message to its services;
// ConsoleService writes those at or above its level to the Unity console.
using System;
using System.Collections.Generic;
using Dortario.Utils.Logger.Service;

namespace Dortario.Utils.Logger
{
	public static class Log
	{
		private static readonly List<ILogService> s_Services = new List<ILogService> { new ConsoleService(LogLevel.Info) };

		public static void AddService(ILogService service) { s_Services.Add(service); }

		public static void ClearServices() { s_Services.Clear(); }

		public static void Verbose(object message, object data = null) { Add(LogLevel.Verbose, message, data); }
		public static void Debug(object message, object data = null) { Add(LogLevel.Debug, message, data); }
		public static void Info(object message, object data = null) { Add(LogLevel.Info, message, data); }
		public static void Warning(object message, object data = null) { Add(LogLevel.Warning, message, data); }
		public static void Error(object message, object data = null) { Add(LogLevel.Error, message, data); }

		private static void Add(LogLevel level, object message, object data)
		{
			foreach (ILogService service in s_Services.ToArray()) service.AddLog(level, message, data);
		}
	}
}

namespace Dortario.Utils.Logger.Service
{
	public class ConsoleService : ILogService
	{
		private readonly LogLevel m_Level;

		public ConsoleService(LogLevel level) { m_Level = level; }

		public void AddLog(LogLevel level, object message, object data = null)
		{
			if (level < m_Level) return;
			string text = "[" + level + "] " + message + (data != null ? " " + data : "");
			if (level >= LogLevel.Error) UnityEngine.Debug.LogError(text);
			else if (level == LogLevel.Warning) UnityEngine.Debug.LogWarning(text);
			else UnityEngine.Debug.Log(text);
		}
	}
}
