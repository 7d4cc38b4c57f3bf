/*
 * Plays sound effects for option buttons. Pointer-down plays the not-interactable cue or the touch
 * cue through the common SE manager. A click plays the decide cue through the option SE manager,
 * except in the not-interactable case. The two cue types go to separate SEManager singletons, and
 * the Change methods swap cues at run time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using General;

/// <summary>
/// オプションボタンで鳴らすSEを管理するリスナークラス.
/// 通常のSEManager.CueIdと文脈上それだけでは表現出来ない物が含まれるため独立させています.
/// </summary>
public class OptionButtonSEListener : AButtonSEListener
{
	/// <summary>
	/// タッチした時に鳴らすSEのCueID
	/// </summary>
	[SerializeField]
	private CommonSEManager.CueId m_cueIdTouch = CommonSEManager.CueId.kTouch;
	/// <summary>
	/// 決定した時に鳴らすSEのCueID
	/// </summary>
	[SerializeField]
	private OptionSEManager.CueId m_cueIdDecide = OptionSEManager.CueId.kPageChange;
	/// <summary>
	/// 選択不可でタッチした時に鳴らすSEのCueID
	/// </summary>
	[SerializeField]
	[Tooltip("選択不可時に鳴らす音")]
	protected CommonSEManager.CueId m_cueIdTouchNotInteractable = CommonSEManager.CueId.kNG;

	public override void OnPointerDown(PointerEventData eventData)
	{
		// IsPlaySENotInteractable comes from the base class and decides the path in both handlers.
		if(this.IsPlaySENotInteractable())
		{
			//選択不可音があれば鳴らす
			SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play(this.m_cueIdTouchNotInteractable, null);
		}
		else
		{
			SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play(this.m_cueIdTouch, null);
		}
	}
	public override void OnPointerClick(PointerEventData eventData)
	{
		// In the not-interactable case a click plays nothing, because the NG cue has already
		// played on pointer down.
		if(!this.IsPlaySENotInteractable())
		{
			SingletonMonoBehaviour<SEManager<OptionSEManager.CueId>>.Instance.Play(this.m_cueIdDecide, null);
		}
	}

	/// <summary>
	/// タッチ時のSENo変更
	/// </summary>
	/// <param name="newCueId">New cue identifier.</param>
	public void ChangeCueIdTouch(CommonSEManager.CueId newCueId)
	{
		// Takes effect on the next OnPointerDown.
		this.m_cueIdTouch = newCueId;
	}

	/// <summary>
	/// 決定時のSENo変更
	/// </summary>
	/// <param name="newCueId">New cue identifier.</param>
	public void ChangeCueIdDecide(OptionSEManager.CueId newCueId)
	{
		this.m_cueIdDecide = newCueId;
	}
}
