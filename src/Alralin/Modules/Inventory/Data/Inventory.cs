/*
 * Wraps the user's card-inventory tome and caches one UserCard per inventory id in Cards. Each
 * card is built on its first LoadCard and stays cached until CheckCards finds its tome entry gone.
 * Favourite, gold, clear-status, dust and create actions are forwarded to the CardModule
 * singleton. Dust and create refresh the affected cached card through CheckCards once the call
 * reports no error. Five server card events name ids whose cached cards then wait for the next
 * tome change before re-reading their data. Any tome-level change raises OnChanged for the whole
 * inventory.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Alralin.Modules.Data;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData.Data;
using Newtonsoft.Json.Linq;
using Dortario.MageSDK.Tomes;
using Dortario.MageSDK.Utils;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Inventory.Data
{
    public class Inventory : IUserInventory
    {
        /// <summary>
        /// Source of all card data; its property names are inventory card ids written as strings
        /// that int.Parse must accept.
        /// </summary>
        TomeObject inventoryTome;

        /// <summary>
        /// Cache of built cards keyed by inventory id. LoadAllCards returns this same dictionary,
        /// so callers also see later removals made by CheckCards.
        /// </summary>
        public Dictionary<int, IUserCard> Cards { get; private set; }

        public event EventHandler OnChanged;

        public Inventory(TomeObject data)
        {
            Log.Debug("Init Inventory", data.ToString());
            Cards = new Dictionary<int, IUserCard>();
            inventoryTome = data;

            // Each of these five events delivers a list of card ids to the JToken overload of
            // OnCardChanged, which ignores ids that are not yet cached.
            Singleton<Dortario.MageSDK.MageClient.Mage>.Instance.EventManager.On("card.clearStatus", OnCardChanged);
            Singleton<Dortario.MageSDK.MageClient.Mage>.Instance.EventManager.On("card.set.gold", OnCardChanged);
            Singleton<Dortario.MageSDK.MageClient.Mage>.Instance.EventManager.On("card.set.favorite", OnCardChanged);
            Singleton<Dortario.MageSDK.MageClient.Mage>.Instance.EventManager.On("card.unset.gold", OnCardChanged);
            Singleton<Dortario.MageSDK.MageClient.Mage>.Instance.EventManager.On("card.unset.favorite", OnCardChanged);

            // Tome-level changes only raise OnChanged here; per-card re-reads are driven
            // separately through UserCard.
            data.OnChanged += OnInventoryChanged;
        }

        public ReadOnlyCollection<int> GetIds()
        {
            // Parses every tome property name as an int and keeps the ids whose
            // CardHelpers.GetStaticId result appears among the card ids StaticDataManager returns.
            // Inventory entries unknown to static data are therefore left out, and a non-integer
            // property name makes int.Parse throw.
            return inventoryTome.Properties().Select(p => int.Parse(p.Name)).Where(i => StaticDataManager.Instance.GetCardIds(null, true).Contains(CardHelpers.GetStaticId(i))).ToList().AsReadOnly();
        }

        public IUserCard LoadCard(int cardId)
        {
            // Returns null without caching anything when the tome has no entry under this id's
            // string form.
            if (inventoryTome[cardId.ToString()] == null)
            {
                return null;
            }

            // The UserCard is built once; later calls return the cached instance, which keeps its
            // own link to the card's sub-tome.
            if (!Cards.ContainsKey(cardId))
            {
                Cards[cardId] = new UserCard(cardId, inventoryTome[cardId.ToString()] as TomeObject);
            }

            return Cards[cardId];
        }

        public Dictionary<int, IUserCard> LoadAllCards()
        {
            // Loads every id that GetIds accepts; ids already cached are left as they are and are
            // not re-read.
            foreach (var id in GetIds())
            {
                if (!Cards.ContainsKey(id))
                {
                    LoadCard(id);
                }
            }

            return Cards;
        }

        /// <summary>
        /// These three methods pass straight through to CardModule and leave Cards untouched.
        /// Unlike Dust and CreateWithRp, they do not call CheckCards afterwards.
        /// </summary>
        public void SetFavourites(List<int> cardIds, bool isFavourite, Action<Exception> callback)
        {
            Singleton<CardModule>.Instance.SetFavourites(cardIds, isFavourite, callback);
        }

        public void SetGoldEnabled(List<int> cardIds, bool isEnabled, Action<Exception> callback)
        {
            Singleton<CardModule>.Instance.SetGoldEnable(cardIds, isEnabled, callback);
        }

        public void ClearStatus(List<int> cardIds, Action<Exception> callback)
        {
            Singleton<CardModule>.Instance.ClearStatus(cardIds, callback);
        }

        /// <summary>
        /// Acts only on ids already in Cards; an id that was never loaded is skipped. A cached card
        /// whose tome entry is missing or whose string form is empty is removed. Otherwise the
        /// cached UserCard re-reads its tome at once and raises its OnChanged.
        /// </summary>
        public void CheckCards(List<int> cardIds)
        {
            foreach (int cardId in cardIds)
            {

                if (!Cards.ContainsKey(cardId))
                {
                    continue;
                }

                JToken cardTome = inventoryTome[cardId.ToString()];

                if (cardTome == null || string.IsNullOrEmpty(cardTome.ToString()))
                {
                    Cards.Remove(cardId);
                }
                else
                {
                    UserCard userCard = Cards[cardId] as UserCard;
                    if (userCard != null)
                    {
                        userCard.DataUpdate();
                    }
                }
            }
        }

        public void Dust(int cardId, int count, int rp, Action<Exception> callback)
        {
            // On success the cached card is re-checked before the caller's callback runs. The
            // callback is invoked whether or not there was an error, so it must not be null.
            Singleton<CardModule>.Instance.Dust(cardId, count, rp, (errorDust) =>
            {
                if (errorDust == null)
                {
                    CheckCards(new List<int> { cardId });
                }

                callback.Invoke(errorDust);
            });
        }

        public void CreateWithRp(int cardId, int count, int rp, Action<Exception> callback)
        {
            // Same order as Dust: the card is re-checked on success, then the callback receives
            // the error or null.
            Singleton<CardModule>.Instance.CreateWithRp(cardId, count, rp, (errorCreate) =>
            {
                if (errorCreate == null)
                {
                    CheckCards(new List<int> { cardId });
                }

                callback.Invoke(errorCreate);
            });
        }

        /// <summary>
        /// Results come back through the callback as CardRP values keyed by int; nothing is cached
        /// here.
        /// </summary>
        public void GetRP(List<int> cardIds, Action<Exception, Dictionary<int, CardRP>> callback)
        {
            Singleton<CardModule>.Instance.GetRP(cardIds, callback);
        }

        /// <summary>
        /// Updates the specified cards (should be called only by event)
        /// </summary>
        /// <param name="cardId">Card identifier.</param>
        private void OnCardChanged(int cardId)
        {
            // Indexes Cards directly, so the id must already be cached; the JToken overload checks
            // this before calling. The card does not re-read now. It subscribes once to its tome
            // and re-reads on the next tome change.
            UserCard userCard = Cards[cardId] as UserCard;

            if (userCard != null)
            {
                userCard.RegisterUpdateData();
            }
        }

        /// <summary>
        /// Triggered by card change getting ids from events then updating the list of cards
        /// called by events
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="message">Message.</param>
        private void OnCardChanged(object sender, JToken message)
        {
            Log.Debug(this + " OnChange event : Parse the card " + this);
            // Expects the event payload to be a JSON array of integer ids; a null result ends the
            // handler.
            List<int> cardIds = message.ToObject<List<int>>();

            if (cardIds == null)
            {
                return;
            }

            foreach (int id in cardIds)
            {
                if (!Cards.ContainsKey(id))
                {
                    continue;
                }

                OnCardChanged(id);
            }
        }

        /// <summary>
        /// Notifies of overall inventory changes, without reference to cards which would be updated by the card.change event.
        /// </summary>
        /// <param name="token">Token.</param>
        private void OnInventoryChanged(JToken token)
        {
            Log.Debug(this + " Tome OnChange event : " + this);

            // The sender is this inventory and the args are always empty, so subscribers must
            // re-query the data they need.
            if (OnChanged != null)
            {
                OnChanged.Invoke(this, EventArgs.Empty);
            }
        }

        public override string ToString()
        {
            return "[Inventory]";
        }
    }
}
