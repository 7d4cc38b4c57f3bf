/*
 * Plain data holders for pack opening. PackData describes one pack kind and orders it through
 * SortID. PackItemData groups a pack with the items it yielded and one bonus item. ObtainItemData
 * carries per-item display details, and ObtainItemInfo holds server item fields with integer flags
 * for foil and card.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Alralin.Modules.Data;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.StaticData;
using Alralin.Modules.StaticData.Types;

namespace PackOpen
{
	/// <summary>
	/// 見た目用の獲得アイテム情報.
	/// </summary>
	public class ObtainItemData
	{
		public int Type;
		public int Id;
		public string Name;
		public int Num;
		public int StoneNum;
		public int RP;
		public bool IsNew;
		public bool IsFoil;
		public bool IsDust;
		public IUserCard CardInfo;
	}

	/// <summary>
	/// パック情報.
	/// </summary>
	public class PackData
	{
		public int id;
		public PackType type;
		public int count;
		public int iconId;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public PackData(int i_id, PackType i_type, int i_count, int i_icon)
		{
			id = i_id;
			type = i_type;
			count = i_count;
			iconId = i_icon;
		}

		/// <summary>
		/// Ids listed here sort ahead of all other ids, in list order.
		/// </summary>
		static List<int> defaultSortID = new List<int>{1,1037,2,22};
		
		public int SortID
		{
			get{
				if (defaultSortID.Contains(id))
				{
					// Listed ids map to -100 through -97; for example id 1037 sits at index 1,
					// giving -99, while an unlisted id such as 5 keeps 5.
					return -100 + defaultSortID.IndexOf(id);
				}
				return id;
			}
		}
		
		public bool IsOtherPack()
		{
			// Gold and RP packs count as other packs; every remaining PackType returns false.
			if(type == PackType.GoldPack || type == PackType.RPPack)
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// パック1個の開封結果.
	/// </summary>
	public class PackItemData
	{
		public PackData PackData; //! パック情報
		public List<ObtainItemData> ItemList; //! 獲得アイテム情報群.
		public ObtainItemData BonusItem; //! ボーナスの商品情報.
	}

    /// <summary>
    /// 獲得品のサーバー通信情報.
    /// </summary>
    public class ObtainItemInfo
    {
        public string Name;
        public int Num;
        public int IsFoil;
        public int IsCard;
		public int Version;
		public int CardID;
		public CardRarity Rarity;
    }
}
