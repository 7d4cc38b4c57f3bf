/*
 * Base class for the name dialogs. It holds the error kinds, the length limit, the shared
 * empty-name texts and the CheckName coroutine. CheckName removes half-width and full-width spaces
 * only to test for an empty name. Otherwise it sends the untrimmed text through UserDataManager's
 * SetName and waits frame by frame until the callback has run and either the OnChanged event has
 * fired or an error was reported. The outcome is left in m_errorType and the exception goes to the
 * callback. Subclasses override Initialize, SetupText and CheckTextField.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Alralin.Modules.Managers;

namespace UserNameInput
{
    public class UserNameEditControllerBase : MonoBehaviour
    {
        public enum ErrorType
        {
            NONE,
            EMPTY_NAME,
            NETWORK_ERROR,
        }

        static protected readonly string TEXT_NO_NAME = string.Empty;

        static protected readonly string TEXT_DIALOG_ERROR_NG_TITLE = "エラー";
        static protected readonly string TEXT_DIALOG_ERROR_NG_TEXT = "プレイヤーネームを入力してください。";

        [SerializeField]
        [Tooltip("ユーザー名の長さ")]
        protected int USER_NAME_LENGTH = 10;

        protected ErrorType m_errorType;

        protected bool m_updated;

        public virtual void Initialize()
        {
        }

        protected virtual void SetupText(string i_defaultText = "")
        {
        }

        protected virtual IEnumerator CheckTextField()
        {
            yield break;
        }

        /// <summary>
        /// ユーザー名を変更するとき、適切な名前かどうかチェックする
        /// </summary>
        /// <param name="i_input"></param>
        /// <returns></returns>
        protected IEnumerator CheckName(InputField i_input, Action<Exception> callback)
        {
            // Reset on every call so an OnChanged from an earlier check cannot end this wait
            // early.
            this.m_updated = false;
            bool finished = false;
            Exception textError = null;

            //エラーなしを意味するNONEでスタート
            this.m_errorType = ErrorType.NONE;

            //全角・半角空白を除去
            string inputName = i_input.text;
            inputName = inputName.Replace(" ", string.Empty);
            inputName = inputName.Replace("　", string.Empty);

            //ユーザー名が空の場合、処理終了
            if (inputName.CompareTo(string.Empty) == 0)
            {
                this.m_errorType = ErrorType.EMPTY_NAME;
            }
            else
            {
                //ユーザー名変更に成功した場合
                UserDataManager.Instance.User.OnChanged += OnChangedName;
                UserDataManager.Instance.User.SetName(i_input.text, (Exception error) =>
                {
                    //エラーがある場合
                    if (error != null)
                    {
                        //this.m_updated = trueの前に this.m_updated = falseがあるため
                        //finished のほうが早くなるかもしれず追加した
                        this.m_updated = true;
                        this.m_errorType = ErrorType.NETWORK_ERROR;
                    }

                    finished = true;
                    textError = error;
                });

                //ユーザー名の変更チェックが終わるまで、
                //エラーがない時、ユーザー名が変更されるまで待つ
                while (finished == false || this.m_updated == false)
                {
                    yield return null;
                }

                //イベント解除
                UserDataManager.Instance.User.OnChanged -= OnChangedName;
            }

            // The callback receives null both for an empty name and for a successful change, so
            // callers must tell these apart by m_errorType.
            callback(textError);
            yield break;
        }

        protected void OnChangedName(object sender, EventArgs e)
        {
            // Set by UserDataManager's OnChanged event; it is one of the two conditions CheckName
            // waits for.
            this.m_updated = true;
            Debug.Log("updated UserName");
        }
    }
} // end namespace UserNameInput
