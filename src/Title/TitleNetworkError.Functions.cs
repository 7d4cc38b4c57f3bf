/*
 * Shows the title screen's error dialogs through the shared OK dialog. The maintenance dialog's
 * button opens the info page in a full-screen web view, and closing that view calls
 * MaintenanceOpen again, so the player moves between notice and page until something else leaves
 * the screen. The network error dialog offers a retry button that runs the given action at most
 * once per opening. MaintenanceOpen passes i_actionRetry on to its next call but never invokes it.
 */
using UnityEngine;
using UnityEngine.Events;
using General;

namespace Title
{
    /// <summary>
    /// 関数
    /// </summary>
    public partial class TitleNetworkError : MonoBehaviour
    {
		/// <summary>
		/// メンテナンス
		/// </summary>
		public void MaintenanceOpen(UnityAction i_actionRetry)
		{
            // The loading indicator is closed first so it is not left showing while the
            // maintenance dialog is up.
            LoadingWindowManager.Instance.Close();

			CommonDialogOK okDialog = CommonDialogManager.Instance.DialogOK;

            okDialog.SetInfo(TitleDefine.TEXT_MAINTENANCE_DIALOG_TITLE, TitleDefine.TEXT_MAINTENANCE_DIALOG_TEXT);

            okDialog.SetAction(null, () => {
            //URLをブラウザで開く
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    //お知らせ
                    CommonDialogOK l_dialog = CommonDialogManager.Instance.DialogOK;
                    l_dialog.SetInfo(ErrorLoggingDefine.networkErrorTitle, ErrorLoggingDefine.networkErrorMessage);
                    l_dialog.Open(CommonDialogOK.ButtonType.CLOSE);

                    return;
                }
                WebViewController l_WebViewController = WebViewController.Instance;
                l_WebViewController.Initialize();
                l_WebViewController.SetLoadURL(CommonDialogDefine.URL_INFO);
                l_WebViewController.SetFullScreen();
                l_WebViewController.Open();

                //WebViewHeaderのほうで閉じるボタン設定をする。
                WebViewHeaderController webViewHeaderController = CommonDialogManager.Instance.WebViewHeader;
                // Closing the web view reopens the maintenance dialog with the same retry action,
                // which sets up this same button handler again.
                webViewHeaderController.SetCloseAction(() =>
                {
                    //戻る
                    MaintenanceOpen(i_actionRetry);
                });
            });

			okDialog.Open(CommonDialogOK.ButtonType.OFFICIAL);
		}

		//ネットワークエラーOPEN
		public void NetworkErrorOpen(eNetworkErrorType i_networkErrorType, UnityAction i_actionRetry)
		{
			CommonDialogOK okDialog = CommonDialogManager.Instance.DialogOK;

			okDialog.SetInfo(TitleDefine.TEXT_ERROR_NETWORK_TITLE, TitleDefine.TEXT_ERROR_NETWORK_TEXT);

			okDialog.SetAction(null, () => {
				if (i_actionRetry != null)
				{
					i_actionRetry();
				}
				// The closure shares this captured variable, so clearing it after the first call
				// stops a second run of the handler from retrying again.
				i_actionRetry = null;
			});
			
			okDialog.Open(CommonDialogOK.ButtonType.RETRY);
		}
    }
} // end namespace Title
