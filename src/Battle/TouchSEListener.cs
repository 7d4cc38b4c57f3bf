/*
 * Plays one battle sound effect each time the pointer goes down on this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Battle
{
    /// <summary>
    /// タッチSE専用リスナー
    /// </summary>
	public class TouchSEListener : MonoBehaviour,IPointerDownHandler {

        /// <summary>
        /// Defaults to kTouch and can be changed per object in the inspector.
        /// </summary>
        [SerializeField]
        private BattleSEManager.CueId m_cueId = BattleSEManager.CueId.kTouch;


		#region イベントハンドラー
		public void OnPointerDown (PointerEventData eventData) {
			// Passes no end callback.
			SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play (m_cueId, null);
		}
		#endregion
	}
}
