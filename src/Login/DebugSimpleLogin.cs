/*
 * Runs a step-by-step login from a single button, driven by one coroutine. The coroutine points
 * every data manager at the same source, then initialises auth and loads static data. It registers
 * a user only when no user id is stored, and then logs in. Sound and asset bundles are prepared
 * after the login request returns, and the login result is reported only after that. Each stage
 * waits by polling a flag once per frame. Network errors raised after login are handled by
 * retrying a resend on a timer for up to a fixed window, after which the Title scene is loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UniRx;
using Alralin.Modules;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Managers;
using Dortario.MageSDK.MageClient;
using Dortario.Utils;
using Dortario.Utils.Logger;
using General;

namespace Login
{
	/// <summary>
	/// シンプルなログイン(DEV、STG環境用)
	/// </summary>
	public class DebugSimpleLogin : MonoBehaviour
	{
		/// <summary>再接続を試みるインターバル</summary>
		private const float NetworkErrorRetryInterval = 2f;

		/// <summary>タイムアウトまでの測定時間</summary>
		private const float NetworkErrorTimeout = 300f;

		// ログインボタン
		[SerializeField, Tooltip("ログインボタン")]
		private Button m_btnLogin = null;

		// ログインボタンのテキスト
		[SerializeField, Tooltip("ログインボタンのテキスト")]
		private Text m_loginText = null;

		/// <summary>ネットワーク断線を試した時間(=初回)</summary>
		private float firstDisconnection;

		/// <summary>メンテナンス中</summary>
		private bool isMaintenance;

		/// <summary>接続先の情報</summary>
		private DataSource source = DataSource.Mage;

		/// <summary>
		/// 再接続時に呼び出されるハンドラを用意
		/// </summary>
		private static Task.FinishedHandler reconnectHandler;


		/// <summary>
		/// ログインボタンが押された時
		/// </summary>
		public void OnClick()
		{
		    // The coroutine runs on this component, so destroying or deactivating the object stops
		    // the login partway through.
		    StartCoroutine(LoginStart());
		}

		/// <summary>
		/// Every early exit below writes a status text and turns the button back on, so a failed
		/// stage can be retried with another click.
		/// </summary>
		private IEnumerator LoginStart()
		{
		    SetLoginButtonText("ログイン中");
			m_btnLogin.interactable = false;

		    // ネットワーク向け事前情報をセット
			GameSettings.Environment = GameDataManager.GetUseServerEnvironmentName();
		    // All managers get the same source before Init, so later calls in this coroutine reach
		    // the same backend.
		    AuthManager.Instance.SetSource(source);
		    UserDataManager.Instance.SetSource(source);
		    StaticDataManager.Instance.SetSource(source);
		    FriendManager.Instance.SetSource(source);
		    ShopManager.Instance.SetSource(source);
		    RankingManager.Instance.SetSource(source);
		    ReplayManager.Instance.SetSource(source);
		    RoomManager.Instance.SetSource(source);
		    DobManager.Instance.SetSource(source);
		    MatchManager.Instance.SetSource(source);
		    GameManager.Instance.SetSource(source);

			#region ネットワーク初期化
		    Log.Info("[Mage] Network Init");
			bool isDone = false;
			// Init reports through a callback, so isDone is polled once per frame. An error is
			// only logged and the flow carries on to static data.
			AuthManager.Instance.Init(error =>
			{
				if(error != null)
				{
					Log.Error("Error during Instantiation", error);
				}
				isDone = true;
			});
			while (!isDone)
			{
				yield return null;
			}
			#endregion

			// 静的データ読み込み
			bool maintenanceError = false;
			bool networkIssue = false;
			bool staticDataLoaded = false;
			// Maintenance is told apart from other failures by the exception type. Either flag
			// ends the flow below with a status text, and maintenance is checked first.
			StaticDataManager.Instance.Load(error =>
			{
				if (error is SetupMaintenanceException)
				{
					Log.Warning("Maintenance Error", error);
					maintenanceError = true;
				}
				else if (error != null)
				{
					Log.Warning("Network Error", error);
					networkIssue = true;
				}
				staticDataLoaded = true;
			});
			while (!staticDataLoaded)
			{
				yield return null;
			}

			// Checked only after the loading callback has fired, because the flags are set inside
			// that callback.
			if (maintenanceError)
			{
				SetLoginButtonText("メンテナンス中");
				m_btnLogin.interactable = true;
				yield break;
			}

			if (networkIssue)
			{
				SetLoginButtonText("ネットワークエラー");
				m_btnLogin.interactable = true;
				yield break;
			}

			// ユーザー登録
			if (string.IsNullOrEmpty(GameSettings.UserId))
			{
				Log.Info("[User] Register", null);
				bool registerFailed = false;
				// RegisterUser always calls back exactly once after Register finishes, so
				// registerFailed is set before this line resumes.
				yield return StartCoroutine(RegisterUser(registerError =>
				{
					if (registerError != null)
					{
						UnityEngine.Debug.Log(registerError);
						registerFailed = true;
					}
				}));
				if (registerFailed)
				{
					SetLoginButtonText("ユーザー登録失敗");
					m_btnLogin.interactable = true;
					yield break;
				}
				Log.Info("[User] Register OK", null);
			}

			// ログイン
			Log.Info("[User] Login " + GameSettings.UserId, null);
			bool loginFailed = false;
			// A failed login does not end the flow here. Sound and asset setup still run, and
			// loginFailed is acted on only after the asset wait.
			yield return StartCoroutine(LoginUser(loginError =>
			{
				if (loginError != null)
				{
					UnityEngine.Debug.Log(loginError);
					loginFailed = true;
				}
			}));

			// サウンド準備
			yield return StartCoroutine(SingletonMonoBehaviour<SoundBindManager>.Instance.BindSoundBank(SingletonMonoBehaviour<SoundBindManager>.Instance.BindCpkName));
			SingletonMonoBehaviour<SoundBindManager>.Instance.AddCueSheet("BANK_BGM");

			// アセット準備
			bool assetInit = false;
			AssetLoader assetLoader = SingletonMonoBehaviour<AssetLoader>.Instance;
			// Initialize must finish before the bundle version is requested. A WWWErrorException
			// is swallowed but still sets assetInit, so the wait below ends on that error too.
			// AddTo(this) ties both subscriptions to this component's lifetime.
			assetLoader.Initialize().Subscribe(_ =>
			{
				assetLoader.GetAssetBundleVersion()
					.CatchIgnore((WWWErrorException ex) =>
					{
						UnityEngine.Debug.Log(ex.Message);
						assetInit = true;
					})
					.Subscribe(versionInfo =>
					{
						assetInit = true;
					}).AddTo(this);
			}).AddTo(this);
			while (!assetInit)
			{
				yield return null;
			}

			if (loginFailed)
			{
				UnityEngine.Debug.Log("[E] Login Error.");
				SetLoginButtonText("ログイン失敗");
				m_btnLogin.interactable = true;
				yield break;
			}

			Log.Info("[User] Login OK: " + UserDataManager.Instance.User, null);
			SetLoginButtonText("ログイン成功");
			m_btnLogin.interactable = true;
		}

		/// <summary>
		/// ユーザー登録
		/// </summary>
		/// <param name="callback">完了時の呼び出し</param>
		private IEnumerator RegisterUser(Action<Exception> callback)
		{
			bool finished = false;
			Exception registerError = null;
			byte[] randomBytes = new byte[4];
			new RNGCryptoServiceProvider().GetBytes(randomBytes);
			// Gives a numeric password from 1 to 9999999. For example, random bytes read as
			// 20000000 give 20000000 % 9999999 = 2, and adding 1 gives "3".
			string password = (1 + (int)(BitConverter.ToUInt32(randomBytes, 0) % 9999999u)).ToString();
			AuthManager.Instance.Register(password, error =>
			{
				finished = true;
				registerError = error;
			});
			while (!finished)
			{
				yield return null;
			}
			callback(registerError);
		}

		/// <summary>
		/// ユーザーログイン
		/// </summary>
		/// <param name="callback">完了時の呼び出し</param>
		private IEnumerator LoginUser(Action<Exception> callback)
		{
			bool finished = false;
			Exception loginError = null;
			// These handlers are re-added on every login attempt. Any earlier registration is
			// removed first, so repeated attempts keep a single set.
			AuthManager.Instance.MaintenanceError -= OnMaintenanceError;
			AuthManager.Instance.NetworkError -= OnNetworkError;
			AuthManager.Instance.NetworkOk -= OnNetworkOk;
			// Removing before adding leaves exactly one subscription per handler, even after
			// repeated clicks.
			AuthManager.Instance.MaintenanceError += OnMaintenanceError;
			AuthManager.Instance.NetworkError += OnNetworkError;
			AuthManager.Instance.NetworkOk += OnNetworkOk;
			// On error only loginError is set and finished stays false. The loop below therefore
			// leaves through its error branch rather than its loop condition.
			AuthManager.Instance.Login(GameSettings.UserId, GameSettings.UserPass, error =>
			{
				if (error != null)
				{
					loginError = error;
					return;
				}
				finished = true;
			});
			// Success needs both the login callback and AuthManager.IsDataReady, so the wait
			// continues past the callback until the data is ready.
			while (!finished || !AuthManager.Instance.IsDataReady())
			{
				if (loginError != null)
				{
					callback(loginError);
					yield break;
				}
				yield return null;
			}
			callback(null);
		}

		/// <summary>
		/// メンテナンスエラー受信時の処理
		/// </summary>
		/// <param name="sender">送信元</param>
		/// <param name="arg">データ</param>
		private void OnMaintenanceError(object sender, EventArgs arg)
		{
			// Marking maintenance before delegating makes OnNetworkError skip the retry branch and
			// go straight to the restart path.
			isMaintenance = true;
			OnNetworkError(sender, arg);
		}

		/// <summary>
		/// ネットワークエラー受信時の処理
		/// </summary>
		/// <param name="sender">送信元</param>
		/// <param name="arg">データ</param>
		private void OnNetworkError(object sender, EventArgs arg)
		{
			// firstDisconnection is 0 when no outage is in progress. Example: a first error at
			// t=100 starts the window and schedules a resend; later errors keep retrying until t
			// reaches 400, then the scene restarts.
			float timeout = firstDisconnection + NetworkErrorTimeout;
			float now = Time.realtimeSinceStartup;
			// Retrying is attempted only while the session still has an actor id and no
			// maintenance error has been seen.
			if (!string.IsNullOrEmpty(Mage.Instance.Session.GetActorId()) && !isMaintenance)
			{
				if (firstDisconnection == 0f || now < timeout)
				{
					Log.Warning(string.Format("Network Error: Try to reconnect [Current:{0}, Start:{1}, Timeout:{2}]", now, firstDisconnection, timeout), null);
					if (firstDisconnection == 0f)
					{
						firstDisconnection = Time.realtimeSinceStartup;
					}
					// Each error schedules one Resend after 2 seconds. A further error from that
					// resend schedules the next attempt, and the deadline still counts from the
					// first error.
					Task task = new TimerTask(NetworkErrorRetryInterval);
					task.Finished += (manual =>
						{
							Mage.Instance.CommandCenter.Resend();
						});
					task.Start();
					return;
				}
			}

			Log.Warning("Network Error : Lost session, can't reconnect smoothly. Game Restart", null);
			// Handlers are detached before loading Title so they do not keep firing once this
			// scene is gone.
			AuthManager.Instance.MaintenanceError -= OnMaintenanceError;
			AuthManager.Instance.NetworkError -= OnNetworkError;
			AuthManager.Instance.NetworkOk -= OnNetworkOk;
			SceneManager.LoadScene("Title");
		}

		/// <summary>
		/// サーバーからのネットワーク通知を受信した際の処理
		/// </summary>
		/// <param name="sender">送信元</param>
		/// <param name="e">データ</param>
		private void OnNetworkOk(object sender, EventArgs e)
		{
			if (firstDisconnection == 0)
			{
				return;
			}

			// A success clears the outage start time, so the next error gets a fresh 300-second
			// window.
			firstDisconnection = 0f;
		}

		/// <summary>
		/// 破棄時にハンドラを解除
		/// </summary>
		private void OnDestroy()
		{
			// Keeps the singleton from holding on to handlers of this destroyed component.
			AuthManager.Instance.MaintenanceError -= OnMaintenanceError;
			AuthManager.Instance.NetworkError -= OnNetworkError;
			AuthManager.Instance.NetworkOk -= OnNetworkOk;
		}

		/// <summary>
		/// ログインボタンの表示テキストを設定
		/// </summary>
		/// <param name="i_str"></param>
		private void SetLoginButtonText(string i_str)
		{
		    m_loginText.text = i_str;
		}
	}
}
