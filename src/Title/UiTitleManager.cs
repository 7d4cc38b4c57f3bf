/*
 * Holds the inspector references to every title-screen part and hands each one out through a
 * getter, so other code drives the parts directly rather than through this class. Initialize
 * resets the screen by calling SetVisible(false) on the nine display parts, then closes the
 * download and terms-of-service dialogs. Several parts cache their GameObject in their own Awake,
 * and their SetVisible skips the call until that has happened. All fields must be assigned in the
 * inspector, because Initialize dereferences each one without a null check.
 */
using UnityEngine;


namespace Title
{
    public class UiTitleManager : MonoBehaviour
    {
		[SerializeField][Tooltip("アイキャッチ")]
        private UiTitleEyeCatch uiEyeCatch;

		[SerializeField][Tooltip("ロゴ")]
        private UiTitleLogo uiLogo;

		[SerializeField][Tooltip("Warning")]
        private UiTitleWarning uiWarning;

		[SerializeField][Tooltip("タイトル")]
        private UiTitle uiTitle;

		[SerializeField][Tooltip("バージョンなどのテキスト")]
        private UiTitleText uiText;

		[SerializeField][Tooltip("タップフィルタ")]
        private UiTitleTap uiTap;

		[SerializeField][Tooltip("ムービー")]
        private OpeningMovieView movieView;

		[SerializeField][Tooltip("データ引継ぎボタン")]
		private UiTitleButtonInheritance btnInheritance;

		[SerializeField][Tooltip("キャッシュクリアボタン")]
		private UiTitleButtonCacheClear btnCacheClear;

        [SerializeField][Tooltip("ダウンロードダイアログ")]
        private DialogDownload dialogDownload;

		[SerializeField][Tooltip("利用規約")]
		private UiTitleTermsOfService termsOfService;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize()
		{
			uiEyeCatch.SetVisible(false);
			uiLogo.SetVisible(false);
			uiWarning.SetVisible(false);
			uiTitle.SetVisible(false);
			uiText.SetVisible(false);
			uiTap.SetVisible(false);
			movieView.SetVisible(false);
			btnInheritance.SetVisible(false);
			btnCacheClear.SetVisible(false);

            // Close is called only when the dialog is active in the hierarchy, so a dialog that is
            // already hidden is not closed a second time.
            if (this.dialogDownload.gameObject.activeInHierarchy)
            {
                this.dialogDownload.Close();
            }

			// Same guard as the download dialog: an inactive terms-of-service dialog is left
			// alone.
			if(this.termsOfService.gameObject.activeInHierarchy)
            {
				this.termsOfService.Close();
            }
		}

        public UiTitleEyeCatch GetUIEyeCatch()
        {
            return uiEyeCatch;
        }

		public UiTitleLogo GetUiLogo()
		{
			return uiLogo;
		}

		public UiTitleWarning GetUiWarning()
		{
            return uiWarning;
		}

		public UiTitle GetUiTitle()
		{
			return uiTitle;
		}

		public UiTitleText GetUiText()
		{ 
			return uiText;
		}

		public UiTitleTap GetUiTapFilter()
		{
			return uiTap;
		}

		public OpeningMovieView GetMovieView()
		{
			return movieView;
		}

		public UiTitleButtonInheritance GetUiButtonInheritance()
		{
			return btnInheritance;
		}

		public UiTitleButtonCacheClear GetUiButtonCacheClear()
		{
			return btnCacheClear;
		}

        public DialogDownload GetDialogDownload()
        {
            return dialogDownload;
        }

		public UiTitleTermsOfService GetUiTermsOfService()
		{
			return termsOfService;
		}
    }
} // end namespace Title
