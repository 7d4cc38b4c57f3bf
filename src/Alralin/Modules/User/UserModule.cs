/*
 * Keeps the signed-in player's server data and sends "user" commands for it. Setup registers a
 * handler that runs on each "session.set" event and fetches three tomes (user, userStats, stats)
 * in one batched Archivist query. The public getters build typed wrappers over those tomes only
 * when first read. Setup reports success at once, before any data arrives, so readers should wait
 * for State to be Ready. Each command method builds a JObject payload, logs it, calls the
 * inherited Command and passes the error on. Register and TestRegister also write the new user id
 * into GameSettings, and DorbetorLogin edits the loaded user tome.
 */
using System;
using System.Collections.Generic;
using Dortario.Utils.Logger;
using Dortario.MageSDK.MageClient;
using Dortario.MageSDK.Tomes;
using Alralin.Modules.Data.interfaces;
using Newtonsoft.Json.Linq;
using Dortario.Utils.ExtensionMethods;

namespace Alralin.Modules.User
{
	public class UserModule : Module<UserModule>
	{
		/// <summary>
		/// The command prefix. In this module, all commands registered as Dome should have this prefix.
        /// <example>command could be named 'user.login' or 'user.logout'</example>
		/// </summary>
		protected override string CommandPrefix { get { return "user"; } }

		/// <summary>
		/// Command names used with the "user" prefix; the getter builds a new list on each read.
		/// </summary>
		protected override List<string> Commands
		{
			get { return new List<string> { "login", "register", "update", "mockSetAge", "clientNotifyRel", "clientNotifyAbs", "getStats", "testRegister", "testLogin", "testDorbetorCleanup", "isValidClientVersion", "dorbetorLogin", "dorbetorTakeover" }; }
		}

		/// <summary>
		/// Setup sets this to Waiting and each session event sets it to Session; it becomes Ready
		/// only when the fetch succeeds, and stays at Session if the fetch fails.
		/// </summary>
		private ModuleState state;

		/// <summary>
		/// Each tome is paired with a wrapper field that caches the typed view built from it; the
		/// wrapper is reset whenever the tomes are replaced.
		/// </summary>
		private TomeObject userTome;
		private IUser userData;

		private TomeObject userStatsTome;
		private IUserStats userStats;

		private TomeObject statsTome;
		private IStats stats;

        public ModuleState State { get { return state; } }

        /// <summary>
        /// Returns null until the user tome is loaded. Only userTome is checked, so the wrapper can
        /// be built while userStatsTome is still null.
        /// </summary>
        public IUser UserData
		{
			get
			{
				if (userTome == null)
				{
					return null;
				}

				if (userData == null)
				{
					userData = new Data.User(userTome, userStatsTome);
				}

				return userData;
			}
		}

		public IUserStats UserStats
		{
			get
			{
				if (userStatsTome == null)
				{
					return null;
				}

				if (userStats == null)
				{
					userStats = new Data.UserStats(userStatsTome);
				}

				return userStats;
			}
		}

		public IStats Stats
		{
			get
			{
				if (statsTome == null)
				{
					return null;
				}

				if (stats == null)
				{
					stats = new Data.Stats(statsTome);
				}

				return stats;
			}
		}

		/// <summary>
		/// This must run before any session event, or the first session's data is never fetched;
		/// the callback fires synchronously with no error.
		/// </summary>
		public void Setup(Action<Exception> callback)
		{
			state = ModuleState.Waiting;

			// Whenever there is a new session, we should fetch the user data
			Mage.EventManager.On("session.set", (_, session) => {

				state = ModuleState.Session;

				// Cached wrappers are dropped so the getters rebuild them from the new tomes. This
				// runs only if any wrapper was read in the earlier session.
				if (userData != null || userStats != null || stats != null)
				{
					// CleanSession also clears the Archivist cache, so the cache is cleared only
					// when a wrapper was read in the earlier session.
					CleanSession();
				}

				// Each entry names a topic and indexes it by GameSettings.UserId as read when the
				// event fires, so the id has to be set before the session starts.
				var tUser = new JObject {
					{ "topic", "user" },
					{ "index", new JObject {
						{ "userId", GameSettings.UserId }
					} }
				};

				var tUserStats = new JObject {
					{ "topic", "userStats" },
					{ "index", new JObject {
						{ "userId", GameSettings.UserId }
					} }
				};

				var tStats = new JObject {
					{ "topic", "stats" },
					{ "index", new JObject {
						{ "userId", GameSettings.UserId }
					} }
				};

				var query = new JObject {
					{ "tUser", tUser },
					{ "tUserStats", tUserStats },
					{ "tStats", tStats }
				};

                // The result keys match the query keys ("tUser", "tUserStats", "tStats").
                Mage.Archivist.MGet(query, null, (error, results) => {

                    if (error != null) {
						Log.Error(this + " Could not setup user data:", error);
						return;
                    }

					// If a result is not a TomeObject, the cast gives null and the matching getter
					// keeps returning null.
					userTome = results["tUser"] as TomeObject;
                    userStatsTome = results["tUserStats"] as TomeObject;
                    statsTome = results["tStats"] as TomeObject;
                    // The wrappers are cleared again because a getter read between the session
                    // event and this reply would have built them over the old tomes.
                    userData = null;
                    userStats = null;
                    stats = null;

                    state = ModuleState.Ready;
                });
            });

            callback(null);
		}

		/// <summary>
		/// Clears the Archivist cache and drops the three cached wrappers; the tome fields are left
		/// in place until the new fetch replaces them.
		/// </summary>
		private void CleanSession()
		{
			Log.Info("[User] Session Unset");
			Mage.Archivist.ClearCache();

			userData = null;
			userStats = null;
			stats = null;
		}

        /// <summary>
        /// SetName, SetDescription, SetDateOfBirth and SetAvatarId all send "update" with one field
        /// under "options"; the result is ignored and only the error is passed on.
        /// </summary>
        public void SetName(string name, Action<Exception> callback)
        {
			var payload = new JObject {
				{ "options", new JObject {
					{ "name", name }
				} }
			};

			Log.Debug(string.Format(this + " Command: SetName({0})", name));

            Command("update", payload, (error, result) =>
            {
                callback(error);
            });
        }

		public void SetDescription(string description, Action<Exception> callback)
		{
			var payload = new JObject {
				{ "options", new JObject {
					{ "description", description }
				} }
			};

			Log.Debug(string.Format(this + " Command: SetDescription({0})", description));

			Command("update", payload, (error, result) =>
			{
				callback(error);
			});
		}

        public void SetDateOfBirth(string dateOfBirth, Action<Exception> callback)
        {
            var payload = new JObject
            {
                {
                    "options", new JObject
                    {
                        { "dateOfBirth", dateOfBirth }
                    }
                }
            };

            Log.Debug(string.Format(this + " Command: SetDateOfBirth({0})", dateOfBirth));

            Command("update", payload, (error, result) =>
                                        {
                                            callback(error);
                                        });
        }


		public void SetAvatarId(int avatarId, Action<Exception> callback)
		{
			var payload = new JObject {
				{ "options", new JObject {
					{ "avatarId", avatarId }
				} }
			};

			Log.Debug(string.Format(this + " Command: SetAvatarId({0})", avatarId));

			Command("update", payload, (error, result) =>
			{
				callback(error);
			});
		}

        /// <summary>
        /// Sends "clientNotifyAbs" with an empty payload; IncCheatRanking below does the same with
        /// "clientNotifyRel".
        /// </summary>
        public void SetHoneypot(Action<Exception> callback)
        {
            var payload = new JObject();

            Log.Debug(string.Format(this + " Command: SetHoneypot()"));

            Command("clientNotifyAbs", payload, (error, result) =>
            {
                callback(error);
            });
        }

        public void IncCheatRanking(Action<Exception> callback)
        {
            var payload = new JObject();

            Log.Debug(string.Format(this + " Command: IncCheatRanking()"));

            Command("clientNotifyRel", payload, (error, result) =>
            {
                callback(error);
            });
        }

        /// <summary>
        /// The username goes in the top-level "userId" field and the password under "options".
        /// </summary>
        public void Login(string username, string password, Action<Exception> callback)
		{
			var payload = new JObject {
				{ "userId", username },
				{ "options", new JObject {
					{ "password", password }
				} }
			};

			Log.Debug(string.Format(this + " Command: Login({0})", username));

			Command("login", payload, (error, result) =>
			{
				callback(error);
			});
		}

		public void DorbetorLogin(string username, string password, bool check, string os, Action<Exception> callback)
		{
			var payload = new JObject {
				{ "username", username },
				{ "password", password },
				{ "check", check },
				{ "os", os }
			};

			Log.Debug(string.Format(this + " Command: DorbetorLogin({0})", username));

			Command("dorbetorLogin", payload, (error, result) =>
			{
				if (error != null)
				{
					callback(error);
				}
				else
				{
					// When check is false and the command succeeds, the flag is set on the local
					// user tome, so UserData shows it without a new fetch. This expects userTome
					// to be loaded already.
					if (!check)
					{
						userTome["hasDorbetorKey"] = true;
					}

					callback(null);
				}
			});
		}

		public void DorbetorTakeover(string username, string password, string newPassword, string os, Action<string, Exception> callback)
		{
			var payload = new JObject {
				{ "username", username },
				{ "password", password },
				{ "newPassword", newPassword },
				{ "os", os }
			};

			Log.Debug(string.Format(this + " Command: DorbetorTakover({0})", username));

			Command("dorbetorTakeover", payload, (error, result) =>
			{
				if (error != null)
				{
					callback(null, error);
				}
				else
				{
					// On success the result is read as the migrated user id; on failure the
					// callback gets a null id.
					var migratedUserId = result.ToObject<string>();
					callback(migratedUserId, null);
				}
			});
		}

        public void TestLogin(string username, Action<Exception> callback)
        {
            var payload = new JObject {
                { "userId", username }
            };

            // This logs the whole payload JObject, not just the username.
            Log.Debug(string.Format(this + " Command: testLogin({0})", payload));

            Command("testLogin", payload, (error, result) =>
            {
                callback(error);
            });
        }

        public void TestDorbetorCleanup(string username, string password, Action<Exception> callback)
        {
            var payload = new JObject {
                { "username", username },
                { "password", password }
            };

            Log.Debug(string.Format(this + " Command: testDorbetorCleanup({0})", username));

            Command("testDorbetorCleanup", payload, (error, result) =>
            {
                callback(error);
            });
        }


		public void IsValidClientVersion(string version, Action<bool, Exception> callback)
		{
			var payload = new JObject {
				{ "version", version }
			};

			Log.Debug(string.Format(this + " Command: isValidClientVersion({0})", payload));

			Command("isValidClientVersion", payload, (error, result) =>
			{
				if (error != null)
				{
					// On error the callback gets false together with the error.
					callback(false, error);
				}
				else
				{
					var isValidClientVersion = result.ToObject<bool>();
					callback(isValidClientVersion, null);
				}
			});
		}

		public void GetStats(string userId, Action<IUserRankingStats, Exception> callback)
		{
			var payload = new JObject {
				{ "userId", userId }
			};

			Log.Debug(string.Format(this + " Command: GetStats({0})", payload));

			Command("getStats", payload, (error, result) =>
			{
				if (error != null)
				{
					callback(null, error);
				}
				else
				{
					IUserRankingStats userRankingStats = null;

					try
					{
						// A null or empty result gives null stats and no error; if conversion
						// throws, the callback gets null stats with that exception.
						userRankingStats = !result.IsNullOrEmpty() ? result.ToObject<Data.UserRankingStats>() : null;
					}
					catch (Exception e)
					{
						error = e;
					}

					callback(userRankingStats, error);
				}
			});
		}

		public void Register(string password, string name, string description, Action<Exception> callback)
		{
			var payload = new JObject
			{
				{ "options", new JObject
				{
					{ "password", password },
					{ "name", name },
					{ "description", description }
				} }
			};

			Log.Debug(string.Format(this + " Command: register({0})", name));

			Command("register", payload, (error, result) =>
			{
				if (error == null)
				{
					// The server's result becomes the stored user id, and the password is stored
					// with it in GameSettings.
					GameSettings.UserId = result.ToString();
					GameSettings.UserPass = password;
				}

				callback(error);
			});
		}

		public void TestRegister(Action<Exception> callback)
		{
			// Sends a fixed name and the "maxAllCards", "allJokers" and "rp" options; no password
			// is included.
			var payload = new JObject
			{
				{ "options", new JObject
				{
					// User info
					{ "name", "Test User" },

                    // CHEATS!
                    { "maxAllCards", true },
                    { "allJokers", true },
				    { "rp", 100L }
				} }
			};

			Log.Debug(string.Format(this + " Command: testRegister({0})", payload));

			Command("testRegister", payload, (error, result) =>
			{
				if (error == null)
				{
					GameSettings.UserId = result.ToString();
					// The test account has no password, so an empty string is stored.
					GameSettings.UserPass = string.Empty;
				}

				callback(error);
			});
		}

		/// <summary>
		/// Used as the prefix of every log line in this module.
		/// </summary>
		public override string ToString()
		{
			return "[UserModule]";
        }
    }
}
