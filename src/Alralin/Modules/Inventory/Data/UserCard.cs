/*
 * Represents one owned card, copying its count, status and flags out of its card sub-tome into
 * fields that the read-only properties return. DataUpdate refreshes those fields at once.
 * RegisterUpdateData instead refreshes them once on the next tome change: it subscribes a handler
 * that re-parses, raises OnChanged and then unsubscribes itself. Both paths re-read the whole tome
 * with ParseData, the same routine the constructor runs.
 */
using System;
using Alralin.Modules.Data;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData.Data;
using Newtonsoft.Json.Linq;
using Dortario.MageSDK.Tomes;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Inventory.Data
{
    public class UserCard : IUserCard
    {
        int cardId;
        int count;
        CardStatus status;
        bool isGold;
        bool isGoldEnabled;
        bool isFoil;
        bool isFavourite;
        bool hasSeen;

        /// <summary>
        /// Kept so that later refreshes can re-parse it and so that the one-shot change handler can
        /// be attached and removed.
        /// </summary>
        TomeObject cardTome; // Tome of the card managed by the module

        public event EventHandler OnChanged;

        public UserCard(int id, TomeObject data)
        {
            cardId = id;
            cardTome = data;

            ParseData(data);
        }

        /// <summary>
        /// Requires the keys count, status, isGold, isGoldEnabled, isFavorite and seen in the card
        /// data. isFoil comes from CardHelpers.IsFold applied to the id, not from the tome.
        /// </summary>
        void ParseData(JToken data)
        {
            count = data["count"].ToObject<int>();
            status = CardHelpers.ParseCardStatus(data["status"].ToString());
            isFoil = CardHelpers.IsFold(cardId);
            isGold = data["isGold"].ToObject<bool>();
            isGoldEnabled = data["isGoldEnabled"].ToObject<bool>();
            isFavourite = data["isFavorite"].ToObject<bool>();
            hasSeen = data["seen"].ToObject<bool>();
        }

        /// <summary>
        /// The id after CardHelpers.GetStaticId, used for static card data; CardIdArt returns the
        /// raw inventory id instead.
        /// </summary>
        public int CardId
        {
            get
            {
                return CardHelpers.GetStaticId(cardId);
            }
        }

        public int CardIdArt
        {
            get
            {
                return cardId;
            }
        }

        /// <summary>
        /// Looked up from StaticDataManager on every read; nothing is cached.
        /// </summary>
        public ICard CardData
        {
            get
            {
                return StaticDataManager.Instance.GetCard(CardHelpers.GetStaticId(cardId));
            }
        }

        public int Count
        {
            get
            {
                return count;
            }
        }

        public CardStatus Status
        {
            get
            {
                return status;
            }
        }

        public bool IsGold
        {
            get
            {
                return isGold;
            }
        }

        public bool IsGoldEnabled
        {
            get
            {
                return isGoldEnabled;
            }
        }

        public bool IsFoil
        {
            get
            {
                return isFoil;
            }
        }

        public bool IsFavourite
        {
            get
            {
                return isFavourite;
            }
        }

        public bool HasSeen
        {
            get
            {
                return hasSeen;
            }
        }

        /// <summary>
        /// Registers a callback and waits for change event to update the card
        /// Called by inventory methods that will update card
        /// </summary>
        public void RegisterUpdateData()
        {
            RegisterEvent();
        }

        /// <summary>
        /// Directly updates the card
        /// Called by inventroy class that receives the change event
        /// </summary>
        public void DataUpdate()
        {
            // Reads the tome as it stands now, without waiting for a change event, then notifies
            // listeners.
            ParseData(cardTome);

            if (OnChanged != null)
            {
                OnChanged.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Updates the card and deletes the registration callback
        /// </summary>
        /// <param name="data">Data.</param>
        void OnDataChanged(JToken data = null)
        {
            // The data argument is ignored; the stored tome is re-parsed instead.
            ParseData(cardTome);

            if (OnChanged != null)
            {
                OnChanged.Invoke(this, EventArgs.Empty);
            }

            // No more callback since we've been updated
            DeregisterEvent();
        }

        void RegisterEvent()
        {
            // Adding the handler twice subscribes it twice, and each run of OnDataChanged removes
            // one subscription.
            cardTome.OnChanged += OnDataChanged;
        }

        void DeregisterEvent()
        {
            cardTome.OnChanged -= OnDataChanged;
        }

        public override string ToString()
        {
            // Reads CardData twice, so both the id shown and the trailing text come from static
            // data rather than this card's own id.
            return String.Format("[UserCard Id:{0}, Gold:{1}, Foil:{2}, isFavourite:{3}, hasSeen: {4}] {5}", CardData.CardId, isGold, isFoil, isFavourite, hasSeen, CardData);
        }
    }
}
