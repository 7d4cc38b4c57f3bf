/*
 * Shows the result-screen character that matches the player's agent id and plays its exit
 * animation. Both methods are coroutines, so callers drive them by yielding.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Result
{
	/// <summary>
	/// リザルトのキャラクター管理.
	/// </summary>
	public class ResultCharacterController : MonoBehaviour
	{
		[Tooltip("アニメーター")][SerializeField] private Animator m_Animator;

		/// <summary>
		/// 初期化.
		/// </summary>
		public IEnumerator Initialize()
		{
			int agent = SingletonMonoBehaviour<General.GameDataManager>.Instance.AgentId;
			// An agent id of 0 falls back to agent 1.
			if(0 == agent){
				agent = 1;
			}
			// For example, agent 7 formats as "07". Every child whose name differs is deactivated,
			// so if no child matches, no character is shown.
			string objectName = string.Format(ResultDefine.AGENT_PREFAB_NAME, agent.ToString ("00"));
			for (int i = 0; i < gameObject.transform.childCount; i++)
			{
				var obj = gameObject.transform.GetChild(i);
				obj.gameObject.SetActive(obj.name == objectName);
			}

			yield break;
		}

		/// <summary>
		/// アウトアニメーションを再生す.
		/// </summary>
		public IEnumerator PlayOutAnimation()
		{
			m_Animator.Play(ResultDefine.CHARACTER_ANIMATION_OUT);
            // Waits one frame after Play so the new state is current before checking for its end.
            yield return null;
            while (!m_Animator.IsAnimationEnd())
            {
                yield return null;
            }
            yield break;
		}
	}
}
