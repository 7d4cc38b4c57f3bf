/*
 * Battle log entry: date, battle type, opponent name and id, result, and a CPU-opponent flag.
 */
using System;
using Alralin.Modules.Data.Enums;

namespace Alralin.Modules.Data.interfaces {
	/// <summary>
	/// 対戦ログのインターフェース定義
	/// </summary>
	public interface IBattleLog {
		DateTime Date { get; }
		BattleType Type { get; }
		string OpponentName { get; }
		string OpponentId { get; }
		BattleResult Result { get; }
		bool IsCpu { get; }
	}
}
