/*
 * Client side of in-app purchases: each method packs its arguments into a JObject, sends a shop
 * command through the inherited Command call and reduces the reply to an error or a simple value.
 * The methods share an intent id: RegisterIntent returns a string, and CompletePurchase,
 * TestCompletePurchase and IntentError take an intentId. A purchase that the server marks as
 * processed also updates the current user's monthly shop fields.
 */
using System;
using System.Collections.Generic;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Alralin.Modules.User.Data;
using Newtonsoft.Json.Linq;
using Dortario.MageSDK.MageClient;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Shop
{
    public class ShopModule : Module<ShopModule>
    {
        #region Protected members

        protected override string CommandPrefix
        {
            get
            {
                return "shop";
            }
        }

        protected override List<string> Commands
        {
            get
            {
                return new List<string>
                {
                    "buy",
                    "registerIntent",
                    "completePurchaseV2",
                    "intentError",
                    "testCompletePurchase"
                };
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Sends a pack id and a count with no receipt, and only the error comes back; the
        /// attribute makes each caller raise a compile-time warning.
        /// </summary>
        [Obsolete("Buy method is only for debug (CompletePurchase should be used)")]
        public void Buy(int packId, int count, Action<Exception> callback)
        {
            var args = new JObject
            {
                { "id", new JValue(packId) },
                { "count", new JValue(count) }
            };
            Log.Info(this + " Command: Buy(" + args + ")");
            Command("buy", args, delegate(Exception error, JToken result) {
                Log.Debug(this + " Command: Buy() -> '" + result + "':'" + error + "'");

                callback(error);
            });
        }

        /// <summary>
        /// The store enum is sent as its integer value under storeId. On success the reply must
        /// convert to a string; if the conversion throws, the exception goes to the callback
        /// instead of escaping.
        /// </summary>
        public void RegisterIntent(string productId, StoreType store, Action<string, Exception> callback)
        {
            var args = new JObject
            {
                { "productId", new JValue(productId) },
                { "storeId", new JValue((int)store) }
            };
            Log.Info(this + " Command: RegisterIntent(" + args + ")");
            Command("registerIntent", args, delegate(Exception error, JToken result) {
                Log.Debug(this + " Command: RegisterIntent() -> '" + result + "':'" + error + "'");

                // Manage error case
                if (error != null)
                {
                    callback(null, error);
                    return;
                }

                string serializedResult;
                try
                {
                    serializedResult = result.ToObject<string>();
                }
                catch (Exception e)
                {
                    callback(null, e);
                    return;
                }

                callback(serializedResult, null);
            });
        }

        public void CompletePurchase(string productId, string receipt, StoreType store, string intentId, Action<bool, Exception> callback)
        {
            Purchase("completePurchaseV2", productId, receipt, store, intentId, callback);
        }

        /// <summary>
        /// Both entry points share Purchase and differ only in the command name sent.
        /// </summary>
        public void TestCompletePurchase(string productId, string receipt, StoreType store, string intentId, Action<bool, Exception> callback)
        {
            Purchase("testCompletePurchase", productId, receipt, store, intentId, callback);
        }

        /// <summary>
        /// The callback gets true only when the reply's processed flag is true. An error, a bare
        /// false reply or any failure reading the reply gives false with an exception, while
        /// processed false gives false with no exception.
        /// </summary>
        private void Purchase(string command, string productId, string receipt, StoreType store, string intentId, Action<bool, Exception> callback)
        {
            JObject args = new JObject
            {
                { "productId", new JValue(productId) },
                { "receipt", new JValue(receipt) },
                { "storeId", new JValue((int)store) },
                { "intentId", new JValue(intentId) }
            };
            Log.Info(this + " Command: CompletePurchase(" + command + ", " + args + ")");

            Command(command, args, delegate(Exception error, JToken result) {

                Log.Debug(this + " Command: CompletePurchase() -> '" + result + "':'" + error + "'");

                // Manage error case
                if (error != null)
                {
                    callback(false, error);
                    return;
                }

                // A reply that is only the boolean false prints as False and is reported as an
                // already processed transaction before any field is read.
                if (result.ToString() == "False")
                {
                    callback(false, new Exception("This transaction was already processed"));
                    return;
                }
 
                bool serializedResult = false;
                try
                {
                    // When processed is true, the user is updated from the nested iap object, for
                    // example spent 500 sets ShopMonthSpent to 500; a missing key throws and is
                    // reported through the catch as false.
                    serializedResult = result["processed"].ToObject<bool>();
                    if (serializedResult)
                    {
                        Alralin.Modules.User.Data.User user = UserDataManager.Instance.User as Alralin.Modules.User.Data.User;
                        user.ShopMonthId = result["iap"]["monthId"].ToObject<string>();
                        user.ShopMonthSpent = result["iap"]["spent"].ToObject<int>();
                    }
                }
                catch (Exception e)
                {
                    callback(false, e);
                    return;
                }

                callback(serializedResult, null);
            });
        }

        /// <summary>
        /// Sends a failure text for an intent to the server; the reply body is ignored and only an
        /// error is passed on.
        /// </summary>
        public void IntentError(string intentId, string intentError, Action<Exception> callback)
        {
            var args = new JObject
            {
                { "intentId", new JValue(intentId) },
                { "intentError", new JValue(intentError) }
            };
            Log.Info(this + " Command: IntentError(" + args + ")");
            Command("intentError", args, delegate(Exception error, JToken result) {
                Log.Debug(this + " Command: IntentError() -> '" + result + "':'" + error + "'");

                if (error != null)
                {
                    callback(error);
                    return;
                }

                callback(null);
            });
        }
        #endregion

        /// <summary>
        /// Fixed prefix for this module's log lines.
        /// </summary>
        public override string ToString()
        {
            return "[ShopModule]";
        }

    }
}
