// Stands in for the game's server (MAGE back end): one in-process server holding every user's state,
// the static data topics read from GameServer/data/*.json, and the command handlers of the *Commands.cs files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class ServerException : Exception
	{
		public ServerException(string code) : base(code) { }
		internal ServerException(string code, Exception inner) : base(code, inner) { }
		public string Code { get { return Message; } }
	}

	public partial class Server
	{
		static Server instance;
		static readonly object sync = new object();

		public static Server Instance
		{
			get { lock (sync) { if (instance == null) instance = new Server(); return instance; } }
		}

		/// <summary>Fresh state: no users, games, rooms.</summary>
		public static void Reset()
		{
			lock (sync) { instance = new Server(); }
		}

		readonly Dictionary<string, Func<Connection, JObject, JToken>> commands = new Dictionary<string, Func<Connection, JObject, JToken>>();
		readonly List<Connection> connections = new List<Connection>();
		// Read once per process; no command changes it.
		static Dictionary<string, JToken> staticData;
		// userId -> topic name -> value; "_private" holds the password and sign-in keys.
		readonly Dictionary<string, JObject> users = new Dictionary<string, JObject>();
		readonly Random random = new Random(1);
		long nextId = 1;

		/// <summary>The server's settings (data/server.json), this server's own copy: a test may switch
		/// "maintenance" on; Reset switches it back.</summary>
		public JObject Settings { get; private set; }

		Server()
		{
			LoadStaticData();
			Settings = (JObject)(Static("server") ?? new JObject()).DeepClone();
			AddUserCommands();
			AddStaticDataCommands();
			AddDeckCommands();
			AddMissionCommands();
			AddPackCommands();
			AddCardCommands();
			AddTutorialCommands();
			AddRankingCommands();
			AddShopCommands();
			AddGameCommands();
			AddMatchMakingCommands();
			AddFriendCommands();
			AddRoomCommands();
		}

		public Connection Connect()
		{
			lock (sync)
			{
				var connection = new Connection(this);
				connections.Add(connection);
				return connection;
			}
		}

		void On(string command, Func<Connection, JObject, JToken> handler)
		{
			commands[command] = handler;
		}

		internal JToken Call(Connection connection, string command, JObject parameters)
		{
			Func<Connection, JObject, JToken> handler;
			List<Action> raised;
			JToken result;
			lock (sync)
			{
				CheckMaintenance();
				if (!commands.TryGetValue(command, out handler))
					throw new ServerException("unknownCommand");
				pending = new List<Action>();
				try
				{
					result = handler(connection, parameters ?? new JObject());
				}
				catch (ServerException)
				{
					throw;
				}
				catch (Exception e)
				{
					// Parameters of the wrong shape end the command as a refusal, as a server would answer.
					throw new ServerException("invalidParameters", e);
				}
				finally
				{
					raised = pending;
					pending = null;
				}
			}
			// Events are raised once the state change is complete, outside the lock.
			foreach (var raise in raised)
				raise();
			return result == null ? null : result.DeepClone();
		}

		/// <summary>In maintenance the server refuses a client's setup and every command.</summary>
		internal void CheckMaintenance()
		{
			if ((bool?)Settings["maintenance"] == true)
				throw new ServerException("maintenance");
		}

		internal JToken Get(Connection connection, string topic, JObject index)
		{
			lock (sync)
			{
				JToken value = ReadTopic(connection, topic, index ?? new JObject());
				return value == null ? null : value.DeepClone();
			}
		}

		JToken ReadTopic(Connection connection, string topic, JObject index)
		{
			switch (topic)
			{
				case "apRankingHistories":
					return new JArray(EndedSeasons());
				case "apRankingHistory":
					return apRankingHistory[Str(index, "rankingId") ?? ""];
				case "game":
					JObject game;
					return games.TryGetValue(Str(index, "gameId") ?? "", out game) ? game["public"] : null;
			}
			string userId = Str(index, "userId") ?? connection.ActorId;
			JObject user;
			if (userId == null || topic.StartsWith("_") || !users.TryGetValue(userId, out user))
				return null;
			return user[topic];
		}

		// ---- events ----

		List<Action> pending;

		/// <summary>Raises an event on every connection signed in as userId (after the command ends).</summary>
		void Emit(string userId, string name, JToken data)
		{
			foreach (var connection in connections.Where(c => c.ActorId == userId).ToList())
				Emit(connection, name, data);
		}

		void Emit(Connection connection, string name, JToken data)
		{
			JToken copy = data == null ? null : data.DeepClone();
			if (pending != null)
				pending.Add(() => connection.Raise(name, copy));
			else
				connection.Raise(name, copy);
		}

		// ---- helpers ----

		static string Str(JToken obj, string key)
		{
			JToken value = obj == null ? null : obj[key];
			return value == null || value.Type == JTokenType.Null ? null : value.ToString();
		}

		static int Int(JToken obj, string key, int fallback = 0)
		{
			JToken value = obj == null ? null : obj[key];
			if (value == null || value.Type == JTokenType.Null)
				return fallback;
			int result;
			return int.TryParse(value.ToString(), out result) ? result : fallback;
		}

		string NewId()
		{
			return (nextId++).ToString();
		}

		static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		/// <summary>The signed-in user's state; a command before user.login is refused.</summary>
		JObject Me(Connection connection)
		{
			JObject user;
			if (connection.ActorId == null || !users.TryGetValue(connection.ActorId, out user))
				throw new ServerException("auth");
			return user;
		}

		JObject User(string userId)
		{
			JObject user;
			if (userId == null || !users.TryGetValue(userId, out user))
				throw new ServerException("userNotFound");
			return user;
		}

		static string UserId(JObject user)
		{
			return (string)user["user"]["userId"];
		}

		static void LoadStaticData()
		{
			if (staticData != null)
				return;
			var data = new Dictionary<string, JToken>();
			string dir = Path.Combine(AppContext.BaseDirectory, "GameServer", "data");
			if (Directory.Exists(dir))
				foreach (string file in Directory.GetFiles(dir, "*.json"))
					data[Path.GetFileNameWithoutExtension(file)] = JToken.Parse(File.ReadAllText(file));
			staticData = data;
		}

		/// <summary>A static topic by name; "cards-text_en" falls back to "cards-text".</summary>
		JToken Static(string topic)
		{
			JToken data;
			if (staticData.TryGetValue(topic, out data))
				return data;
			int cut = topic.LastIndexOf('_');
			if (cut > 0 && staticData.TryGetValue(topic.Substring(0, cut), out data))
				return data;
			return null;
		}
	}
}
