/*
 * Fetches the user's jokers tome each time a session is set and exposes it lazily as UserJokers.
 * Setup only subscribes before calling back with null at once. State, going from Waiting to
 * Session to Ready, shows whether data has arrived; on a failed fetch it stays at Session.
 * UserJokers is null until a tome is stored.
 */
using System;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Joker.Data;
using Alralin.Modules.Managers;
using Newtonsoft.Json.Linq;
using Dortario.MageSDK.MageClient;
using Dortario.MageSDK.Tomes;

namespace Alralin.Modules.Joker
{
    public class JokerModule : Module<JokerModule>
    {
        ModuleState state;
        TomeObject jokerTome;

        IUserJokers userJokers;

        public ModuleState State { get { return state; } }

        public IUserJokers UserJokers
        {
            get
            {
                if (jokerTome == null)
                {
                    return null;
                }

                // Built once per stored tome; both a new session and a finished fetch clear it, so
                // the next read wraps the current tome.
                if (userJokers == null)
                {
                    userJokers = new Data.UserJokers(jokerTome);
                }

                return userJokers;
            }
        }

        public void Setup(Action<System.Exception> callback)
        {
            state = ModuleState.Waiting;

            // Setup Tome to retrive data
            Mage.EventManager.On("session.set", (sender, session) =>
                {
                    state = ModuleState.Session;

                    // Drops the wrapper now, although jokerTome keeps the previous session's tome
                    // until the new fetch completes.
                    if (userJokers != null)
                    {
                        userJokers = null;
                    }

                    // Requests the "userJokers" topic for the current user id; results are read
                    // back under the outer key of the same name.
                    var ri = new JObject
                    {
                        { "topic", new JValue("userJokers") },
                        {
                            "index", new JObject
                            {
                                { "userId", new JValue(GameSettings.UserId) }
                            }
                        }
                    };

                    var query = new JObject
                    {
                        { "userJokers", ri }
                    };

                    Mage.Archivist.MGet(query, (JObject)null, (error, results) =>
                        {
                            if (error != null)
                            {
                                Dortario.Utils.Logger.Log.Error(this + " Could not setup user data:", error);
                                return;
                            }

                            jokerTome = results["userJokers"] as TomeObject;
                            // Cleared again in case a wrapper over the old tome was built while
                            // the fetch was pending.
                            userJokers = null;

                            state = ModuleState.Ready;
                            Dortario.Utils.Logger.Log.Debug(this + " Setup finished: ", results);
                        });
                });

            // Runs synchronously, before any session event or fetch.
            callback.Invoke(null);
        }

        public override string ToString()
        {
            return "[JokerModule]";
        }
    }
}
