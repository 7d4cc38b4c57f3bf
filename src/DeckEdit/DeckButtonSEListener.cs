/*
 * Plays sound effects for a deck-edit button. On press it plays a common cue: the rejection cue
 * when IsPlaySENotInteractable reports true, otherwise the touch cue. On click it plays the
 * deck-edit decide cue, but only when that check is false. Each cue goes to the SEManager
 * singleton for its own enum type, so common and deck-edit cues reach two separate managers.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace DeckEdit
{
    public class DeckButtonSEListener : General.AButtonSEListener
    {
        [SerializeField]
        General.CommonSEManager.CueId m_cueIdTouch = General.CommonSEManager.CueId.kTouch;

        [SerializeField]
        DeckEditSEManager.CueId m_cueIdDecide = DeckEditSEManager.CueId.kBtnGPBuy;

        [SerializeField, Tooltip("選択不可時に鳴らす音")]
        protected General.CommonSEManager.CueId m_cueIdTouchNotInteractable = General.CommonSEManager.CueId.kNG;


        public override void OnPointerDown(PointerEventData eventData)
        {
			if (IsPlaySENotInteractable())
			{
                SingletonMonoBehaviour<SEManager<General.CommonSEManager.CueId>>.Instance.Play(m_cueIdTouchNotInteractable);
			} else
			{
                SingletonMonoBehaviour<SEManager<General.CommonSEManager.CueId>>.Instance.Play(m_cueIdTouch);
			}
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
			if (!IsPlaySENotInteractable())
			{
                SingletonMonoBehaviour<SEManager<DeckEditSEManager.CueId>>.Instance.Play(m_cueIdDecide);
			}
        }
    }
}
