/*
 * Holds one replay as an IReplay. The constructor stores the date, ids, seed and the three lists
 * it is given, while ClientVersion and Rounds are fixed values that do not depend on them. The
 * lists are kept by reference, so later changes made through the caller's lists show through.
 */
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Game.Results;
using Alralin.Modules.MatchMaking.Data;
using Alralin.Modules.Replay.Data;
using System;
using System.Collections.Generic;

namespace Alralin.Modules.Data.Mock
{
    public class MockReplay : IReplay
    {
        public DateTime Date { get; private set; }

        /// <summary>
        /// Constant; not taken from the constructor, like Rounds below.
        /// </summary>
        public string ClientVersion { get { return "1.0.0"; } }

        public string GameId { get; private set; }

        public string GameType { get; private set; }

        public int Rounds { get { return 4; } }

        public int Seed { get; private set; }

        public List<ReplayHistory> History { get; private set; }

        public List<PlayerData> Players { get; private set; }

        public List<GameResult> Results { get; private set; }

        public MockReplay(DateTime date, string id, string type, int seed, List<ReplayHistory> history, List<PlayerData> players, List<GameResult> result)
        {
            Date = date;
            GameId = id;
            GameType = type; 
            Seed = seed;
            History = history;
            Players = players;
            Results = result;
        }

        /// <summary>
        /// Reports list sizes, not contents. Players, Results and History must be non-null, or the
        /// Count reads throw.
        /// </summary>
        public override string ToString()
        {
            return String.Format("[MockReplay" +
                    " Created:{0}" +
                    ", Type:{1}" +
                    ", Id:{2}" +
                    ", Seed:{3}" +
                    ", Players:{4}" +
                    ", Results:{5}" +
                    ", History:{6}]",
                    Date,
                    GameType,
                    GameId,
                    Seed,
                    Players.Count,
                    Results.Count,
                    History.Count);
        }
    }
}
