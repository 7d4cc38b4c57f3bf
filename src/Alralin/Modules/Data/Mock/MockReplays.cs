/*
 * Provides one replay built from the Texts/GameReplay resource and a fixed replay ranking. Load
 * parses the JSON with Newtonsoft and keeps only its history array. It pairs that array with two
 * default players and two default results and caches the replay in LoadReplay. GetMockReplay loads
 * on first use. GetReplayRanking needs no loading and answers synchronously through its callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Alralin.Modules.Replay.Data;
using Alralin.Modules.MatchMaking.Data;
using Alralin.Modules.Game.Results;
using Alralin.Modules.Data.interfaces;

using Newtonsoft.Json.Linq;

namespace Alralin.Modules.Data.Mock
{
    public class MockReplays
    {
        public static bool IsLoaded { get; private set; }
        public static IReplay LoadReplay { get; private set; }
        public static void Load()
        {
            if (IsLoaded)
            {
                return;
            }
            // A missing resource makes the cast give null and the text read throw. IsLoaded and
            // LoadReplay are only set at the end, so a later call tries again.
            TextAsset textData = Resources.Load("Texts/GameReplay") as TextAsset;
            JObject root = JObject.Parse(textData.text);
            List<ReplayHistory> moves = root["history"].ToObject<List<ReplayHistory>>();
            List<PlayerData> players = new List<PlayerData>();
            players.Add(new PlayerData());
            players.Add(new PlayerData());
            List<GameResult> results = new List<GameResult>();
            results.Add(new GameResult());
            results.Add(new GameResult());
            // new DateTime() gives DateTime.MinValue as the date, and GameId and GameType get the
            // same string.
            LoadReplay = new MockReplay(new DateTime(), "123456", "123456", 888, moves, players, results);
            IsLoaded = true;
        }

        public static IReplay GetMockReplay()
        {
            if (LoadReplay == null)
            {
                Load();
            }
            return LoadReplay;
        }

        public static void GetReplayRanking(Action<List<IReplayMeta>, Exception> callback)
        {
            // Keys 2 to 14 map to 3 and key 15 maps to 1. Both players share this one dictionary.
            Dictionary<int, int> summoning = new Dictionary<int, int>() { { 2, 3 }, { 3, 3 }, { 4, 3 }, { 5, 3 },{ 6, 3 }, { 7, 3 }, { 8, 3 }, { 9, 3 }, { 10, 3 }, { 11, 3 }, { 12, 3 }, { 13, 3 }, { 14, 3 }, { 15, 1 } };
            List<ReplayRankingPlayer> players = new List<ReplayRankingPlayer>() { new ReplayRankingPlayer("222222", 0, "Player 1", true, "A", summoning, new List<int>()), new ReplayRankingPlayer("333333", 1, "Player 2", false, "D5", summoning, new List<int>()) };
            // All three entries share the same players list, so a change made through one entry
            // shows in the others.
            List<IReplayMeta> mock_ranking = new List<IReplayMeta>()
            {
                new ReplayRankingMeta("123456", 1, 6, "1.0.0", players),
                new ReplayRankingMeta("234567", 2, 9, "1.0.0", players),
                new ReplayRankingMeta("345678", 3, 4, "1.0.0", players)
            };
            callback(mock_ranking, null);
        }

    }
}
