/*
 * Unity component that calls JokerCardInfoDB.DebugLoad when Start runs.
 */
using UnityEngine;

namespace General
{
	public class JokerCardInfoDBLoadController : MonoBehaviour
	{
		/// <summary>
		/// Unity calls Start once, before this enabled component's first Update.
		/// </summary>
		private void Start()
		{
			JokerCardInfoDB.DebugLoad();
		}
	}
}
