/*
 * Runs the player-name change dialog on the shared input-select dialog. Initialize must run before
 * OpenDialog, since it fetches the dialog and registers its close action. On close, IsYes decides
 * between starting the CheckTextField coroutine and calling OnCancel. OpenDialog clears state,
 * stores the decide and cancel callbacks, fills in the texts and opens the dialog with decide and
 * cancel buttons. CheckTextField shows the loading window, waits for the base CheckName, then acts
 * on m_errorType: it calls OnDecide on success, shows an error whose close runs OnCancel for an
 * empty name, or hands a network error to ErrorLogging.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Alralin.Modules.Managers;
using General;

namespace UserNameInput
{
    public class UserNameEditController : UserNameEditControllerBase
    {
        private CommonDialogInputSelect m_input;
        private UnityEngine.Events.UnityAction OnDecide;
        private UnityEngine.Events.UnityAction OnCancel;

        static readonly string TEXT_DIALOG_CONFIRM_TITLE = "プレイヤーネーム変更";
        static readonly string TEXT_DIALOG_CONFIRM_TEXT = "プレイヤーネームを入力してください。\n(最大10文字)\n";

        public override void Initialize()
        {
            if (this.m_input == null)
            {
                // The shared dialog is looked up once and reused on later Initialize calls.
                this.m_input = CommonDialogManager.Instance.DialogInputSelect;
            }

            this.m_input.SetAction(null, () =>
            {
                if (this.m_input.IsYes)
                {
                    this.StartCoroutine(this.CheckTextField());
                }
                else
                {
                    if (OnCancel != null)
                    {
                        OnCancel();
                    }
                }
            });
        }

        /// <summary>
        /// Dropping OnDecide and OnCancel here keeps one opening's callbacks from firing for the
        /// next opening.
        /// </summary>
        void Clear()
        {
            this.m_errorType = ErrorType.NONE;
            this.m_input.GetInputField().text = string.Empty;
            this.OnDecide = null;
            this.OnCancel = null;
        }

        public void OpenDialog(string i_defaultText = "", UnityEngine.Events.UnityAction i_decide = null, UnityEngine.Events.UnityAction i_cancel = null)
        {
            Clear();

            this.OnDecide = i_decide;
            this.OnCancel = i_cancel;

            SetupText(i_defaultText);
            this.m_input.Open(CommonDialogInputSelect.ButtonType.DECIDE_CANCEL);
        }

        protected override void SetupText(string i_defaultText = "")
        {
            // The placeholder is used only when there is no default text; otherwise the field
            // already holds the current name and the placeholder is blanked.
            this.m_input.SetTextPlaceHolder(i_defaultText == string.Empty ? TEXT_NO_NAME : string.Empty);
            // The field starts with the current name, and input is limited to USER_NAME_LENGTH
            // characters.
            this.m_input.SetInputField(i_defaultText, USER_NAME_LENGTH);
            this.m_input.SetInfo(TEXT_DIALOG_CONFIRM_TITLE, TEXT_DIALOG_CONFIRM_TEXT);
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
                    Debug.Log(textError);
                    // Kept for the network-error branch, which needs the message.
                    error = textError;
                }
            }));

            //ぐるぐるくるくんを非表示
            LoadingWindowManager.Instance.Close();

            //エラーレベルが低い場合
            if (this.m_errorType == ErrorType.NONE)
            {
                //何かイベントがあれば実行
                if(OnDecide != null)
                {
                    OnDecide();
                }
            }
            //名前なしエラーの場合
            else if (this.m_errorType == ErrorType.EMPTY_NAME)
            {
                //エラーメッセージ
                CommonDialogOK l_okDialog = CommonDialogManager.Instance.DialogOK;
                l_okDialog.SetInfo(UserNameEditControllerBase.TEXT_DIALOG_ERROR_NG_TITLE, UserNameEditControllerBase.TEXT_DIALOG_ERROR_NG_TEXT);
                // OnCancel may be null here if OpenDialog was given no cancel action.
                l_okDialog.SetAction(null, OnCancel);
                l_okDialog.Open(CommonDialogOK.ButtonType.CLOSE);
            }
            //通信エラーの場合
            else if (this.m_errorType == ErrorType.NETWORK_ERROR)
            {
                // error is non-null here, because CheckName sets NETWORK_ERROR only when SetName
                // reports a non-null exception, and it passes that same exception to the callback.
                ErrorLogging.Instance.OnNetworkErrorFromErrorList(error.Message);
            }
            yield break;
        }
    }
} // end namespace UserNameInput
