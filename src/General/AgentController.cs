/*
 * Builds the agent bust-up image as a child of this object. It loads the prefab whose path comes
 * from a two-digit agent ID and creates it inactive. It then may hide its shadow child, sets up or
 * disables touch voice, turns off the Animator, and finally activates it. The image is therefore
 * shown only after all these changes.
 */
using System.Collections;
using UnityEngine;

namespace General
{
	/// <summary>
	/// エージェント画像を動的に生成するスクリプト
	/// </summary>
    public class AgentController : MonoBehaviour
    {
        /// <summary>
        /// Agentの初期化処理
        /// </summary>
        /// <param name="i_AgentId">エージェント識別ID</param>
        /// <param name="i_DispShadow">影の表示のON/OFF</param>
        /// <param name="i_ValidTouchVoice">タッチボイスのON/OFF</param>
        /// <returns></returns>
        public IEnumerator Initialize(int i_AgentId, bool i_DispShadow, bool i_ValidTouchVoice)
        {
            // An ID of 0 is treated as agent 1.
            if (i_AgentId == 0)
            {
                i_AgentId = 1;
            }

            GameObject agentPrefab = null; 
			// The "00" format pads to two digits, so 7 becomes "07" and the path ends
			// "bustup_07_00_00"; IDs above 99 keep all their digits.
			var strAgentId = i_AgentId.ToString("00");
			var prefabPath = string.Format (AgentDefine.AGENT_IMAGE_PREFAB_PATH, strAgentId);
			// CreateAddChild reads agentPrefab after this yield, so the load callback must have
			// run by then.
			yield return PrefabLoadManager.Instance.SetPrafab(prefabPath, ( UnityEngine.GameObject response ) => {
				agentPrefab = response;
			});
			GameObject agent = gameObject.CreateAddChild(agentPrefab,true);

            agent.SetActive(false);

            // 影
            if( !i_DispShadow )
            {
				// The shadow name has no {0} placeholder, so Format returns "shadow" unchanged and
				// the ID is not used.
				var shadow = agent.transform.FindChild(string.Format(AgentDefine.AGENT_SHADOW_OBJECT_NAME,strAgentId));
                if (shadow != null)
                {
                    shadow.gameObject.SetActive(false);
                }
            }
            // タッチボイス
            if (i_ValidTouchVoice)
            {
                yield return StartCoroutine(agent.GetComponent<AgentTouchVoiceManager>().Initialize());
            }
            else
            {
                agent.GetComponent<AgentTouchVoiceManager>().Invalid();
            }

            agent.GetComponent<Animator>().enabled = false;

            agent.SetActive(true);
        }
    }
}
