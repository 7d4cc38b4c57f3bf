/*
 * Serves fixed ranking tables and a season reward to callers that take a callback with a result
 * and an exception. Each method builds a new list on every call and invokes the callback
 * synchronously with a null exception. Offset and limit are not read, so every page request
 * returns the same full list.
 */
using Alralin.Modules.Data.interfaces;

using Alralin.Modules.Ranking.Data;
using System;
using System.Collections.Generic;


namespace Alralin.Modules.Data.Mock
{
    public class MockRankings
    {
        /// <summary>
        /// Five players with ids ending 0 to 4. The third argument falls from 5 to 1, the fourth
        /// rises by 20 from 20 to 100, and the last runs 1 to 5 in list order.
        /// </summary>
        public static void GetApRanking(int offset, int limit, Action<List<IPlayerRanking>, Exception> callback)
        {
            List<IPlayerRanking> mockRanking = new List<IPlayerRanking> {
                new PlayerRanking("1234560", "Player 1", 5, 20, 1, 1),
                new PlayerRanking("1234561", "Player 2", 4, 40, 1, 2),
                new PlayerRanking("1234562", "Player 3", 3, 60, 1, 3),
                new PlayerRanking("1234563", "Player 4", 2, 80, 1, 4),
                new PlayerRanking("1234564", "Player 5", 1, 100, 1, 5),
            };
            callback(mockRanking, null);
        }

        /// <summary>
        /// Uses the same five ids and names as GetApRanking, with the third-to-last argument again
        /// rising by 20 per row.
        /// </summary>
        public static void GetWinLossRanking(int offset, int limit, Action<List<IWinLossRanking>, Exception> callback)
        {
            List<IWinLossRanking> mockRanking = new List<IWinLossRanking> {
                new WinLossRanking("1234560", "Player 1", 5, 5, 20, 1, 1),
                    new WinLossRanking("1234561", "Player 2", 4, 4, 40, 1, 2),
                    new WinLossRanking("1234562", "Player 3", 3, 3, 60, 1, 3),
                    new WinLossRanking("1234563", "Player 4", 2, 2, 80, 1, 4),
                    new WinLossRanking("1234564", "Player 5", 1, 2, 100 , 1, 5),
            };
            callback(mockRanking, null);
        }

        /// <summary>
        /// Seven cards with first arguments 1 to 7. The first four have a second argument of 0 and
        /// the last three have 1, and the fourth argument runs 1 to 7.
        /// </summary>
        public static void GetCardRanking(int offset, int limit, Action<List<ICardRanking>, Exception> callback)
        {
            List<ICardRanking> mockRanking = new List<ICardRanking>
            {
                new CardRanking(1,0, 15000, 1, 1.2f),
                new CardRanking(2, 0, 15000, 2, 1.2f),
                new CardRanking(3, 0, 15000, 3, 1.2f),
                new CardRanking(4, 0, 15000, 4, 1.2f),
                new CardRanking(5,1, 15000, 5, 1.2f),
                new CardRanking(6, 1, 15000, 6, 1.2f),
                new CardRanking(7, 1, 15000, 7, 1.2f),
            };
            callback(mockRanking, null);
        }

        /// <summary>
        /// Eight entries: the first argument cycles 0 to 3 twice, the second is 1 for the first
        /// cycle and 2 for the second, and the last runs 1 to 8.
        /// </summary>
        public static void GetJokerRanking(int offset, int limit, Action<List<IJokerRanking>, Exception> callback)
        {
            List<IJokerRanking> mockRanking = new List<IJokerRanking>
            {
                new JokerRanking(0, 1, 0, 300000, 1),
                new JokerRanking(1, 1, 0, 300000, 2),
                new JokerRanking(2, 1, 0, 300000, 3),
                new JokerRanking(3, 1, 0, 300000, 4),
                new JokerRanking(0, 2, 0, 300000, 5),
                new JokerRanking(1, 2, 0, 300000, 6),
                new JokerRanking(2, 2, 0, 300000, 7),
                new JokerRanking(3, 2, 0, 300000, 8),
                };
            callback(mockRanking, null);
        }

        /// <summary>
        /// The details come from a new MockSeasonDetails, so StartAt is the call time and EndAt is
        /// two days later. The reward values match the one in MockGameResult.
        /// </summary>
        public static void GetSeasonRewards(Action<ISeasonReward, Exception> callback)
        {
            MockReward reward = new MockReward(new List<int>() { 1, 1, 2 }, 200);
            MockSeasonDetails details = new MockSeasonDetails();
            ISeasonReward mockReward = new MockSeasonReward(details, reward);
            callback(mockReward, null);
        }
    }

}
