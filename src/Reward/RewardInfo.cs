/*
 * Turns an IReward into a flat list of display entries. It adds an RP entry when RP is positive,
 * one entry per distinct card pack with a count, a starter-deck entry in one special case, and one
 * entry per reward item. Pack and gold-frame names and icons come from StaticDataManager lookups.
 * Each Parse call clears and rebuilds the same list.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Alralin.Modules.Managers;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Reward.Data;

namespace Reward {
	public class RewardInfo {
		public class ItemInfo
		{
			public eItemType itemType;

			public string itemId;
			public int iconId;

			public int count;
			public string name;
		}

		public enum eItemType {
			RP = 0,
			CARD_PACK,
			GOLD_FRAME,
			STARTER_DECK,
			MAX
		}

		private List<ItemInfo> m_itemInfoList;
		public List<ItemInfo> ItemInfoList {
			get { return m_itemInfoList; }
			set { m_itemInfoList = value; }
		}

		public RewardInfo() {
			m_itemInfoList = new List<ItemInfo>();
		}

		/// <summary>
		/// The list is still null here, so Parse creates it before filling it.
		/// </summary>
		public RewardInfo(IReward i_reward) {
			Parse(i_reward);
		}

		public void Parse(IReward i_reward) {
			if (m_itemInfoList == null) {
				m_itemInfoList = new List<ItemInfo>();
			}
			m_itemInfoList.Clear();

			// RPの解析
			if (i_reward.Rp > 0) {
				ItemInfo info = new ItemInfo();
				info.itemType = eItemType.RP;
				info.itemId = string.Empty;
				info.iconId = 0;
				info.count = i_reward.Rp;
				info.name = "RP";

				m_itemInfoList.Add(info);
			}

			// パックの解析
			if (i_reward.Packs != null) {

				// Sorts the reward's own Packs list in place. Only entry order depends on this,
				// since AddPackInfo merges repeats. Example: packs 3, 1, 3 give pack 1 with count
				// 1, then pack 3 with count 2.
				i_reward.Packs.Sort();
				foreach (var packId in i_reward.Packs) {

					Alralin.Modules.Data.interfaces.IPack pack = StaticDataManager.Instance.GetPack(packId);
					if (pack != null) {
						AddPackInfo(pack);
					}

				}

				// 現行の仕様では獲得RPが存在するならスターターデッキは
				// 表示しない
				if (i_reward.Rp == 0 && i_reward.Packs.Count == 0) {
					ItemInfo info = new ItemInfo();
					info.itemType = eItemType.STARTER_DECK;
					info.itemId = string.Empty;
					info.iconId = 0;
					info.count = 1;
					info.name = "スターターデッキ";
					m_itemInfoList.Add(info);
				}
			}

			// ゴールドフレームの解析
			if (i_reward.Items != null) {

				i_reward.Items.ForEach((MageRewardItem rewardItem) => {

					ItemInfo info = new ItemInfo();

					// ゴールドフレーム以外のアイテムタイプは無い
					switch (rewardItem.ItemType) {
					case "gold":
					case "goldFrame":
						info.itemType = eItemType.GOLD_FRAME;
						info.itemId = rewardItem.ItemId;
						IGoldFrameItem goldFrameItem = GetGoldFrameItem(info.itemId);
						if (goldFrameItem != null) {
							info.iconId = goldFrameItem.IconId;
							info.count = rewardItem.Count;
							info.name = goldFrameItem.Name;
						} else {
							Debug.LogError("Gold Frame Item not found");
						}
						break;
					}

					m_itemInfoList.Add(info);
				});
			}
		}

		/// <summary>
		/// Returns null when the static data has no gold-frame table or has no entry for itemId.
		/// </summary>
		private IGoldFrameItem GetGoldFrameItem(string itemId) {
			var dic = StaticDataManager.Instance.GetGoldFrameItems();
			if (dic == null) {
				return null;
			}

			if (dic.ContainsKey(itemId)) {
				var item = dic[itemId];
				return item;
			}
			else {
				return null;
			}
		}

		private void AddPackInfo(IPack pack) {
			// Matches on itemId text alone, not on item type. Gold-frame entries are added after
			// all packs, so only the RP entry and earlier pack entries are searched here.
			ItemInfo info = m_itemInfoList.Find((ItemInfo item) => {
				return item.itemId.Equals(pack.Id.ToString());
			});

			if (info != null) {
				info.count++;
			}
			else {
				info = new ItemInfo();
				info.itemType = eItemType.CARD_PACK;
				info.itemId = pack.Id.ToString();
				info.iconId = pack.IconId;
				info.count = 1;
				info.name = pack.Name;
				m_itemInfoList.Add(info);
			}
		}
	}
}
