/*
 * Runs the battle as a state machine over child BattleTaskBase components. Start registers each
 * child under its OwnTask key and enters the Initialize task. Each LateUpdate asks the current
 * task for a change request; unless the request is Keep, it switches to the registered task by
 * leaving and disabling the old one, then enabling and entering the new one.
 */
using System.Collections.Generic;

namespace Battle
{
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.SceneManagement;
	using General;
	using DG.Tweening;
	using Alralin.Modules.Managers;
	using Alralin.Modules.StaticData.Types;

	public class BattleTaskManagerController : MonoBehaviour
	{
		public BattleTaskBase CurrentTask { get; private set; }
		private Dictionary<TaskChangeRequest, BattleTaskBase> Tasks = new Dictionary<TaskChangeRequest, BattleTaskBase>();

		void Start()
		{
			GetComponentsInChildren<BattleTaskBase>().ForEach(
				(task) =>
				{
					// Dictionary.Add throws if two children report the same OwnTask.
					Tasks.Add(task.OwnTask, task);
				}
			);

			ChangeTask(Tasks[TaskChangeRequest.Initialize]);
		}

		void LateUpdate()
		{
			TaskChangeRequest requestTask = CurrentTask.GetTaskChangeRequest();
			if (requestTask != TaskChangeRequest.Keep)
			{
				BattleTaskBase value = null;
				//要求された状態が登録されている場合のみ遷移する
				if (Tasks.TryGetValue(requestTask, out value))
				{
					ChangeTask(value);
				}
				else
				{
					Debug.LogError("登録されていないTaskに遷移しようとしました");
				}
			}
		}

		private void ChangeTask(BattleTaskBase nextTask)
		{
			if (nextTask == null)
			{
				return;
			}

			//今のStateが指定されている場合は終了処理を行います
			if (CurrentTask != null)
			{
				CurrentTask.Leave();
				//Taskを無効化
				CurrentTask.enabled = false;
			}

			//現在のTaskを変更
			nextTask.enabled = true;
			nextTask.Entry();
			CurrentTask = nextTask;
		}
	}
}
