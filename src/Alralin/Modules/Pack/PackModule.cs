using System;
using System.Collections.Generic;
using System.Linq;

using Alralin.Modules.Data.interfaces;

using Alralin.Modules.Pack.Data;
using Newtonsoft.Json.Linq;

using Dortario.Utils.Logger;

namespace Alralin.Modules.Pack
{
	/// <summary>
	/// Handles interactions with the server's pack module
	/// </summary>
	public class PackModule : Dortario.MageSDK.MageClient.Module<PackModule>
	{
		// Private Members
		private ModuleState state;

		/// <summary>
		/// Filled only after the session query succeeds; stays null until then and after a failed
		/// query.
		/// </summary>
		private Dortario.MageSDK.Tomes.TomeObject packTome;

		private IUserPacks userPack;

		// Module override
		protected override string CommandPrefix
		{
			get { return "pack"; }
		}

		protected override List<string> Commands
		{
			get
			{
				return new List<string>
				{
					"open",
					"clearStatus"
				};
			}
		}

		// Public Members
		public ModuleState State
		{
			get { return state; }
		}

		/// <summary>
		/// Gets the user's packs if there is an established session
		/// </summary>
		public IUserPacks UserPack 
		{ 
			get 
			{ 
				// No tome yet means no session data, so callers get null rather than an empty
				// list.
				if (packTome == null)
				{
					return null;
				}

				// Created lazily and reset on each new session, so it always wraps the current
				// tome.
				if (userPack == null)
				{
					userPack = new PackList (packTome);
				}

				return userPack;
			}
		}

		/// <summary>
		/// Sets up module and listens for sessions.
		/// <remarks>It is the clients responsibility to keep track of the Tomes loaded</remarks>
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void Setup (Action<Exception> callback)
		{
			state = ModuleState.Waiting;

			// Runs on every new session, not just once, so packs are reloaded after each login.
			Mage.EventManager.On("session.set", delegate(object sender, JToken session) 
			{
				state = ModuleState.Session;
				
				// Drop the list tied to the previous session's tome so the next UserPack read
				// rebuilds it.
				if (userPack != null)
				{
					// remove old map
					userPack = null;
				}
				
				JObject packsQuery = new JObject
				{
					{"topic", new JValue("packs")},
					{"index", new JObject
						{
							{"userId", new JValue(GameSettings.UserId)}
						}
					}
				};
				
				JObject mget = new JObject
				{
					{"packs", packsQuery}
				};

				// State moves to Ready only on success; on error it stays at Session and packTome
				// keeps its previous value.
				Mage.Archivist.MGet(mget, null, delegate(Exception error, JToken results) 
				{
					if (error != null)
					{
						Log.Error(this + " Could not setup user data:", error);
						return;
					}

					packTome = results["packs"] as Dortario.MageSDK.Tomes.TomeObject;
					userPack = null;

					state = ModuleState.Ready;
				});
			});

			// Reports success immediately; the pack data arrives later, so check State or UserPack
			// before use.
			callback(null);
		}

		/// <summary>
		/// Open the specified packs and gain the user cards.
		/// </summary>
		/// <param name="packIds">Pack identifiers.</param>
		/// <param name="callback">Callback.</param>
		public void Open(List<int> packIds, Action<List<IUserPackOpenResult>, Exception> callback)
		{
			JObject packParams = new JObject
			{
				{"packIds", JToken.FromObject(packIds)}
			};
			
			Log.Info(string.Format(this + " Command: Open({0})", packParams), null);
			
			Command("open", packParams, delegate(Exception error, JToken result)
			                     {
				if (error != null)
				{
					callback(null, error);
				}
				else if (result != null)
				{
					// The server reply is read as a list of PackResult, one per pack in the order
					// the server returns.
					List<IUserPackOpenResult> data = new List<IUserPackOpenResult>(result.ToObject<List<PackResult>>().ToArray());
					callback(data, error);
				}
				else
				{
					
					// No error and no result is still treated as a failure, so callers never get a
					// null list without an error.
					callback(null, new Exception("InvalidQuery"));
				}
			});
		}

		public void ClearStatus (Action<Exception> callback)
		{
			Log.Info(this + " Command: ClearStatus()", null);

			Command ("clearStatus", new JObject(), delegate(Exception error, JToken result) 
			{
				callback(error);
			});
		}
		
		// Object override
		public override string ToString ()
		{
			return "[PackModule]";
		}
	}
}
