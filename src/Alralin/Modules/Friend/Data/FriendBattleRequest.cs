/*
 * Records an incoming friend battle request, copied from the deserialized event args, together
 * with the time at which it was created locally.
 */
using System;

namespace Alralin.Modules.Friend.Data {
	public class FriendBattleRequest {
		public FriendBattleRequest (FriendBattleRequestArgs arg) : this (arg.Name, arg.UserId, arg.BattleId) {		
		}
		
		public FriendBattleRequest (string name, string userId, string battleId)
		{
			this.Name = name;
			this.UserId = userId;
			this.BattleId = battleId;
			// DateTime.Now is the local clock at construction, not a time sent by the server.
			this.Time = DateTime.Now;
		}

		public string Name {
			get;
			private set;
		}

		public string UserId {
			get;
			private set;
		}

		public string BattleId {
			get;
			private set;
		}

		public DateTime Time {
			get;
			private set;
		}

		public override string ToString ()
		{
			return string.Format ("[FriendBattleRequest Name:{0}, UserId:{1}, BattleId:{2}, Time:{3}]", 
			                      Name, UserId, BattleId, Time);
		}
	}
}
