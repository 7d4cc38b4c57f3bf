/*
 * Plain dialog showing a title and one body text. SetInfo sets both, and opening and closing are
 * left to the base class.
 */
using UnityEngine;
using UnityEngine.UI;

namespace General
{
	public class CommonDialogSimple : CommonDialogBase
	{
		[Tooltip("表示文字列")]
		[SerializeField] private Text m_Contents;
		
		// ---------------------------
		//	初期設定
		// ---------------------------
		public void SetInfo(string i_title, string i_text)
		{
			SetTitle(i_title);

			m_Contents.text = i_text;
		}
	}
}
