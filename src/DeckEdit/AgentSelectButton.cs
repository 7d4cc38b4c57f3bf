/*
 * Sets up one agent slot: records the agent ID, shows its name and a face icon loaded by sprite
 * and material observables, and on click plays that agent's voice cue and passes the ID to
 * onSelected. SelectAgent shows selectedImage only when its argument equals this button's ID, so
 * calling it on every button highlights a single agent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

namespace DeckEdit
{
    public class AgentSelectButton : MonoBehaviour
    {
        /// <summary>
        /// Stays 0 until Initialize copies the agent's ID.
        /// </summary>
        public int agentID = 0;

        [SerializeField]
        private Button button;

        [SerializeField]
        private Image agentFaceIcon;

        [SerializeField]
        private Text agentNameText;

        [SerializeField]
        private Image selectedImage;

        public IEnumerator Initialize(PosessionAgentInfo agentInfo, Action<int> onSelected)
        {
            this.agentID = agentInfo.id;

            //名前
            agentNameText.text = agentInfo.name;

            //顔アイコン
            string agentImageFilePath = DeckAgentCustomizeDefine.agentImageFilePath + agentInfo.agentIconFilePath;

            DeckEditHelper.LoadSpriteAsObservable(agentImageFilePath, agentInfo.agentFaceIconFileName)
                .Subscribe(sprite =>
                {
                    agentFaceIcon.sprite = sprite;
                })
                .AddTo(this);

            DeckEditHelper.LoadMaterialAsObservable(agentImageFilePath)
                .Subscribe(material =>
                {
                    agentFaceIcon.material = material;
                })
                .AddTo(this);


            button.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    //決定SE
                    General.MenuSEManager.CueId cue = (General.MenuSEManager.CueId)((int)(General.MenuSEManager.CueId.kVoiceJin) + agentID - 1);
                    SingletonMonoBehaviour<SEManager<General.MenuSEManager.CueId>>.Instance.Play(cue, null);

                    // A null onSelected throws here, on the first click, not in Initialize.
                    onSelected(this.agentID);
                })
                .AddTo(this);

            yield break;

        }

        /* ========================================*/
        /* -public	 ---------------------------- */

        public void SelectAgent(int selectAgentID)
        {
            if (selectAgentID == agentID)
            {
                selectedImage.gameObject.SetActive(true);
            }
            else
            {
                selectedImage.gameObject.SetActive(false);
            }
        }
    }
}
