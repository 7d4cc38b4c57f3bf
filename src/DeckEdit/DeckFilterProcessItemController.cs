/*
 * Holds references to the three filter-bar buttons and switches whether they can be used as a
 * group.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DeckEdit
{
	/// <summary>
	/// デッキフィルターイテムコントローラー
	/// </summary>
	public class DeckFilterProcessItemController : MonoBehaviour
	{
		[SerializeField] private Button m_BtnDetail;
		[SerializeField] private Button m_BtnColor;
		[SerializeField] private Button m_BtnSort;

		public Button BtnDetail { get { return m_BtnDetail; } }
		public Button BtnColor { get { return m_BtnColor; } }
		public Button BtnSort { get { return m_BtnSort; } }

		/// <summary>
		/// Has nothing to set up, but yields so that callers can chain it as a coroutine.
		/// </summary>
		public IEnumerator Initialize()
		{
			yield break;
		}

		public void SetInteractable(bool isEnabled)
		{
			// Works through a CanvasGroup on the same object; if there is none, the call does
			// nothing and the buttons stay as they were.
			var canvasGroup = this.GetComponent<CanvasGroup>();
			if (canvasGroup != null)
			{
				canvasGroup.interactable = isEnabled;
			}
		}
	}
}
