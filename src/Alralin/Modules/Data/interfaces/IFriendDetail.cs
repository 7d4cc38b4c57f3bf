/*
 * Detailed friend profile: identity and avatar, rank with AP and RP figures, win streak and score,
 * plus total and latest battle records.
 */
using System;

namespace Alralin.Modules.Data.interfaces {
	public interface IFriendDetail {
		string UserId { get; }
		string FriendId { get; }
		string Name { get; }
		string Description { get; }
		DateTime LastLogin { get; }
		string AvatarId { get; }
		string Rank { get; }
		int Ap { get; }
		int Rp { get; }
		int HightestRank { get; }
		int ApRankPosition { get; }
		int ConsecutiveWins { get; }
		int Score { get; }

		IBattleRecord TotalBattleRecord { get; }
		IBattleRecord LatestBattleRecord { get; }
	}
}
