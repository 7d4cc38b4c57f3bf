/*
 * Creates the player and enemy agent portraits for the versus screen and coordinates their turn
 * display and animations. Initialize formats both ids as two-digit strings and loads and
 * instantiates each prefab in turn, player first and then enemy. Each VersusAgent then loads its
 * assets, and only after both are done are the animators enabled. SetFirst and PlayOutAnimation
 * act on whichever agents exist.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using DeckEdit;

namespace Versus
{
    public class VersusAgentController : MonoBehaviour
    {
        #region フィールド

        /// <summary>プレイヤーエージェント画像</summary>
        private VersusAgent m_PlayerAgent;

        /// <summary>エネミーエージェント画像</summary>
        private VersusAgent m_EnemyAgent;

        #endregion フィールド

        #region パブリックメソッド

        /// <summary>
        /// 初期化
        /// </summary>
        public IEnumerator Initialize(int i_PlayerAgentId, int i_EnemyAgentId)
        {
            // プレイヤーのIDが0なら01と補填
            if (i_PlayerAgentId == 0)
            {
                // Only the player id is remapped: 0 becomes 1, so it formats as "01", while an
                // enemy id of 0 stays "00".
                i_PlayerAgentId = 1;
            }
            
            // エージェント画像の準備を行う
            var strPlayerAgentId = i_PlayerAgentId.ToString("00");
            // The "00" format pads to at least two digits: 5 gives "05", 12 gives "12", 123 gives
            // "123".
            var strEnemyAgentId = i_EnemyAgentId.ToString("00");
            // プレハブパス
            var playerPrefabPath = string.Format(VersusDefine.PLAYER_AGENT_IMAGE_PREFAB_PATH, strPlayerAgentId);
            var enemyPrefabPath = string.Format(VersusDefine.ENEMY_AGENT_IMAGE_PREFAB_PATH, strEnemyAgentId);
            
            // プレイヤーエージェント生成
            yield return LoadPrafab(playerPrefabPath, strPlayerAgentId, true);
            //エネミーエージェント生成
            yield return LoadPrafab(enemyPrefabPath, strEnemyAgentId, false);

            //アニメーション開始
            PlayInAnimation();
        }

        /// <summary>
        /// プレハブを読み込んで作成
        /// </summary>
        private IEnumerator LoadPrafab(string i_Path, string i_AgentId, bool i_IsPlayer)
        {
            GameObject agentPrefab = null;
            // The callback stores the loaded prefab, and it is read only after the yield returns.
            yield return PrefabLoadManager.Instance.SetPrafab(i_Path,
                (response) =>
            {
                agentPrefab = response;
            });

            var agent = UnityEx.CreateAddChild(this.gameObject, agentPrefab, false);
            //　アニメーション一時停止
            agent.GetComponent<Animator>().enabled = false;
            if (i_IsPlayer)
            {
                m_PlayerAgent = agent.GetComponent<VersusAgent>();
                yield return m_PlayerAgent.Load(i_AgentId);
            }
            else
            {
                m_EnemyAgent = agent.GetComponent<VersusAgent>();
                yield return m_EnemyAgent.Load(i_AgentId);
            }
        }

        /// <summary>
        /// 自分が先攻化どうか
        /// </summary>
        public void SetFirst(bool i_IsFirst)
        {
            // Before Initialize has created the agents, these checks make the call a no-op.
            if (m_PlayerAgent != null)
            {
                // プレイヤーの先攻フラグ
                m_PlayerAgent.SetFirst(i_IsFirst);
            }

            if (m_EnemyAgent != null)
            {
                // 自分が先攻なら敵は後攻なので反対
                m_EnemyAgent.SetFirst(!i_IsFirst);
            }
        }

        /// <summary>
        /// アニメーション開始(In)
        /// </summary>
        public void PlayInAnimation()
        {
            // アニメーション再生
            m_PlayerAgent.GetComponent<Animator>().enabled = true;
            // Both agents must already be created, so this is meant to run after Initialize.
            m_EnemyAgent.GetComponent<Animator>().enabled = true;
        }

        /// <summary>
        /// アニメーション開始(Out)
        /// </summary>
        public void PlayOutAnimation()
        {
            // Each side plays its own out state, and a missing agent or Animator is skipped.
            if (m_PlayerAgent != null)
            {
                var playerAnimator = m_PlayerAgent.GetComponent<Animator>();
                if (playerAnimator != null)
                {
                    playerAnimator.Play(VersusDefine.OUT_ANIMATION_PLAYER);
                }
            }
            if (m_EnemyAgent != null)
            {
                var enemyAnimator = m_EnemyAgent.GetComponent<Animator>();
                if (enemyAnimator != null)
                {
                    enemyAnimator.Play(VersusDefine.OUT_ANIMATION_ENEMY);
                }
            }
        }
        #endregion パブリックメソッド
    }
}
