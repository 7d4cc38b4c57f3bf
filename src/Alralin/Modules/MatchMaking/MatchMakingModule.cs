/*
 * Client side of matchmaking: queues, expands or cancels a search through server commands, and
 * reacts to server game events to carry a found match toward a started game. Setup must run first
 * so the game.created, game.accepted and game.noContest handlers are registered. A game.created
 * event replaces the single shared gameData; CPU games go straight to the game module, while other
 * games raise GameCreated and, when AcceptMatchRequest is true, send an accept. Accept events mark
 * Self or Opponent as accepted, and once both are, the game is initialised and GameAccepted is
 * raised. Friend and room games are ignored by every handler.
 */
using System;
using System.Collections.Generic;
using Dortario.MageSDK.MageClient;
using Dortario.MageSDK.Utils;
using Dortario.Utils.Logger;
using Newtonsoft.Json.Linq;
using Alralin.Modules.MatchMaking.Data;

namespace Alralin.Modules.MatchMaking
{
    public class MatchMakingModule : Module<MatchMakingModule>
    {
        // use with game settings bool to ignore incoming status changes when not expected
        public bool AcceptMatchRequest { get; set; }

        /// <summary>
        /// Every event here is raised with EventArgs.Empty and carries no match data.
        /// </summary>
        public event EventHandler GameCreated;
        public event EventHandler GameAccepted;
        public event EventHandler GameQueueError;

        public event EventHandler GameNoContest;
        public event EventHandler GameNoContestError;

        protected override string CommandPrefix
        {
            get { return "matchMaking"; }
        }

        /// <summary>
        /// Queue, RankedCPU, Expand and Cancel each send one of these names under the matchMaking
        /// prefix.
        /// </summary>
        protected override List<string> Commands
        {
            get
            {
                return new List<string>
                {
                    "cancel",
                    "expand",
                    "queue",
                    "rankedcpu",
                };
            }
        }

        /// <summary>
        /// The most recent game from game.created, read by the accept and no-contest handlers. It
        /// is null until the first such event and is overwritten by each later one, friend and room
        /// games included.
        /// </summary>
        private GameData gameData;

        public void Setup(Action<Exception> cb)
        {
            Log.Debug("[MatchMakingModule] Setup");
            Mage.EventManager.On("game.created", OnGameSet);
            Mage.EventManager.On("game.accepted", OnGameAccept);
            Mage.EventManager.On("game.noContest", OnNoContest);

            // The callback is called synchronously with null; registering the handlers reports no
            // failure.
            cb(null);
        }

        private void OnGameSet(object sender, JToken jToken)
        {
            // gameData is replaced before the type filter, so a friend or room game still becomes
            // the current game, and OnGameAccept then drops its events through the same filter.
            gameData = new GameData(jToken);

            if (gameData.Type == "friend" || gameData.Type == "room")
            {
                //We don't handle those game type on the client-side matchMakingModule
                return;
            }

            // CPU games skip GameCreated, the AcceptMatchRequest check and the accept request, and
            // are initialised at once.
            if (gameData.IsCpu)
            {
                Singleton<Game.GameModule>.Instance.InitGame(gameData);
                return;
            }

            GameCreated?.Invoke(this, EventArgs.Empty);

            Log.Info($"[MatchMakingModule] OnGameSet -> Ready {gameData}");

            // GameCreated has already fired by this point, so listeners learn of the game even
            // when the client does not accept it.
            if (!AcceptMatchRequest)
            {
                Log.Warning($"[MatchMakingModule] Ignore this game request, client not on the matchmaking screen");
                return;
            }

			// Nothing happens here on success; Self is marked accepted only when a game.accepted
			// event names its id.
			Singleton<Game.GameModule>.Instance.Accept(gameData.Id, acceptException => 
			{
				if (acceptException != null)
				{
					Log.Error("[MatchMakingModule] Accept Exception", acceptException);
					// OnGameQueueError raises GameQueueError with EventArgs.Empty, so subscribers
					// do not receive this exception.
					OnGameQueueError(acceptException);
				}
			});
		}

		private void OnGameQueueError(Exception error)
		{
            GameQueueError?.Invoke(this, EventArgs.Empty);
		}

		private void OnGameAccept(object sender, JToken data)
        {
            // Without a game from game.created there is no player to mark as accepted.
            if (gameData == null)
            {
                return;
            }

            // not managed here
            if (gameData.Type == "friend" || gameData.Type == "room")
            {
                return;
            }

            // Matching is by user id alone; unlike OnNoContest, no game id is compared.
            var userId = data["userId"].ToString();

            if (userId == gameData.Self.Id)
            {
                gameData.Self.Accept();
            }
            else if (userId == gameData.Opponent.Id)
            {
                gameData.Opponent.Accept();
            }
            else
            {
                // An id belonging to neither player is ignored without logging.
                return;
            }

            Log.Info("[MatchMakingModule] OnGameAccept", gameData);
            // if both are accepted we start initing the game
            if (gameData.Self.Accepted && gameData.Opponent.Accepted)
            {
                // Example: if the opponent's accept arrives first, only Opponent.Accepted is true
                // and nothing starts. The later event for Self makes both true, so InitGame runs
                // and then GameAccepted is raised.
                Singleton<Game.GameModule>.Instance.InitGame(gameData);

                GameAccepted?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Asks the game module to declare no contest for the current game with the given reason
        /// code, and does nothing when no game is held. Only a failure is reported here, through
        /// GameNoContestError; GameNoContest itself is raised only by OnNoContest.
        /// </summary>
        public void NoContest(int reason)
        {
            if (gameData == null)
            {
                return;
            }

			Singleton<Game.GameModule>.Instance.NoContest(gameData.Id, reason, noContestException => 
            {
				if (noContestException != null)
				{
					Log.Error("[MatchMakingModule] No Contest Exception", noContestException);
                    GameNoContestError?.Invoke(this, EventArgs.Empty);
				}
            });
        }

        private void OnNoContest(object sender, JToken data)
        {
            if (gameData == null)
            {
                return;
            }

            // Events for any other game id are dropped, as are events naming a user who is neither
            // Self nor Opponent.
            if (gameData.Id != data["gameId"].ToString())
            {
                return;
            }
            var userId = data["userId"].ToString();

            if (userId == gameData.Self.Id || userId == gameData.Opponent.Id)
            {
                Log.Info("[MatchMakingModule] OnNoContest", gameData);
                GameNoContest?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// When the server returns a result, it is converted to MatchingResult and passed together
        /// with the error, which may still be non-null. With no result, the callback gets null and
        /// the error.
        /// </summary>
        public void Queue(string type, int deckId ,Action<MatchingResult, Exception> cb)
        {
            var parameters = new JObject
            {
                {"type", new JValue(type)},
                {"deckId", new JValue(deckId)}
            };

            Log.Debug($"[MatchMakingModule] Command: queue({type}, {deckId}) > MatchMaking.queue");
            Command("queue", parameters, (error, result) =>
            {
                if (result != null)
                {
                    var matchingResult = result.ToObject<MatchingResult>();
                    cb(matchingResult, error);
                    return;
                }

                cb(null, error);
            });
        }

        /// <summary>
        /// Same result handling as Queue, but it sends the rankedcpu command with only a deck id
        /// and no type.
        /// </summary>
        public void RankedCPU(int deckId, Action<MatchingResult, Exception> cb)
        {
            var parameters = new JObject
            {
                {"deckId", new JValue(deckId)}
            };

            Log.Debug($"[MatchMakingModule] Command: rankedcpu({deckId}) > MatchMaking.queue");
            Command("rankedcpu", parameters, (error, result) =>
            {
                if (result != null)
                {
                    var matchingResult = result.ToObject<MatchingResult>();
                    cb(matchingResult, error);
                    return;
                }

                cb(null, error);
            });
        }

        /// <summary>
        /// groups must not be null, because the log line calls ToArray on it. Any result from the
        /// server is discarded, and only the error reaches the callback.
        /// </summary>
        public void Expand(string type, int deckId, List<string> groups, Action<Exception> cb)
        {
            var parameters = new JObject
            {
                {"type", new JValue(type)},
                {"deckId", new JValue(deckId)},
                {"groups", JToken.FromObject(groups)}
            };

            Log.Debug($"[MatchMakingModule] Command: expand({type}, {deckId}, {string.Join(",", groups.ToArray())}) > MatchMaking.expand");
            Command("expand", parameters, (error, result) =>
            {
                cb(error);
            });
        }

        public void Cancel(Action<Exception> cb)
        {
            Log.Debug("[MatchMakingModule] Command: cancel() > MatchMaking.cancel");
            // Sends an empty parameter object; as with Expand, only the error is passed on.
            Command("cancel", new JObject(), (error, result) =>
            {
                cb(error);
            });
        }
    }
}
