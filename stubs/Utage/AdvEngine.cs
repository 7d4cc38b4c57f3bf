// Stand-in for the Utage story engine's AdvEngine and the scene parts the game names
// (AdvBootSetting, AdvMessageWindow, AdvMessageWindowManager). The engine plays no pages: its
// scenario starts with the engine and ends one frame later, which is all the game reads of it.
using System.Collections;
using UnityEngine;

namespace Utage
{
	public class AdvEngine : MonoBehaviour
	{
		public bool IsEndScenario { get; private set; }

		IEnumerator Start()
		{
			Debug.Log("Utage stand-in: scenario start");
			yield return null;
			IsEndScenario = true;
			Debug.Log("Utage stand-in: scenario end");
		}
	}

	public class AdvBootSetting
	{
	}

	public class AdvMessageWindow
	{
	}

	public class AdvMessageWindowManager
	{
	}
}
