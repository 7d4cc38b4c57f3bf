/*
 * Supplies a fixed winning game result: two-entry AP and joker results, plus a MockReward built
 * from the pack id list {1, 1, 2} with Rp 200. New lists are built for each instance.
 */
using System.Collections.Generic;
using Alralin.Modules.Game.Results;
using Alralin.Modules.Data.interfaces;

namespace Alralin.Modules.Data.Mock
{
    public class MockGameResult : IGameResult
    {
        public ApResult ApResult { get; private set; }
        public JokerResult JokerResult { get; private set; }
        public bool Won { get; private set; }
        public IReward Reward { get; private set; }

        public MockGameResult()
        {
            ApResult = new ApResult(new List<int>() { 20, 120 }, new List<int>() { 1, 2 });
            JokerResult = new JokerResult(new List<int>() { 300, 400 }, new List<int>() { 1, 1 });
            Won = true;
            Reward = new MockReward(new List<int>() { 1, 1, 2 }, 200);
        }
    }
}
