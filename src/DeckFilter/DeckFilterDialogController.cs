/*
 * Hosts the filter accordion in a dialog: Initialize builds the accordion and then runs
 * callbackEnd, ReInitialize refreshes it, and Open returns the list's scroll position to the top.
 */
using DeckEdit;
using System;
using System.Collections;
using UniRx;
using UnityEngine;

namespace DeckFilter
{
    public class DeckFilterDialogController : MonoBehaviour, IDeckFilterDialogController
    {
        [SerializeField]
        private DeckFilterAccordionMenuScrollView AccordionMenu;

        [SerializeField]
        private RectTransform RectWindow
        {
            get
            {
                return GetComponent<RectTransform>();
            }
        }

        public IEnumerator Initialize(Action callbackEnd)
        {
            RegisterRelation();
            yield return Observable.FromCoroutine(() => AccordionMenu.Initialize()).StartAsCoroutine(_ => 
            {
                Debug.Log("initialize end Dialog");
            });
            // Runs after the accordion coroutine has finished, so the caller sees a fully built
            // list.
            callbackEnd?.Invoke();
        }

        public IEnumerator ReInitialize()
        {
            yield return Observable.FromCoroutine(() => AccordionMenu.ReInitialize()).StartAsCoroutine();
        }

        public void Open(Action callback, float time = 0.3f)
        {
            // In a ScrollRect, 1 is the top of the vertical range.
            AccordionMenu.ScrollView.verticalNormalizedPosition = 1.0f;
        }

        public void Close(Action callback, float time = 0.2f)
        {

        }

        private void RegisterRelation()
        {

        }
    }
}
