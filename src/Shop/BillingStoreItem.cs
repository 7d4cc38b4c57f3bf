/*
 * Holds the details of one product as read from a store, each kept in a plain settable property.
 */
namespace Shop
{
	/// <summary>
	/// ストアから取得した商品情報
	/// </summary>
	public class BillingStoreItem
	{
		public enum ItemType
		{
			/// <summary>
			/// Unknown is the enum's zero value, so a new item has this Type until one is set.
			/// </summary>
			Unknown,
			Consumable,	// 消費型
		}

		public string ProductId { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public int Price { get; set; }
		public ItemType Type { get; set; }
		/// <summary>
		/// 要求した商品IDリスト内の位置(SortItemListで設定)
		/// </summary>
		public int SortIndex { get; set; }
		/// <summary>
		/// 未消費購入の復元用レシート
		/// </summary>
		public string RestoreReceipt { get; set; }
	}
}
