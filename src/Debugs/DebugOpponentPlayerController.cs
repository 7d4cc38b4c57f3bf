/*
 * Turns itself off in Start unless single play mode is active.
 */
using Aspect.Framework.Debugging;
using Battle;
using UnityEngine;

namespace Debugs
{
	public class DebugOpponentPlayerController : MonoBehaviour
	{
		void Awake()
		{
		}

		void Start()
		{
			if(!BattleUserDataController.Instance.IsSinglePlayMode)
			{
				enabled = false;
			}
		}

		[System.Diagnostics.Conditional("DEBUG")]
		private void Update()
		{
		}
	}
}
