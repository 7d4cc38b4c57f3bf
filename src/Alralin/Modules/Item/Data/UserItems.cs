/*
 * Keeps a per-rarity gold count parsed from the items tome and rebuilds it on every tome change.
 * It also spends gold on a card through ItemModule. After a successful spend it asks the shared
 * inventory to re-check that card, so the cached card is refreshed or dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alralin.Modules.Data;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Inventory.Data;
using Alralin.Modules.Managers;
using Newtonsoft.Json.Linq;
using Dortario.MageSDK.MageClient;
using Dortario.MageSDK.Tomes;
using Dortario.MageSDK.Utils;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Item.Data
{
    public class UserItems : IUserItems
    {
        TomeObject itemTome;

        public UserItems(TomeObject data)
        {
            Log.Debug("Init Items", data.ToString());
            data.OnChanged += OnItemsChanged;
            itemTome = data;
            Parse(itemTome);
        }

        /// <summary>
        /// Replaced with a new dictionary on each parse, so a reference taken earlier keeps the old
        /// counts.
        /// </summary>
        public Dictionary<CardRpRarity, int> Gold { get; private set; }

        /// <summary>
        /// Called by the tome change callback.
        /// </summary>
        /// <param name="data">Tome.</param>
        void OnItemsChanged(JToken data)
        {
            Parse(itemTome);
        }

        void Parse(JToken data)
        {
            // Gold
            Gold = new Dictionary<CardRpRarity, int>();

            // Adds one entry for every CardRpRarity value, looked up in current.gold by the
            // value's name. A name missing from the tome gives 0, so the dictionary always holds
            // every rarity.
            foreach (CardRpRarity code in Enum.GetValues(typeof(CardRpRarity)))
            {
                int itemCount = data["current"]["gold"][code.ToString()] != null ? data["current"]["gold"][code.ToString()].ToObject<int>() : 0;

                Gold.Add(code, itemCount);
            }
        }

        public void UseGold(int cardId, Action<Exception> callback)
        {
            Singleton<ItemModule>.Instance.UseGold(cardId, error =>
            {
                if (error == null)
                {
                    // The re-check happens only when the user data manager's inventory is this
                    // module's Inventory class; otherwise nothing is refreshed. The callback runs
                    // either way.
                    Inventory.Data.Inventory inventory = UserDataManager.Instance.Inventory as Inventory.Data.Inventory;
                    if (inventory != null)
                    {
                        inventory.CheckCards(new List<int> { cardId });
                    }
                }

                callback.Invoke(error);
            });
        }

        public override string ToString()
        {
            // Shows the total across all rarities, not each one.
            return String.Format("[UserItems Gold:{0}]", Gold.Values.Sum());
        }
    }
}
