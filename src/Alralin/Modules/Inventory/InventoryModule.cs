/*
 * Fetches the current user's card-inventory tome after every session is set and exposes it lazily
 * as an Inventory through UserInventory. Setup only subscribes and reports success straight away.
 * State, moving from Waiting to Session to Ready, is what tells callers whether the tome has
 * arrived. UserInventory returns null until the first fetch succeeds.
 */
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Inventory.Data;
using Alralin.Modules.Managers;
using Newtonsoft.Json.Linq;
using Dortario.MageSDK.MageClient;
using Dortario.MageSDK.Tomes;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Inventory
{
    public class InventoryModule : Module<InventoryModule>
    {
        ModuleState state;
        TomeObject inventoryTome;

        IUserInventory userInventory;

        public ModuleState State { get { return state; } }

        public IUserInventory UserInventory
        {
            get
            {
                if (inventoryTome == null)
                {
                    return null;
                }

                // Built on first access and reused until a new session or a finished fetch clears
                // it.
                if (userInventory == null)
                {
                    userInventory = new Data.Inventory(inventoryTome);
                }

                return userInventory;
            }
        }

        public void Setup(System.Action<System.Exception> callback)
        {
            state = ModuleState.Waiting;

            // Runs on each session.set. The old wrapper is dropped at once, though inventoryTome
            // keeps the previous tome until the new fetch returns.
            Mage.EventManager.On("session.set", (sender, session) =>
                {
                    state = ModuleState.Session;

                    if (userInventory != null)
                    {
                        userInventory = null;
                    }

                    // Asks the archivist for the "cardInventory" topic indexed by the current user
                    // id; the outer key of the query names the entry read back from results.
                    var ri = new JObject
                {
                    { "topic", new JValue("cardInventory") },
                    {
                        "index", new JObject
                        {
                            { "userId", new JValue(GameSettings.UserId) }
                        }
                    }
                };
                    var query = new JObject
                {
                    { "cardInventory", ri }
                };

                    Mage.Archivist.MGet(query, (JObject)null, (error, results) =>
                    {
                        if (error != null)
                        {
                            // On error the state stays at Session and the previous tome, if any,
                            // remains in place.
                            Log.Error(this + " Could not setup user data:", error);
                            return;
                        }

                        inventoryTome = results["cardInventory"] as TomeObject;
                        // Cleared again because UserInventory may have built a wrapper over the
                        // old tome while the fetch was pending.
                        userInventory = null;

                        state = ModuleState.Ready;
                        Log.Debug(this + " Setup finished: ", results);
                    });
                });

            // Invoked synchronously with null, before any session or fetch has happened.
            callback.Invoke(null);
        }
    }
}
