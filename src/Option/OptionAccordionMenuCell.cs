/*
 * Drives one headline row of an accordion menu. Init stores the row's position and title, and it
 * forwards each button click to a callback. SetIsOpen records the open state and swaps the two
 * arrow images.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System;

namespace Option
{
    public class OptionAccordionMenuCell : MonoBehaviour
    {
        [SerializeField]
        private Text titleText;
        [SerializeField]
        private GameObject imgArrowNormal;
        [SerializeField]
        private GameObject imgArrowOpen;

        public int index { get; private set;}
        private bool isOpen;

        public IEnumerator Init(int index, OptionAccordionMenuHeadLineData data, Action<bool, OptionAccordionMenuCell> isTaped)
        {
            this.index = index;
            titleText.text = data.Title;
            // The callback gets the state from before the click. The owner picks the new state and
            // calls SetIsOpen, because this class never changes isOpen on its own.
            this.GetComponent<Button> ().OnClickAsObservable ().Subscribe (_ => {
                isTaped(isOpen, this);
            }).AddTo (this);
            yield break;
        }

        public void SetIsOpen(bool state)
        {
            isOpen = state;
            imgArrowOpen.SetActive (isOpen);
            imgArrowNormal.SetActive (!isOpen);
        }
    }
}
