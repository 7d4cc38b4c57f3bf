/*
 * Coroutine that loads the agent prefab for the user's avatar. It adds the agent as a child kept
 * hidden until its AgentTouchVoiceManager finishes initializing, then shows it.
 */
using Alralin.Modules.Managers;
using General;
using System.Collections;
using UniRx;
using UnityEngine;

namespace CasualMenu
{
	public class CasualMenuAgentController : MonoBehaviour
	{
		public IEnumerator Initialize()
		{
			GameObject agentPrefab = null;
			// Avatar ids start at 0 and the prefab number is two digits from 01: AvatarId 0 gives
			// "01" and 9 gives "10".
			int id = UserDataManager.Instance.User.AvatarId + 1;
			string prefabPath = string.Format(AgentDefine.AGENT_IMAGE_PREFAB_PATH, id.ToString("00"));
			yield return PrefabLoadManager.Instance.SetPrafab(prefabPath, delegate (GameObject response)
			{
				agentPrefab = response;

			});

			GameObject agent = UnityEx.CreateAddChild(gameObject, agentPrefab);
			agent.SetActive(false);

			yield return StartCoroutine(agent.GetComponent<AgentTouchVoiceManager>().Initialize());
			agent.SetActive(true);
		}
	}
}
