/*
 * Immutable event arguments naming the user whose friend entry changed and the kind of change,
 * both fixed at construction.
 */
using System;

namespace Alralin.Modules.Friend.Data
{
	public class FriendChangedArgs : EventArgs
	{
		public FriendChangedArgs (string userId, FriendChangeType type)
		{
			UserId = userId;
			ChangeType = type;
		}
		
		public string UserId {
			get;
			private set;
		}

		public FriendChangeType ChangeType {
			get;
			private set;
		}

		public override string ToString ()
		{
			return string.Format ("[FriendChangedArgs UserId:{0}, ChangeType:{1}]", UserId, ChangeType);
		}
	}
}
