/*
 * Replay lookups: the last user replay, a replay by user id, a list of IReplayMeta, and a ranking
 * replay by replay id, each through a callback.
 */
using System;
using System.Collections.Generic;
using Alralin.Modules.Data.interfaces;

namespace Alralin.Modules.Interfaces
{
    public interface IReplayManager
    {
        void GetLastUserReplay(Action<IReplay, Exception> callback);
        void GetReplay(string userId, Action<IReplay, Exception> callback);
        void GetRankingList(Action<List<IReplayMeta>, Exception> callback);
        void GetRankingReplay(string replayId, Action<IReplay, Exception> callback);
    }
}
