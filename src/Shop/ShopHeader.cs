/*
 * Runs the shop header bar. It lets the controller install the back button handler and hide the
 * button. When the device is online, it opens ShopDefine.URL_PATH_TOKUSYO in a full-screen web
 * view; otherwise it shows a network error dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using General;

namespace Shop
{
	public class ShopHeader : MonoBehaviour
	{
		[SerializeField]
		[Tooltip( "バックボタン" )]
		private Button m_btnBack;

		[SerializeField]
		[Tooltip( "Noahボタン" )]
		private Button m_btnNoar;

		public void SetBackButton( UnityAction i_action )
		{
			// Clearing first makes each call replace the previous handler instead of stacking
			// another one.
			m_btnBack.onClick.RemoveAllListeners();
			m_btnBack.onClick.AddListener( i_action );
		}

		public void SetVisibleBackButton( bool i_visible )
		{
			m_btnBack.gameObject.SetActive( i_visible );
		}

		public void OnClickButtonTokusyo()
		{
			// With no connection, only the error dialog appears and the web view is never
			// initialized.
			if( Application.internetReachability == NetworkReachability.NotReachable ){
				CommonDialogOK dialog = CommonDialogManager.Instance.DialogOK;
				dialog.SetInfo( ErrorLoggingDefine.networkErrorTitle, ErrorLoggingDefine.networkErrorMessage );
				dialog.Open( CommonDialogOK.ButtonType.CLOSE );
				return;
			}

			WebViewController web = WebViewController.Instance;
			web.Initialize();
			web.SetLoadURL( ShopDefine.URL_PATH_TOKUSYO );
			web.SetFullScreen();
			web.Open();
		}

	}
}
