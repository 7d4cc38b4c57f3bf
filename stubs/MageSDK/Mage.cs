// Stand-in for the MAGE client SDK (Dortario.MageSDK.MageClient): the Mage client with its event
// manager, archivist, session and command center, and the Module<T> base of the game's modules.
// The client's setup, commands and archivist reads go in-process to the GameServer stand-in over one
// Connection; answers and events are queued and delivered on a later frame by the SDK's hidden driver
// behaviour, as a network would: a request is carried out on the next frame, its events and answer on
// the one after. A server in maintenance leaves setup and commands unanswered; the client tells so.
// Around the deliveries the archivist re-reads the tomes it handed out and updates them.
using System;
using System.Collections.Generic;
using Dortario.MageSDK.Tomes;
using Dortario.MageSDK.Utils;
using Dortario.Utils;
using Newtonsoft.Json.Linq;

namespace Dortario.MageSDK.MageClient
{
	public class Mage : Singleton<Mage>
	{
		private GameServer.Server m_Server;
		private GameServer.Connection m_Connection;
		private SdkDriver m_Driver;
		private enum Kind { Request, Event, Answer }

		private List<KeyValuePair<Action, Kind>> m_Queue = new List<KeyValuePair<Action, Kind>>();

		public EventManager EventManager { get; private set; }
		public Archivist Archivist { get; private set; }
		public Session Session { get; private set; }
		public CommandCenter CommandCenter { get; private set; }

		public Mage()
		{
			EventManager = new EventManager();
			Archivist = new Archivist(this);
			Session = new Session(this);
			CommandCenter = new CommandCenter(this);
		}

		/// <summary>The connection to the server stand-in; a new one when the server or the frame loop
		/// was reset (what was queued for the old world is dropped).</summary>
		internal GameServer.Connection Connection
		{
			get
			{
				EnsureDriver();
				if (m_Connection == null || m_Server != GameServer.Server.Instance)
				{
					m_Server = GameServer.Server.Instance;
					m_Connection = m_Server.Connect();
					GameServer.Connection connection = m_Connection;
					connection.EventReceived += (name, data) => Enqueue(() => Deliver(connection, name, data), Kind.Event);
					m_Queue.Clear();
					Archivist.Forget();
				}
				return m_Connection;
			}
		}

		private void EnsureDriver()
		{
			if (SdkDriver.IsCurrent(m_Driver)) return;
			if ((object)m_Driver != null)
			{
				// The frame loop was reset: start again with a new connection.
				m_Connection = null;
				m_Queue.Clear();
				Archivist.Forget();
			}
			m_Driver = SdkDriver.Get();
			m_Driver.Tick += Pump;
		}

		/// <summary>Queues a request, an event (delivered before the tome changes that follow it) or an
		/// answer (the tomes are brought up to date before it, as the changes travel with it).</summary>
		private void Enqueue(Action delivery, Kind kind)
		{
			EnsureDriver();
			m_Queue.Add(new KeyValuePair<Action, Kind>(delivery, kind));
		}

		/// <summary>Carries out a request on the next frame; the answer it makes comes a frame later.</summary>
		internal void Request(Func<Action> request)
		{
			Enqueue(() => Enqueue(request(), Kind.Answer), Kind.Request);
		}

		private void Deliver(GameServer.Connection connection, string name, JToken data)
		{
			if (connection != m_Connection) return;
			EventManager.Emit(name, data);
		}

		/// <summary>Runs on each frame: carries out and delivers what was queued before it.</summary>
		private void Pump()
		{
			if (m_Queue.Count == 0) return;
			List<KeyValuePair<Action, Kind>> batch = m_Queue;
			m_Queue = new List<KeyValuePair<Action, Kind>>();
			foreach (KeyValuePair<Action, Kind> delivery in batch)
			{
				if (delivery.Value == Kind.Answer) Refresh();
				try { delivery.Key(); }
				catch (Exception e) { UnityEngine.Debug.LogException(e); }
				if (delivery.Value != Kind.Request) Refresh();
			}
		}

		private void Refresh()
		{
			try { Archivist.Refresh(); }
			catch (Exception e) { UnityEngine.Debug.LogException(e); }
		}

		/// <summary>Raised when the server answers a request with maintenance; that request gets no answer.</summary>
		public event Action Maintenance;

		/// <summary>Raised when the server refuses a command for want of a session ("auth"), before its answer.</summary>
		public event Action SessionRefused;

		/// <summary>Sets the client up with the server; the callback comes on a later frame, unless the server is in maintenance.</summary>
		public void Setup(Action callback)
		{
			Send(connection => { connection.Setup(); return null; }, (error, result) => callback());
		}

		/// <summary>Sends a command; the server carries it out on the next frame.</summary>
		internal void Send(string command, JObject parameters, Action<Exception, JToken> callback)
		{
			Send(connection => connection.Call(command, parameters), callback);
		}

		private void Send(Func<GameServer.Connection, JToken> call, Action<Exception, JToken> callback)
		{
			Request(() =>
			{
				GameServer.Connection connection = Connection;
				Exception error = null;
				JToken result = null;
				try { result = call(connection); }
				catch (Exception e) { error = Archivist.Failed(e); }
				return () =>
				{
					if (connection != m_Connection) return;
					string refusal = error != null ? error.Message : null;
					if (refusal == "maintenance")
					{
						if (Maintenance != null) Maintenance();
						return;
					}
					if (refusal == "auth" && SessionRefused != null) SessionRefused();
					if (callback != null) callback(error, result);
				};
			});
		}
	}

	public class Session
	{
		private readonly Mage m_Mage;

		internal Session(Mage mage) { m_Mage = mage; }

		/// <summary>The logged-in user's id, or an empty string without a session.</summary>
		public string GetActorId()
		{
			return m_Mage.Connection.ActorId ?? string.Empty;
		}
	}

	public class CommandCenter
	{
		private readonly Mage m_Mage;

		internal CommandCenter(Mage mage) { m_Mage = mage; }

		/// <summary>Sends again the commands lost to a network error; in-process none are lost.</summary>
		public void Resend()
		{
		}
	}

	public class EventManager
	{
		private readonly Dictionary<string, List<Action<object, JToken>>> m_Handlers = new Dictionary<string, List<Action<object, JToken>>>();

		public void On(string name, Action<object, JToken> handler)
		{
			List<Action<object, JToken>> list;
			if (!m_Handlers.TryGetValue(name, out list)) m_Handlers[name] = list = new List<Action<object, JToken>>();
			list.Add(handler);
		}

		public void Off(string name, Action<object, JToken> handler)
		{
			List<Action<object, JToken>> list;
			if (m_Handlers.TryGetValue(name, out list)) list.Remove(handler);
		}

		internal void Emit(string name, JToken data)
		{
			List<Action<object, JToken>> list;
			if (!m_Handlers.TryGetValue(name, out list)) return;
			foreach (Action<object, JToken> handler in list.ToArray())
			{
				try { handler(this, data); }
				catch (Exception e) { UnityEngine.Debug.LogException(e); }
			}
		}
	}

	public class Archivist
	{
		private class Held
		{
			public string Topic;
			public JObject Index;
			public JToken Tome;
		}

		private readonly Mage m_Mage;
		private List<Held> m_Held = new List<Held>();

		internal Archivist(Mage mage) { m_Mage = mage; }

		internal void Forget() { m_Held = new List<Held>(); }

		private JToken Read(string topic, JObject index)
		{
			JToken value = m_Mage.Connection.Get(topic, index ?? new JObject());
			JToken tome = Tome.Conjure(value);
			if (tome != null) m_Held.Add(new Held { Topic = topic, Index = index != null ? (JObject)index.DeepClone() : new JObject(), Tome = tome });
			return tome;
		}

		public void Get(string topic, JObject index, JObject options, Action<Exception, JToken> callback)
		{
			m_Mage.Request(() =>
			{
				JToken tome = null;
				Exception error = null;
				try { tome = Read(topic, index); }
				catch (Exception e) { error = Failed(e); }
				return () => { if (callback != null) callback(error, tome); };
			});
		}

		internal static Exception Failed(Exception e)
		{
			GameServer.ServerException refused = e as GameServer.ServerException;
			if (refused != null) return new Exception(refused.Code);
			UnityEngine.Debug.LogException(e);
			return new Exception("server");
		}

		/// <summary>query: {alias: {topic, index}}; the answer holds a tome for each alias.</summary>
		public void MGet(JObject query, JObject options, Action<Exception, JToken> callback)
		{
			m_Mage.Request(() =>
			{
				JObject results = new JObject();
				Exception error = null;
				try
				{
					foreach (JProperty p in query.Properties())
					{
						results[p.Name] = Read((string)p.Value["topic"], p.Value["index"] as JObject);
					}
				}
				catch (Exception e) { error = Failed(e); results = null; }
				return () => { if (callback != null) callback(error, results); };
			});
		}

		public void DeleteCacheItem(string topic, JObject index)
		{
			m_Held.RemoveAll(h => h.Topic == topic && JToken.DeepEquals(h.Index, index ?? new JObject()));
		}

		public void ClearCache()
		{
			Forget();
		}

		/// <summary>Re-reads every held tome and updates those whose value changed.</summary>
		internal void Refresh()
		{
			GameServer.Connection connection = m_Mage.Connection;
			foreach (Held h in m_Held.ToArray())
			{
				JToken fresh = connection.Get(h.Topic, h.Index);
				if (fresh == null) continue;
				bool sameKind = (h.Tome is JObject && fresh is JObject) || (h.Tome is JArray && fresh is JArray) || (h.Tome is JValue && fresh is JValue);
				if (sameKind) Tome.Update(h.Tome, fresh);
			}
		}
	}

	/// <summary>Base of the game's modules: a singleton that sends "prefix.name" commands.</summary>
	public class Module<T> : Singleton<T> where T : class, new()
	{
		protected virtual string CommandPrefix { get { return typeof(T).Name; } }

		protected virtual List<string> Commands { get { return new List<string>(); } }

		protected Mage Mage { get { return Mage.Instance; } }

		protected EventManager EventManager { get { return Mage.Instance.EventManager; } }

		protected Archivist Archivist { get { return Mage.Instance.Archivist; } }

		protected void Command(string name, JObject parameters, Action<Exception, JToken> callback)
		{
			Mage.Instance.Send(CommandPrefix + "." + name, parameters, callback);
		}
	}
}
