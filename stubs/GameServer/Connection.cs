// Stands in for the game's server end of one client connection (a game install talking to MAGE).
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class Connection
	{
		readonly Server server;

		internal Connection(Server server)
		{
			this.server = server;
		}

		/// <summary>The logged-in user's id (null before user.login).</summary>
		public string ActorId { get; internal set; }

		/// <summary>Events to this client, raised synchronously when they happen.</summary>
		public event Action<string, JToken> EventReceived;

		/// <summary>The client's setup: refused while the server is in maintenance.</summary>
		public void Setup()
		{
			server.CheckMaintenance();
		}

		public JToken Call(string command, JObject parameters)
		{
			return server.Call(this, command, parameters);
		}

		public JToken Get(string topic, JObject index)
		{
			return server.Get(this, topic, index);
		}

		internal void Raise(string name, JToken data)
		{
			var handler = EventReceived;
			if (handler != null)
				handler(name, data);
		}
	}
}
