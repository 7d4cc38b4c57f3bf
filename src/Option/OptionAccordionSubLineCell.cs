/*
 * Controls one question row inside a help panel. Init writes the title and message texts, and a
 * reactive isOpen flag then shows or hides the separate message object and swaps the arrows.
 * Clicking either the row or the message toggles the flag, and disabling the row resets it to
 * closed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

namespace Option
{
    public class OptionAccordionSubLineCell : MonoBehaviour
    {
        [SerializeField]
        private Text titleText;
        [SerializeField]
        private GameObject imgArrowNormal;
        [SerializeField]
        private GameObject imgArrowOpen;

        public int index { get; private set;}
        private ReactiveProperty<bool> isOpen = new ReactiveProperty<bool>(false);

        public IEnumerator Init(int index, GameObject messageObj, OptionAccordionMenuSubLineData data)
        {
            this.index = index;
            titleText.text = data.Title;
            messageObj.GetComponentInChildren<Text> ().text = data.Message;
            this.GetComponent<Button> ().OnClickAsObservable ().Subscribe (_ => {
                isOpen.Value = !isOpen.Value;
            }).AddTo (this);
            messageObj.GetComponent<Button> ().OnClickAsObservable ().Subscribe (_ => {
				isOpen.Value = !isOpen.Value;
			}).AddTo (this);
            // ReactiveProperty emits its current value when subscribed, so the message starts
            // hidden and the arrows match before any click.
            isOpen.Subscribe (is_open => {
                messageObj.SetActive (is_open);
                imgArrowOpen.SetActive (is_open);
                imgArrowNormal.SetActive (!is_open);
            }).AddTo (this);
            this.OnDisableAsObservable ().Subscribe (_ => {
                isOpen.Value = false;
            }).AddTo (this);
            yield break;
        }
    }
}
