/*
 * Lazily created singleton with one method per room action. Each method only writes the same fixed
 * message to the Unity console and changes no state.
 */
using UnityEngine;

namespace RoomBattle
{
	public class DBG_DummyServerRoomBattle
	{
		private static DBG_DummyServerRoomBattle m_Instance;

		/// <summary>
		/// Creates the instance on first access and returns that same object after that.
		/// </summary>
		public static DBG_DummyServerRoomBattle Instance
		{
			get
			{
				if (DBG_DummyServerRoomBattle.m_Instance == null)
				{
					DBG_DummyServerRoomBattle.m_Instance = new DBG_DummyServerRoomBattle();
				}
				return DBG_DummyServerRoomBattle.m_Instance;
			}
		}

		public void DummyAPI_OnClickRoomJoin()
		{
			Debug.Log(string.Format("not defined NOT_USE_MAGE", new object[0]));
		}

		public void DummyAPI_OnClickRoomLeave()
		{
			Debug.Log(string.Format("not defined NOT_USE_MAGE", new object[0]));
		}

		public void DummyAPI_OnClickRoomAllLeave()
		{
			Debug.Log(string.Format("not defined NOT_USE_MAGE", new object[0]));
		}

		public void DummyAPI_OnClickPlayerReady()
		{
			Debug.Log(string.Format("not defined NOT_USE_MAGE", new object[0]));
		}

		public void DummyAPI_OnClickDisconnect(bool isDisconnect)
		{
			Debug.Log(string.Format("not defined NOT_USE_MAGE", new object[0]));
		}
	}
}
