/*
 * Client side of a multiplayer room: public methods send room commands through the inherited
 * Command call, and server pushes are turned into typed C# events. Setup waits for a session, then
 * re-subscribes the push handlers to the message stream. Create and Join record the room id from
 * the reply and Leave clears it. Each room.* handler compares the pushed roomId with that stored
 * id, so pushes for other rooms are dropped. The game.created handler filters on game type
 * instead, and it starts the game module before raising RoomBattleStart.
 */
using System;
using System.Collections.Generic;
using Alralin.Modules.Data;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Alralin.Modules.Room.Data;
using DG.Tweening;
using Newtonsoft.Json.Linq;
using Dortario.MageSDK.MageClient;
using Dortario.MageSDK.Utils;
using Dortario.Utils.Logger;
using Alralin.Modules.Game;
using Alralin.Modules.MatchMaking.Data;

namespace Alralin.Modules.Room {
	public class RoomModule : Module<RoomModule>
	{
		public event EventHandler<RoomJoinedData> RoomJoin;
		public event EventHandler<RoomIdUserIdArgs> RoomLeave;
		public event EventHandler<RoomIdArgs> RoomAllLeave;
		public event EventHandler<RoomIdArgs> RoomKick;
		public event EventHandler<RoomPlayerStatusChangedArgs> RoomPlayerStatusChanged;
		public event EventHandler<RoomStatsUpdate> RoomStatsUpdated;
		public event EventHandler<RoomIdUserIdArgs> RoomPing;
		public event EventHandler<RoomIdUserIdArgs> RoomPong;
		public event EventHandler<RoomIdArgs> RoomSelectDeckId;
		public event EventHandler<RoomIdArgs> RoomDeckSelectionCancel;
		public event EventHandler RoomBattleStart;

		/// <summary>
		/// Set only from successful Create and Join replies and cleared by a successful Leave; the
		/// push handlers use it as their filter, and ToString appends it to every log prefix.
		/// </summary>
		public string RoomId { get; private set; }
		/// <summary>
		/// Local copy of this player's ready flag; it is written only after setPlayerStatus
		/// succeeds and reset to false by Leave.
		/// </summary>
		public bool PlayerStatus { get; private set; }
		/// <summary>
		/// Goes from Waiting to Session to Ready inside the session.set handler; Session lasts only
		/// while the handlers are being re-registered.
		/// </summary>
		private ModuleState state;

		protected override string CommandPrefix {
			get {
				return "room";
			}
		}

		protected override List<string> Commands {
			get {
				return new List<string> {
					"create",
					"join",
					"leave",
					"ping",
					"pong",
					"setDeckId",
					"cancelDeckSelection",
					"setPlayerStatus",
					"kick"
				};
			}
		}

		public ModuleState State {
			get {
				return state;
			}
		}

		#region Public methods

		/// <summary>
		/// The callback fires at once with null, before any session exists, so State is still
		/// Waiting when Setup returns; readiness shows later as State becoming Ready.
		/// </summary>
		public void Setup(Action<Exception> callback) {
			state = ModuleState.Waiting;

			Mage.EventManager.On ("session.set", delegate (object sender, JToken session) {
				state = ModuleState.Session;

				// Off for each message comes before On, so that a later session.set replaces the
				// subscriptions rather than adding a second set on top.
				DeregisterMessageStream ();
				RegisterMessageStream ();

				Log.Debug (this +" Setup finished");
				state = ModuleState.Ready;
			});

			callback (null);
		}

		/// <summary>
		/// Maps each server message name to its handler, and game.created is included so a room
		/// battle starts from the same stream. DeregisterMessageStream lists the same pairs, so the
		/// two lists must be kept in step.
		/// </summary>
		public void RegisterMessageStream () {
			Mage.EventManager.On ("room.join", RoomJoinEvent);
			Mage.EventManager.On ("room.leave", RoomLeaveEvent);
			Mage.EventManager.On ("room.allLeave", RoomAllLeaveEvent);
			Mage.EventManager.On ("room.kick", RoomKickEvent);
			Mage.EventManager.On("room.playerReady", RoomPlayerReadyEvent);
			Mage.EventManager.On ("room.stats", RoomStatsUpdateEvent);
			Mage.EventManager.On ("room.ping", RoomPingEvent);
			Mage.EventManager.On ("room.pong", RoomPongEvent);
			Mage.EventManager.On ("room.selectDeckId", RoomSelectDeckIdEvent);
			Mage.EventManager.On ("room.cancelDeckSelection", RoomDeckSelectionCancelEvent);
			Mage.EventManager.On("game.created", RoomBattleStartEvent);
		}

		public void DeregisterMessageStream () {
			Mage.EventManager.Off ("room.join", RoomJoinEvent);
			Mage.EventManager.Off ("room.leave", RoomLeaveEvent);
			Mage.EventManager.Off ("room.allLeave", RoomAllLeaveEvent);
			Mage.EventManager.Off ("room.kick", RoomKickEvent);
			Mage.EventManager.Off("room.playerReady", RoomPlayerReadyEvent);
			Mage.EventManager.Off ("room.stats", RoomStatsUpdateEvent);
			Mage.EventManager.Off ("room.ping", RoomPingEvent);
			Mage.EventManager.Off ("room.pong", RoomPongEvent);
			Mage.EventManager.Off ("room.selectDeckId", RoomSelectDeckIdEvent);
			Mage.EventManager.Off ("room.cancelDeckSelection", RoomDeckSelectionCancelEvent);
			Mage.EventManager.Off ("game.created", RoomBattleStartEvent);
		}

		private void RoomJoinEvent (object sender, JToken data) {
			var serializedResult = data.ToObject<RoomJoinedData>();
			if (RoomId != serializedResult.RoomId) {
				return;
			}

			if (RoomJoin != null) {
				RoomJoin(this, serializedResult);
			}
		}

		/// <summary>
		/// Only the roomId key is read for the filter; the payload is converted to RoomIdUserIdArgs
		/// only when it matches and a subscriber exists.
		/// </summary>
		private void RoomLeaveEvent (object sender, JToken data) {
			var roomId = data["roomId"].ToString();
			if (RoomId != roomId) {
				return;
			}

			if (RoomLeave != null) {
				RoomLeave(this, data.ToObject<RoomIdUserIdArgs>());
			}
		}

		private void RoomAllLeaveEvent (object sender, JToken data) {
			var roomId = data["roomId"].ToString();
			if (RoomId != roomId) {
				return;
			}

			if (RoomAllLeave != null) {
				RoomAllLeave(this, data.ToObject<RoomIdArgs>());
			}
		}

		private void RoomStatsUpdateEvent (object sender, JToken data) {
			var serializedResult = data.ToObject<RoomStatsUpdate>();
			if (RoomId != serializedResult.RoomId) {
				return;
			}

			if (RoomStatsUpdated != null) {
				RoomStatsUpdated (this, serializedResult);
			}
		}
			
		private void RoomKickEvent (object sender, JToken data) {
			var roomId = data["roomId"].ToString();
			if (RoomId != roomId) {
				return;
			}

			if (RoomKick != null) {
				RoomKick(this, data.ToObject<RoomIdArgs>());
			}
		}

		private void RoomSelectDeckIdEvent (object sender, JToken data) {
			var roomId = data["roomId"].ToString();
			if (RoomId != roomId) {
				return;
			}

			if (RoomSelectDeckId != null) {
				RoomSelectDeckId(this, data.ToObject<RoomIdArgs>());
			}
		}

		private void RoomPingEvent (object sender, JToken data) {
			var roomId = data["roomId"].ToString();
			if (RoomId != roomId) {
				return;
			}

			if (RoomPing != null) {
				RoomPing(this, data.ToObject<RoomIdUserIdArgs>());
			}
		}

		private void RoomPlayerReadyEvent (object sender, JToken data) {
			var serializedResult = data.ToObject<RoomPlayerStatusChangedArgs>();
			if (RoomId != serializedResult.RoomId) {
				return;
			}

			if (RoomPlayerStatusChanged != null) {
				RoomPlayerStatusChanged(this, serializedResult);
			}
		}

		private void RoomPongEvent (object sender, JToken data) {
			var roomId = data["roomId"].ToString();
			if (RoomId != roomId) {
				return;
			}

			if (RoomPong != null) {
				RoomPong(this, data.ToObject<RoomIdUserIdArgs>());
			}
		}

		/// <summary>
		/// RoomId is not checked here: any game.created push whose GameData type is room is taken.
		/// InitGame runs before RoomBattleStart is raised, so subscribers find the game module
		/// already set up.
		/// </summary>
		private void RoomBattleStartEvent(object sender, JToken data)
		{
			GameData gameData = new GameData (data);

			if (gameData.Type != "room") {
				return;
			}
			Log.Info(this + " Room Battle Start: ", data);

			var gameModule = Singleton<GameModule>.Instance;
			gameModule.InitGame (gameData);

			if (RoomBattleStart != null) {
				RoomBattleStart (this, EventArgs.Empty);
			}

		}

		/// <summary>
		/// The log line comes before the room check, so every cancel push is logged, including
		/// those for other rooms.
		/// </summary>
		private void RoomDeckSelectionCancelEvent(object sender, JToken data)
		{
			Log.Info(this + " RoomBattleCancel " + ToString());
			var serializedResult = data["roomId"].ToString();
			if (serializedResult != RoomId)
			{
				Log.Info(this + " Room cancel event received for a different room");
				return;
			}
			
			Log.Info(this + " Room Battle Cancelled");

			if (RoomDeckSelectionCancel != null)
			{
				RoomDeckSelectionCancel(this, data.ToObject<RoomIdArgs>());
			}

		}

		/// <summary>
		/// A successful reply sets RoomId, which the push handlers need in order to accept this
		/// room's events; a reply with neither an error nor a result yields an InvalidQuery
		/// exception.
		/// </summary>
		public void Create(Action<RoomJoinedData, Exception> cb) {
			Log.Debug (string.Format(this + " Command: Create()"));
			var args = new JObject();
			Command ("create", args, delegate (Exception error, JToken result) {
				if(error != null) {
					cb(null, error);
				} else if(result != null) {
					var serializedResult = result.ToObject<RoomJoinedData>();
					RoomId = serializedResult.RoomId;
					cb(serializedResult, null);
				} else {
					cb(null, new Exception("InvalidQuery"));
				}
			});
		}

		/// <summary>
		/// The stored RoomId is taken from the reply rather than from the roomId argument, so the
		/// filter follows the room the server reports.
		/// </summary>
		public void Join(string roomId, Action<RoomJoinedData, Exception> cb) {
			Log.Debug (string.Format(this + " Command: Join()"));
			var args = new JObject() { {"roomId", new JValue(roomId) } };
			Command ("join", args, delegate (Exception error, JToken result) {
				if(error != null) {
					cb(null, error);
					return;
				}

				var serializedResult = result.ToObject<RoomJoinedData>();
				RoomId = serializedResult.RoomId;
				cb(serializedResult, null);
			});
		}

		/// <summary>
		/// State is reset only on success. After an error, RoomId and PlayerStatus still describe
		/// the old room and its pushes still pass the filter; once RoomId is cleared, room pushes
		/// are dropped.
		/// </summary>
		public void Leave(string roomId, Action<Exception> cb) {
			Log.Debug (string.Format(this + " Command: Leave()"));
			var args = new JObject() { {"roomId", new JValue(roomId)} };
			Command ("leave", args, delegate (Exception error, JToken result) {
				if(error != null) {
					cb(error);
					return;
				}

				RoomId = null;
				PlayerStatus = false;
				cb(null);
			});
		}

		/// <summary>
		/// Like Pong, SetDeckId, CancelDeckSelection and Kick, this passes the server error on
		/// unchanged and leaves module state alone; the room is named by the argument, not by
		/// RoomId.
		/// </summary>
		public void Ping(string roomId, Action<Exception> cb) {
			Log.Debug (string.Format(this + " Command: Ping()"));
			var args = new JObject() { {"roomId", new JValue(roomId)} };
			Command ("ping", args, delegate (Exception error, JToken result) {
				cb(error);
			});
		}

		public void Pong(string roomId, string userId, Action<Exception> cb) {
			Log.Debug (string.Format(this + " Command: Pong()"));
			var args = new JObject() { 
				{"roomId", new JValue(roomId)},
				{"userId", new JValue(userId)}
			};
			Command ("pong", args, delegate (Exception error, JToken result) {
				cb(error);
			});
		}

		public void SetDeckId(string roomId, int deckId, Action<Exception> cb) {
			Log.Debug (string.Format(this + " Command: SetDeckId()"));
			var args = new JObject() { 
				{"roomId", new JValue(roomId)},
				{"deckId", new JValue(deckId)}
			};
			Command ("setDeckId", args, delegate (Exception error, JToken result) {
				cb(error);
			});
		}

		public void CancelDeckSelection(string roomId, Action<Exception> cb) {
			Log.Debug (string.Format(this + " Command: CancelDeckSelection()"));
			var args = new JObject() { 
				{"roomId", new JValue(roomId)}
			};
			Command ("cancelDeckSelection", args, delegate (Exception error, JToken result) {
				cb(error);
			});
		}

		/// <summary>
		/// PlayerStatus takes the requested value only after the server accepts it, so a failed
		/// call keeps the old flag.
		/// </summary>
		public void SetPlayerStatus (string roomId, bool readyStatus, Action<Exception> cb) {
			Log.Debug (string.Format(this + " Command: SetPlayerStatus()"));
			var args = new JObject() { 
				{"roomId", new JValue(roomId)}, 
				{"readyStatus", new JValue(readyStatus)} 
			};
			Command ("setPlayerStatus", args, delegate (Exception error, JToken result) {
				if (error != null) {
					cb(error);
					return;
				}
				PlayerStatus = readyStatus;
				cb(null);
			});
		}

		public void Kick(string roomId, string userId,  Action<Exception> cb) {
			Log.Debug (string.Format(this + " Command: Kick()"));
			var args = new JObject() { 
				{"roomId", new JValue(roomId)},
				{"userId", new JValue(userId)}
			};
			Command ("kick", args, delegate (Exception error, JToken result) {
				cb(error);
			});
		}

		#endregion

		/// <summary>
		/// Forms the prefix of each log line in this module: with RoomId abc it yields [Room
		/// Module][abc], and without a room just [Room Module].
		/// </summary>
		public override string ToString() {
			string s = "[Room Module]";
			if (!String.IsNullOrEmpty (RoomId)) {
				s += string.Format ("[{0}]", RoomId);
			}
			return s; 
		}

	}
}
