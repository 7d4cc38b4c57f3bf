/*
 * Menu button with sound feedback: a touch cue on press, and on click either a decide cue or an NG
 * cue. All three cues can be set in the inspector.
 */
using General;
using UnityEngine;

namespace CasualMenu
{
	public class CasualButton : LimitedColisionButton
	{
		[SerializeField]
		private CommonSEManager.CueId m_cueIdTouch = CommonSEManager.CueId.kTouch;
		[SerializeField]
		private MenuSEManager.CueId m_cueIdDecide = MenuSEManager.CueId.kSelectMainMenu;
		[SerializeField]
		private CommonSEManager.CueId m_cueIdNg = CommonSEManager.CueId.kNG;

		protected override void Start()
		{
			this.OnPointerDownAction = delegate
			{
				SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play(m_cueIdTouch, null);
			};
			this.OnPointerClickAction = delegate
			{
				// Interactable is checked at click time, so a disabled button still gives the NG
				// sound.
				if (base.interactable)
				{
					SingletonMonoBehaviour<SEManager<MenuSEManager.CueId>>.Instance.Play(m_cueIdDecide, null);
				}
				else
				{
					SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play(m_cueIdNg, null);
				}
			};
		}
	}
}
