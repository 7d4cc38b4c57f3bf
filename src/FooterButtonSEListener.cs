/*
 * Plays sound effects for a footer button: a touch cue on pointer down and a decide cue on click.
 * When IsPlaySENotInteractable reports true, pointer down plays a separate cue instead. The touch
 * and not-interactable cues go through the common SE manager and the decide cue through the footer
 * SE manager. Both playable cues can be swapped at runtime.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;

public class FooterButtonSEListener : General.AButtonSEListener
{

	[SerializeField]
	private General.CommonSEManager.CueId m_cueIdTouch = General.CommonSEManager.CueId.kTouch;

	[SerializeField]
	private FooterSEManager.CueId m_cueIdDecide = FooterSEManager.CueId.kPageChange;

	[SerializeField]
	[Tooltip("選択不可時に鳴らす音")]
	protected General.CommonSEManager.CueId m_cueIdTouchNotInteractable = General.CommonSEManager.CueId.kNG;

	public override void OnPointerDown (PointerEventData eventData)
	{
		// In the not-interactable case only the NG cue plays, and the normal touch cue is skipped.
		if (IsPlaySENotInteractable ())
		{
			SingletonMonoBehaviour<SEManager<General.CommonSEManager.CueId>>.Instance.Play (
				m_cueIdTouchNotInteractable);
			return;
		}
		
		// SEの再生
		SingletonMonoBehaviour<SEManager<General.CommonSEManager.CueId>>.Instance.Play (m_cueIdTouch);
	}
	
	public override void OnPointerClick (PointerEventData eventData)
	{
		// Click plays the decide cue only in the interactable case, because in the other case
		// pointer down has already played the NG cue.
		if (!IsPlaySENotInteractable ())
		{
			// SEの再生
			SingletonMonoBehaviour<SEManager<FooterSEManager.CueId>>.Instance.Play (m_cueIdDecide);
		}
	}

	/// <summary>
	/// The CueId to touch.
	/// ※ボタンが選択可能な状態の時に再生する音を変更したい場合は 
	/// ChangeCueIdTouch() で設定してください
	/// </summary>
	public void ChangeCueIdTouch(General.CommonSEManager.CueId newCueId)
	{
		m_cueIdTouch = newCueId;
	}
	
	public void ChangeCueIdDecide(FooterSEManager.CueId newCueId)
	{
		m_cueIdDecide = newCueId;
	}

}
