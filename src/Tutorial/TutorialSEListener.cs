/*
 * Plays sounds for a tutorial button: a common touch cue on pointer down and a tutorial decide cue
 * on click. Each is played through the matching SEManager singleton, and both cues can be swapped
 * at runtime.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Tutorial
{
	/// <summary>
	/// チュートリアルのボタンにアタッチするスクリプト
	/// 具体ではSE再生しかしない
	/// </summary>
	public class TutorialSEListener : MonoBehaviour , IPointerDownHandler , IPointerClickHandler
	{
		// 何かしらしたい場合は Commonから Tutorialに変更する
		[SerializeField] General.CommonSEManager.CueId m_cueIdTouch = General.CommonSEManager.CueId.kTouch;
		/// <summary>
		/// Serialized, so each button can choose its own decide cue in the inspector.
		/// </summary>
		[SerializeField] TutorialSEManager.CueId m_cueIdDecide = TutorialSEManager.CueId.kSelectFromCasual;

		public void OnPointerDown(PointerEventData eventData)
		{
			SingletonMonoBehaviour<SEManager<General.CommonSEManager.CueId>>.Instance.Play(m_cueIdTouch, null);
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			SingletonMonoBehaviour<SEManager<TutorialSEManager.CueId>>.Instance.Play(m_cueIdDecide, null);
		}

		public void ChangeCueIdTouch(General.CommonSEManager.CueId newCueId)
		{
			m_cueIdTouch = newCueId;
		}
		public void ChangeCueIdDecide(TutorialSEManager.CueId newCueId)
		{
			m_cueIdDecide = newCueId;
		}
	}
}
