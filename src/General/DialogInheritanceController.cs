/*
 * Runs the data takeover dialog. It opens the dialog with fixed texts, and on a button click it
 * starts a coroutine. A no answer closes the dialog. A yes answer sends the entered ID and
 * password, plus a newly generated password, to the auth manager's takeover call while a loading
 * window shows, then waits each frame for the callback. On success, local prefs are wiped,
 * tutorial steps are marked complete, the new user id and password are saved, the success callback
 * runs and an OK dialog appears whose close also closes this dialog. On failure, the error is
 * reported and the dialog stays open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UniRx;
using Dortario.Utils.ExtensionMethods;
using DeckEdit;
using Result;
using PackOpen;
using DeckSelect;

namespace General
{
	public class DialogInheritanceController : MonoBehaviour
	{
		private static readonly string TEXT_TAKE_OVER_TITLE		= "データ引き継ぎ";
		private static readonly string TEXT_TAKE_OVER_MESSAGE		= "DORBETOR IDとパスワードを入力することで、\n他端末のデータをそのまま引き継いで遊ぶことが出来ます。\nDORBETOR IDとパスワードを入力して下さい。";

		private static readonly string TEXT_TAKE_OVER_SUCCESS_TITLE		= "データ引き継ぎ";
		private static readonly string TEXT_TAKE_OVER_SUCCESS_MESSAGE	= "データの引き継ぎに成功しました。\n以前のデータでゲームを再開します。";

		[SerializeField]
		[Tooltip("引き継ぎダイアログ")]
		private CommonDialogInheritance m_dialog;

		/// <summary>
		/// Set on each OpenDialogInheritance call and invoked inside the takeover callback only
		/// when it succeeds.
		/// </summary>
		private UnityAction m_success;

		public void OpenDialogInheritance(UnityAction i_finishedClose,UnityAction i_success)
		{
			SingletonMonoBehaviour<CommonDialogManager>.Instance.SetCamea();

			m_success = i_success;
			m_dialog.SetActionFinishedClose(i_finishedClose);
			// The dialog calls OnCheckTextField on a button click and CheckTextField reads its
			// IsYes to decide what to do.
			m_dialog.SetActionClickButton(OnCheckTextField);

			m_dialog.SetInfo(TEXT_TAKE_OVER_TITLE, TEXT_TAKE_OVER_MESSAGE);

			m_dialog.Open();
		}

		public void CloseDialogInhiritance()
		{
			m_dialog.Close();
		}

		private void OnCheckTextField()
		{
			// Wrapping the coroutine in an observable tied by AddTo ends it along with this
			// component.
			Observable.FromCoroutine(() => CheckTextField()).Subscribe().AddTo(this);
		}

		private IEnumerator CheckTextField()
		{
		    if(m_dialog.IsYes == false)
			{
	            m_dialog.Close();
	            yield break;
			}

			InputField dorbetorId = m_dialog.GetInputFieldDorbetorId();
		    InputField dorbetorIdPass = m_dialog.GetInputFieldPassword();

			Debug.Log("segaid:" + dorbetorId.text);

			SingletonMonoBehaviour<LoadingWindowManager>.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);

			bool finished = false;
			Exception error = null;
			// This new password is sent with the takeover request and saved as the user's password
			// only if the request succeeds.
			string newPassword = Dortario.Utils.ExtensionMethods.StringExtensions.GeneratePassword(32, true, true, true);
			var os = SystemInfo.operatingSystem;
			os = "Android";
			
			Alralin.Modules.Managers.AuthManager.Instance.DorbetorTakeover(dorbetorId.text, dorbetorIdPass.text, newPassword, os, (userid, ex) =>{
				if (ex != null) {
					error = ex;

					Debug.Log("segaid take over error message:" + error.Message);

					SingletonMonoBehaviour<ErrorLogging>.Instance.OnNetworkErrorFromErrorList(ex.Message);
				} else {
					// ログイン成功したらユーザーデータを全削除
					PlayerPrefs.DeleteAll();

					//チュートリアル完了状態にする
					PlayerPrefs.SetInt("TopMenuComplete", 1);
					PlayerPrefs.SetInt(DeckEditDefine.KEY_IS_COMPLETE_DECKLIST, 1);
					PlayerPrefs.SetInt(DeckEditDefine.KEY_IS_COMPLETE_DECKEDIT, 1);
					PlayerPrefs.SetInt(DeckEditDefine.KEY_IS_COMPLETE_DECKLIST_2, 1);
					PlayerPrefs.SetInt(ResultDefine.KEY_COMPLETE, 1);
					PlayerPrefs.SetInt(PackOpenDefine.KEY_IS_COMPLETE_OPEN_START, 1);
					PlayerPrefs.SetInt(PackOpenDefine.KEY_IS_COMPLETE_OPEN_AFTER, 1);
					PlayerPrefs.SetInt(DeckSelectDefine.KEY_COMPLETE, 1);

					// The id returned by the takeover and the password generated above become the
					// stored credentials.
					Alralin.Modules.GameSettings.UserId = userid;
					Alralin.Modules.GameSettings.UserPass = newPassword;

					if(m_success != null)
					{
						m_success();
					}
					Debug.Log("userid:" + userid);
				}

				// Set on both paths, so the wait loop below always ends once the callback runs.
				finished = true;
			});

			while (finished == false) {
				yield return null;
			}

			SingletonMonoBehaviour<LoadingWindowManager>.Instance.Close();

			if(error == null)
			{
				// 成功だったら、ダイアログを出して閉じる処理を行う。
				CommonDialogOK okDialog = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogOK;
				okDialog.SetInfo(TEXT_TAKE_OVER_SUCCESS_TITLE, TEXT_TAKE_OVER_SUCCESS_MESSAGE);
				// The takeover dialog is closed only after the OK dialog is dismissed.
				okDialog.SetAction(null, ()=> { m_dialog.Close(); });
				okDialog.Open(CommonDialogOK.ButtonType.CLOSE);
			}
			else
			{
	            // On failure the error was already reported in the callback. IsYes is cleared and
	            // the dialog stays open so the user can try again.
	            m_dialog.IsYes = false;

				yield break;
			}
		}
	}
}
