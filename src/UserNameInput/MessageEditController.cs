/*
 * Edits the user's profile comment through the shared input dialog. Initialize must run before
 * OpenDialog. It takes the dialog from CommonDialogManager and registers a close handler: on Yes
 * it starts CheckTextField, otherwise it calls the cancel callback. OpenDialog clears the field
 * and old callbacks, stores the new ones, sets the text, length limit and title, and opens with
 * decide and cancel buttons. CheckTextField shows a connecting window and runs CheckMessage to
 * send the text as the description. It then calls OnDecide on success or reports the error
 * message.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using System;
using Alralin.Modules.Managers;
using General;

namespace UserNameInput
{
    public class MessageEditController : MonoBehaviour
    {
        [Tooltip("ユーザー名の長さ")]
        [SerializeField]
        protected int MESSAGE_LENGTH = 30;

        protected static readonly string TEXT_DIALOG_CONFIRM_TITLE = "コメント編集";
        protected static readonly string TEXT_DIALOG_CONFIRM_TEXT = 
            "コメントを入力してください。\n(最大30文字)";

        protected bool m_updated;

        private CommonDialogInputSelect m_input;

        public void Initialize()
        {
            if (m_input == null)
            {
                m_input = CommonDialogManager.Instance.DialogInputSelect;
            }

            m_input.Initialize(null, delegate()
            {
                if (m_input.IsYes)
                {
                    StartCoroutine(CheckTextField());
                }
                else
                {
                    if (OnCancel != null)
                    {
                        OnCancel();
                    }
                }
            },
            null, true);
        }

        private void Clear()
        {
            m_input.GetInputField().text = string.Empty;
            OnDecide = null;
            OnCancel = null;
        }

        private UnityAction OnDecide;
        private UnityAction OnCancel;
        public void OpenDialog
        (
            string i_defaultText = "", 
            UnityAction i_decide = null, UnityAction i_cancel = null
        )
        {
            // Clearing first keeps callbacks from an earlier opening from firing for this one.
            Clear();
            OnDecide = i_decide;
            OnCancel = i_cancel;
            SetupText(i_defaultText);
            m_input.Open(General.CommonDialogInputSelect.ButtonType.DECIDE_CANCEL);
        }

        //-------------------------------------------------
        protected void SetupText(string i_defaultText = "")
        {
            m_input.SetTextPlaceHolder(string.Empty);
            m_input.SetInputField(i_defaultText, MESSAGE_LENGTH, InputField.ContentType.Standard, false);
            m_input.SetInfo(TEXT_DIALOG_CONFIRM_TITLE, TEXT_DIALOG_CONFIRM_TEXT);
        }

        /// <summary>
        /// description更新コルーチン
        /// </summary>
        /// <param name="i_input"></param>
        /// <returns></returns>
        protected IEnumerator CheckMessage(InputField i_input, Action<Exception> callback)
        {
            m_updated = false;
            bool finished = false;
            Exception textError = null;

            // 更新時の挙動を定義
            UserDataManager.Instance.User.OnChanged += OnChangedMessage;

            UserDataManager.Instance.User.SetDescription(i_input.text, delegate(Exception error)
            {
                if (error != null)
                {
                    // The wait below needs both finished and m_updated. On error, the callback
                    // sets m_updated itself; on success, it is left to the OnChanged event.
                    m_updated = true;
                }
                finished = true;
                textError = error;
            });

            // 更新完了まで待機
            while (!finished || !m_updated)
            {
                yield return null;
            }

            // Unsubscribed before the callback, so each call leaves no handler on the user object.
            UserDataManager.Instance.User.OnChanged -= OnChangedMessage;

            callback(textError);
            yield break;
        }

        // 更新時のメソッド
        protected void OnChangedMessage(object sender, EventArgs e)
        {
            m_updated = true;
            Debug.Log("updated Description");
        }

        //--------------------Comment
        protected IEnumerator CheckTextField()
        {
            LoadingWindowManager.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);

            Exception error = null;
            // コメントの更新
            yield return StartCoroutine(CheckMessage(m_input.GetInputField(), delegate(Exception textError)
            {
                // The error is captured through the closure. Because the coroutine is awaited with
                // yield return, error is set before it is checked below.
                if (textError != null)
                {
                    error = textError;
                }
            }));

            // Closed before either branch, so the loading window is gone both before OnDecide runs
            // and before the error is reported.
            LoadingWindowManager.Instance.Close();

            if (error == null)
            {
                if (OnDecide != null)
                {
                    OnDecide();
                }
            }
            else
            {
                ErrorLogging.Instance.OnNetworkErrorFromErrorList(error.Message);
            }
        }
    }
}
