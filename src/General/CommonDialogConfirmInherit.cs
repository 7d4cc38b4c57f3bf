/*
 * Confirmation dialog with yes and no buttons that shows a message and an account ID formatted
 * into a shared template. Both buttons record the choice in IsYes. If a click action was set, it
 * runs instead of closing and the dialog stays open unless that action closes it; otherwise the
 * base close runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

namespace General
{
    /// <summary>
    /// 汎用確認(引継ぎ)ダイアログ
    /// </summary>
    public class CommonDialogConfirmInherit : CommonDialogBase
    {

        /// <summary>
        /// 表示文字列
        /// </summary>
        [Tooltip("表示文字列")]
        [SerializeField]
        private Text m_Contents;       
        
        /// <summary>
        /// 肯定(登録)ボタン
        /// </summary>
        [Tooltip("肯定(登録)ボタン")]
        [SerializeField]
        private Button m_YesButton;

        /// <summary>
        /// 否定(キャンセル)ボタン
        /// </summary>
        [SerializeField]
        [Tooltip("否定(キャンセル)ボタン")]
        private Button m_NoButton;

        /// <summary>
        /// アカウントID
        /// </summary>
        [Tooltip("アカウントID")]
        [SerializeField]
        private Text m_DorbetorId;

        /// <summary>
        /// OKボタン押下時のAction
        /// </summary>
        private UnityEngine.Events.UnityAction OnClick;

        /// <summary>
        /// 肯定だったかどうか
        /// </summary>
        public bool IsYes
        {
            get;
            set;
        }

        /// <summary>
        /// 開始処理
        /// </summary>
        private void Start()
        {
            // 肯定(OK)ボタン
            m_YesButton.OnClickAsObservable()
                .Subscribe(_ => Close(true))
                .AddTo(this); // AddToしておくとDestroy時に勝手にdisposeされます

            // 否定(キャンセル)ボタン
            m_NoButton.OnClickAsObservable()
                .Subscribe(_ => Close(false))
                .AddTo(this);
        }

        /// <summary>
        /// 肯定（OK）ボタン押下時のイベントセット
        /// </summary>
        /// <param name="i_action"></param>
        public void SetActionClickButton(UnityEngine.Events.UnityAction i_action)
        {
            // Replaces any earlier action; passing null restores plain closing on either button.
            OnClick = i_action;
        }

        /// <summary>
        /// 情報更新
        /// </summary>
        public void SetInfo(string i_title, string i_text)
        {
            SetTitle(i_title);

            m_Contents.text = i_text;
        }

        /// <summary>
        /// ダイアログ開く
        /// </summary>
        public void Open(string i_id)
        {
            // Reset on each open so a choice from an earlier use does not carry over.
            IsYes = false;
            SingletonMonoBehaviour<CommonDialogManager>.Instance.SetCamea();

            // ユーザーID設定
            m_DorbetorId.text = string.Format(CommonDialogDefine.TEXT_SEGAID, i_id);

            // Runs after the camera and ID setup, so the content is ready before the dialog
            // becomes visible.
            base.Open();
        }

        /// <summary>
        /// ダイアログ閉じる(外部参照)
        /// </summary>
        /// <param name="i_yes">結果</param>
        private void Close(bool i_yes)
        {
            // The choice is stored before the action runs so the action can read it.
            IsYes = i_yes;

            // 完了処理がある場合は実行
            if (OnClick != null)
            {
                OnClick();
            }
            else
            {
                base.Close();
            }
        }

    }
}
