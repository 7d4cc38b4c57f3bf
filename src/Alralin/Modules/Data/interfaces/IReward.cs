/*
 * Reward bundle: an int list of packs, an RP amount and reward items.
 */
using System.Collections.Generic;
using Alralin.Modules.Reward.Data;

namespace Alralin.Modules.Data.interfaces {
	/// <summary>
	/// 報酬のインターフェース
	/// </summary>
	public interface IReward {
		List<int> Packs { get; }
		int Rp { get; }
		List<MageRewardItem> Items { get;}
	}
}
