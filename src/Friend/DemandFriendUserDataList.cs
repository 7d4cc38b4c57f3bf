/*
 * Holds a list of friend requests and adds extension methods that turn a request's string fields
 * into typed values. GetState parses the state name into DemandFriendState and GetDemandDate
 * parses the date. An ArgumentException from either parse is rethrown as UnityException, carrying
 * the original message and stack trace.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Friend
{
	public class DemandFriendUserDataList
	{
		[SerializeField]
		List<DemandFriendUserData> demandList = new List<DemandFriendUserData>();

		public List<DemandFriendUserData> DemandList
		{
			get { return demandList; }
		}
	}

	public static class FriendUserDataExtention
	{
		public static DemandFriendState GetState(this DemandFriendUserData data)
		{
			try
			{
				return (DemandFriendState)Enum.Parse(typeof(DemandFriendState), data.State);
			}
			catch (ArgumentException e)
			{
				throw new UnityException(string.Format("{0}\n{1}", e.Message, e.StackTrace));
			}
		}

		public static DateTime GetDemandDate(this DemandFriendUserData data)
		{
			try
			{
				// DateTime.Parse reports a badly formatted string with FormatException, which this
				// catch does not wrap; only a null string, through ArgumentNullException, becomes
				// UnityException.
				return DateTime.Parse(data.DemandDate);
			}
			catch (ArgumentException e)
			{
				throw new UnityException(string.Format("{0}\n{1}", e.Message, e.StackTrace));
			}
		}
	}
}
