/*
 * Plays cues from the shared common sound manager for plain buttons. Pointer-down plays a touch
 * cue or, while the button counts as not interactable, a refusal cue. Click plays a decide cue
 * only while it is interactable. The two public setters swap the touch and decide cues at runtime.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using General;


namespace General
{
    /// <summary>
    /// 細かい演出がなく、単純な音再生のみが発生するボタン向けの SE リスナーです。
    /// Unity 標準 Button にアタッチして使用してください。
    /// 
    /// 指定中の音は Inspector から変更することが可能です。
    /// </summary>
    public class CommonButtonSEListener : AButtonSEListener
    {
        [SerializeField]
        private CommonSEManager.CueId m_cueIdTouch = CommonSEManager.CueId.kTouch; //選択音
        [SerializeField]
        private CommonSEManager.CueId m_cueIdDecide = CommonSEManager.CueId.kDecide; //決定音
        [SerializeField, Tooltip("選択不可時に鳴らす音")]
        protected CommonSEManager.CueId m_cueIdTouchNotInteractable = CommonSEManager.CueId.kNG; //選択不可時の音

        public override void OnPointerDown( PointerEventData eventData )
        {
            // Example: with the flag on and Button.interactable false, this plays kNG. With the
            // button enabled, it plays m_cueIdTouch.
            if ( this.IsPlaySENotInteractable() )
            {
                SEManager<CommonSEManager.CueId>.Instance.Play( this.m_cueIdTouchNotInteractable );
            }
            else
            {
                SEManager<CommonSEManager.CueId>.Instance.Play( this.m_cueIdTouch );
            }
        }

        public override void OnPointerClick( PointerEventData eventData )
        {
            // When the button is not interactable, a click stays silent, so pressing a disabled
            // button gives only the refusal sound.
            if ( this.IsPlaySENotInteractable() == false )
            {
                SEManager<CommonSEManager.CueId>.Instance.Play( this.m_cueIdDecide );
            }
        }
        public void ChangeCueIdTouch(CommonSEManager.CueId newCueId)
        {
            this.m_cueIdTouch = newCueId;
        }
        public void ChangeCueIdDecide(CommonSEManager.CueId newCueId)
        {
            this.m_cueIdDecide = newCueId;
        }
    }

    
}
