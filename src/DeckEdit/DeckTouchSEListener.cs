/*
 * Plays a press sound for a deck-edit touch target: the common rejection cue when
 * IsPlaySENotInteractable reports true, otherwise the configured deck-edit cue, each through the
 * SEManager singleton for that cue's enum type.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace DeckEdit
{
    public class DeckTouchSEListener : General.ATouchSEListener
    {
        [SerializeField]
        DeckEditSEManager.CueId m_cueId = DeckEditSEManager.CueId.kBtnGPBuy;

        [SerializeField, Tooltip("選択不可時に鳴らす音")]
        protected General.CommonSEManager.CueId m_cueIdTouchNotInteractable = General.CommonSEManager.CueId.kNG;

        public override void OnPointerDown(PointerEventData eventData)
        {
			if (IsPlaySENotInteractable())
			{
				SingletonMonoBehaviour<SEManager<General.CommonSEManager.CueId>>.Instance.Play(m_cueIdTouchNotInteractable);
			} else
			{
                SingletonMonoBehaviour<SEManager<DeckEditSEManager.CueId>>.Instance.Play(m_cueId);
			}
        }
    }
}
