namespace Alralin.Modules.Data.interfaces {
	/// <summary>
	/// Rank取得のインターフェース
	/// </summary>
	public interface IRank {
		/// <summary>
		/// The rank spans MinAp to MaxAp; the streak factors scale the AP gained at 3, 4, or 5 and
		/// more wins in a row.
		/// </summary>
		int		Id { get; }						// ランクID
		string	Name { get; }					// ランク名
		int		MinAp { get; }					// ランク下限
		int		MaxAp { get; }					// ランク上限
		int		Win { get; }					// 勝ち
		int		Lose { get; }					// 負け
		int		SeasonResetAp { get; }			// シーズンリセット値
		int		MinApLimit { get; }				// 最低値
		float	FriendMultiplier { get; }		// マイフレンド補正倍率
		int		StreakBonusAp { get; }			// 連勝補正値
		float	StreakFactor3 { get; }			// 3連勝時の増加AP倍率
		float	StreakFactor4 { get; }			// 4連勝時の増加AP倍率
		float	StreakFactor5 { get; }			// 5連勝以上の増加AP倍率
		bool	VSRankDisplay { get; }			// ランクVS表示
		/// <summary>
		/// The Matching values set matchmaking for players in this rank.
		/// </summary>
		int		MatchingCpuAfterLoss { get; }	// 負けた後CPU戦に挑む回数
		int		MatchingWaitTime { get; }		// 相手側待ち時間
		int		MatchingRarityPoints { get; }	// レアリティ点数
		int		MatchingVictoryPoints { get; }	// 勝利点数
		int		MatchingRoomAUpper { get; }		// A室上限点
		int		MatchingRoomALower { get; }		// A室下限点
		int		MatchingRoomBUpper { get; }		// B室上限点
		int		MatchingRoomBLower { get; }		// B室下限点
	}
}
