/*
 * Runs three server steps as coroutines: the client version check, new-user registration and
 * login. Each step resets the shared errorType and subscribes to AuthManager's maintenance and
 * network error events. It then waits frame by frame until its request callback fires or
 * maintenance is reported, unsubscribes, and passes the result to the caller's callback. After
 * that callback, callers can read IsMaintenance, IsNetworkError and IsSystemError to learn why the
 * step ended.
 */
using UnityEngine;
using System.Collections;
using Alralin.Modules.Managers;
using Dortario.Utils.ExtensionMethods;
using System;

namespace General
{
	public class LoginManager : SingletonMonoBehaviour<LoginManager>
	{
		public enum eErrorType
		{
			NONE,
			MAINTENANCE,
			NETWORK,
			SYSTEM
		}

		/// <summary>
		/// Shared by all three coroutines. Each call resets it to NONE, request callbacks set
		/// SYSTEM, and the event handlers set MAINTENANCE or NETWORK.
		/// </summary>
		private eErrorType errorType = eErrorType.NONE;
		public bool IsMaintenance {
			get{
				return errorType == eErrorType.MAINTENANCE;
			}
		}
		public bool IsNetworkError {
			get{
				return errorType == eErrorType.NETWORK;
			}
		}
		public bool IsSystemError {
			get{
				return errorType == eErrorType.SYSTEM;
			}
		}

		public IEnumerator CheckGameVersion (Action<bool,Exception> callback)
		{
			errorType = eErrorType.NONE;

			// ゲームバージョン確認フラグ
			bool finished = false;
			bool status = false;
			Exception versionError = null;

			SingletonMonoBehaviour<ErrorLogging>.Instance.RemoveErrorHandle ();

			AuthManager.Instance.MaintenanceError += OnMaintenanceError;
			AuthManager.Instance.NetworkError += OnNetworkError;

			UserDataManager.Instance.IsValidClientVersion( AppVersion.GetVersion(), delegate(bool retStatus, Exception error){
				if( error != null )
				{
					errorType = eErrorType.SYSTEM;
					versionError = error;
				}
				else {
					status = retStatus;
				}
				finished = true;
			});

			// ゲームバージョン確認完了まで待つ
			while (!finished && !IsMaintenance) {
				// The wait ends on the callback or on a maintenance event; a network error alone
				// does not end it. If maintenance ends it, status is still false and versionError
				// still null, so the caller receives (false, null) and has to check IsMaintenance.
				yield return null;
			}


			// Each call adds each handler once and removes it here, before the callback runs, so
			// repeated checks do not stack handlers on the AuthManager singleton.
			AuthManager.Instance.MaintenanceError -= OnMaintenanceError;
			AuthManager.Instance.NetworkError -= OnNetworkError;

			callback (status, versionError);
		}

		public IEnumerator RegisterUser (Action<Exception> callback) 
		{
			errorType = eErrorType.NONE;

			// 新規登録フラグ
			bool finished = false;

			Exception registerError = null;

			SingletonMonoBehaviour<ErrorLogging>.Instance.RemoveErrorHandle ();

			AuthManager.Instance.MaintenanceError += OnMaintenanceError;
			AuthManager.Instance.NetworkError += OnNetworkError;

			// ユーザーを登録する
			string password = StringExtensions.GeneratePassword (32, true, true, true);

			// The generated 32-character password is passed only to Register; this method does not
			// keep it.
			AuthManager.Instance.Register (password, string.Empty, Title.TitleDefine.TEXT_REGISTER_DEFAULT_MESSAGE, delegate (Exception error) {
				if( error != null )
				{
					errorType = eErrorType.SYSTEM;
					registerError = error;
				}

				finished = true;
			});

			// ユーザーが登録されるまで待つ
			while (!finished && !IsMaintenance) {
				yield return null;
			}

			AuthManager.Instance.MaintenanceError -= OnMaintenanceError;
			AuthManager.Instance.NetworkError -= OnNetworkError;

			callback( registerError );
		}

		public IEnumerator LoginUser (Action<Exception> callback) {
			errorType = eErrorType.NONE;

			// ログイン開始
			// ログインフラグ
			bool finished = false;

			Exception loginError = null;

			SingletonMonoBehaviour<ErrorLogging>.Instance.RemoveErrorHandle ();

			AuthManager.Instance.MaintenanceError += OnMaintenanceError;
			AuthManager.Instance.NetworkError += OnNetworkError;

			AuthManager.Instance.Login (Alralin.Modules.GameSettings.UserId, Alralin.Modules.GameSettings.UserPass, delegate (Exception error) {
				if( error != null ) {
					errorType = eErrorType.SYSTEM;
					loginError = error;
				}
				finished = true;
			});

			// ログインが終わるまで待つ
			while ((!finished || !AuthManager.Instance.IsDataReady()) && !IsMaintenance && errorType != eErrorType.SYSTEM) {
				// Login also waits for AuthManager.IsDataReady, so a finished request is not
				// enough. The SYSTEM check lets a failed login end at once instead of waiting for
				// data.
				yield return null;
			}

			AuthManager.Instance.MaintenanceError -= OnMaintenanceError;
			AuthManager.Instance.NetworkError -= OnNetworkError;

			callback( loginError );
		}

		private void OnMaintenanceError (object sender, System.EventArgs arg) {
			errorType = eErrorType.MAINTENANCE;
		}

		private void OnNetworkError (object sender, System.EventArgs arg) {
			// Unlike maintenance, a network error is also forwarded to ErrorLogging with the
			// original sender and arguments.
			errorType = eErrorType.NETWORK;
			SingletonMonoBehaviour< ErrorLogging >.Instance.NetworkError( sender, arg );
		}
		}
}
