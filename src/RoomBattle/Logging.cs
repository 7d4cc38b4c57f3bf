/*
 * Writes messages to the Unity console wrapped in red rich-text color tags.
 */
using UnityEngine;

namespace RoomBattle
{
	public class Logging
	{
		public static void Log(string msg)
		{
			Debug.Log(string.Format("<color=red>{0}</color>", msg));
		}
	}
}
