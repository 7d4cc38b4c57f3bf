/*
 * Holds one tip icon's inspector references and exposes setters for its cursor, clear mark and
 * button state; the tip number is set in the inspector and only read here.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial
{
	/// <summary>
	/// チュートリアルメニューのチップアイコン(1個分)
	/// </summary>
	public class TutorialMenuTipIcon : MonoBehaviour
	{
		[SerializeField]
		[Tooltip("チップ番号")]
		int m_tipNo;

		[SerializeField]
		[Tooltip("ボタン")]
		Button m_button;

		[SerializeField]
		[Tooltip("カーソル")]
		GameObject m_cursor;

		[SerializeField]
		[Tooltip("クリアアイコン")]
		GameObject m_clearIcon;

		/// <summary>
		/// チップ番号
		/// </summary>
		public int GetTipNo
		{
			get { return m_tipNo; }
		}

		public void SetVisibleCursor(bool i_visible)
		{
			m_cursor.SetActive(i_visible);
		}

		public void SetVisibleClearIcon(bool i_visible)
		{
			m_clearIcon.SetActive(i_visible);
		}

		public void EnableButtonInteractable(bool i_enable)
		{
			m_button.interactable = i_enable;
		}

		/// <summary>
		/// 当たり判定の有効/無効
		/// </summary>
		public void EnabledButtonRaycast(bool i_enable)
		{
			// Unlike interactable, this decides whether the image catches pointer hits at all, so
			// touches can pass to what lies behind.
			m_button.image.raycastTarget = i_enable;
		}
	}
}
