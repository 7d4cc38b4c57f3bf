/*
 * Plays button sounds through two sound managers. On press, it plays the common NG cue if the base
 * class's IsPlaySENotInteractable check is true, and the common touch cue otherwise. On click, it
 * plays the menu decide cue only when that check is false. Both cues can be swapped at runtime
 * through the Change methods.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace General {
	public class MenuButtonSEListener : AButtonSEListener {
		#region Serialize fields
		[SerializeField]
		private CommonSEManager.CueId m_cueIdTouch = CommonSEManager.CueId.kTouch;

		[SerializeField]
		private MenuSEManager.CueId m_cueIdDecide = MenuSEManager.CueId.kSortCard;

		[SerializeField, Tooltip("選択不可時に鳴らす音")]
		protected CommonSEManager.CueId m_cueIdTouchNotInteractable = CommonSEManager.CueId.kNG;
		#endregion
		#region Event handlers
		public override void OnPointerDown(PointerEventData eventData)
		{
			// 選択可能状態かどうか
			if (IsPlaySENotInteractable()) {
				// ボタンを押した際のSEを再生する
				SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play(m_cueIdTouchNotInteractable, null);
			} else {
			 	// ボタンを押した際のSEを再生する
				SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play(m_cueIdTouch, null);
			}
		}

		/// <summary>
		/// A press on a non-interactable button therefore gets only the NG sound and no decide
		/// sound.
		/// </summary>
		public override void OnPointerClick(PointerEventData eventData)
		{
			// 選択可能状態かどうか
			if (!IsPlaySENotInteractable()) {
				// ボタンをクリックした際のSEを再生する
				SingletonMonoBehaviour<SEManager<MenuSEManager.CueId>>.Instance.Play(m_cueIdDecide, null);
			}
		}
		#endregion
		public void ChangeCueIdTouch(CommonSEManager.CueId newCueId)
		{
			m_cueIdTouch = newCueId;
		}

		public void ChangeCueIdDecide(MenuSEManager.CueId newCueId)
		{
			m_cueIdDecide = newCueId;
		}

	}

}
