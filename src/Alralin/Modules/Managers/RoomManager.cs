/*
 * Gives room operations and room events one shared entry point whose behaviour depends on the
 * source set by SetSource. Under Mage, every event subscription and every call is forwarded to
 * RoomModule, which holds the handlers and room state. This class never raises an event itself.
 * Under Mock, the methods call back at once with a null error or a default-constructed
 * RoomJoinedData, and RoomId and PlayerStatus return fixed fields. Every Mock event accessor
 * throws, so mock callers cannot subscribe. Any other source throws from every member.
 */
using System;
using Alralin.Modules.Data.Enums;
using Dortario.MageSDK.Utils;
using Alralin.Modules.Interfaces;
using Alralin.Modules.Room;
using Alralin.Modules.Room.Data;

namespace Alralin.Modules.Managers
{
	public class RoomManager : IRoomManager
	{
		/// <summary>
		/// Handlers are added to and removed from RoomModule.Instance directly, and the source
		/// checked is the one current at subscribe or unsubscribe time. Unsubscribe before
		/// switching to Mock: remove then throws, and the handler stays attached to RoomModule. The
		/// args type RoomJoinedData is the same one that Create and Join pass to their callbacks.
		/// </summary>
		public event EventHandler<RoomJoinedData> RoomJoin {
			add {
				switch (this.dataSource) {
					case DataSource.Mage: { RoomModule.Instance.RoomJoin += value; } break;
					case DataSource.Mock: { throw new Exception(this + " DataSource does not support this"); }
					default: { throw new Exception(this + " DataSource unknown"); }
				}
			}
			remove {
				switch (this.dataSource) {
					case DataSource.Mage: { RoomModule.Instance.RoomJoin -= value; } break;
					case DataSource.Mock: { throw new Exception(this + " DataSource does not support this"); }
					default: { throw new Exception(this + " DataSource unknown"); }
				}
			}
		}
		
		/// <summary>
		/// Carries RoomIdUserIdArgs, the same args type as RoomPing and RoomPong. Forwarding and
		/// Mock behaviour match RoomJoin.
		/// </summary>
		public event EventHandler<RoomIdUserIdArgs> RoomLeave {
			add {
				switch (this.dataSource) {
					case DataSource.Mage: { RoomModule.Instance.RoomLeave += value; } break;
					case DataSource.Mock: { throw new Exception(this + " DataSource does not support this"); }
					default: { throw new Exception(this + " DataSource unknown"); }
				}
			}
			remove {
				switch (this.dataSource) {
					case DataSource.Mage: { RoomModule.Instance.RoomLeave -= value; } break;
					case DataSource.Mock: { throw new Exception(this + " DataSource does not support this"); }
					default: { throw new Exception(this + " DataSource unknown"); }
				}
			}
		}

		/// <summary>
		/// Uses RoomIdArgs, like RoomKick, RoomSelectDeckId and RoomDeckSelectionCancel. Under
		/// Mock, both accessors throw before touching RoomModule.
		/// </summary>
		public event EventHandler<RoomIdArgs> RoomAllLeave {
			add {
				switch (this.dataSource) {
					case DataSource.Mage: { RoomModule.Instance.RoomAllLeave += value; } break;
					case DataSource.Mock: { throw new Exception(this + " DataSource does not support this"); }
					default: { throw new Exception(this + " DataSource unknown"); }
				}
			}
			remove {
				switch (this.dataSource) {
					case DataSource.Mage: { RoomModule.Instance.RoomAllLeave -= value; } break;
					case DataSource.Mock: { throw new Exception(this + " DataSource does not support this"); }
					default: { throw new Exception(this + " DataSource unknown"); }
				}
			}
		}

		/// <summary>
		/// Forwarded like the other events. The Kick method is a separate request path and reports
		/// through its own callback, not through this event.
		/// </summary>
		public event EventHandler<RoomIdArgs> RoomKick {
			add {
				switch (this.dataSource) {
					case DataSource.Mage: { RoomModule.Instance.RoomKick += value; } break;
					case DataSource.Mock: { throw new Exception(this + " DataSource does not support this"); }
					default: { throw new Exception(this + " DataSource unknown"); }
				}
			}
			remove {
				switch (this.dataSource) {
					case DataSource.Mage: { RoomModule.Instance.RoomKick -= value; } break;
					case DataSource.Mock: { throw new Exception(this + " DataSource does not support this"); }
					default: { throw new Exception(this + " DataSource unknown"); }
				}
			}
		}

		/// <summary>
		/// Subscriptions go to RoomModule. Under Mage, the PlayerStatus property also reads
		/// RoomModule, while under Mock it returns the fixed field.
		/// </summary>
		public event EventHandler<RoomPlayerStatusChangedArgs> RoomPlayerStatusChanged {
			add {
				switch (this.dataSource) {
					case DataSource.Mage: { RoomModule.Instance.RoomPlayerStatusChanged += value; } break;
					case DataSource.Mock: { throw new Exception(this + " DataSource does not support this"); }
					default: { throw new Exception(this + " DataSource unknown"); }
				}
			}
			remove {
				switch (this.dataSource) {
					case DataSource.Mage: { RoomModule.Instance.RoomPlayerStatusChanged -= value; } break;
					case DataSource.Mock: { throw new Exception(this + " DataSource does not support this"); }
					default: { throw new Exception(this + " DataSource unknown"); }
				}
			}
		}

		/// <summary>
		/// The only event carrying RoomStatsUpdate; its forwarding rules match the other events.
		/// </summary>
		public event EventHandler<RoomStatsUpdate> RoomStatsUpdated {
			add {
				switch (this.dataSource) {
					case DataSource.Mage: { RoomModule.Instance.RoomStatsUpdated += value; } break;
					case DataSource.Mock: { throw new Exception(this + " DataSource does not support this"); }
					default: { throw new Exception(this + " DataSource unknown"); }
				}
			}
			remove {
				switch (this.dataSource) {
					case DataSource.Mage: { RoomModule.Instance.RoomStatsUpdated -= value; } break;
					case DataSource.Mock: { throw new Exception(this + " DataSource does not support this"); }
					default: { throw new Exception(this + " DataSource unknown"); }
				}
			}
		}

		/// <summary>
		/// Under Mock, the Ping method reports success at once but reaches no handler, and
		/// subscribing here under Mock throws anyway.
		/// </summary>
		public event EventHandler<RoomIdUserIdArgs> RoomPing {
			add {
				switch (this.dataSource) {
					case DataSource.Mage: { RoomModule.Instance.RoomPing += value; } break;
					case DataSource.Mock: { throw new Exception(this + " DataSource does not support this"); }
					default: { throw new Exception(this + " DataSource unknown"); }
				}
			}
			remove {
				switch (this.dataSource) {
					case DataSource.Mage: { RoomModule.Instance.RoomPing -= value; } break;
					case DataSource.Mock: { throw new Exception(this + " DataSource does not support this"); }
					default: { throw new Exception(this + " DataSource unknown"); }
				}
			}
		}

		/// <summary>
		/// Same pattern as RoomPing. Mock Pong calls back with null, and nothing is delivered to
		/// this event.
		/// </summary>
		public event EventHandler<RoomIdUserIdArgs> RoomPong {
			add {
				switch (this.dataSource) {
					case DataSource.Mage: { RoomModule.Instance.RoomPong += value; } break;
					case DataSource.Mock: { throw new Exception(this + " DataSource does not support this"); }
					default: { throw new Exception(this + " DataSource unknown"); }
				}
			}
			remove {
				switch (this.dataSource) {
					case DataSource.Mage: { RoomModule.Instance.RoomPong -= value; } break;
					case DataSource.Mock: { throw new Exception(this + " DataSource does not support this"); }
					default: { throw new Exception(this + " DataSource unknown"); }
				}
			}
		}

		/// <summary>
		/// Shares its name with the SetDeckId method, but subscriptions only forward to
		/// RoomModule.RoomSelectDeckId.
		/// </summary>
		public event EventHandler<RoomIdArgs> RoomSelectDeckId {
			add {
				switch (this.dataSource) {
					case DataSource.Mage: { RoomModule.Instance.RoomSelectDeckId += value; } break;
					case DataSource.Mock: { throw new Exception(this + " DataSource does not support this"); }
					default: { throw new Exception(this + " DataSource unknown"); }
				}
			}
			remove {
				switch (this.dataSource) {
					case DataSource.Mage: { RoomModule.Instance.RoomSelectDeckId -= value; } break;
					case DataSource.Mock: { throw new Exception(this + " DataSource does not support this"); }
					default: { throw new Exception(this + " DataSource unknown"); }
				}
			}
		}

		/// <summary>
		/// Forwarded to RoomModule.RoomDeckSelectionCancel; it has no link here to the
		/// CancelDeckSelection method beyond the name.
		/// </summary>
		public event EventHandler<RoomIdArgs> RoomDeckSelectionCancel {
			add {
				switch (this.dataSource) {
					case DataSource.Mage: { RoomModule.Instance.RoomDeckSelectionCancel += value; } break;
					case DataSource.Mock: { throw new Exception(this + " DataSource does not support this"); }
					default: { throw new Exception(this + " DataSource unknown"); }
				}
			}
			remove {
				switch (this.dataSource) {
					case DataSource.Mage: { RoomModule.Instance.RoomDeckSelectionCancel -= value; } break;
					case DataSource.Mock: { throw new Exception(this + " DataSource does not support this"); }
					default: { throw new Exception(this + " DataSource unknown"); }
				}
			}
		}

		/// <summary>
		/// A plain EventHandler with no typed args, unlike the other room events.
		/// </summary>
		public event EventHandler RoomBattleStart {
			add {
				switch (this.dataSource) {
					case DataSource.Mage: { RoomModule.Instance.RoomBattleStart += value; } break;
					case DataSource.Mock: { throw new Exception(this + " DataSource does not support this"); }
					default: { throw new Exception(this + " DataSource unknown"); }
				}
			}
			remove {
				switch (this.dataSource) {
					case DataSource.Mage: { RoomModule.Instance.RoomBattleStart -= value; } break;
					case DataSource.Mock: { throw new Exception(this + " DataSource does not support this"); }
					default: { throw new Exception(this + " DataSource unknown"); }
				}
			}
		}


		/// <summary>
		/// The constructor is private; the instance exists only through Instance, which creates it
		/// on first read.
		/// </summary>
		RoomManager() { }
		
		private static RoomManager instance = null;
		
		public static RoomManager Instance
		{
			get
			{
				if(instance == null) {
					instance = new RoomManager();
				}
				return instance; 
			}
		}

		/// <summary>
		/// Read by every event accessor, property and method call. Until SetSource runs, it holds
		/// the enum's default value.
		/// </summary>
		private DataSource dataSource;
		/// <summary>
		/// Only RoomId reads this, under Mock. Nothing in this class changes it, and Create and
		/// Join under Mock return a RoomJoinedData built without it.
		/// </summary>
		private string mockRoomId = "123456";
		/// <summary>
		/// Starts true and is never changed here, so PlayerStatus under Mock stays true even after
		/// SetPlayerStatus.
		/// </summary>
		private bool mockPlayerStatus = true;

		public void SetSource(DataSource source) {
			this.dataSource = source;
		}


		public string RoomId {
			get {
				switch (this.dataSource) {
					case DataSource.Mage: { return RoomModule.Instance.RoomId; }
					case DataSource.Mock: { return mockRoomId; }
					default: { throw new Exception(this + " DataSource unknown"); }
				}
			}
		}
		
		public bool PlayerStatus {
			get {
				switch (this.dataSource) {
					case DataSource.Mage: { return RoomModule.Instance.PlayerStatus; }
					case DataSource.Mock: { return mockPlayerStatus; }
					default: { throw new Exception(this + " DataSource unknown"); }
				}
			}
		}

		public void Create(Action<RoomJoinedData, Exception> cb) {
			switch (this.dataSource) {
				case DataSource.Mage: { RoomModule.Instance.Create(cb); } break;
				// The Mock callback runs synchronously with a default-constructed RoomJoinedData
				// and no error.
				case DataSource.Mock: { cb(new RoomJoinedData(), null); } break;
				default: { throw new Exception(this + " DataSource unknown"); }
			}
		}

		public void Join(string roomId, Action<RoomJoinedData, Exception> cb) {
			switch (this.dataSource) {
				case DataSource.Mage: { RoomModule.Instance.Join(roomId, cb); } break;
				// roomId is not used on the Mock path.
				case DataSource.Mock: { cb(new RoomJoinedData(), null); } break;
				default: { throw new Exception(this + " DataSource unknown"); }
			}
		}

		public void Leave(string roomId, Action<Exception> cb) {
			switch (this.dataSource) {
				case DataSource.Mage: { RoomModule.Instance.Leave(roomId, cb); } break;
				// Every Mock method that takes Action<Exception> reports success by passing null
				// straight away.
				case DataSource.Mock: { cb(null); } break;
				default: { throw new Exception(this + " DataSource unknown"); }
			}
		}

		public void Ping(string roomId, Action<Exception> cb) {
			switch (this.dataSource) {
				case DataSource.Mage: { RoomModule.Instance.Ping(roomId, cb); } break;
				case DataSource.Mock: { cb(null); } break;
				default: { throw new Exception(this + " DataSource unknown"); }
			}
		}

		public void Pong(string roomId, string userId, Action<Exception> cb) {
			switch (this.dataSource) {
				case DataSource.Mage: { RoomModule.Instance.Pong(roomId, userId, cb); } break;
				case DataSource.Mock: { cb(null); } break;
				default: { throw new Exception(this + " DataSource unknown"); }
			}
		}

		public void SetDeckId(string roomId, int deckId, Action<Exception> cb) {
			switch (this.dataSource) {
				case DataSource.Mage: { RoomModule.Instance.SetDeckId(roomId, deckId, cb); } break;
				case DataSource.Mock: { cb(null); } break;
				default: { throw new Exception(this + " DataSource unknown"); }
			}
		}

		public void CancelDeckSelection(string roomId, Action<Exception> cb) {
			switch (this.dataSource) {
				case DataSource.Mage: { RoomModule.Instance.CancelDeckSelection(roomId, cb); } break;
				case DataSource.Mock: { cb(null); } break;
				default: { throw new Exception(this + " DataSource unknown"); }
			}
		}

		public void SetPlayerStatus(string roomId, bool readyStatus, Action<Exception> cb) {
			switch (this.dataSource) {
				case DataSource.Mage: { RoomModule.Instance.SetPlayerStatus(roomId, readyStatus, cb); } break;
				// Under Mock, readyStatus is discarded and mockPlayerStatus is not updated.
				case DataSource.Mock: { cb(null); } break;
				default: { throw new Exception(this + " DataSource unknown"); }
			}
		}

		public void Kick(string roomId, string userId, Action<Exception> cb) {
			switch (this.dataSource) {
				case DataSource.Mage: { RoomModule.Instance.Kick(roomId, userId, cb); } break;
				case DataSource.Mock: { cb(null); } break;
				default: { throw new Exception(this + " DataSource unknown"); }
			}
		}
	}
}
