namespace Alralin.Modules.Data.interfaces {
	/// <summary>
	/// バトルランキング（イベント）
	/// </summary>
	public interface IBattleRankingEvents {
        /// <summary>
        /// Three event snapshots: best ever, current and previous.
        /// </summary>
        IBattleRankingEvent Highest { get; } // 史上最高
        IBattleRankingEvent Current { get; } // 現在
        IBattleRankingEvent Last { get; } // 前回
    }

	/// <summary>
	/// バトル戦績ランキング（イベント）
	/// </summary>
	public interface IBattleRankingEvent {
        string Name { get; }
        int Rank { get; }
    }
}
