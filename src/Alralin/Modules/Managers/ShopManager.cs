/*
 * Forwards purchase calls to ShopModule through one lazily created shared instance, and supports
 * only the Mage source. Each method has just a Mage case, so Mock or any other value throws
 * synchronously instead of calling back. Each purchase flow method takes a StoreType and reports
 * through a callback.
 */
using System;
using Alralin.Modules.Data.Enums;
using Dortario.MageSDK.Utils;
using Alralin.Modules.Interfaces;
using Alralin.Modules.Shop;

namespace Alralin.Modules.Managers
{
	public class ShopManager : IShopManager
	{
		ShopManager() { }
		
		private static ShopManager instance = null;
		
		public static ShopManager Instance
		{
			get
			{
				if(instance == null) {
					instance = new ShopManager();
				}
				return instance; 
			}
		}

		private DataSource dataSource;

		public void SetSource(DataSource source) {
			this.dataSource = source;
		}

		/// <summary>
		/// Official payment only across store now, the debug purpose remains
		/// </summary> 
		[Obsolete("Buy method is only for debug (CompletePurchase should be used)")]
		public void Buy(int packId, int count, Action<Exception> callback) {
			// Any source other than Mage, Mock included, throws here. Callers also get a
			// compile-time warning from the Obsolete attribute.
			switch (dataSource) {
				case DataSource.Mage: { ShopModule.Instance.Buy(packId, count, callback); } break;
				default: { throw new Exception(this + " DataSource unknown"); }
			}
		}
		
		/// <summary>
		/// This method is for completing a payment within different stores
		/// </summary> 
		public void CompletePurchase(string productId, string receipt, StoreType store, string intentId, Action<bool, Exception> callback) {
			// productId, receipt, store and intentId are passed to ShopModule unchanged. The
			// callback receives a bool and an exception.
			switch (dataSource) {
				case DataSource.Mage: { ShopModule.Instance.CompletePurchase(productId, receipt, store, intentId, callback); } break;
				default: { throw new Exception(this + " DataSource unknown"); }
			}
		}
		
		public void RegisterIntent(string productId, StoreType store, Action<string, Exception> callback) {
			switch (dataSource) {
				// The callback receives a string, and CompletePurchase and IntentError each take
				// an intentId string.
				case DataSource.Mage: { ShopModule.Instance.RegisterIntent(productId, store, callback); } break;
				default: { throw new Exception(this + " DataSource unknown"); }
			}
		}
		
		public void IntentError(string intentId, string intentError, Action<Exception> callback) {
			switch (dataSource) {
				// Mage only, like the rest of this class; with Mock it throws rather than
				// reporting the error.
				case DataSource.Mage: { ShopModule.Instance.IntentError(intentId, intentError, callback); } break;
				default: { throw new Exception(this + " DataSource unknown"); }
			}
		}
	}
}
