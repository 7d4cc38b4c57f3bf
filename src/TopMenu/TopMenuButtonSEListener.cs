/*
 * Plays the sounds of a top-menu button. On press it plays the touch cue, or the NG cue instead
 * when IsPlaySENotInteractable returns true. On click it plays the decide cue, and only when that
 * check returns false. The touch and decide cues can be changed at runtime, and the NG cue is
 * protected so that subclasses can set it.
 */
using General;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TopMenu
{
	public class TopMenuButtonSEListener : AButtonSEListener
	{
		[SerializeField]
		private CommonSEManager.CueId m_cueIdTouch = CommonSEManager.CueId.kTouch;

		[SerializeField]
		private TopMenuSEManager.CueId m_cueIdDecide = TopMenuSEManager.CueId.kSceneChange;

		[TooltipAttribute("選択不可時に鳴らす音")]
		[SerializeField]
		protected CommonSEManager.CueId m_cueIdTouchNotInteractable = CommonSEManager.CueId.kNG;

		public override void OnPointerDown(PointerEventData eventData)
		{
			if (IsPlaySENotInteractable())
			{
				// inter==falseの音.
				SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play(m_cueIdTouchNotInteractable);
				return;
			}

			// Press sounds come from the common SE set, while the click sound comes from the
			// separate TopMenuSEManager set.
			SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play(m_cueIdTouch);
		}

		public override void OnPointerClick(PointerEventData eventData)
		{
			// inter==falseではないとき.
			if (IsPlaySENotInteractable() == false)
			{
				// シーン遷移の音.
				SingletonMonoBehaviour<SEManager<TopMenuSEManager.CueId>>.Instance.Play(m_cueIdDecide);
			}
		}

		public void ChangeCueIdTouch(CommonSEManager.CueId newCueId)
		{
			m_cueIdTouch = newCueId;
		}

		public void ChangeCueIdDecide(TopMenuSEManager.CueId newCueId)
		{
			m_cueIdDecide = newCueId;
		}
	}
}
