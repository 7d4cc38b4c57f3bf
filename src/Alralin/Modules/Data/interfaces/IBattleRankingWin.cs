namespace Alralin.Modules.Data.interfaces {
	/// <summary>
	/// バトル戦績（勝利数・敗北数）
	/// </summary>
	public interface IBattleRankingWinLoss {
        /// <summary>
        /// Same three snapshots, each carrying a Timestamp in place of a season id.
        /// </summary>
        IBattleWinLoss Highest { get; } // 史上最高
        IBattleWinLoss Current { get; } // 現在
        IBattleWinLoss Last { get; } // 前回
    }

	/// <summary>
	/// バトル戦績（勝利数・敗北数）（当週・先週・最高）
	/// </summary>
	public interface IBattleWinLoss {
        int Count { get; }
        int Rank { get; }
        double Timestamp { get; }
    }
}
