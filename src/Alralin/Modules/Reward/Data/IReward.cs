/*
 * Json.NET targets for reward payloads, in two shapes that both implement IReward and carry an rp
 * amount and an item list. MageReward reads packs.cardPacks as a flat list of pack ids.
 * MageStaticDataReward reads the same key as id and count entries and expands them into one id per
 * pack. Items are read as id, type and count records.
 */
using System;
using System.Collections.Generic;
using Alralin.Modules.Data.interfaces;
using Newtonsoft.Json;

namespace Alralin.Modules.Reward.Data
{
	[Serializable]
	public class MageReward : IReward
	{
		[JsonProperty( PropertyName = "packs")]
		public RewardPacks RewardPacks { get; private set; }

		[JsonProperty( PropertyName = "rp")]
		public int Rp { get; private set; }

		[JsonProperty( PropertyName = "items")]
		public List<MageRewardItem> Items { get; private set; }

		/// <summary>
		/// Forwards the flat cardPacks id list from the packs object.
		/// </summary>
		public List<int> Packs { get { return RewardPacks.PackIds; } }

		public MageReward()
		{
			
		}

		public override string ToString()
		{
			return string.Format("[MageReward RP:{0}]", Rp);
		}
	}

	[Serializable]
	public class MageRewardItem
	{
		[JsonProperty( PropertyName = "id")]
		public string ItemId { get; private set; }

		[JsonProperty(PropertyName = "type")]
		public string ItemType { get; private set; }

		[JsonProperty( PropertyName = "count")]
		public int Count { get; private set; }

		public MageRewardItem()
		{
			
		}
	}

	[Serializable]
	public class MageStaticDataReward : IReward
	{
		[JsonProperty( PropertyName = "packs")]
		public RewardPacksStatic RewardPacks { get; private set; }

		[JsonProperty( PropertyName = "rp")]
		public int Rp { get; private set; }

		/// <summary>
		/// Has a JsonProperty attribute, and its setter is private.
		/// </summary>
		[JsonProperty]
		public List<MageRewardItem> Items { get; private set; }

		/// <summary>
		/// Expands the id and count entries into one id per pack, so
		/// [{id:3,count:2},{id:5,count:1}] gives [3,3,5]. A missing packs object gives an empty
		/// list, and a count of zero or less adds nothing. The list is rebuilt on each read.
		/// </summary>
		public List<int> Packs {
			get {
				List<int> packIds = new List<int>();
				if (RewardPacks == null) {
					return packIds;
				}

				foreach (RewardPackStatic pack in RewardPacks.Packs) {
					for (int i = 0; i < pack.Count; ++i) {
						packIds.Add(pack.Id);
					}
				}

				return packIds;
			}
		}
	}
		
	[Serializable]
	public class RewardPackStatic
	{
		[JsonProperty( PropertyName = "id")]
		public int Id { get; private set; }

		[JsonProperty( PropertyName = "count")]
		public int Count { get; private set; }

		public RewardPackStatic()
		{
			
		}
	}

	[Serializable]
	public class RewardPacks
	{
		[JsonProperty( PropertyName = "cardPacks")]
		public List<int> PackIds { get; private set; }

		public RewardPacks()
		{
			
		}
	}

	[Serializable]
	public class RewardPacksStatic
	{
		[JsonProperty( PropertyName = "cardPacks")]
		public List<RewardPackStatic> Packs { get; private set; }

		public RewardPacksStatic()
		{
		}
	}
}
