/*
 * Buy takes a pack id and a count. RegisterIntent's callback returns a string, and both
 * CompletePurchase and IntentError take an intentId; each purchase call names a StoreType.
 */
using System;
using Alralin.Modules.Data.Enums;

namespace Alralin.Modules.Interfaces
{
    public interface IShopManager
    {
        void Buy(int packId, int count, Action<Exception> callback);
        void RegisterIntent(string productId, StoreType store, Action<string, Exception> callback);
        void CompletePurchase(string productId, string receipt, StoreType store, string intentId, Action<bool, Exception> callback);
        void IntentError(string intentId, string intentError, Action<Exception> callback);
    }
}
