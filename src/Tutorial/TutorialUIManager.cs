/*
 * Holds the scene references for the tutorial UI pieces: menu root, tip icon row, tips window,
 * menu button, Actis window and world introduction. All of them are exposed as settable
 * properties. SetupWindow uses the icon list and the two windows to open or close tip content for
 * the selected icon.
 */
using UnityEngine;

namespace Tutorial
{
	/// <summary>
	/// チュートリアルUIマネージャー
	/// </summary>
	public class TutorialUIManager : MonoBehaviour
	{
		/// <summary>
		/// チュートリアルメニュー親オブジェクト
		/// </summary>
		public GameObject TutorialMenuRoot
		{
			get { return m_tutorialMenuRoot; }
			set { m_tutorialMenuRoot = value; }
		}
		[SerializeField]
		[Tooltip("チュートリアルメニュー親")]
		GameObject m_tutorialMenuRoot;

		/// <summary>
		/// メニューアイコン
		/// </summary>
		public TutorialMenuTipIconRoot MenuTipIcon
		{
			get { return m_tipIconRoot; }
			set { m_tipIconRoot = value; }
		}
		[SerializeField]
		[Tooltip("チップアイコンルート")]
		TutorialMenuTipIconRoot m_tipIconRoot;

		/// <summary>
		/// チップチュートリアルウィンドウ
		/// </summary>
		public TutorialTipsWindow TipsWindow
		{
			get { return tipWindow; }
			set { tipWindow = value; }
		}
		[SerializeField]
		[Tooltip("チップウィンドウ")]
		private TutorialTipsWindow tipWindow;

		/// <summary>
		/// メニューボタン
		/// </summary>
		public TutorialMenuButtonController MenuButton
		{
			get { return menuButton; }
			set { menuButton = value; }
		}
		[SerializeField]
		[Tooltip("ボタン制御")]
		private TutorialMenuButtonController menuButton;

		/// <summary>
		/// 掛け合いチュートリアルウィンドウ
		/// </summary>
		public TutorialActisWindow ActisWindow
		{
			get { return actisWindow; }
			set { actisWindow = value; }
		}
		[SerializeField]
		[Tooltip("Actisウィンドウ")]
		private TutorialActisWindow actisWindow;

		/// <summary>
		/// 世界観導入クラス
		/// </summary>
		public TutorialViewOfTheWorldIntroduction WorldIntroduction
		{
			get { return m_intro; }
			set { m_intro = value; }
		}
		[SerializeField]
		[Tooltip("世界観導入")]
		private TutorialViewOfTheWorldIntroduction m_intro;
        
		public void SetupWindow(int i_selectTipNo)
		{
			// The icon is read before the range check, so i_selectTipNo must be a valid index into
			// MenuTipIconList.
			var icon_no = MenuTipIcon.MenuTipIconList[i_selectTipNo];

			// The last tip index, TIP_NUM - 1, and anything above it close both windows instead of
			// opening content.
			if (i_selectTipNo >= TutorialDefine.TIP_NUM - 1)
			{
				ActisWindow.Close();
				TipsWindow.Close();
				return;
			}
			else
			{
				// Both windows receive the icon's own GetTipNo, not the list index, so each icon
				// decides which tip content it shows.
				ActisWindow.Open(icon_no.GetTipNo);
				TipsWindow.Open(icon_no.GetTipNo);
				return;
			}
		}
			
	}
}
