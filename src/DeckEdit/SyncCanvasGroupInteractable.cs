/*
 * Watches the CanvasGroup's interactable flag every frame and, when it changes, copies it onto
 * each Selectable under this object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using DeckEdit;
using Object = UnityEngine.Object;

namespace DeckEdit
{
    /// <summary>
    /// CanvasGroupのinteractableのフラグを子供のintaractableに反映する
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class SyncCanvasGroupInteractable :MonoBehaviour {

    	// Use this for initialization
    	void Start ()
        {
            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
            // ObserveEveryValueChanged also emits the starting value, so the children are synced
            // once at Start.
            canvasGroup.ObserveEveryValueChanged(x => x.interactable)
                .Subscribe(interactable => { 
                    // Fetched on each change, so children added later are included; inactive
                    // children are skipped by the default search.
                    Selectable[] selectables = GetComponentsInChildren<Selectable>();
                    if (selectables != null)
                    {
                        selectables.ForEach(obj => obj.interactable = interactable);
                    }
                }).AddTo(this);
        }
    }
}
