/*
 * Serializable wrapper that holds the friend list as OtherUserData entries and exposes the list
 * itself through a read-only property.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Friend
{
	[System.Serializable]
	public class FriendUserDataList
	{
		[SerializeField]
		List<OtherUserData> friendList = new List<OtherUserData>();

		public List<OtherUserData> FriendList
		{
			get { return friendList; }
		}
	}
}
