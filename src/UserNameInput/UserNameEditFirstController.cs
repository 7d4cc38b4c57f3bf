/*
 * Runs the first-time player-name registration dialog on the shared input-OK dialog. Initialize
 * must run first to fetch the dialog. OpenDialog clears the field, shows the given name as a
 * placeholder hint and wires the OK button to start CheckTextField through
 * Observable.FromCoroutine, disposed with this component. After the base CheckName, success runs
 * ActionInputSuccess and then closes the dialog. An empty name shows an error and clears the field
 * while leaving the dialog open. A network error goes to ErrorLogging. SetActionFinishedClose
 * passes a close action straight on to the shared dialog.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Alralin.Modules.Managers;
using General;

namespace UserNameInput
{
    public class UserNameEditFirstController : UserNameEditControllerBase
    {
        private CommonDialogInputOK m_input;

        static readonly string TEXT_DIALOG_CONFIRM_TITLE = "プレイヤーネーム登録";
        static readonly string TEXT_DIALOG_CONFIRM_TEXT = "プレイヤーネームを入力してください。\n(最大10文字)\n※後から変更できます。";

        public override void Initialize()
        {
            if (this.m_input == null)
            {
                this.m_input = CommonDialogManager.Instance.DialogInputOK;
            }
        }

        void Clear()
        {
            this.m_errorType = ErrorType.NONE;
            // Unlike the change dialog's Clear, there are no stored callbacks to drop here.
            this.m_input.GetInputField().text = string.Empty;
        }

        public void OpenDialog(string i_defaultText = "")
        {
            Clear();

            SetupText(i_defaultText);
            this.m_input.Open();
        }

        private void CloseDialog()
        {
            this.m_input.Close();
        }

        protected override void SetupText(string i_defaultText = "")
        {
            // Here the default name is only a hint in the placeholder, while the field itself
            // starts empty, so the player must type a name.
            this.m_input.SetTextPlaceHolder(i_defaultText == string.Empty ? TEXT_NO_NAME : i_defaultText);
            this.m_input.SetInputField(string.Empty, USER_NAME_LENGTH);
            this.m_input.SetInfo(TEXT_DIALOG_CONFIRM_TITLE, TEXT_DIALOG_CONFIRM_TEXT);

            // Registered again each time the dialog opens; each click starts a new check
            // coroutine.
            this.m_input.SetActionClickButton(() =>
            {
                    Observable.FromCoroutine(() => this.CheckTextField()).Subscribe().AddTo(this);
            });
        }

        protected override IEnumerator CheckTextField()
        {
            //ぐるぐるくるくんを表示
            LoadingWindowManager.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);
            Exception error = null;

            //ユーザー名をチェック、サーバー通信
            yield return StartCoroutine(this.CheckName(this.m_input.GetInputField(), (System.Exception textError) =>
            {
                if(textError != null)
                {
                    error = textError;
                }
            }));

            //ぐるぐるくるくんを非表示
            LoadingWindowManager.Instance.Close();

            //エラーレベルが低い場合
            if (this.m_errorType == ErrorType.NONE)
            {
                // FromCoroutine emits once when ActionInputSuccess finishes, so the dialog closes
                // only after that step completes.
                Observable.FromCoroutine(() => this.ActionInputSuccess()).Subscribe(_ =>
                {
                    CloseDialog();
                }).AddTo(this);
            }
            //名前なしエラーの場合
            else if (this.m_errorType == ErrorType.EMPTY_NAME)
            {
                //エラーメッセージ
                CommonDialogOK l_okDialog = CommonDialogManager.Instance.DialogOK;
                l_okDialog.SetInfo(UserNameEditControllerBase.TEXT_DIALOG_ERROR_NG_TITLE, UserNameEditControllerBase.TEXT_DIALOG_ERROR_NG_TEXT);
                l_okDialog.SetAction(null, () =>
                {
                    // Clearing the field makes the player enter a name again while the input
                    // dialog stays open.
                    Clear();
                });
                l_okDialog.Open(CommonDialogOK.ButtonType.CLOSE);
            }
            //通信エラーの場合
            else if (this.m_errorType == ErrorType.NETWORK_ERROR)
            {
                // error is non-null here, because CheckName sets NETWORK_ERROR only together with
                // a non-null exception, which the callback above stores.
                ErrorLogging.Instance.OnNetworkErrorFromErrorList(error.Message);
            }
            yield break;
        }

        /// <summary>
        /// ダイアログの「はい」を押したときのアクション
        /// </summary>
        /// <param name="i_action"></param>
        public void SetActionFinishedClose(UnityEngine.Events.UnityAction i_action)
        {
            this.m_input.SetActionFinishedClose(i_action);
        }

        private IEnumerator ActionInputSuccess()
        {
            // Finishes at once, so CloseDialog runs right after a successful check.
            yield break;
        }
    }
} // end namespace UserNameInput
