/*
 * Closes the tutorial panel on a click and makes the mascot operable. Clicks are only listened for
 * after a one-second delay, so the panel cannot be dismissed at once. A click records completion,
 * sets the shared state to OPERABLE (which starts the message timer in the presenter), and
 * destroys this GameObject.
 */
using System;
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using UniRx.Triggers;

namespace General.MascotActis
{
    public class MascotActisTutorialPresenter : MonoBehaviour
    {
        void Start()
        {
            var instructionPanel = GetComponent<Button>();
            var manager = new MascotActisTutorialManager();

            Observable.Timer(TimeSpan.FromSeconds(1f))
                .Take(1)
                .Subscribe(_ =>
                {
                    instructionPanel.OnClickAsObservable()
                        .Subscribe(__ =>
                        {
                            manager.CompleteTutorial();
                            SingletonMonoBehaviour<MascotActisStateManager>.Instance.StateChange(MascotActisStateManager.ACTIS_STATE.OPERABLE);
                            Destroy(gameObject);
                        }).AddTo(this);
                }).AddTo(this);
        }
    }
}
