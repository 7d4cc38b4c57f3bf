/*
 * Loads the user's items tome after every session is set, exposes it lazily as UserItems, and
 * sends the useGold command. Setup subscribes and calls back at once. State moves from Waiting to
 * Session when a session is set and to Ready once the archivist fetch succeeds; it stays at
 * Session on error. UserItems returns null until a tome has arrived, builds the wrapper on first
 * access and rebuilds it after each new fetch.
 */
using System;
using System.Collections.Generic;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Newtonsoft.Json.Linq;
using Dortario.MageSDK.MageClient;
using Dortario.MageSDK.Tomes;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Item
{
    public class ItemModule : Module<ItemModule>
    {
        ModuleState state;
        TomeObject userTome;

        IUserItems userItems;

        /// <summary>
        /// Overrides the base class's command prefix and command list; useGold is the only name
        /// listed and the only one UseGold sends through Command.
        /// </summary>
        protected override string CommandPrefix { get { return "items"; } }

        protected override List<string> Commands
        {
            get
            {
                return new List<string> { "useGold" };
            }
        }

        public ModuleState State { get { return state; } }

        public IUserItems UserItems
        {
            get
            {
                if (userTome == null)
                {
                    return null;
                }

                if (userItems == null)
                {
                    userItems = new Data.UserItems(userTome);
                }

                return userItems;
            }
        }

        /// <summary>
        /// Setup module.
        /// </summary>
        /// <param name="callback">Callback.</param>
        public void Setup(Action<Exception> callback)
        {
            state = ModuleState.Waiting;

            // Setup Tome to retrive data
            Mage.EventManager.On("session.set", (sender, session) =>
            {
                state = ModuleState.Session;

                // Drops the cached wrapper at once, although userTome still holds the previous
                // tome until the new fetch returns.
                if (userItems != null)
                {
                    userItems = null;
                }

                // Requests the "items" topic for the current user id; the outer "items" key is how
                // the tome is read back from results.
                JObject ri = new JObject
                {
                    { "topic", new JValue("items") },
                    { "index", new JObject
                        {
                            { "userId", new JValue(GameSettings.UserId) }
                        }
                    }
                };

                JObject query = new JObject
                {
                    { "items", ri }
                };

                Mage.Archivist.MGet(query, (JObject)null, (error, results) =>
                {
                    if (error != null)
                    {
                        Log.Error(this + " Could not setup user data:", error);
                        return;
                    }

                    userTome = results["items"] as TomeObject;
                    // Cleared again in case UserItems wrapped the old tome while the fetch was
                    // pending.
                    userItems = null;

                    state = ModuleState.Ready;
                    Log.Debug(this + " Setup finished: ", results);
                });
            });

            // Reports success synchronously, before any data exists.
            callback.Invoke(null);
        }

        public void UseGold(int cardId, Action<System.Exception> callback)
        {
            JObject parameters = new JObject
            {
                { "cardId", new JValue(cardId) }
            };

            Log.Info(this + " Command: useGold(" + parameters + ")");

            // Sends the command
            Command("useGold", parameters, (error, result) =>
            {
                // Only the error is forwarded and the command's result is dropped, so callers
                // refresh data themselves, as UserItems.UseGold does through the inventory.
                callback.Invoke(error);
            });
        }

        public override string ToString()
        {
            return "[ItemModule]";
        }
    }
}
