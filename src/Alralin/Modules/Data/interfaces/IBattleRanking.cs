namespace Alralin.Modules.Data.interfaces {
	/// <summary>
	/// バトルランキング（総合）
	/// </summary>
	public interface IBattleRanking {
        /// <summary>
        /// Three snapshots of the same shape: best ever, this week and last week.
        /// </summary>
        IBattleRankingWin Highest { get; } // 史上最高
        IBattleRankingWin Current { get; } // 今週
        IBattleRankingWin Last { get; } // 先週
    }

	/// <summary>
	/// バトル戦績ランキング（当週・先週・最高）
	/// </summary>
	public interface IBattleRankingWin {
        int Count { get; }
        int Rank { get; }
        string SeasonId { get; }
    }
}
