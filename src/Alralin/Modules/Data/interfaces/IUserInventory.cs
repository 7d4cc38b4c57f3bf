/*
 * Card inventory: the list of card ids, lookup of one card or of all cards by id, and
 * callback-based operations that act either on a list of card ids or on one card with a count and
 * an rp amount; OnChanged signals updates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Inventory.Data;

namespace Alralin.Modules.Data.interfaces
{
    public interface IUserInventory
    {
        event EventHandler OnChanged;

        ReadOnlyCollection<Int32> GetIds();
        IUserCard LoadCard(Int32 cardId);
        Dictionary<Int32, IUserCard> LoadAllCards();
        void ClearStatus(List<Int32> cardIds, Action<Exception> callback);
        /// <summary>
        /// The callback here takes the Exception first and the card-id-to-CardRP map second, the
        /// reverse of the result-first callbacks used elsewhere.
        /// </summary>
        void GetRP(List<Int32> cardIds, Action<Exception, Dictionary<Int32, CardRP>> callback);
        void CreateWithRp(Int32 cardId, Int32 count, Int32 rp, Action<Exception> callback);
        void Dust(Int32 cardId, Int32 count, Int32 rp, Action<Exception> callback);
        void SetFavourites(List<Int32> cardIds, Boolean isFavourite, Action<Exception> callback);
        void SetGoldEnabled(List<Int32> cardIds, Boolean isEnabled, Action<Exception> callback);
    }
}
