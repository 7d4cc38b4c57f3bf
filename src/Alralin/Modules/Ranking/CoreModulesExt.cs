/*
 * Client-side wrappers that turn ranking and replay server commands into typed callback results.
 * RankingModule sends ranking queries through the base Command call under the "ranking" prefix and
 * converts each JSON reply into ranking lists. It reads archived season history through
 * Mage.Archivist. Setup must run first: the archived AP ranking ids it loads after a session is
 * set decide which ids GetApRankingHistory actually queries. ReplayData and the small replay
 * classes map server JSON into replay objects, and ReplayModule fetches a replay or the ranking
 * replay list and builds them.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Dortario.MageSDK.MageClient;
using Alralin.Modules.Ranking.Data;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.MatchMaking.Data;
using Dortario.Utils.ExtensionMethods;
using Alralin.Modules.Replay.Data;
using Logger = Dortario.Utils.Logger;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Ranking
{
    /// <summary>
    /// Holds the module state and the list of archived AP ranking ids; both are filled
    /// asynchronously after Setup, so State reads Ready only once ApRankingIds has been loaded.
    /// </summary>
    public class RankingModule : Module<RankingModule> {

		/*
		 * PRIVATES *
		 */
		private ModuleState	state;
		

		/*
		 * CONSTRUCTORS *
		 */
		public RankingModule()
			: base ()
		{

		}


		/*
		 * GETTER/SETTER *
		 */
		protected override string						CommandPrefix { get { return "ranking"; } }
		/// <summary>
		/// Command names this module exposes under the "ranking" prefix; a new list is built on
		/// each read.
		/// </summary>
		protected override List<string>					Commands {
			get {
				return new List<string>() {
					"getFriendsRanking",
					"getRankingByRange",
					"getSeasonRewards",
				};
			}
		}
		/// <summary>
		/// Moves from Waiting to Session when a session is set, then to Ready once the history ids
		/// arrive; it stays at Session if that load fails.
		/// </summary>
		public ModuleState								State { get { return this.state; } }
		/// <summary>
		/// Empty until the history id request succeeds, so until then GetApRankingHistory answers
		/// every id with an empty list and sends nothing.
		/// </summary>
		public List<string>								ApRankingIds { get; private set; }
			
		/*
		 * PUBLIC METHODS *
		 */
		public void		Setup(Action<Exception> callback) {
			// Set to an empty list before any session exists, so the Contains check in
			// GetApRankingHistory has a list to search from the start.
			ApRankingIds = new List<string>();

			this.state = ModuleState.Waiting;
			// The handler reloads the history ids when a session is set; until that load finishes,
			// State reads Session.
			Mage.EventManager.On("session.set", (object sender, JToken session) => { 
				this.state = ModuleState.Session;

				GetApRankingHistoryIds((historyIds, historyError) => {

					// On failure the error is only logged: State stays Session and ApRankingIds
					// keeps its previous contents.
					if (historyError != null) {
						Logger.Log.Error(historyError);
						return;
					}

					ApRankingIds = historyIds;
					this.state = ModuleState.Ready;
				});
			});
			// The callback fires right away with no error, before any session exists, so success
			// here means only that the handler is registered.
			callback(null);
		}



		/// <summary>
		/// Fetches one page of the AP ranking, passing offset and limit to the server unchanged. A
		/// null or empty reply gives an empty list, and a reply that fails to deserialize as
		/// PlayerRanking entries is passed on as the error.
		/// </summary>
		public void GetApRanking(int offset, int limit, Action<List<IPlayerRanking>, Exception> callback) {
			GetRanking("ap", offset, limit, (error, json)=>{
				if (error != null) {
					callback(null, error);
					return;
				}

				List<IPlayerRanking> ranking = new List<IPlayerRanking>();
				try {
					ranking = json.IsNullOrEmpty() ? ranking : new List<IPlayerRanking>(json.ToObject<List<PlayerRanking>>().ToArray());
				} catch(Exception e) {
					callback(null, e);
					return;
				}

				callback(ranking, null);

			});
		}


		/// <summary>
		/// Same flow as GetApRanking with the "card" type, deserializing into CardRanking entries.
		/// </summary>
		public void	GetCardRanking(int offset, int limit, Action<List<ICardRanking>, Exception> callback) {
			GetRanking("card", offset, limit, (error, json)=>{
				if (error != null) {
					callback(null, error);
					return;
				}

				List<ICardRanking> ranking = new List<ICardRanking>();
				try {
					ranking = json.IsNullOrEmpty() ? ranking : new List<ICardRanking>(json.ToObject<List<CardRanking>>().ToArray());
				} catch(Exception e) {
					callback(null, e);
					return;
				}

				callback(ranking, null);

			});
		}


		/// <summary>
		/// Same flow as GetApRanking with the "joker" type, deserializing into JokerRanking
		/// entries.
		/// </summary>
		public void	GetJokerRanking(int offset, int limit, Action<List<IJokerRanking>, Exception> callback) {
			GetRanking("joker", offset, limit, (error, json)=>{
				if (error != null) {
					callback(null, error);
					return;
				}

				List<IJokerRanking> ranking = new List<IJokerRanking>();
				try {
					ranking = json.IsNullOrEmpty() ? ranking : new List<IJokerRanking>(json.ToObject<List<JokerRanking>>().ToArray());
				} catch(Exception e) {
					callback(null, e);
					return;
				}

				callback(ranking, null);

			});
		}



		/// <summary>
		/// Same flow as GetApRanking with the "winLoss" type, deserializing into WinLossRanking
		/// entries.
		/// </summary>
		public void	GetWinLossRanking(int offset, int limit, Action<List<IWinLossRanking>, Exception> callback) {
			GetRanking("winLoss", offset, limit, (error, json)=>{
				if (error != null) {
					callback(null, error);
					return;
				}

				List<IWinLossRanking> ranking = new List<IWinLossRanking>();
				try {
					ranking = json.IsNullOrEmpty() ? ranking : new List<IWinLossRanking>(json.ToObject<List<WinLossRanking>>().ToArray());
				} catch(Exception e) {
					callback(null, e);
					return;
				}

				callback(ranking, null);

			});
		}


		/// <summary>
		/// Friend ranking for the "ap" type; the parsing and error handling happen in
		/// GetFriendsRanking.
		/// </summary>
		public void	GetFriendsApRanking(Action<List<IPlayerRanking>, Exception> callback) {
			GetFriendsRanking("ap", callback);
		}

		/// <summary>
		/// Single-id form of the batch overload. The lookup cannot miss on success, because the
		/// batch call adds an entry, possibly empty, for every requested id before calling back.
		/// </summary>
		public void	GetApRankingHistory(string rankingId, Action<List<IPlayerRanking>, Exception> callback) {
			GetApRankingHistory(new List<string>() { rankingId }, (rankings, error) => {

				if (error != null) {
					callback(null, error);
					return;
				}

				callback(rankings[rankingId], null);

			});
		}

		/// <summary>
		/// Returns one list per requested id. Ids not in ApRankingIds get an empty list locally and
		/// are never sent; the rest go to the archive in one batch. Example: with ApRankingIds [s1,
		/// s2] and a request for [s1, s3], only s1 is queried, and the dictionary gets s1 from the
		/// reply plus s3 as empty. Ids must be distinct, since a repeated id reaches Dictionary.Add
		/// twice and that throws.
		/// </summary>
		public void	GetApRankingHistory(List<string> rankingIds, Action<Dictionary<string, List<IPlayerRanking>>, Exception> callback) {
			Logger.Log.Info(this + " GetApRankingHistory(" + String.Join(",", rankingIds.ToArray()) + ")");

			// Copies the list so the Remove calls below do not change the caller's list.
			rankingIds = new List<string>(rankingIds);
			Dictionary<string, List<IPlayerRanking>> rankings = new Dictionary<string, List<IPlayerRanking>>();


			// Iterates a second copy because removing from the list being enumerated would make
			// the foreach throw.
			foreach (string rankingId in new List<string>(rankingIds)) {
				if (!ApRankingIds.Contains(rankingId)) {
					rankingIds.Remove(rankingId);
					Logger.Log.Info(this + " is not generated yet for id: " + rankingId + ", don't query it");
					rankings.Add(rankingId, new List<IPlayerRanking>());
				}
			}

			// Every id was filtered out, so the archive is not called.
			if (rankingIds.Count == 0) {
				callback(rankings, null);
				return;
			}

			GetRankingHistory("apRankingHistory", rankingIds, (result, error) => {

				if (error != null) {
					callback(null, error);
					return;
				}

				// Only the queried ids are read from the reply; a missing entry or a missing
				// "list" field gives an empty list for that id.
				foreach(string rankingId in rankingIds) {
					List<IPlayerRanking> ranking = new List<IPlayerRanking>();
					if (result != null && result[rankingId] != null && result[rankingId]["list"] != null) {
						JToken json = result[rankingId]["list"];
						ranking = new List<IPlayerRanking>(json.ToObject<List<PlayerRanking>>().ToArray());
					}
					rankings.Add(rankingId, ranking);
				}

				callback(rankings, null);

			});
		}



		/*
		 * SDK *
		 */
		private void	GetRanking(string type, int offset, int limit, Action<Exception, JToken> callback) {
			
			// Builds the range query, so type "ap", offset 0 and limit 20 become
			// {"type":"ap","offset":0,"limit":20}. It is sent as getRankingByRange, and the raw
			// error and reply are passed to the caller untouched.
			JObject query = new JObject {
				{ "type", new JValue(type) },
				{ "offset", new JValue(offset) },
				{ "limit", new JValue(limit) }
			};

			Logger.Log.Info(this + " Command: GetRanking("+ query +")");
			Command("getRankingByRange", query, callback);
		}

		private void	GetFriendsRanking(string type, Action<List<IPlayerRanking>, Exception> callback) {
			// Sends only the type. The reply is parsed as in GetApRanking: a null or empty reply
			// gives an empty list, and a deserialization failure is reported as the error.
			JObject query = new JObject {
				{ "type", new JValue(type) }
			};

			Logger.Log.Info(this + " Command: GetFriendsRanking("+ query +")");
			Command("getFriendsRanking", query, (error, json) => {

				Logger.Log.Debug(this + " Command: GetFriendsRanking() -> '"+ json +"':'"+ error +"'");
				if (error != null) {
					callback(null, error);
					return;
				}

				List<IPlayerRanking> ranking = new List<IPlayerRanking>();
				try {
					ranking = json.IsNullOrEmpty() ? ranking : new List<IPlayerRanking>(json.ToObject<List<PlayerRanking>>().ToArray());
				} catch(Exception e) {
					callback(null, e);
					return;
				}

				callback(ranking, null);

			});
		}

		private void	GetRankingHistory(string topicId, List<string> seasonIds, Action<JToken, Exception> callback) {

			// Builds one archive entry per season id, keyed by that id, so the caller can read
			// each result back under the same key; topic apRankingHistory with id s1 yields
			// {"s1":{"topic":"apRankingHistory","index":{"rankingId":"s1"}}}.
			JObject query = new JObject();
			foreach(string seasonId in seasonIds) {
				query.Add(seasonId, new JObject {
					{ "topic", new JValue(topicId) },
					{ "index", new JObject { { "rankingId", new JValue(seasonId) } } }
				});
			}

			Mage.Archivist.MGet(query, null, (error, results) => {
				// Swaps the arguments into the (result, error) order the callers expect.
				callback(results, error);
			});

		}

		private void GetApRankingHistoryIds(Action<List<string>, Exception> callback) {
			GetRankingHistories("ap", callback);
		}

		private void GetRankingHistories(string prefix, Action<List<string>, Exception> callback)
		{
			// Reads the archived ranking id list from topic prefix plus "RankingHistories", e.g.
			// "apRankingHistories" for prefix "ap", using an empty index.
			Mage.Archivist.Get(prefix+"RankingHistories", new JObject(), null, (error, result) => {

				if (error != null) {
					callback(null, error);
					return;
				}
					
				// The reply is deserialized as a plain list of id strings.
				callback(result.ToObject<List<string>>(), null);
			});
		}

		

		/*
		 * OVERRIDES * 
		 */
		public override string ToString() {
			return "[RankingModule]";
		}
	}
}

namespace Alralin.Modules.Replay.Data
{
	/// <summary>
	/// Replay data.
	/// </summary>
	public class ReplayData : IReplay
	{
		/*
		 * PUBLIC INTERFACE
		 */

		public string					ClientVersion { get; private set; }
		public int						Rounds { get; private set; }
		
		public string					GameId { get; private set; }
		public string					GameType { get; private set; }
		public DateTime					Date { get; private set; }
		/// <summary>
		/// Not stored: derived from GameId through GameHelpers on every read.
		/// </summary>
		public int						Seed { get { return Game.GameHelpers.GameIdToSeed(GameId); }}

		public List<PlayerData>			Players { get; private set; }
		public List<Game.Results.GameResult>		Results { get; private set; }
		public List<ReplayHistory>		History { get; private set; }


		/*
		 * PUBLIC
		 */
		public ReplayData(
			JToken game, JToken history,
			string clientVersion, int rounds)
		{

			// Both parsers catch and log their own exceptions, so bad game or history JSON never
			// makes construction fail. Properties not reached before the failure keep their
			// default values.
			this.ParseGame(game);
			this.ParseHistory(history);
			this.ClientVersion = clientVersion;
			this.Rounds = rounds;
		}


		/*
		 * PRIVATE
		 */
		private void ParseGame(JToken game)
		{
			try
			{
				this.GameId = game["id"].ToObject<string>();
				this.GameType = game["type"].ToObject<string>();
				// createdAt is read as a double and turned into a DateTime by
				// ConvertFromUnixTimestamp.
				this.Date = DateTimeExtensions.ConvertFromUnixTimestamp(game["createdAt"].ToObject<double>());
				
				this.Players = game["players"].ToObject<List<PlayerData>>();

				// Results holds the first two players' result entries in player order. With fewer
				// than two players the index throws and is caught below, and Results keeps only
				// what was added before that.
				this.Results = new List<Game.Results.GameResult>();
				this.Results.Add(game["players"][0]["result"].ToObject<Game.Results.GameResult>());
				this.Results.Add(game["players"][1]["result"].ToObject<Game.Results.GameResult>());

			} catch (Exception pe)
			{
				Logger.Log.Error("Can't parse Replay Players : ", pe);
			}
		}

		private void ParseHistory(JToken history)
		{
			try
			{
				// History stays null if the array cannot be deserialized.
				this.History = history.ToObject< List<ReplayHistory> >();
			} catch (Exception pe)
			{
				Logger.Log.Error("Can't parse Replay History : ", pe);
			}
		}

		/// <summary>
		/// Returns the String into printable format.
		/// </summary>
		/// <returns>String of Replay Data</returns>
		public override string ToString()
		{
			return string.Format("[Replay Created:{0}, Type:{1}, Id:{2}, Players:{3}, Results:{4}, History:{5}]",
				Date, GameType, GameId, Players.Count, Results.Count, History.Count);
		}
	}
	

	/// <summary>
	/// Replay history.
	/// </summary>
	[Serializable]
	public class ReplayHistory
	{
		public ReplayHistory(float time, int code, string data)
		{
			this.Time = time;
			this.OpCode = code;
			this.RawData = data;
		}

		[JsonProperty( PropertyName = "time")]
		public float	Time { get; set; }

		[JsonProperty( PropertyName = "code")]
		public int		OpCode { get; set; }

		[JsonProperty( PropertyName = "data")]
		public string	RawData { get; set; }

		/// <summary>
		/// Parsed again from RawData on every read. Null or empty data gives null, and data that is
		/// not a JSON object makes JObject.Parse throw to the caller.
		/// </summary>
		public JObject	MessageData
		{
			get
			{
				if (string.IsNullOrEmpty(this.RawData)) return null;
				return JObject.Parse(this.RawData);
			}
		}


		/// <summary>
		/// Returns the String into printable format.
		/// </summary>
		/// <returns>String of History</returns>
		public override string ToString()
		{
			return string.Format("[History Time:{0}, Code:{1}, Data:{2}]", Time, OpCode, RawData);
		}
	}


	/// <summary>
	/// Replay meta for the Ranking.
	/// </summary>
	[Serializable]
	public class ReplayRankingMeta : IReplayMeta
	{
		public ReplayRankingMeta(
			string id, int pos, int rounds, string version,
			List<ReplayRankingPlayer> players)
		{
			this.ReplayId = id;
			this.RankPos = pos;
			this.Rounds = rounds;
			this.ClientVersion = version;
			this.Players = players;
		}

		/// <summary>
		/// JsonProperty lets Json.NET fill these properties through their private setters using the
		/// server's camelCase keys.
		/// </summary>
		[JsonProperty( PropertyName = "clientVersion")]
		public string						ClientVersion { get; private set; }

		[JsonProperty( PropertyName = "players")]
		public List<ReplayRankingPlayer>	Players { get; private set; }

		[JsonProperty( PropertyName = "rankPos")]
		public int							RankPos { get; private set; }
		
		[JsonProperty( PropertyName = "replayId")]
		public string						ReplayId { get; private set; }
		
		[JsonProperty( PropertyName = "rounds")]
		public int							Rounds { get; private set; }


		/// <summary>
		/// Returns the String into printable format.
		/// </summary>
		/// <returns>String of Meta</returns>
		public override string ToString()
		{
			return string.Format("[ReplayRanking Id:{0}, Rounds:{1}, Pos:{2}]",
				ReplayId, Rounds, RankPos);
		}
	}


	/// <summary>
	/// Replay player for the Replay Ranking.
	/// </summary>
	[Serializable]
	public class ReplayRankingPlayer
	{
		public ReplayRankingPlayer(
			string id, int avatar, string name, bool won, string dob,
			Dictionary<int, int> cards, List<int> golds)
		{
			this.Id = id;
			this.AvatarId = avatar;
			this.Name = name;
			this.IsWon = won;
			this.DobRank = dob;
			this.Cards = cards;
			this.GoldCards = golds;
		}

		/// <summary>
		/// The server's userId key maps to Id.
		/// </summary>
		[JsonProperty( PropertyName = "userId")]
		public string Id { get; private set; }

		[JsonProperty( PropertyName = "avatarId")]
		public int AvatarId { get; private set; }
		
		[JsonProperty( PropertyName = "name")]
		public string Name { get; private set; }
		
		[JsonProperty( PropertyName = "isWon")]
		public bool IsWon { get; private set; }

		[JsonProperty( PropertyName = "dobRank")]
		public string DobRank { get; private set; }
		
		[JsonProperty( PropertyName = "cards")]
		public Dictionary<int, int> Cards { get; private set; }
		
		[JsonProperty( PropertyName = "goldCards")]
		public List<int> GoldCards { get; private set; }
		

		/// <summary>
		/// Returns the String into printable format.
		/// </summary>
		/// <returns>String of Player</returns>
		public override string ToString()
		{
			return string.Format("[ReplayRankingPlayer Id:{0}, Name:{1}, Won:{2}, Rank:{3}, " +
					"Cards:{4}, Golds:{5}]",
				Id, Name, IsWon, DobRank, Cards.Count, GoldCards.Count);
		}
	}
}


namespace Alralin.Modules.Replay
{
	/// <summary>
	/// Replay module.
	/// </summary>
	public class ReplayModule : Module<ReplayModule>
	{
		/*
		 * CONSTRUCTORS *
		 */
		public ReplayModule() : base () { }


		/*
		 * GETTER/SETTER *
		 */
		protected override string				CommandPrefix { get { return "replay"; } }
		/// <summary>
		/// Command names this module exposes under the "replay" prefix.
		/// </summary>
		protected override List<string>			Commands {
			get {
				return new List<string>() {
					"getPlayer",
					"getRankingList",
					"getRankingReplay"
				};
			}
		}

	
		/*
		 * COMMANDS *
		 */

		/// <summary>
		/// Gathers last Player replay.
		/// </summary>
		/// <param name="userId">User id.</param>
		/// <param name="cb">Result Callback.</param>
		public void GetPlayer(string userId, Action<IReplay, Exception> cb)
        {
			// Asks for the latest replay of userId through the getPlayer command.
			JObject args = new JObject() {
				{ "userId", new JValue(userId) }
			};
			Logger.Log.Debug(string.Format("Remote Call > Replay.GetPlayer {0}, {1} ", userId, args));

            this.Command("getPlayer", args, (error, result) =>
            {
				if (error != null)
				{
					cb(null, error);
					return;
				}

				// A reply missing clientVersion or rounds throws while the constructor arguments
				// are built, and that exception becomes the error with a null replay. Bad game or
				// history data does not reach this catch, because ReplayData logs those failures
				// itself.
				IReplay replay = null;
				try
				{
					replay = new ReplayData(
						result["game"], result["history"],
						result["clientVersion"].ToString(), result["rounds"].ToObject<int>());
				} catch (Exception e) { error = e; }

				cb(replay, error);
            });
        }


		/// <summary>
		/// Gathers the list of Ranking replays.
		/// </summary>
		/// <param name="cb">Result Callback.</param>
		public void GetRankingList(Action<List<IReplayMeta>, Exception> cb)
		{
			            this.Command("getRankingList", new JObject(), (error, result) =>
            {
				if (error != null)
				{
					cb(null, error);
					return;
				}

				// The reply is read as an array of ReplayRankingMeta and returned through the
				// IReplayMeta interface.
				List<IReplayMeta> replays = new List<IReplayMeta>(
					result.ToObject<List<ReplayRankingMeta>>().ToArray());

				cb(replays, null);
            });
        }


		/// <summary>
		/// Gathers the Ranking Replay from its id.
		/// </summary>
		/// <param name="replayId">Replay id.</param>
		/// <param name="cb">Result Callback.</param>
		public void GetRankingReplay(string replayId, Action<IReplay, Exception> cb)
        {
			// Same reply handling as GetPlayer, keyed by replay id instead of user id.
			JObject args = new JObject() {
				{ "replayId", new JValue(replayId) }
			};
						
            this.Command("getRankingReplay", args, (error, result) =>
            {
				if (error != null)
				{
					cb(null, error);
					return;
				}

				IReplay replay = null;
				try
				{
					replay = new ReplayData(
						result["game"], result["history"],
						result["clientVersion"].ToString(), result["rounds"].ToObject<int>());
				} catch (Exception e) { error = e; }

				cb(replay, error);
            });
        }
    }
}
