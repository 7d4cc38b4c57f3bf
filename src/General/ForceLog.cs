/*
 * Logs through Unity's Debug even when logging is turned off, by enabling the logger for one call
 * and then restoring its previous state. Messages get a "[Force]" prefix, and the format overloads
 * build the text with string.Format first.
 */
using System;
using UnityEngine;

namespace General
{
	public class ForceLog
	{
		public static void LogError(string format, params object[] args)
		{
			try
			{
				// A bad format string or too few arguments throws FormatException. That exception
				// is caught and its message is logged in place of the intended text.
				LogError(string.Format( format, args ) );

			}
			catch( Exception ex )
			{
				Debug.Log("ForceLog:"+ex.Message);
			}
		}

		public static void LogWarning(string format, params object[] args)
		{
			try
			{
				LogWarning(string.Format( format, args ) );
			}
			catch( Exception ex )
			{
				Debug.Log("ForceLog:"+ex.Message);
			}
		}

		public static void Log(string format, params object[] args)
		{
			try
			{
				Log(string.Format( format, args ) );
			}
			catch( Exception ex )
			{
				Debug.Log("ForceLog:"+ex.Message);
			}
		}

		public static void LogError(string text)
		{
			var isEnable = Debug.logger.logEnabled;
			// The previous flag is restored after the call, so a forced log leaves the setting as
			// other code left it.
			Debug.logger.logEnabled = true;
			Debug.LogError("[Force]"+text);
			Debug.logger.logEnabled = isEnable;
		}

		public static void LogWarning(string text)
		{
			var isEnable = Debug.logger.logEnabled;
			Debug.logger.logEnabled = true;
			Debug.LogWarning("[Force]"+text);
			Debug.logger.logEnabled = isEnable;
		}

		public static void Log(string text)
		{
			var isEnable = Debug.logger.logEnabled;
			Debug.logger.logEnabled = true;
			Debug.Log("[Force]"+text);
			Debug.logger.logEnabled = isEnable;
		}
	}
}
