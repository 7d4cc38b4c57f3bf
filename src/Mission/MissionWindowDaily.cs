/*
 * Adds an agent row to the daily mission window. SetupAgent rebuilds that row with one agent item
 * per daily mission, reading the Daily list whatever MissionType holds. PlayAgentAnim plays the
 * completion effect for the first completed agent only.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Mission
{
    public class MissionWindowDaily : MissionWindowBase
    {
        [SerializeField, Tooltip("エージェント")]
        private GameObject m_Agent;

        [SerializeField, Tooltip("エージェント用レイアウト")]
        private GameObject m_AgentLayout;

        private List<MissionAgentItem> m_AgentList = new List<MissionAgentItem>();

        private void Start()
        {
        }

        public void SetupAgent()
        {
            List<MissionParam> paramList = SingletonMonoBehaviour<MissionManager>.Instance.MissionParamList[(int)eMissionType.Daily];


            // 初期化
            foreach (Transform test in m_AgentLayout.transform)
            {
                Destroy(test.gameObject);
            }
            m_AgentList.Clear();

            //生成
            foreach (MissionParam param in paramList)
            {
                MissionAgentItem cell = m_AgentLayout.CreateAddChild(m_Agent).SafeGetComponent<MissionAgentItem>();
                m_AgentList.Add(cell);
                // Initialized directly, unlike the mission items in the base class, which start a
                // coroutine.
                cell.Initialize(this, param.id);
            }
        }

        public IEnumerator PlayAgentAnim(UnityAction i_action)
        {
            foreach (MissionAgentItem info in m_AgentList)
            {
                if (info.IsCompleted)
                {
                    yield return info.PlayCompleteAnim(i_action);
                    // Stops after the first completed agent, so later completed ones wait for
                    // another call.
                    break;
                }
            }
            
        }
    }
}
