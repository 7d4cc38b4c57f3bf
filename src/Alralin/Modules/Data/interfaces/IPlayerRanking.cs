namespace Alralin.Modules.Data.interfaces {
	/// <summary>
	/// One player's ranking row, with the AP and the rank position.
	/// </summary>
	public interface IPlayerRanking {
		string UserId { get; }			// ユーザーID
		string Name { get; }			// ユーザー名
		int AvatarId { get; }			// アバター
		int Ap { get; }					// AP
		float Percentage { get; }		// ランキング確率(%)
		int RankId { get; }				// ランクId
		int RankPos { get; }			// ランキング順位
		Data.Enums.RankingStatus Status { get; }	// ランキング順位の増減
	}
}
