/*
 * Fills the agent info panel from a PosessionAgentInfo: sets the name, loads the face sprite and
 * material from the agent's image directory, and wires the select button to open the agent
 * selection panel. Images arrive through observables after Initialize has already ended, since the
 * coroutine finishes at once.
 */
using Alralin.Modules.StaticData.Types;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

namespace DeckEdit
{
    public class AgentInfoPanel : MonoBehaviour
    {

        [SerializeField]
        private Image agentImage;

        [SerializeField]
        private Text agentNameText;

        [SerializeField]
        private Button agentSelectButton;

        private IDisposable DisoposableSprite { set; get; }
        private IDisposable DisoposableMaterial { set; get; }



        public IEnumerator Initialize (PosessionAgentInfo agentInfo)
		{
            //キャラの名前
            agentNameText.text = agentInfo.name;

            //キャラの顔画像
            string agentImageFilePath = DeckAgentCustomizeDefine.agentImageFilePath + agentInfo.agentIconFilePath;

            // AddTo ties the subscription to this component's GameObject, so it is disposed when
            // that object is destroyed.
            DisoposableSprite = DeckEditHelper.LoadSpriteAsObservable(agentImageFilePath, agentInfo.agentIconFileName)
                .Subscribe( sprite =>
                {
                    agentImage.sprite = sprite;
                }).AddTo( this );

            DisoposableMaterial = DeckEditHelper.LoadMaterialAsObservable(agentImageFilePath)
                .Subscribe( material =>
                {
                    agentImage.material = material;
                }).AddTo( this );

            // ThrottleFirst passes the first click and ignores others within the next second, so
            // rapid taps open the panel once.
            agentSelectButton.OnClickAsObservable()
                .ThrottleFirst(TimeSpan.FromSeconds(1))
                .Subscribe(_ =>
                {
                    DeckAgentCustomizeController.Instance.OpenAgentSelectPanel();
                })
                .AddTo(this);

            yield break;
        }


    }
}
