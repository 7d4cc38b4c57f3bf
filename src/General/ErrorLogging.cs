/*
 * Handles network and maintenance errors raised by the MAGE client and returns the player to the
 * title scene when recovery isn't possible. Start subscribes the three MAGE events through
 * SetErrorHandle, RemoveErrorHandle unsubscribes them, and NetworkStatus tracks OK, Error and
 * Resending. A network error with a live session offers a retry, which resends pending commands
 * while the shared firstDisconnection timestamp is within its timeout; otherwise a dialog leads to
 * GotoTitle. Error codes are mapped to dialogs through ErrorListManager. GotoTitle fades to black,
 * closes dialogs, the mission window and the web view, clears system data and loads the title
 * scene.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.SceneManagement;
using UniRx;

namespace General
{
	public class ErrorLogging : SingletonMonoBehaviour<ErrorLogging>
	{
		const float NetworkErrorTimeout = 300.0f; //通信エラーからアプリ復帰までの猶予5分.

		public enum Status
		{
			OK = 0,
			Error,
			Resending,
		}
		public Status NetworkStatus
		{
			get;
			private set;
		}

		[SerializeField]
		ErrorListManager errorListManager;

		bool mForceHideConnecting;

		void Start()
		{
			NetworkStatus = Status.OK;
			SetErrorHandle();
		}

		///<summary>
		///ログインシーン入ったらエラーハンドラーを設定
		///</summary>

		public void SetErrorHandle()
		{
			// Handlers are added with +=, so calling SetErrorHandle again without
			// RemoveErrorHandle subscribes each one twice.
			Alralin.Modules.Managers.AuthManager.Instance.Mage.SetupMaintenanceError += OnMaintenanceError;
			Alralin.Modules.Managers.AuthManager.Instance.Mage.SetupNetworkError += OnNetworkError; //MAGEの接続エラー
			Alralin.Modules.Managers.AuthManager.Instance.Mage.SetupNetworkOK += OnNetworkOk; //MAGEの接続OK
		}

		///<summary>
		///ログインシーン抜けたらエラーハンドラーを消す
		///</summary>

		public void RemoveErrorHandle()
		{
			Alralin.Modules.Managers.AuthManager.Instance.Mage.SetupMaintenanceError -= OnMaintenanceError;
			Alralin.Modules.Managers.AuthManager.Instance.Mage.SetupNetworkError -= OnNetworkError;
			Alralin.Modules.Managers.AuthManager.Instance.Mage.SetupNetworkOK -= OnNetworkOk;
		}

		///<summary>
		///メンテナンスエラー受信時の処理
		///</summary>

		void OnMaintenanceError(object sender, EventArgs e)
		{
			var scene = SceneManager.GetActiveScene().name;
			if (scene.ToLower() == "title")
			{
				//タイトルシーンの場合は処理しない.
				//タイトルシーン以外からタイトルシーンに戻ることはあるため.
				return;
			}

			CommonDialogOK dialog = CommonDialogManager.Instance.DialogOK;
			dialog.SetInfo(
				ErrorLoggingDefine.maintenanceTitle, ErrorLoggingDefine.maintenanceMessage);

			// The OK action starts GotoTitle as a coroutine through UniRx; the first SetAction
			// argument is left null.
			dialog.SetAction(null, () =>
				{
					//StartCoroutineでGotoTitle()を呼び出し
					Observable.FromCoroutine(() => GotoTitle()).StartAsCoroutine();
				});

			dialog.Open(CommonDialogOK.ButtonType.TiTLE);
		}

		///<summary>
		///ネットワークエラー受信
		///</summary>
		///<param name="sender">MAGEの汎用エラー発行インスタンス</param>
		///<param name="e">汎用エラー情報</param>
		void OnNetworkError(object sender, EventArgs e)
		{
			// Errors raised while the battle scene is active are dropped here, but NetworkError
			// can still be called directly for them.
			if (SceneManager.GetActiveScene().name.ToLower() == "battle")
			{
				return;
			}
			NetworkError(sender, e);
		}
		public void NetworkError(object sender, EventArgs e)
		{
			LoadingWindowManager.Instance.Hide();

			NetworkStatus = Status.Error;

			// An empty actor id means there is no session to resend on, so only the
			// return-to-title dialog is offered.
			if (string.IsNullOrEmpty(Dortario.MageSDK.Utils.Singleton<Dortario.MageSDK.MageClient.Mage>.Instance.Session.GetActorId()))
			{
				CommonDialogOK dialog = CommonDialogManager.Instance.DialogOK;
				dialog.SetInfo(
					ErrorLoggingDefine.networkErrorTitle, ErrorLoggingDefine.networkErrorMessage);

				dialog.SetAction(null, () =>
					{
						Observable.FromCoroutine(() => GotoTitle()).StartAsCoroutine();
					});

				dialog.Open(CommonDialogOK.ButtonType.TiTLE);

				return;
			}

			CommonDialogOK dialogRetry = CommonDialogManager.Instance.DialogOK;
			dialogRetry.SetInfo(
				ErrorLoggingDefine.networkErrorTitle, ErrorLoggingDefine.networkErrorMessage);

			dialogRetry.SetAction(null, () =>
				{
					// The deadline is the first failure time plus 300 seconds, measured on
					// realtimeSinceStartup. For example, a first failure at 1000 s allows retries
					// until 1300 s.
					var eclipse = ErrorLoggingDefine.firstDisconnection + ErrorLoggingDefine.NetworkErrorTimeout;
					var current = Time.realtimeSinceStartup;

					if (!string.IsNullOrEmpty(Dortario.MageSDK.Utils.Singleton<Dortario.MageSDK.MageClient.Mage>.Instance.Session.GetActorId()))
					{
						// Retry is allowed on the first failure (timestamp still 0) or before the
						// deadline. The timestamp is set only on that first failure, so later
						// failures keep counting from it until OnNetworkOk resets it.
						if (ErrorLoggingDefine.firstDisconnection == 0 || 
							current < eclipse )
						{
							Dortario.Utils.Logger.Log.Warning(string.Format("Network Error: Try to reconnect [Current:{0}, Start:{1}, Timeout:{2}]", current, ErrorLoggingDefine.firstDisconnection, eclipse));

							if (ErrorLoggingDefine.firstDisconnection == 0)
							{
								ErrorLoggingDefine.firstDisconnection = Time.realtimeSinceStartup;
							}

							//ローディング表示してセッション再 Resend
							LoadingWindowManager.Instance.Show();
							Dortario.MageSDK.Utils.Singleton<Dortario.MageSDK.MageClient.Mage>.Instance.CommandCenter.Resend();
							NetworkStatus = Status.Resending;
							return;
						}
					}

					// Reached when the session was lost before the button was pressed or the
					// timeout has passed; the only way forward is the title scene.
					Dortario.Utils.Logger.Log.Warning("Network Error : Lost session, can't reconnect smoothly. Game Restart");

					CommonDialogOK dialog2 = CommonDialogManager.Instance.DialogOK;
					dialog2.SetInfo(
						ErrorLoggingDefine.disconnectTitle, ErrorLoggingDefine.disconnectMessage);
					dialog2.SetAction(null, () =>
						{
							Observable.FromCoroutine(() => GotoTitle()).StartAsCoroutine();
						});

					dialog2.Open(CommonDialogOK.ButtonType.TiTLE);
				});
			dialogRetry.Open(CommonDialogOK.ButtonType.RETRY);

		}

		//ネットワーク復帰受信
		void OnNetworkOk(object sender, EventArgs e)
		{
			// Any non-OK status becomes OK, and clearing firstDisconnection gives the next failure
			// a fresh 300-second window.
			if (NetworkStatus != Status.OK)
			{
				NetworkStatus = Status.OK;
			}

			if (ErrorLoggingDefine.firstDisconnection == 0)
				return;

			ErrorLoggingDefine.firstDisconnection = 0;
		}



		//エラーリストに存在するエラーか、エラー表示をしないか判定
		public bool IsIgnoreError(string errorCode)
		{
			// Codes missing from the list return false, so their errors are shown rather than
			// ignored.
			ErrorListItem error = ErrorListManager.Instance.GetError(errorCode);
			if (error != null && error.ButtonType == ErrorListItem.BUTTON_TYPE.IGNORE)
			{
				return true;
			}
			return false;
		}

		public void OnNetworkErrorFromErrorList(string errorCode)
		{
			LoadingWindowManager.Instance.Close();

			CommonDialogOK dialog = CommonDialogManager.Instance.DialogOK;
			//エラーリストからエラー情報取得
			ErrorListItem error = ErrorListManager.Instance.GetError(errorCode);
			if (error != null) // 指定のエラーコードに対するエラー定義が存在する場合
			{
				dialog.SetInfo(
					ErrorLoggingDefine.networkErrorTitle, error.ErrorMessage);

				// Only TITLE leads back to the title scene; CLOSE and IGNORE both open a close
				// button with no action.
				if (error.ButtonType == ErrorListItem.BUTTON_TYPE.TITLE)
				{
					dialog.SetAction(null, () =>
						{
							Observable.FromCoroutine(() => GotoTitle()).StartAsCoroutine();
						});
					dialog.Open(CommonDialogOK.ButtonType.TiTLE);
				}
				else
				{
					dialog.SetAction(null, null);
					dialog.Open(CommonDialogOK.ButtonType.CLOSE);
				}
			}
			else // 指定のエラーコードに対するエラー定義が存在しない場合
			{
				dialog.SetInfo(
					ErrorLoggingDefine.networkErrorTitle, ErrorLoggingDefine.systemErrorMessage);
				// Codes without a definition show the generic system error and return to the title
				// scene.
				dialog.SetAction(null, () =>
					{
						Observable.FromCoroutine(() => GotoTitle()).StartAsCoroutine();
					});
				dialog.Open(CommonDialogOK.ButtonType.TiTLE);
			}
		}

		public IEnumerator GotoTitle()
		{
			// A clear screen is faded from transparent black to black over 0.2 s. An unfinished
			// fade-in is snapped to full black, and an unfinished fade-out is waited on, so these
			// cases change scene behind a covered screen.
			if (FadeManager.Instance.IsFadeClear())
			{
				FadeManager.Instance.SetColor(UnityEx.CreateColor(0, 0, 0, 0));
				FadeManager.Instance.FadeOut(0.2f);
				while (!FadeManager.Instance.IsFadeEnd())
				{
					yield return null;
				}
			}
			else if (!FadeManager.Instance.IsFadeEnd())
			{
				if (FadeManager.Instance.IsFadeTypeIn())
				{
					FadeManager.Instance.FadeReset(true);
				}
				else
				{
					while (!FadeManager.Instance.IsFadeEnd())
					{
						yield return null;
					}
				}
			}

			//開かれているダイアログを閉じる
			var closeDialogs = FindObjectsOfType<CommonDialogBase>();
			if (closeDialogs != null && closeDialogs.Length > 0)
			{
				closeDialogs.ForEach(d =>
				{
					if (d.IsOpen())
					{
						d.SetAction(null, null);
						d.Close();
					}
				});
			}

			//ミッションは別にして閉じる
			var mission = CommonDialogManager.Instance.DialogMission;
			if (mission.IsOpenWindow())
			{
				mission.SetAction(null, null);
				mission.CloseMissionWindow();
			}

			//WebView				
			var webView = WebViewController.Instance;
			webView.Close();

			//DM.GeneralSystemData
			GeneralSystemDataManager.Instance.Clear();

			// The load is only started, not awaited; the coroutine ends as soon as it is
			// requested.
			SceneManager.LoadSceneAsync("Title");
		}
	}
}
