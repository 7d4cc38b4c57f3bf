/*
 * Sends six card commands under the "card" prefix. Each public method packs its arguments into a
 * JObject, sends it through the base class's Command, and hands the outcome to the caller's
 * callback. Five methods pass on only the error. GetRP also turns the result into a dictionary of
 * prices.
 */
using System;
using System.Collections.Generic;
using Alralin.Modules.Inventory.Data;
using Dortario.MageSDK.MageClient;
using Dortario.Utils.Logger;
using Newtonsoft.Json.Linq;

namespace Alralin.Modules.Inventory
{
    /// <summary>
    /// Sends the card commands of the inventory: favourite and gold-frame flags, status clearing,
    /// dusting to RP and creating with RP. The "cardInventory" tome shows the results.
    /// </summary>
    public class CardModule : Module<CardModule>
    {
        protected override string CommandPrefix
        {
            get { return "card"; }
        }

        protected override List<string> Commands
        {
            get
            {
                // Each of the six names is sent by exactly one method below.
                return new List<string> { "setFavourites", "setGoldEnable", "clearStatus", "dust", "createWithRp", "getRP" };
            }
        }

        public void SetFavourites(List<int> cardIds, bool isFavourite, Action<Exception> callback)
        {
            // new JArray(cardIds) reads the list's items when the request is built, so later
            // changes to cardIds do not reach this request.
            JObject data = new JObject
            {
                { "cardIds", new JArray(cardIds) },
                { "isFavourite", isFavourite }
            };
            // The command's result is discarded, and only the error reaches the caller.
            Command("setFavourites", data, (error, result) => callback(error));
        }

        public void SetGoldEnable(List<int> cardIds, bool isEnabled, Action<Exception> callback)
        {
            JObject data = new JObject
            {
                { "cardIds", new JArray(cardIds) },
                { "isEnabled", isEnabled }
            };
            Command("setGoldEnable", data, (error, result) => callback(error));
        }

        public void ClearStatus(List<int> cardIds, Action<Exception> callback)
        {
            JObject data = new JObject
            {
                { "cardIds", new JArray(cardIds) }
            };
            Command("clearStatus", data, (error, result) => callback(error));
        }

        /// <summary>
        /// rp is the RP the client expects for one card; the server refuses a price that differs.
        /// </summary>
        public void Dust(int cardId, int count, int rp, Action<Exception> callback)
        {
            // For example, cardId 12, count 3 and rp 50 are sent as
            // {"cardId":12,"count":3,"rp":50}.
            JObject data = new JObject
            {
                { "cardId", cardId },
                { "count", count },
                { "rp", rp }
            };
            // string.Format calls this object's ToString, which gives log lines such as
            // "[CardModule] Command: Dust(12 x3)".
            Log.Debug(string.Format(this + " Command: Dust({0} x{1})", cardId, count));
            Command("dust", data, (error, result) => callback(error));
        }

        public void CreateWithRp(int cardId, int count, int rp, Action<Exception> callback)
        {
            JObject data = new JObject
            {
                { "cardId", cardId },
                { "count", count },
                { "rp", rp }
            };
            Log.Debug(string.Format(this + " Command: CreateWithRp({0} x{1})", cardId, count));
            Command("createWithRp", data, (error, result) => callback(error));
        }

        /// <summary>
        /// The answer maps each card id to its create and dust prices.
        /// </summary>
        public void GetRP(List<int> cardIds, Action<Exception, Dictionary<int, CardRP>> callback)
        {
            JObject data = new JObject
            {
                { "cardIds", new JArray(cardIds) }
            };
            Command("getRP", data, (error, result) =>
            {
                // On an error the callback gets a null dictionary, and the result is not read.
                if (error != null)
                {
                    callback(error, null);
                    return;
                }
                Dictionary<int, CardRP> prices;
                try
                {
                    // Newtonsoft turns the object's string keys into int keys. A key that is not a
                    // number, or a value that does not fit CardRP, throws. That exception goes to
                    // the callback instead of leaving the command handler.
                    prices = result.ToObject<Dictionary<int, CardRP>>();
                }
                catch (Exception e)
                {
                    callback(e, null);
                    return;
                }
                // Reached only when both the command and the conversion succeeded.
                callback(null, prices);
            });
        }

        public override string ToString()
        {
            return "[CardModule]";
        }
    }
}
