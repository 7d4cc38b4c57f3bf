/*
 * Collects an ID and a password for registration and records whether Yes or No was pressed.
 * Instead of closing itself, it hands control to a caller-supplied callback. The caller sets the
 * texts with SetInfo, registers the callback with SetActionClickButton, and then reads IsYes and
 * the two input fields through the getters. The two other buttons open web pages in a web view and
 * leave this dialog open.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UnityEngine.Events;

namespace General
{
    public class CommonDialogRegistration : CommonDialogBase
    {
        /// <summary>
        /// セガID
        /// </summary>
        [SerializeField]
        [Tooltip("セガID")]
        InputField m_DorbetorId;

        /// <summary>
        /// パスワード
        /// </summary>
        [Tooltip("パスワード")]
        [SerializeField]
        InputField m_Password;

        /// <summary>
        /// 登録ボタン
        /// </summary>
        [SerializeField]
        [Tooltip("登録ボタン")]
        Button m_ButtonYes;

        /// <summary>
        /// 戻るボタン
        /// </summary>
        [Tooltip("キャンセルボタン")]
        [SerializeField]
        Button m_ButtonNo;

        /// <summary>
        /// ID忘れたボタン
        /// </summary>
        [SerializeField]
        [Tooltip("ID忘れたボタン")]
        Button m_ButtonForget;

        /// <summary>
        /// ID持ってないボタン
        /// </summary>
        [Tooltip("ID持ってないボタン")]
        [SerializeField]
        Button m_ButtonDoNotHave;

        /// <summary>
        /// タイトルの簡単な説明
        /// </summary>
        [SerializeField]
        [Tooltip("タイトルの簡単な説明")]
        Text m_Discription;

        /// <summary>
        /// Yesかどうかを判別
        /// </summary>
        public bool IsYes { set; get; } = false;

        /// <summary>
        /// ボタンイベント
        /// </summary>
        private UnityAction OnClick = null;

        /// <summary>
        /// Yes and No both go through Close(bool), which only records the choice and calls the
        /// callback; actually closing the dialog is left to that callback.
        /// </summary>
        void Start()
        {
            // ボタンにイベントを登録
            m_ButtonYes.OnClickAsObservable().Subscribe(_ =>
            {
                Close(true);
            })
            .AddTo(this);
            m_ButtonNo.OnClickAsObservable().Subscribe(_ =>
            {
                Close(false);
            })
            .AddTo(this);
            m_ButtonForget.OnClickAsObservable().Subscribe(_ =>
            {
                WebViewController.Instance.OpenWebViewDialog(CommonDialogDefine.URL_SEGAID_REMIND);
            })
            .AddTo(this);
            m_ButtonDoNotHave.OnClickAsObservable().Subscribe(_ =>
            {
                WebViewController.Instance.OpenWebViewDialog(CommonDialogDefine.URL_SEGAID_CREATE);
            }).AddTo(this);

        }

       /// <summary>
       /// ダイアログの情報設定
       /// </summary>
        public void SetInfo(string i_title, string i_discription)
        {
            SetTitle(i_title);
            m_Discription.text = i_discription;
            // IsYes is reset so that a result left over from an earlier opening is not read before
            // a button is pressed this time.
            IsYes = false;

            SetInputField(m_DorbetorId, CommonDialogDefine.TEXT_DORBETOR_ID_LENGTH);
            SetInputField(m_Password, CommonDialogDefine.TEXT_DORBETOR_PASS_LENGTH);
        }

        /// <summary>
        /// InputFieldの共通設定
        /// </summary>
        public void SetInputField(InputField i_field,int i_charaLimit=0)
        {
            InputField field = i_field;
            // スペースを入力できるようにする
            int spaceValue = (i_charaLimit == 0) ? 0 : 10;// 文字数制限時は余裕をもたせる
            // With a non-zero limit, the field accepts ten characters more than the limit while
            // typing, and onEndEdit then cuts the text back. For example, a limit of 16 gives a
            // characterLimit of 26, and 20 typed characters are trimmed to the first 16. A limit
            // of 0 leaves characterLimit at 0, which an InputField treats as unlimited, and adds
            // no listener.
            i_field.characterLimit = i_charaLimit + spaceValue;

            if (spaceValue != 0)
            {
                // スペース入力時はその分はカットする
                field.onEndEdit.RemoveAllListeners();
                // RemoveAllListeners clears listeners added from code, so calling SetInfo on every
                // opening does not stack truncation handlers. Listeners set in the Inspector are
                // not removed by it.
                field.onEndEdit.AddListener((string str) =>
                {
                    field.text = ((str.Length > i_charaLimit) ? str.Substring(0, i_charaLimit) : str);
                });
            }
        }

        /// <summary>
        /// 開く
        /// </summary>
        public override void Open()
        {
            base.Open();
        }
        /// <summary>
        /// 引数にtrueなら、_Yesボタンを押したことになる
        /// </summary>
        private void Close(bool i_yes)
        {
            IsYes = i_yes;
            // OnClick stays null until SetActionClickButton is called. That call must therefore
            // come before the user can press Yes or No, or the press throws a
            // NullReferenceException.
            OnClick();
        }

        public override void Close()
        {
            base.Close();
        }

        /// <summary>
        /// ボタンを押した際の処理を追加
        /// </summary>
        public void SetActionClickButton(UnityAction i_action)
        {
            OnClick = i_action;
        }

        /// <summary>
        /// 完全に閉じた際の処理を設定する
        /// </summary>
        public void SetActionFinishedClose(UnityAction i_action)
        {
            // m_ActionClose is inherited from CommonDialogBase; this method only stores the action
            // for the base class.
            m_ActionClose = i_action;
        }

        /// <summary>
        /// セガIDのInputFiledを取得する
        /// </summary>
        public InputField GetInputFieldDorbetorId()
        {
            return m_DorbetorId;
        }

        /// <summary>
        /// パスワードのInputFiledを取得する
        /// </summary>
        public InputField GetInputFieldPassword()
        {
            return m_Password;
        }
    }
}
