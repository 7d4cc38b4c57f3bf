/*
 * Loads the signed-in user's deck list when a session starts and sends deck create, update, delete
 * and reorder commands to the server. Setup registers a session handler that resets cached data,
 * requests the decks topic for the current user id and marks the module Ready when the tome
 * arrives. Decks then builds a DeckList over that tome on first read and reuses it until the next
 * session. State moves from Waiting to Session to Ready and shows whether a load has finished.
 */
using Alralin.Modules.Deck.Data;
using Alralin.Modules.Data.interfaces;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Dortario.MageSDK.Tomes;
using Dortario.Utils.Logger;
using Dortario.MageSDK.MageClient;

namespace Alralin.Modules.Deck
{
	public class DeckModule : Module<DeckModule>
	{
		protected override string CommandPrefix {
			get { return "deck"; }
		}
		
		protected override List<string> Commands
		{
			get
			{
				// Every command name passed to Command in this class appears in this list.
				return new List<string> { "create", "update", "delete", "reorder" };
			}
		}
		
		public ModuleState State {
			get {
				return this.state;
			}
		}
		
		private ModuleState state;
		private TomeArray decksTome;
		private IDecks decks;

		public void Setup(Action<Exception> callback)
		{
			state = ModuleState.Waiting;
			// Runs on each session.set event, so a new login discards the previous user's tome and
			// DeckList before loading again.
			EventManager.On("session.set", (object sender, JToken session) => {
				state = ModuleState.Session;
				decksTome = null;
				if(decks != null) {
					CleanSession();
				}

				JObject index = new JObject() {
					{"topic", "decks"},
					{"index", new JObject() {
						{"userId", GameSettings.UserId},
					}},
				};
				JObject query = new JObject() {
					{"decks", index}
				};
				
				Archivist.MGet(query, null, (error, results) => {
					// On a load error the state stays Session and decksTome stays null.
					if(error != null) {
						Log.Error(this + " Could not setup user data:", error);
						return;
					}
					
					// The as cast yields null if the result is not a TomeArray; the state still
					// becomes Ready, and Decks then returns null.
					decksTome = results["decks"] as TomeArray;
					
					state = ModuleState.Ready;
					Log.Debug(this + " Setup finished: ", results);
				});
			});
			
			// The callback fires at once, before any session or deck load; callers use State or a
			// non-null Decks to know the data is present.
			callback(null);
		}
		
		void CleanSession()
		{
			decks = null;
		}
		
		public IDecks Decks
		{
			get
			{
				// Returns null until the current session's load finishes.
				if(decksTome == null) {
					// module not resolved
					return null;
				}
				if(decks == null) {
					// Built once per session; CleanSession clears it so the next read wraps the
					// new tome.
					decks = new Data.DeckList(decksTome);
				}
				return decks;
			}
		}
		
		public DeckModule ()
		{
		}
		

		/// <summary>
		/// Creates the user deck.
		/// </summary>
		/// <param name='cards'>
		/// Cards.
		/// </param>
		public void Create (string name, Dictionary<int, int> cards, int jokerId, int customId, Action<Exception> callback)
		{
			// Card ids become JSON property names, so {12:2} is sent as {"12":2}.
			JObject data = new JObject () {
				{ "deckData", new JObject () {
						{ "name", name },
						{ "cards", JObject.FromObject (cards) },
						{ "jokerId", jokerId },
						{ "customId", customId }
					}
				}
			};

			Log.Debug (string.Format (this + " Command: Create({0})", name), null);
			
			// Only the error is passed on; the command result is discarded.
			Command ("create", data, (error, result) => {
				callback (error);
			});
		}

		/// <summary>
		/// Updates the deck at a given position.
		/// </summary>
		/// <param name='deckIndex'>
		/// Deck Index.
		/// </param>
		public void UpdateName (int deckIndex, string name, Action<Exception> callback)
		{
			// Each update sends only the fields being changed inside deckData, along with the
			// deck's array index.
			JObject data = new JObject () {
				{ "deckIndex", deckIndex },
				{ "deckData", new JObject () {
						{ "name", name },
					}
				}
			};

			Log.Debug (string.Format (this + " Command: Update({0})", deckIndex), null);
			
			Command ("update", data, (error, result) => {
				callback (error);
			});
		}
		
		public void UpdateCards (int deckIndex, Dictionary<int, int> cards, Action<Exception> callback)
		{
			JObject data = new JObject () {
				{ "deckIndex", deckIndex },
				{ "deckData", new JObject () {
						{ "cards", JObject.FromObject (cards) },
					}
				}
			};

			Log.Debug (string.Format (this + " Command: Update({0})", deckIndex), null);
			
			Command ("update", data, (error, result) => {
				callback (error);
			});
		}
		
		public void UpdateAgent (int deckIndex, int agentId, int jokerAbilityId, Action<Exception> callback)
		{
			JObject data = new JObject () {
				{ "deckIndex", deckIndex },
				{ "deckData", new JObject () {
						{ "jokerId", agentId },
						{ "customId", jokerAbilityId }
					}
				}
			};

			Log.Debug (string.Format (this + " Command: Update({0})", deckIndex), null);
			
			Command ("update", data, (error, result) => {
				callback (error);
			});
		}

		/// <summary>
		/// Deletes the deck at a given position.
		/// </summary>
		/// <param name='deckIndex'>
		/// Deck Index.
		/// </param>
		public void Delete (int deckIndex, Action<Exception> callback)
		{
			JObject data = new JObject () {
				{ "deckIndex", deckIndex }
			};

			Log.Debug (string.Format (this + " Command: Delete({0})", deckIndex), null);
			
			Command ("delete", data, (error, result) => {
				callback (error);
			});
		}
		
		public void Reorder (int deckIndex, int newDeckIndex, Action<Exception> callback)
		{
			// Both values are positions in the server deck array.
			JObject data = new JObject () {
				{ "deckIndex", deckIndex },
				{ "newDeckIndex", newDeckIndex },
			};
			
			Log.Debug (string.Format (this + " Command: Reorder({0} -> {1})", deckIndex, newDeckIndex), null);
			
			Command ("reorder", data, (error, result) => {
				callback (error);
			});
		}

		public override string ToString ()
		{
			return "[DeckModule]";
		}
	}
}
