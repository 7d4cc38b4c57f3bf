/*
 * Ranking schedule with a start time, an Interval count with its Unit string, a background id and
 * a display hour.
 */
using System;

namespace Alralin.Modules.Data.interfaces {
	/// <summary>
	/// ランキングスケジュールのインターフェース
	/// </summary>
	public interface IRankingSchedule {
		int Id { get; }
		string Name { get; }
		int BackgroundId { get; }
		DateTime StartAt { get; }
		int Interval { get; }
		string Unit { get; }
		int DisplayHour { get; }
	}
}
