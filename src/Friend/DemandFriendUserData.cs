/*
 * Serializable record of one friend request, holding the user ID, a state string and a request
 * date string, set once in the constructor and exposed read-only.
 */
using UnityEngine;

namespace Friend
{
	[System.Serializable]
	public class DemandFriendUserData
	{
		[SerializeField]
		private int userID;

		public int UserID
		{
			get { return userID; }
		}

		[SerializeField]
		private string state;

		public string State
		{
			get { return state; }
		}

		[SerializeField]
		private string demandDate;

		public string DemandDate
		{
			get { return demandDate; }
		}

		public DemandFriendUserData(int userID, string state, string demandDate)
		{
			this.userID = userID;
			this.state = state;
			this.demandDate = demandDate;
		}
	}
}
