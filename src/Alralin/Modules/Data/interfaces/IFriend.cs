/*
 * Friend list entry: ids, name, avatar, rank, last login, request date and current online state.
 */
using System;

namespace Alralin.Modules.Data.interfaces {
	public interface IFriend {
		string UserId { get; }
		string Name { get; }
		string FriendId { get; }
		string AvatarId { get; }
		string Rank { get; }
		DateTime LastLoginAt { get; }
		DateTime RequestDate { get; }
		IFriendState State { get; }
	}
}
