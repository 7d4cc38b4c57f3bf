/*
 * Battle tally of total, win and loss counts.
 */
namespace Alralin.Modules.Data.interfaces {
	/// <summary>
	/// 対戦記録（勝敗数）のインターフェース定義
	/// </summary>
	public interface IBattleRecord {
		int TotalCount { get; }
		int WinCount { get; }
		int LossCount { get; }
	}
}
