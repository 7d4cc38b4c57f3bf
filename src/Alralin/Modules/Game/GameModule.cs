/*
 * Client side of the server's "game" commands, sent through the base module's Command with the
 * "game" prefix. InitGame sets the current game and CleanupCurrentGame clears it. While a game is
 * set, the methods registered by RegisterMessageStream accept game.message, ping and pong events
 * only if their gameId matches, and raise this module's events. Incoming pings are answered with a
 * pong. ConfirmResult turns the server's reply into GameResult, including any reward.
 */
using System;
using System.Collections.Generic;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Game.Network;
using Alralin.Modules.Game.Results;
using Alralin.Modules.MatchMaking.Data;
using Alralin.Modules.Replay.Data;
using Alralin.Modules.Reward.Data;
using General;
using Newtonsoft.Json.Linq;
using Dortario.MageSDK.MageClient;
using Dortario.Utils.Logger;
using UnityEngine;

namespace Alralin.Modules.Game
{
	public class GameModule : Module<GameModule>
	{
		/// <summary>
		/// Set by InitGame and cleared by CleanupCurrentGame; while it is null, stream events are
		/// ignored and SendMessage, Ping and Pong fail through their callbacks.
		/// </summary>
		private GameData currentGame;

		/// <summary>
		/// Raised only for game.message events whose gameId matches the current game, carrying the
		/// payload under "message" converted to GameMessage.
		/// </summary>
		public EventHandler<GameMessageReceived> MessageReceived;
		public EventHandler PongReceived;
		public EventHandler PingReceived;
		public GameData CurrentGame {
			get { return this.currentGame; }
		}
		/// <summary>
		/// Filled by ParseResult when confirmResult returns a non-null result; otherwise it keeps
		/// its previous value.
		/// </summary>
		public GameResult GameResult { get; private set; }

		protected override string CommandPrefix {
			get { return "game"; }
		}

		protected override List<string> Commands {
			get {
				return new List<string> {
					"accept",
					"confirmResult",
					"forfeit",
					"sendMessage",
					"ping",
					"pong",
					"startCpuGame",
					"submitScores",
					"noContest"
				};
			}
		}
		/// <summary>
		/// Returns true only when a game is set and the message's gameId, as a string, equals the
		/// current game's Id; an exception while reading the token is logged and counts as a
		/// mismatch.
		/// </summary>
		private bool CheckGameId(JToken message) 
		{
			if (this.currentGame == null )
			{
				return false;
			}

			if (message == null )
			{
				return false;
			}
			try
			{
				var jobj = message["gameId"];
				if (jobj == null)
				{
					return false;
				}
				var isValidGameId = this.currentGame.Id == jobj.ToString();
				return isValidGameId;
			}
			catch (Exception exception)
			{
				Debug.LogError(exception.Message);
				return false;
			}


		}
		/// <summary>
		/// Only stores the game; the stream handlers are attached separately by
		/// RegisterMessageStream.
		/// </summary>
		public void InitGame(GameData game) {
			Log.Info(string.Format("Game is initialized: {0}", game) );
			this.currentGame = game;
		}

		public void CleanupCurrentGame() {
			if (this.currentGame == null) {
				return;
			}

			// Runs before currentGame is set to null because the cache key needs the game's id.
			Mage.Archivist.DeleteCacheItem("game", new JObject {
				{ "gameId", new JValue(this.currentGame.Id) }
			});

			// For CPU games the stream handlers are left attached.
			if ( !this.currentGame.IsCpu ) {
				this.DeregisterMessageStream();
			}

			this.currentGame = null;
		}
		#region StreamEventHandlers

		public void RegisterMessageStream() {
			// Handlers are subscribed as method groups, so DeregisterMessageStream can pass the
			// same methods to Off.
			Mage.EventManager.On("game.message", this.ReceiveMessage);
			Mage.EventManager.On("ping", this.ReceivedPing);
			Mage.EventManager.On("pong", this.ReceivedPong);
		}

		public void DeregisterMessageStream() {
			Mage.EventManager.Off("game.message", this.ReceiveMessage);
			Mage.EventManager.Off("ping", this.ReceivedPing);
			Mage.EventManager.Off("pong", this.ReceivedPong);
		}

		private void ReceiveMessage(object sender, JToken message) {
			Log.Debug("Received Message by Game Manager", message);
			if (this.currentGame == null ) {
				Log.Debug("Received Message but not in a game");
				return;
			}

			if (!this.CheckGameId(message ) ) {
				return;
			}

			if (this.MessageReceived != null) {
				this.MessageReceived(sender, new GameMessageReceived(message["message"].ToObject<GameMessage>()));
			}
		}

		private void ReceivedPing(object sender, JToken message) {
			Log.Debug("Event Received: Ping");
			if (this.currentGame == null ) {
				Log.Debug("Received Ping but not in a game");
				return;
			}

			if (!this.CheckGameId(message ) ) {
				return;
			}

			Log.Debug("Sending Pong...");
			// The pong's outcome is only logged, and PingReceived is raised whether or not the
			// pong succeeds.
			this.Pong((exception) => {
				if (exception != null ) {
					Log.Debug("Error sending Pong: " + exception.Message);
				}
			});

			if (this.PingReceived != null ) {
				PingReceived( this, EventArgs.Empty );
			}
		}

		private void ReceivedPong(object sender, JToken message) {
			Log.Debug("Received Pong");
			if (this.currentGame == null ) {
				Log.Debug("Received Pong but not in a game");
				return;
			}

			if (!this.CheckGameId(message ) ) {
				return;
			}

			if (this.PongReceived != null ) {
				PongReceived (this, EventArgs.Empty );
			}

		}
		#endregion

		#region Commands

		/// <summary>
		/// Wraps the message, serialized with JObject.FromObject, together with the current gameId;
		/// with no current game the callback gets a plain Exception and nothing is sent.
		/// </summary>
		public void SendMessage <T>(T message, Action<Exception> cb) {
			if (this.currentGame == null) {
				ForceLog.LogError("SendMessage : CurrentGame is null : {0}", message);
				cb (new Exception());
				return;
			}
			Log.Debug(string.Format("Remote Call: Send Message({0}, {1}) > Game.SendMessage", this.currentGame.Id, message));

			JObject parameters = new JObject {
				{ "gameId", this.currentGame.Id },
				{ "message", JObject.FromObject(message) }
			};

			this.Command("sendMessage", parameters, (error, result) => {
				cb(error);
			});
		}

		public void Ping(Action<Exception> cb) {
			if (this.currentGame == null ) {
				ForceLog.LogError("Ping : CurrentGame is null");
				cb (new Exception());
				return;
			}
			Log.Debug(string.Format("Remote Call: Ping(GameId:{0}) > Game.Ping", this.currentGame.Id));
			JObject parameters = new JObject {
				{ "gameId", this.currentGame.Id }
			};


			this.Command("ping",parameters, (error, result) => {
				cb(error);
			});
		}

		/// <summary>
		/// Called only from ReceivedPing, to answer an incoming ping.
		/// </summary>
		private void Pong(Action<Exception> cb) {
			if (this.currentGame == null ) {
				ForceLog.LogError("Pong : CurrentGame is null");
				cb (new Exception());
				return;
			}
			Log.Debug(string.Format("Remote Call: Pong(GameId:{0}) > Game.Pong", this.currentGame.Id));
			JObject parameters = new JObject {
				{ "gameId", this.currentGame.Id }
			};


			this.Command("pong",parameters, (error, result) => {
				cb(error);
			});
		}
		/// <summary>
		/// Sends the client's version, replay history, round count and both win flags: me becomes
		/// iWon and op becomes opponentWon. It reads currentGame.Id without a null check, so a
		/// current game must be set first.
		/// </summary>
		public void ConfirmResult(bool me, bool op, List<ReplayHistory> history, int rounds, Action<Exception> cb) {

			JObject parameters = new JObject {
                
				{ "gameId", new JValue(this.currentGame.Id) },
				{ "clientGameData", new JObject {
					{ "clientVersion", new JValue(AppVersion.BattleVersion) },
					{ "history", JArray.FromObject(history) },
					{ "rounds", new JValue( rounds ) },
                    {"iWon" , new JValue(me) },
                    {"opponentWon" , new JValue(op) }
				}}
			};

			Log.Info(string.Format("Remote Call: Confirm Result({0}, {1}) > Game.ConfirmResult", this.currentGame.Id, parameters));

			Command("confirmResult", parameters, (error, result) => {
				if (error != null) {
					cb (error);
					return;
				}

			 	// A successful call with a null result still reports success but leaves GameResult
			 	// unchanged.
			 	if (result != null) {
					ParseResult(result);
				}
                cb(null);
			});
		}

		/// <summary>
		/// Takes the game id as a parameter and does not read currentGame.
		/// </summary>
		public void SendScore(string gameId, string gameType, IGameScore gameScore, Action<Exception> callback) {
			// Rejects a null or empty rank or a negative score before any call; a score of 0 is
			// allowed.
			if (string.IsNullOrEmpty(gameScore.Rank) || gameScore.Score < 0) {
				callback(new Exception("Can't send empty score"));
				return;
			}

			// Compares without regard to case, so "Rank" or "RANK" is sent as "ranked"; other game
			// types are sent unchanged.
			if (gameType.ToLowerInvariant() == "rank") {
				gameType = "ranked";
			}

			JObject parameters = new JObject {
				{ "gameId", new JValue(gameId) },
				{ "scoresData", new JObject {
					{ "gameType", new JValue(gameType) },
					{ "score", new JValue(gameScore.Score) },
					{ "grade", new JValue(gameScore.Rank) }
				}}
			};

			Log.Info("Remote Call: SubmitScores()", parameters);

			this.Command("submitScores", parameters, (error, result) => {
				if (error != null) {
					callback(error);
					return;
				}

				callback(null);
			});
		}
		/// <summary>
		/// Converts the whole result into GameResult, then separately converts the "reward"
		/// property to MageReward. A failed reward conversion is only logged, and Reward keeps
		/// whatever the first conversion produced.
		/// </summary>
		private void ParseResult(JToken result) {

			GameResult = result.ToObject<GameResult>();
			Log.Debug("Result Set", GameResult);
			var jobject = result as JObject;
			if (jobject == null ) return;
			var rewardProperty = jobject.Property("reward");
			if (rewardProperty == null ) return;
			var rewardToken = rewardProperty.Value;
			if (rewardToken != null ) {
				try {
					GameResult.Reward = rewardToken.ToObject<MageReward>();
				} catch {
					Log.Debug("reward cast error");
				}
					
			} else {
				Log.Debug("No reward object");
			}
		}

		/// <summary>
		/// Sends only the deck id and does not touch currentGame.
		/// </summary>
		public void StartCpuGame(int deckId, Action<Exception> cb) {
			Log.Debug(string.Format("Remote Call: Start CPU Game > Game.startCpuGame"));

			JObject parameters = new JObject {
				{ "deckId", new JValue(deckId) }
			};

			this.Command("startCpuGame", parameters, (error, result) => {
				cb(error);
			});
		}

        /// <summary>
        /// Like NoContest and SendScore, this uses the given gameId instead of currentGame.
        /// </summary>
        public void Accept(string gameId , Action<Exception> cb)
        {
            var jObject = new JObject
            {
                {
                    "gameId", new JValue(gameId)
                }
            };
            Log.Debug(string.Format("[GameModule] Command: accept({0}) > GameModule.accept", gameId), null);
			this.Command("accept",jObject,(e,r) => {
                cb(e);
            });
        }

		public void NoContest(string gameId, int reason, Action<Exception> callback) {
			JObject parameters = new JObject {
				{ "gameId", new JValue(gameId) },
				{ "reason", new JValue(reason) },
			};

			Log.Debug(string.Format("[GameModule] Command: noContest({0}, {1}) > GameModule.noContest", gameId, reason));

			this.Command("noContest", parameters, (error, result) => {
				callback(error);
			});
		}

		#endregion
	}
}
