/*
 * Ranking queries plus the current, last and next season schedules. Every query finishes through a
 * callback that puts the result first and the Exception second, and the list queries page with
 * offset and limit.
 */
using System;
using System.Collections.Generic;
using Alralin.Modules.Data.interfaces;

namespace Alralin.Modules.Interfaces
{
    public interface IRankingManager
    {
        IRankingSchedule CurrentSeason { get; }
        IRankingSchedule LastSeason { get; }
        IRankingSchedule NextSeason { get; }
        void GetApRanking(int offset, int limit, Action<List<IPlayerRanking>, Exception> callback);
        void GetCardRanking(int offset, int limit, Action<List<ICardRanking>, Exception> callback);
        /// <summary>
        /// This overload takes one dop value in place of offset and limit.
        /// </summary>
        void GetCardRanking(int dop, Action<List<ICardRanking>, Exception> callback);
        void GetJokerRanking(Action<List<IJokerRanking>, Exception> callback);
        void GetWinLossRanking(int offset, int limit, Action<List<IWinLossRanking>, Exception> callback);
        void GetApRankingHistory(string rankingId, Action<List<IPlayerRanking>, Exception> callback);
        /// <summary>
        /// Batch form of the history lookup, returning a dictionary keyed by string.
        /// </summary>
        void GetApRankingHistory(List<string> rankingIds, Action<Dictionary<string, List<IPlayerRanking>>, Exception> callback);
        void GetApFriendRanking(Action<List<IPlayerRanking>, Exception> callback);
        void GetSeasonRewards(Action<ISeasonReward, Exception> callback);

    }
}
