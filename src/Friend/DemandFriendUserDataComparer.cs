/*
 * Orders friend requests by parsed state in descending order, then by date string in ascending
 * order.
 */
using System;
using System.Collections.Generic;
using Friend;

namespace Friend
{
	public class DemandFriendUserDataComparer : IComparer<DemandFriendUserData>
	{
		#region IComparer<T> メンバ

		public int Compare(DemandFriendUserData x, DemandFriendUserData y)
		{
			if (!(x is DemandFriendUserData))
			{
				throw new ArgumentException("DemandFriendUserData型でなければなりません。", "x");
			}
			if (!(y is DemandFriendUserData))
			{
				throw new ArgumentException("DemandFriendUserData型でなければなりません。", "y");
			}

			// GetState parses the state string on every comparison and throws UnityException for
			// an unknown name. Dates are compared as plain strings, so they sort in text order. A
			// null argument fails the type test and throws ArgumentException.
			if (x.GetState() == y.GetState())
			{
				//状態が同値の場合は、申請日時を基準に比較
				return x.DemandDate.CompareTo(y.DemandDate);
			}
			//状態で比較
			return y.GetState().CompareTo(x.GetState());
		}

		#endregion
	}
}
