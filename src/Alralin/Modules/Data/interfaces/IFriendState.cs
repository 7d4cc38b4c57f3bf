/*
 * Whether a friend is online and what they are doing.
 */
using Alralin.Modules.Data.Enums;

namespace Alralin.Modules.Data.interfaces {
	public interface IFriendState {
		bool IsOnline { get; }
		FriendStatus Status { get; }
	}
}
