/*
 * Plays a single common cue on pointer-down, or the refusal cue while the linked Button is not
 * interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using General;

namespace General
{
    public class CommonTouchSEListener : ATouchSEListener
    {

        [SerializeField]
        CommonSEManager.CueId m_cueId = CommonSEManager.CueId.kTouch;

        [SerializeField, Tooltip("選択不可時に鳴らす音")]
        protected CommonSEManager.CueId m_cueIdTouchNotInteractable = CommonSEManager.CueId.kNG; //選択不可時の音

        public override void OnPointerDown(PointerEventData eventData){
            // Unlike the button listener, this component has no click or decide sound. Only
            // pointer-down makes a sound.
            if (this.IsPlaySENotInteractable())
            {
                SEManager<CommonSEManager.CueId>.Instance.Play(this.m_cueIdTouchNotInteractable);
            }else{
                SEManager<CommonSEManager.CueId>.Instance.Play(this.m_cueId);
            }
        }
    }
}
