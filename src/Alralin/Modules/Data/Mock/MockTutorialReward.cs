/*
 * Describes a tutorial reward as a list of pack ids and an Rp amount.
 */
using System.Collections.Generic;
using Alralin.Modules.Reward.Data;
using Alralin.Modules.Data.interfaces;

namespace Alralin.Modules.Data.Mock
{
	public class MockTutorialReward : IReward
	{
		public MockTutorialReward(List<int> packIds, int rp)
		{
			// The caller's list is stored by reference, so later changes to it show through Packs.
			Packs = packIds;
			Rp = rp;
			// Items is always null here, so callers must check before enumerating it.
			Items = null;
		}

		public int Rp { get; private set; }
		public List<int> Packs { get; private set; }
		public List<MageRewardItem> Items { get; private set; }
	}
}
