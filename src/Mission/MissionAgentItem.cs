/*
 * Shows a mission agent's picture and a congratulation line for a daily mission, and plays its
 * completion animation. Initialize stores the window and mission Id and reads the mission
 * parameters from MissionManager. It uses agentId both to build the sprite name and to index the
 * message table. PlayCompleteAnim starts the animation and a sound effect. WaitAnimation then
 * polls until the animator's first layer finishes before invoking the callback.
 */
using Alralin.Modules.Managers;
using DeckEdit;
using General;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Mission
{
    public class MissionAgentItem : MonoBehaviour
    {
        public MissionWindowBase MissionWindow
        {
            get;
            set;
        }

        public int MissionId
        {
            get;
            set;
        }

        [TooltipAttribute("吹き出しアニメ")]
        [SerializeField]
        Animator m_Animator;

        [TooltipAttribute("エージェント画像")]
        [SerializeField]
        Image m_Character;

        [SerializeField, TooltipAttribute("メッセージ")]
        private UnityEngine.UI.Text m_Message;

        /// <summary>
        /// Indexed directly by agentId, so agentId must be between 0 and 6.
        /// </summary>
        string[] agentMessage = new string[]
        {
            "やったな！",
            "おめでとう！",
            "最ッ高だぜ！",
            "いぇーい♪",
            "完璧だッ！",
            "さすがじゃのう！",
            "やるじゃん！"
        };

        public bool IsCompleted
        {
            get
            {
                // Always queried as a daily mission, matching the lookup in Initialize.
                return SingletonMonoBehaviour<MissionManager>.Instance.IsCompleted(MissionId, eMissionType.Daily);
            }
        }

        // Use this for initialization
        void Start()
        {

        }

        public void Initialize(MissionWindowBase i_base, int i_id)
        {
            this.MissionWindow = i_base;
            this.MissionId = i_id;

            MissionParam param = SingletonMonoBehaviour<MissionManager>.Instance.GetParam(MissionId, eMissionType.Daily);

            // Sprite numbering is agentId plus one, so agentId 0 gives agent_pc_01.
            string spriteName = string.Format(MissionDefine.SPRITE_NAME_AGENT, param.agentId+1);
            UnityEngine.Debug.Log(spriteName);
            if (m_Character != null)
            {
                // The sprite arrives asynchronously; AddTo(this) drops the subscription if this
                // object is destroyed first.
                DeckEditHelper.LoadSpriteAsObservable(MissionDefine.TEXTURE_ATLAS_PATH_MISSION, spriteName)
                    .Subscribe((Sprite sprite) =>
                    {
                        this.m_Character.sprite = sprite;
                    }).AddTo(this);
            }
            m_Message.text = agentMessage[param.agentId];
        }

        public IEnumerator PlayCompleteAnim( UnityEngine.Events.UnityAction i_action)
        {
            
            // Without an animator nothing plays, and the callback is never invoked.
            if (m_Animator != null)
            {
                m_Animator.Play(MissionDefine.ANIM_NAME_AGENT_COMPLETE);

                SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play(CommonSEManager.CueId.kActisRewardDetail, null);

                yield return StartCoroutine(WaitAnimation(i_action));

               
            }
        }

        public IEnumerator WaitAnimation(UnityEngine.Events.UnityAction i_action)
        {
            // Waits one frame after Play before polling, since the animator applies the new state
            // on its next update.
            yield return null;

            while (!this.m_Animator.IsAnimationEnd(0))
                yield return null;

            if (i_action != null)
                i_action.Invoke();
        }
    }
}
