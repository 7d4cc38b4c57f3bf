/*
 * Orders users by IsOnline in descending order (online first when it is a bool), then by UserName
 * with string.CompareTo, which is culture-sensitive. A null argument fails the type test and
 * throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using Friend;

public class OtherUserDataComparer : IComparer<OtherUserData>
{
	#region IComparer<T> メンバ

	public int Compare(OtherUserData x, OtherUserData y)
	{
		if (!(x is OtherUserData))
		{
			throw new ArgumentException("OtherUserData型でなければなりません。", "x");
		}
		if (!(y is OtherUserData))
		{
			throw new ArgumentException("OtherUserData型でなければなりません。", "y");
		}

		if (x.IsOnline == y.IsOnline)
		{
			//オンライン状態が同値の場合は、名前を基準に比較
			return x.UserName.CompareTo(y.UserName);
		}
		//オンライン状態で比較
		return y.IsOnline.CompareTo(x.IsOnline);
	}

	#endregion
}
