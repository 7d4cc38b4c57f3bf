/*
 * Rebuilds a fixed grid of nine slots from the owned agents held by DeckAgentCustomizeController,
 * with an agent button for each of the first nine agents and empty buttons for the rest, then
 * shows the panel. A button click hands the agent ID to the stored callback, and a click on the
 * mask hands it -1. Calling Initialize again destroys the previous buttons and replaces the mask
 * subscription.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

namespace DeckEdit
{
    public class AgentSelectPanel : MonoBehaviour
    {

        [SerializeField]
        private GridLayoutGroup grid;

        [SerializeField]
        private GameObject background;

        [SerializeField]
        private GameObject agentButton;

        [SerializeField]
        private GameObject emptyButton;

        [SerializeField]
        private Button maskPanel;

        private List<GameObject> buttonList;

        private IDisposable Disposable { set; get; }

        // 選択した時の処理
        private Action<int> CallbackEnd { set; get; }


        public IEnumerator Initialize(Action<int> callbackEnd)
        {
            CallbackEnd = callbackEnd;

            PosessionAgentInfo[] agentList = DeckAgentCustomizeController.Instance.posessionAgentInfos.AgentList;

            //ボタン生成
            if (buttonList != null)
            {
                foreach (GameObject oldButton in buttonList)
                {
                    Destroy(oldButton);
                }
            }
            buttonList = new List<GameObject>();

            // With 4 agents this makes 4 agent buttons and 5 empty ones; agents past the ninth get
            // no slot.
            for (int i = 0; i < 9; i++)
            {
                if (i < agentList.Length)
                {
                    GameObject button = UnityEx.CreateAddChild(grid.gameObject, agentButton, true);
                    buttonList.Add(button);
                    // Yielding the child's enumerator lets a Unity coroutine wait for each button
                    // to finish setting up before the next is made.
                    yield return button.GetComponent<AgentSelectButton>().Initialize(agentList[i], (_agentID) =>
                            {
                                CallbackEnd(_agentID);
                            });

                }
                else
                {
                    GameObject button = UnityEx.CreateAddChild(grid.gameObject, emptyButton, true);
                    buttonList.Add(button);
                }

            }

            // Without disposing the old subscription, a second call would leave two mask handlers,
            // each invoking the callback.
            if (Disposable != null)
            {
                Disposable.Dispose();
            }
            //Maskボタンが押された場合
            Disposable = maskPanel.OnClickAsObservable()
            .Subscribe(_ =>
            {
                //キャンセルSE
                SingletonMonoBehaviour<SEManager<General.CommonSEManager.CueId>>.Instance.Play(General.CommonSEManager.CueId.kCancele, null);
                CallbackEnd(-1);
            })
            .AddTo(this);

            gameObject.SetActive(true);



            yield break;
        }

    }
}
