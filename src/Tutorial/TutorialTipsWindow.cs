using UnityEngine;
using UnityEngine.Events;

namespace Tutorial
{
	/// <summary>
	/// Actisチュートリアルのウィンドウコントローラー
	/// </summary>
	public class TutorialTipsWindow : TutorialWindowBase
	{
		[SerializeField]
		[Tooltip("イメージコンテンツリスト")]
		GameObject[] m_imageContentsList;

		// Start is called before the first frame update
		void Start()
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// 開く(表示させる)
		/// </summary>
		/// <param name="i_no">Tip番号</param>
		public void Open(int i_no)
		{
			// TIP_WINDOW_TEXT_PATTERN_NUM itself passes this check, so m_imageContentsList needs
			// at least that many + 1 entries.
			if ((i_no < 0) || (i_no > TutorialDefine.TIP_WINDOW_TEXT_PATTERN_NUM))
			{
				Close();
				return;
			}

			gameObject.SetActive(true);

			// 一旦チュートリアル画像を非表示にし、
			// 指定された画像だけ表示
			foreach (var item in m_imageContentsList)
			{
				item.SetActive(false);
			}
			m_imageContentsList[i_no].SetActive(true);

			gameObject.SetActive(true);
			StartCoroutine(WaitForWindowAnimation(OpenFinish));
		}

		/// <summary>
		/// 閉じる
		/// </summary>
		public void Close()
		{
			// Closing a window that is already hidden does nothing, so CloseFinish and the close
			// callback are not run twice.
			if (!gameObject.activeInHierarchy)
			{
				return;
			}

			m_animator.Play(TutorialDefine.TIPS_WINDOW_OUT);
			StartCoroutine(WaitForWindowAnimation(CloseFinish));
		}
	}
}
