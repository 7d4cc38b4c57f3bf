using Alralin.Modules.Data.interfaces;
using System;

namespace Alralin.Modules.Data.Mock
{
	/// <summary>
	/// A friend, request or invitation entry of the mock friend lists; it has no online state.
	/// </summary>
	public class MockFriend : IFriend
	{
		public MockFriend(string userId, string friendId, string name, string avatarId, string rank, DateTime lastLoginAt, DateTime requestDate)
		{
			UserId = userId;
			FriendId = friendId;
			Name = name;
			AvatarId = avatarId;
			Rank = rank;
			LastLoginAt = lastLoginAt;
			RequestDate = requestDate;
		}

		public string UserId { get; private set; }
		public string Name { get; private set; }
		public string FriendId { get; private set; }
		public string AvatarId { get; private set; }
		public string Rank { get; private set; }
		public DateTime LastLoginAt { get; private set; }
		public DateTime RequestDate { get; private set; }
		public IFriendState State { get; private set; }
	}
}
