/*
 * Holds the pack id list and Rp value it is given, keeping the list by reference. Items is always
 * null, so consumers must handle a null Items list.
 */
using System.Collections.Generic;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Reward.Data;


namespace Alralin.Modules.Data.Mock
{
    public class MockReward : IReward
    {
        public List<int> Packs { get; private set; }
        public int Rp { get; private set; }
        public List<MageRewardItem> Items { get; private set; }
    
        public MockReward(List<int> packIds, int rp)
        {
            Packs = packIds;
            Rp = rp;
            Items = null;
        }
    }
}
