/*
 * On press, plays the common NG cue when the base class's IsPlaySENotInteractable check is true,
 * otherwise the configured menu cue; unlike MenuButtonSEListener it plays no click sound.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace General {
	public class MenuTouchSEListener : ATouchSEListener {
		#region Serialize fields
		/// <summary>
		/// Defaults to kSortCard, which MenuSEManager registers as "se_menu_010".
		/// </summary>
		[SerializeField]
		private MenuSEManager.CueId m_cueId = MenuSEManager.CueId.kSortCard;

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
				SingletonMonoBehaviour<SEManager<MenuSEManager.CueId>>.Instance.Play(m_cueId, null);
			}
		}
		#endregion
	}

}
