/*
 * Shared dialog titles and messages for the error handlers, plus the mutable time of the first
 * network failure, which ErrorLogging sets on retry and clears on recovery.
 */
using UnityEngine;

namespace General
{
	public class ErrorLoggingDefine
	{
		public readonly static string maintenanceTitle = "メンテナンスのお知らせ";
		public readonly static string maintenanceMessage = "現在、メンテナンス中です。\n恐れ入りますが終了までお待ちください。";
		public readonly static string networkErrorTitle = "エラー";
		public readonly static string networkErrorMessage = "通信に失敗しました。\n電波状況の良い環境で通信をお試し下さい。";
		public readonly static string systemErrorMessage = "システムエラー";
		public readonly static string disconnectTitle = "システムエラー";
		public readonly static string disconnectMessage = "セッションがタイムアウトしました。";

		/// <summary>
		/// Zero means no failure is pending; otherwise it holds Time.realtimeSinceStartup from the
		/// first retry.
		/// </summary>
		public static float firstDisconnection = 0;
		public readonly static float NetworkErrorTimeout = 300.0f; //通信エラーからアプリ復帰までの猶予5分.
	}
}
