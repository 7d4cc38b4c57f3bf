// Stand-in for the Dortario extension methods (Dortario.Utils.ExtensionMethods) the game calls.
using System;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Dortario.Utils.ExtensionMethods
{
	public static class DateTimeExtensions
	{
		/// <summary>Seconds since 1970-01-01 UTC to a UTC date.</summary>
		public static DateTime ConvertFromUnixTimestamp(this double timestamp)
		{
			return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(timestamp);
		}
	}

	public static class StringExtensions
	{
		private static readonly Random s_Random = new Random();

		/// <summary>A random password of the given length from letters, and digits and symbols if asked.</summary>
		public static string GeneratePassword(int length, bool letters, bool digits, bool symbols)
		{
			string chars = (letters ? "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ" : "") + (digits ? "0123456789" : "") + (symbols ? "!#$%&*+-=?@_" : "");
			if (chars.Length == 0) chars = "abcdefghijklmnopqrstuvwxyz";
			StringBuilder sb = new StringBuilder(length);
			lock (s_Random)
			{
				for (int i = 0; i < length; i++) sb.Append(chars[s_Random.Next(chars.Length)]);
			}
			return sb.ToString();
		}
	}

	public static class JTokenExtensions
	{
		/// <summary>True for a missing token, null, an empty string, or an empty object or array.</summary>
		public static bool IsNullOrEmpty(this JToken token)
		{
			return token == null
				|| token.Type == JTokenType.Null || token.Type == JTokenType.Undefined
				|| (token.Type == JTokenType.String && token.ToString() == string.Empty)
				|| ((token.Type == JTokenType.Object || token.Type == JTokenType.Array) && !token.HasValues);
		}
	}
}
