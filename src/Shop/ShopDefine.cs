/*
 * Defines the shapes of shop data and its constants. A Param groups Items under a ProductCategory,
 * and each Item carries a list of PriceData entries and a SellType. The static fields supply
 * resource path and sprite name formats, dialog and price label texts, and string keys used by the
 * shop screens. The format strings are meant for string.Format, where {0:D2} pads a number to two
 * digits.
 */
using System.Collections.Generic;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using UnityEngine;

namespace Shop
{
	public class ShopDefine
	{
		public enum SellType
		{
			None    = 0,
			New     = 1,//新商品
			Limited = 2,//期間限定
			Sale    = 3,//セール
		}

		public class PriceData
		{
			public string ProductId { get; set; }
			public int Num { get; set; }
			public int Price { get; set; }
		}

		public class Item
		{
			public string ProductName { get; set; }
			public int PackId { get; set; }
			public string DetailUrl { get; set; }
			public SellType SellType { get; set; }
			public bool IsBuy { get; set; }
			/// <summary>
			/// Item leaves this null; code such as ShopController.AddCategoryItem creates the list
			/// before adding prices.
			/// </summary>
			public List<PriceData> PriceDataList { get; set; }
		}

		public class Param
		{
			public List<Item> DetailItemList { get; set; }
			public ProductCategory Category { get; set; }
		}


		public static readonly int FREE_PACK_ID = 10;
		public static readonly int SCREEN_CATEGORY_LIST_NUM = 3;
		public static readonly int PRODUCT_ID_NUM = 5;
		public static readonly string TEXTURE_ATLAS_PATH = "Textures/Shop/atlas_Shop_00/atlas_Shop_00.png";
		/// <summary>
		/// The same {0} appears twice, so a single argument fills both. For example, 5 gives a path
		/// ending in shop_pack_bannar_05/shop_pack_bannar_05.
		/// </summary>
		public static readonly string TEXTURE_ATLAS_BUNNER_PATH = "Textures/PackBannar/shop_pack_bannar_{0:D2}/shop_pack_bannar_{0:D2}";
		public static readonly string URL_PATH_TOKUSYO = "http://legal.example/app/doc/transaction/";
		/// <summary>
		/// For example, category 3 gives "title_03".
		/// </summary>
		public static readonly string TEXTURE_CATEGORY_TITLE = "title_{0:D2}";
		/// <summary>
		/// For example, 2 gives "label_02".
		/// </summary>
		public static readonly string TEXTURE_SELL_TYPE_ICON = "label_{0:D2}";
		public static readonly string TEXTURE_BUNNER_SPRITE_NO = "banner_pack_large_{0:D2}";
		/// <summary>
		/// Maps a pack id to its intro HTML page. Pack ids not listed here have no entry, so a
		/// lookup must check for a missing key.
		/// </summary>
		public static readonly Dictionary<int, string> TEXT_SHOP_DETAIL_PACK = new Dictionary<int, string>()
		{
			{ 2, "pack_intro/pack_intro_01.html" },
			{ 22, "pack_intro/pack_intro_02.html" },
		};
		public static readonly string TEXT_AGE_AUTH_YEAR = "西暦{0}年";
		public static readonly string TEXT_AGE_AUTH_MONTH = "{0}月";
		/// <summary>
		/// Takes the year as {0} and the month as {1}, combining the two single formats above.
		/// </summary>
		public static readonly string TEXT_AGE_AUTH_BIRTHDAY = "西暦{0}年 {1}月";

		public static readonly string TEXT_ERROR_BUY_TITLE_ANDROID = "エラー";
		public static readonly string TEXT_ERROR_BUY_MESSAGE_ANDROID = "購入処理でエラーが発生しました。\nリトライします。";
		public static readonly string TEXT_ERROR_BUY_TITLE_IOS = "エラー";
		public static readonly string TEXT_ERROR_BUY_MESSAGE_IOS = "購入処理でエラーが発生しました。\n時間をおいて再度お試しください。";

		public static readonly string TEXT_ERROR_BUY_TITLE = "購入エラー";
		public static readonly string TEXT_ERROR_BUY_MESSAGE = "商品の購入に失敗しました。\nカスタマーサポートに\nお問い合わせください。";
		/// <summary>
		/// Takes the pack count as {0} and the yen price as {1} and splits them over two lines,
		/// e.g. 3 and 300.
		/// </summary>
		public static readonly string TEXT_MONEY_UNIT_CARD_PACK = "{0}パック\n￥{1}";
		public static readonly string TEXT_MONEY_UNIT_CARD_SET = "￥{0}";
		public static readonly string TEXT_MONEY_UNIT_CARD_STORY = "￥{0}";
		public static readonly string TEXT_FREE_PACK_TEXT = "無料で獲得！";

		public static readonly string TEXT_ERROR_SHOP_LIST_TITLE = "エラー";
		public static readonly string TEXT_ERROR_SHOP_LIST_MESSAGE = "商品データを正しく取得できませんでした。\nTOPに戻ります。";
		public static readonly string TEXT_DIALOG_BILLING_TOTAL_OVER_TITLE = "限度額オーバー";
		public static readonly string TEXT_DIALOG_BILLING_TOTAL_OVER_TEXT = "ひと月の限度額を超えています。";

		public static readonly string KEY_INTENT_ID = "purchaseIntentId";
		public static readonly string KEY_TRACE_CANCEL_MESSAGE = "キャンセル";
		public static readonly string KEY_TRACE_ERROR_MESSAGE = "エラー:{0}";
	}
}
