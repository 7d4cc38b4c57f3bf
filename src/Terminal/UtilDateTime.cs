/*
 * Gives the first and last day of a date's month, both at midnight.
 */
using System;

namespace Terminal
{
	/// <summary>
	/// 日付の補助
	/// </summary>
	public static class UtilDateTime
	{
		/// <summary>
		/// 月初(1日 0:00)
		/// </summary>
		public static DateTime BeginOfMonth(DateTime i_date)
		{
			return new DateTime(i_date.Year, i_date.Month, 1);
		}

		/// <summary>
		/// 月末(末日 0:00)
		/// </summary>
		public static DateTime EndOfMonth(DateTime i_date)
		{
			// DaysInMonth follows leap years, so a leap-year February ends on day 29 and any other
			// February on day 28.
			return new DateTime(i_date.Year, i_date.Month, DateTime.DaysInMonth(i_date.Year, i_date.Month));
		}
	}
}
