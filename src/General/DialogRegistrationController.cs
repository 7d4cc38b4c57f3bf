/*
 * Runs the registration dialog in two network steps. On yes, the entered ID and password go to the
 * auth manager's login call with a true flag, and on success a confirm dialog shows the entered
 * ID. If that is confirmed, CheckRegistration repeats the call with a false flag. On success it
 * sets a finished-close action and then closes the registration dialog, so the registration
 * confirm dialog opens after the close. Errors at either step are logged and reported, and the
 * flow stops.
 */
using System.Collections;
using UnityEngine;
using UniRx;

namespace General
{
	public class DialogRegistrationController : MonoBehaviour
	{
		[Tooltip("登録ダイアログ")]
		[SerializeField]
		private CommonDialogRegistration m_Dialog = null;

		public void OpenDialogRegistration()
		{
			SingletonMonoBehaviour<CommonDialogManager>.Instance.SetCamea();
			// Clears open and close callbacks that may remain from an earlier use of the shared
			// dialog.
			m_Dialog.SetAction(null, null);
			m_Dialog.SetActionClickButton(OnCheckTextField);

			m_Dialog.Open();
		}

		public void CloseDialogInhiritance()
		{
			m_Dialog.Close();
		}

		private void OnCheckTextField()
		{
			Observable.FromCoroutine(() => CheckTextField()).Subscribe().AddTo(this);
		}

	    private IEnumerator CheckTextField() 
		{
		    // A no answer just closes the dialog without any network call.
		    if(m_Dialog.IsYes == false)
			{
	            m_Dialog.Close();
	            yield break;
			}

			var dorbetorId = m_Dialog.GetInputFieldDorbetorId();
			var password = m_Dialog.GetInputFieldPassword();

			SingletonMonoBehaviour<LoadingWindowManager>.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);

			var os = SystemInfo.operatingSystem;
			os = "Android";
			
			Alralin.Modules.Managers.AuthManager.Instance.DorbetorLogin(dorbetorId.text, password.text, true, os, (error) => {

			  // The loading window is closed first, so it is gone on both the error and success
			  // paths.
			  SingletonMonoBehaviour<LoadingWindowManager>.Instance.Close();

			  if (error != null) {
			    Debug.Log(error.Message);

				SingletonMonoBehaviour<ErrorLogging>.Instance.OnNetworkErrorFromErrorList(error.Message);
				return;
			  }

			  var dialog = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogInheritanceConfirm;
			  dialog.SetAction(null, null);
			  // A yes on the confirm dialog starts the second step. Any other answer only closes
			  // the confirm dialog.
			  dialog.SetActionClickButton(()=>
			  {
					if(dialog.IsYes == true)
					{
						Observable.FromCoroutine(() => CheckRegistration()).Subscribe().AddTo(this);
					}
					else
					{
						dialog.Close();
					}
				}
			  );
			  dialog.Open(dorbetorId.text);
			});
		}

	  private IEnumerator CheckRegistration() 
	  {
		// The registration dialog is still open at this point, so its fields still hold the values
		// sent in the first step.
		var dorbetorId = m_Dialog.GetInputFieldDorbetorId();
		var password = m_Dialog.GetInputFieldPassword();

		SingletonMonoBehaviour<LoadingWindowManager>.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);

		var os = SystemInfo.operatingSystem;
		os = "Android";
			
		Alralin.Modules.Managers.AuthManager.Instance.DorbetorLogin(dorbetorId.text, password.text, false, os, (error) => {

		  SingletonMonoBehaviour<LoadingWindowManager>.Instance.Close();
		  // The confirm dialog is dismissed before the error check, so it closes whether or not
		  // the call failed.
		  SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogInheritanceConfirm.Close();

		  if (error != null) {
			Debug.Log(error.Message);

			SingletonMonoBehaviour<ErrorLogging>.Instance.OnNetworkErrorFromErrorList(error.Message);
		    return;
		  }

		  // Registered before Close below, so the registration confirm opens from this action
		  // after the dialog has closed.
		  m_Dialog.SetActionFinishedClose(()=>
		  {
		  	var registrationConfirm = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogRegistrationConfirm;
			registrationConfirm.SetAction(null, null);
	       registrationConfirm.Open(CommonDialogRegistrationConfirm.DisplayType.REGISTRATION, m_Dialog.GetInputFieldDorbetorId().text);
		  });

		  m_Dialog.Close();
		});

	    // All the work happens in the login callback, so the coroutine ends at once without
	    // waiting for it.
	    yield break;
		}
	}
}
