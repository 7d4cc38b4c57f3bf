/*
 * Battle statistics: MaxAp and MaxRank, current and maximum win and loss streaks, three ranking
 * views, the battle logs, and total and latest battle records, with OnChanged for updates.
 */
using System;
using System.Collections.ObjectModel;
using Alralin.Modules.Data.Enums;

namespace Alralin.Modules.Data.interfaces
{
    public interface IUserStats
    {
        event EventHandler OnChanged;

        int MaxAp { get; }
        int MaxRank { get; }
        int ConsecutiveWin { get; }
        int MaxConsecutiveWin { get; }
        int ConsecutiveLoss { get; }
        int MaxConsecutiveLoss { get; }
        IBattleRanking RankAp { get; }
        IBattleRankingWinLoss RankWin { get; }
        IBattleRankingEvents RankEvent { get; }

        ReadOnlyCollection<IBattleLog> BattleLogs { get; }
        IBattleRecord TotalBattleRecord { get; }
        IBattleRecord LatestBattleRecord { get; }
    }
}
