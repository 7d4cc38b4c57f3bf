using UnityEngine;

namespace Shop
{
	/// <summary>
	/// プラットフォーム毎に異なる処理を行う部分
	/// 
	/// 内容としては
	/// 
	///  ・アイテムリクエストを送ります
	///  ・商品の購入リクエストを送ります。
	///  ・デバイス側の消費処理を行います
	/// </summary>
	public abstract class BillingStoreController : MonoBehaviour
	{
		/// <summary>
		/// Per-platform subclasses send requests to the device billing service. Results come back
		/// through the store's state fields.
		/// </summary>
		protected BillingStore m_store;

        /// <summary>
        /// アイテム情報取得
        /// </summary>
        /// <param name="productIdList">アイテムリスト</param>
        public abstract void RequestItemList(string[] productIdList);

		/// <summary>
		/// 購入処理
		/// </summary>
		/// <param name="i_productId"></param>
		public abstract void RequestPurchase(string i_productId);

		/// <summary>
		/// 消費処理
		/// </summary>
		/// <param name="i_productId"></param>
		public abstract void RequestConsume(string i_productId);

		//--------------------------------------------------------------------
		// 支払い可否問い合わせ
		//--------------------------------------------------------------------
		public abstract bool IsCanMakePayments();
	}
}
