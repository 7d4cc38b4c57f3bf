/*
 * Runs three asynchronous shop checks in a row: buying packs, registering purchase intents, and
 * completing purchases with sample receipts. Each check reports through an Action<Exception>
 * callback where null means pass. The constructor starts each check only after the previous one
 * reports null, and the first non-null error is logged and ends the chain. Inside each check the
 * calls are nested, so a request runs only after the earlier one's callback returns. Valid inputs
 * must come back without an error, and invalid inputs (unknown ids, a negative amount, a wrong
 * receipt) must come back with one. Along the way the current user's date of birth is set through
 * UserDataManager.
 */
using System;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Managers;
using Alralin.Modules.Shop;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Tests
{
	// One time known receipt for each test case
	public class TestShop
	{
		/// <summary>
		/// Constructing the object runs the whole sequence, and results show up only in the log.
		/// </summary>
		public TestShop()
		{
			TestShopBuy( errorBuy =>
			{
				if(errorBuy != null)
				{
					Log.Error(errorBuy);
					return;
				}
				// Reached only when every buy case passed.
				TestShopCanPurchase( errorCheck =>
				{
					if(errorCheck != null)
					{
						Log.Error(errorCheck);
						return;
					}
					TestShopComplete( errorComplete =>
					{
						if(errorComplete != null)
						{
							Log.Error(errorComplete);
							return;
						}
						// Logged only when all three checks have passed.
						Log.Info("Test Shop : Complete !");
					});
				});
			});
		}

		/// <summary>
		/// The first Buy argument is used as the pack id and the second as the amount, as the
		/// failure messages show. Pack 1 with amount 1 must succeed; pack 123456789 and amount -1
		/// must both fail.
		/// </summary>
		private void TestShopBuy(Action<Exception> callback)
		{
			ShopManager.Instance.Buy(1, 1, error =>
			{
				if(error != null)
				{
					callback(error);
					return;
				}

				// The check is inverted here: a null error means the shop accepted an unknown
				// pack, so the test fails.
				ShopManager.Instance.Buy(123456789, 1, error2 =>
				{
					if(error2 == null)
					{
						callback(new Exception("Can buy a non existing pack"));
						return;
					}

					// The pack is valid and only the amount is negative, so any error here comes
					// from the amount alone.
					ShopManager.Instance.Buy(1, -1, error3 =>
					{
						if(error3 == null)
						{
							callback(new Exception("Can negative amount of pack"));
							return;
						}
						// Null is reported only after the valid buy succeeded and both invalid
						// buys were rejected.
						callback(null);
					});
				});
			});
		}

		/// <summary>
		/// Checks that registering an intent depends on a date of birth. The first call must fail
		/// because none is set yet, so this precondition fails on a user that already has one. Then
		/// a date is set, the same product must yield a non-empty result, and an unknown product
		/// must fail.
		/// </summary>
		private void TestShopCanPurchase(Action<Exception> callback)
		{
			// All three RegisterIntent calls use the Android store type, so only that store's path
			// is exercised.
			StoreType storeType = StoreType.Android;
			ShopManager.Instance.RegisterIntent("com.dorbetor.rd1.kdms.1.1", storeType,
				(string canPurchaseDoB, Exception errorDob) =>
				{
					if(errorDob == null)
					{
						callback(new Exception("Can Purchase without a define date of birth"));
						return;
					}

					// new DateTime() is DateTime's default value, 1 January 0001. The test only
					// needs this call to succeed before it retries the intent.
					UserDataManager.Instance.User.SetDateOfBirth(new DateTime(), errorDateOfBirth =>
					{
						if(errorDateOfBirth != null)
						{
							callback(errorDateOfBirth);
							return;
						}

						ShopManager.Instance.RegisterIntent("com.dorbetor.rd1.kdms.1.1", storeType, (result, error) =>
						{
							if(error != null)
							{
								callback(error);
								return;
							}

							// A null or empty result counts as a failure even when no error came
							// back.
							if(string.IsNullOrEmpty(result))
							{
								callback(new Exception("Can't purchase a normal product"));
								return;
							}

							// The product id differs from the valid one only in its last segment.
							ShopManager.Instance.RegisterIntent("com.dorbetor.rd1.kdms.1.123456", storeType,
								(result2, error2) =>
								{
									// This passes only when the unknown product yields an error;
									// the result may be empty in that case.
									if(error2 == null)
									{
										callback(new Exception("Can purchase a non existing product"));
										return;
									}

									callback(null);
								});
							
						});
					});
				});
		}

		/// <summary>
		/// Completes purchases through ShopModule.TestCompletePurchase. The fixed Android receipt
		/// and then the iOS receipt must succeed for the same test product. The Android receipt for
		/// an unknown product must fail, and the short string "nano" used as a receipt must fail.
		/// </summary>
		private void TestShopComplete(Action<Exception> callback)
		{
			// iOS Test Receipt
			string iosReceipt =
				"ewoJInNpZ25hdHVyZSIgPSAiQTVhaUVwWDErb0pOWTJiSW9sc1dHV2dBOGhEYk95cUwzREZ6c0hCMGQyZnpKY2pRV3Q2cUd1bG94aFdheE9XOGJFWG42V3laUWRMRW5Sa3lnMVhDbDFCZXBEMEh0TGY2Y2VUWTNUdXZHT3N6TlRiaFpwVjZJcTd1YXBrbk1VQ2hrMHZ6d1ZjVjJXUUF1djR1ZXVOdzBFcmxTZWQ5NUxxTitPSEk0UkIzYkFCRU5WbE9iU3FlTHVlN0lkNjk1QnFOWWpFbjFBZ2p1dFFLZ2JXQlQ1M2t3OGtSdXpBTTJUT3o1MGtIVWtMc2VKVytVUHYwK1VvQnh4SExwZmZNLzVETFMzYnRTRGVseDU3WUF6NEIwYjMyUXp4Q2dLbXRvNmlzNG4rSThOWVZSbjNiZm9NOWc1UFZwUmNkZ3RFRlhsZ3RPNThUZEE3eGpzWjRIZ0FKT3Aycit0TUFBQVdBTUlJRmZEQ0NCR1NnQXdJQkFnSUlEdXRYaCtlZUNZMHdEUVlKS29aSWh2Y05BUUVGQlFBd2daWXhDekFKQmdOVkJBWVRBbFZUTVJNd0VRWURWUVFLREFwQmNIQnNaU0JKYm1NdU1Td3dLZ1lEVlFRTERDTkJjSEJzWlNCWGIzSnNaSGRwWkdVZ1JHVjJaV3h2Y0dWeUlGSmxiR0YwYVc5dWN6RkVNRUlHQTFVRUF3dzdRWEJ3YkdVZ1YyOXliR1IzYVdSbElFUmxkbVZzYjNCbGNpQlNaV3hoZEdsdmJuTWdRMlZ5ZEdsbWFXTmhkR2x2YmlCQmRYUm9iM0pwZEhrd0hoY05NVFV4TVRFek1ESXhOVEE1V2hjTk1qTXdNakEzTWpFME9EUTNXakNCaVRFM01EVUdBMVVFQXd3dVRXRmpJRUZ3Y0NCVGRHOXlaU0JoYm1RZ2FWUjFibVZ6SUZOMGIzSmxJRkpsWTJWcGNIUWdVMmxuYm1sdVp6RXNNQ29HQTFVRUN3d2pRWEJ3YkdVZ1YyOXliR1IzYVdSbElFUmxkbVZzYjNCbGNpQlNaV3hoZEdsdmJuTXhFekFSQmdOVkJBb01Da0Z3Y0d4bElFbHVZeTR4Q3pBSkJnTlZCQVlUQWxWVE1JSUJJakFOQmdrcWhraUc5dzBCQVFFRkFBT0NBUThBTUlJQkNnS0NBUUVBcGMrQi9TV2lnVnZXaCswajJqTWNqdUlqd0tYRUpzczl4cC9zU2cxVmh2K2tBdGVYeWpsVWJYMS9zbFFZbmNRc1VuR09aSHVDem9tNlNkWUk1YlNJY2M4L1cwWXV4c1FkdUFPcFdLSUVQaUY0MWR1MzBJNFNqWU5NV3lwb041UEM4cjBleE5LaERFcFlVcXNTNCszZEg1Z1ZrRFV0d3N3U3lvMUlnZmRZZUZScjZJd3hOaDlLQmd4SFZQTTNrTGl5a29sOVg2U0ZTdUhBbk9DNnBMdUNsMlAwSzVQQi9UNXZ5c0gxUEttUFVockFKUXAyRHQ3K21mNy93bXYxVzE2c2MxRkpDRmFKekVPUXpJNkJBdENnbDdaY3NhRnBhWWVRRUdnbUpqbTRIUkJ6c0FwZHhYUFEzM1k3MkMzWmlCN2o3QWZQNG83UTAvb21WWUh2NGdOSkl3SURBUUFCbzRJQjF6Q0NBZE13UHdZSUt3WUJCUVVIQVFFRU16QXhNQzhHQ0NzR0FRVUZCekFCaGlOb2RIUndPaTh2YjJOemNDNWhjSEJzWlM1amIyMHZiMk56Y0RBekxYZDNaSEl3TkRBZEJnTlZIUTRFRmdRVWthU2MvTVIydDUrZ2l2Uk45WTgyWGUwckJJVXdEQVlEVlIwVEFRSC9CQUl3QURBZkJnTlZIU01FR0RBV2dCU0lKeGNKcWJZWVlJdnM2N3IyUjFuRlVsU2p0ekNDQVI0R0ExVWRJQVNDQVJVd2dnRVJNSUlCRFFZS0tvWklodmRqWkFVR0FUQ0IvakNCd3dZSUt3WUJCUVVIQWdJd2diWU1nYk5TWld4cFlXNWpaU0J2YmlCMGFHbHpJR05sY25ScFptbGpZWFJsSUdKNUlHRnVlU0J3WVhKMGVTQmhjM04xYldWeklHRmpZMlZ3ZEdGdVkyVWdiMllnZEdobElIUm9aVzRnWVhCd2JHbGpZV0pzWlNCemRHRnVaR0Z5WkNCMFpYSnRjeUJoYm1RZ1kyOXVaR2wwYVc5dWN5QnZaaUIxYzJVc0lHTmxjblJwWm1sallYUmxJSEJ2YkdsamVTQmhibVFnWTJWeWRHbG1hV05oZEdsdmJpQndjbUZqZEdsalpTQnpkR0YwWlcxbGJuUnpMakEyQmdnckJnRUZCUWNDQVJZcWFIUjBjRG92TDNkM2R5NWhjSEJzWlM1amIyMHZZMlZ5ZEdsbWFXTmhkR1ZoZFhSb2IzSnBkSGt2TUE0R0ExVWREd0VCL3dRRUF3SUhnREFRQmdvcWhraUc5Mk5rQmdzQkJBSUZBREFOQmdrcWhraUc5dzBCQVFVRkFBT0NBUUVBRGFZYjB5NDk0MXNyQjI1Q2xtelQ2SXhETUlKZjRGelJqYjY5RDcwYS9DV1MyNHlGdzRCWjMrUGkxeTRGRkt3TjI3YTQvdncxTG56THJSZHJqbjhmNUhlNXNXZVZ0Qk5lcGhtR2R2aGFJSlhuWTR3UGMvem83Y1lmcnBuNFpVaGNvT0FvT3NBUU55MjVvQVE1SDNPNXlBWDk4dDUvR2lvcWJpc0IvS0FnWE5ucmZTZW1NL2oxbU9DK1JOdXhUR2Y4YmdwUHllSUdxTktYODZlT2ExR2lXb1IxWmRFV0JHTGp3Vi8xQ0tuUGFObVNBTW5CakxQNGpRQmt1bGhnd0h5dmozWEthYmxiS3RZZGFHNllRdlZNcHpjWm04dzdISG9aUS9PamJiOUlZQVlNTnBJcjdONFl0UkhhTFNQUWp2eWdhWndYRzU2QWV6bEhSVEJoTDhjVHFBPT0iOwoJInB1cmNoYXNlLWluZm8iID0gImV3b0pJbTl5YVdkcGJtRnNMWEIxY21Ob1lYTmxMV1JoZEdVdGNITjBJaUE5SUNJeU1ERTJMVEE1TFRFeklEQTBPak01T2pJNElFRnRaWEpwWTJFdlRHOXpYMEZ1WjJWc1pYTWlPd29KSW5WdWFYRjFaUzFwWkdWdWRHbG1hV1Z5SWlBOUlDSmhNV1ppTjJGaE1HUmtNak0wTURJME56TmxNell5T1dVNVl6a3paV0ZpTkdJd1pqbGtNamN6SWpzS0NTSnZjbWxuYVc1aGJDMTBjbUZ1YzJGamRHbHZiaTFwWkNJZ1BTQWlNVEF3TURBd01ESXpOVGd3TmpNd05DSTdDZ2tpWW5aeWN5SWdQU0FpTUNJN0Nna2lkSEpoYm5OaFkzUnBiMjR0YVdRaUlEMGdJakV3TURBd01EQXlNelU0TURZek1EUWlPd29KSW5GMVlXNTBhWFI1SWlBOUlDSXhJanNLQ1NKdmNtbG5hVzVoYkMxd2RYSmphR0Z6WlMxa1lYUmxMVzF6SWlBOUlDSXhORGN6TnpZMk56WTROelEwSWpzS0NTSjFibWx4ZFdVdGRtVnVaRzl5TFdsa1pXNTBhV1pwWlhJaUlEMGdJamM1UkRRM01qQXlMVVpDUmpjdE5ETkdSQzFDTnpBNUxVVTRNekl6TmpNMVJrTXlOaUk3Q2draWNISnZaSFZqZEMxcFpDSWdQU0FpWTI5dExuTmxaMkV1Y21ReExtdGtiWE11ZEdWemREQXdNREVpT3dvSkltbDBaVzB0YVdRaUlEMGdJakV4TkRVME1UQXlPVGNpT3dvSkltSnBaQ0lnUFNBaVkyOXRMbk5sWjJFdWNtUXhMbXRrYlhNaU93b0pJbkIxY21Ob1lYTmxMV1JoZEdVdGJYTWlJRDBnSWpFME56TTNOalkzTmpnM05EUWlPd29KSW5CMWNtTm9ZWE5sTFdSaGRHVWlJRDBnSWpJd01UWXRNRGt0TVRNZ01URTZNems2TWpnZ1JYUmpMMGROVkNJN0Nna2ljSFZ5WTJoaGMyVXRaR0YwWlMxd2MzUWlJRDBnSWpJd01UWXRNRGt0TVRNZ01EUTZNems2TWpnZ1FXMWxjbWxqWVM5TWIzTmZRVzVuWld4bGN5STdDZ2tpYjNKcFoybHVZV3d0Y0hWeVkyaGhjMlV0WkdGMFpTSWdQU0FpTWpBeE5pMHdPUzB4TXlBeE1Ub3pPVG95T0NCRmRHTXZSMDFVSWpzS2ZRPT0iOwoJImVudmlyb25tZW50IiA9ICJTYW5kYm94IjsKCSJwb2QiID0gIjEwMCI7Cgkic2lnbmluZy1zdGF0dXMiID0gIjAiOwp9";

			// Android Test Receipt
			string androidReceipt = "ndeogjddnjmfmmfdcalpkila.AO-J1Oy1PpUPVH0Fdmf2Gl8XRhxvRSyxfN4MHDv0tuD8inLJUmKDo5bBn1LXbh79P0JlN1Z72_hrFeUtWeQBlVEYDHGvsMM722Fx6uYf46HGudObtHZcCcaCVV9JsdgoySjbbXO2qVzm";
			
			// Null is passed as the fourth argument in every call in this method.
			ShopModule.Instance.TestCompletePurchase("com.dorbetor.rd1.kdms.test0001", androidReceipt, StoreType.Android, null, (completeAndroid, errorAndroid) =>
			{
				if(errorAndroid != null)
				{
					callback(errorAndroid);
					return;
				}

				// Reuses the same product id with the iOS receipt and StoreType.iOS, so this step
				// checks the iOS path for that product.
				ShopModule.Instance.TestCompletePurchase("com.dorbetor.rd1.kdms.test0001", iosReceipt, StoreType.iOS, null, (completeIos, errorIos) =>
				{
					if(errorIos != null)
					{
						callback(errorIos);
						return;
					}

					// Reuses the Android receipt that just succeeded, so only the product id is
					// wrong and the error must come from the unknown product.
					ShopModule.Instance.TestCompletePurchase("com.dorbetor.rd1.kdms.1.11234", androidReceipt, StoreType.Android, null, (completeAndroid2, errorAndroid2) =>
					{
						if(errorAndroid2 == null)
						{
							callback(new Exception("Can Complete the purchase a non existing pack"));
							return;
						}

						// The product id is the valid one, so only the receipt string is wrong
						// here.
						ShopModule.Instance.TestCompletePurchase("com.dorbetor.rd1.kdms.test0001", "nano", StoreType.Android, null, (completeAndroid3, errorAndroid3) =>
						{
							if(errorAndroid3  == null)
							{
								callback(new Exception("Can Complete the purchase with a wrong receipt"));
								return;
							}
							// Null is reported only after both valid completions succeeded and
							// both invalid ones were rejected.
							callback(null);
						});
					});
				});
			});
		}
	}
}
