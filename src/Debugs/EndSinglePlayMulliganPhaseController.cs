/*
 * Each frame, disables itself when not in single play mode, or once the current task's OwnTask
 * reaches ToMulliganPhase.
 */
using Battle;
using UnityEngine;

namespace Debugs
{
	public class EndSinglePlayMulliganPhaseController : MonoBehaviour
	{
		private BattleTaskManagerController taskManager;

		void Awake()
		{
			taskManager = FindObjectOfType<BattleTaskManagerController>();
		}

		void Update()
		{
			if (!BattleUserDataController.Instance.IsSinglePlayMode) {
				enabled = false;
				return;
			}

			if(taskManager.CurrentTask.OwnTask == TaskChangeRequest.ToMulliganPhase)
			{
				enabled = false;
			}
		}
	}
}
