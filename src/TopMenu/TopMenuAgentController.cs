/*
 * Loads the bust-up prefab for the user's avatar, adds it as a child of this object and waits for
 * its touch-voice setup.
 */
using System.Collections;
using Alralin.Modules.Managers;
using General;
using UnityEngine;

namespace TopMenu
{
	public class TopMenuAgentController : MonoBehaviour {

		public IEnumerator Initialize()
		{
			//キャラ情報は、全部キャッシュしてるのでゲームデータマネージャでなく直接参照します。

			GameObject agentPrefab = null;
			var id = UserDataManager.Instance.User.AvatarId + 1;
			// The id is padded to two digits; for example, AvatarId 4 gives id 5, which gives "05"
			// and the path bustup_05_00_00.
			var idStr = (id < 10) ? string.Format("0{0}", id) : id.ToString();
			var prefabPath = string.Format("Prefabs/Character/Bustup/bustup_{0}_00_00", idStr);
			yield return PrefabLoadManager.Instance.SetPrafab(prefabPath, response => agentPrefab = response);

			var agent = UnityEx.CreateAddChild(gameObject, agentPrefab);
			// The prefab must carry an AgentTouchVoiceManager.
			yield return StartCoroutine(agent.GetComponent<AgentTouchVoiceManager>().Initialize());
		}
	}
}
