/*
 * Shows the terms-of-service agreement dialog on top of CommonDialogBase. Open clears IsYes, fills
 * in the fixed title and text, registers the open and close callbacks and shows the dialog. The
 * Yes and No buttons close it and record the choice in IsYes, which callers read once the dialog
 * has closed. The terms button opens the terms page in a full-screen web view, or a close-only
 * network notice when the device is offline. The three button subscriptions are made in Start and
 * are disposed with the component through AddTo.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using General;

namespace Title
{
    /// <summary>
    /// 利用規約
    /// </summary>
    public class UiTitleTermsOfService : CommonDialogBase
    {
        [SerializeField]
        [Tooltip("YESボタン")]
        Button m_btnYes;

        [SerializeField]
        [Tooltip("Noボタン")]
        Button m_btnNo;

        [SerializeField]
        [Tooltip("利用規約ボタン")]
        Button m_btnTermsOfService;

        [SerializeField]
        [Tooltip("表示文字列")]
        Text m_contents;

        /// <summary>
        /// YESボタンがタップされたかどうか
        /// </summary>
        public Boolean IsYes { get; set; }

        void Start()
        {
            this.m_btnNo.OnClickAsObservable().Subscribe(_ =>
            {
                //閉じる
                Close(false);
            }).AddTo(this);
            this.m_btnYes.OnClickAsObservable().Subscribe(_ =>
            {
                //閉じる
                Close(true);
            }).AddTo(this);

            this.m_btnTermsOfService.OnClickAsObservable().Subscribe(_ =>
            {
                // When offline, the web view is not opened at all, and the agreement dialog stays
                // up behind the notice.
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    //お知らせ
                    CommonDialogOK l_dialog = CommonDialogManager.Instance.DialogOK;
                    l_dialog.SetInfo(ErrorLoggingDefine.networkErrorTitle, ErrorLoggingDefine.networkErrorMessage);
                    l_dialog.Open(CommonDialogOK.ButtonType.CLOSE);

                    return;
                }

                //利用規約を読み込む
                WebViewController l_WebViewController = WebViewController.Instance;
                l_WebViewController.Initialize();
                l_WebViewController.SetLoadURL(CommonDialogDefine.URL_TERMS_OF_SERVICE);
                l_WebViewController.SetFullScreen();
                l_WebViewController.Open();
            }).AddTo(this);
        }

        //-----------------------------------------------
        //サイト情報を表示する
        //-----------------------------------------------
        /// <summary>
        /// ダイアログ表示データの設定
        /// </summary>
        /// <param name="i_title">タイトル</param>
        /// <param name="i_text">本文</param>
        /// <param name="i_textAnhor">本文位置情報</param>
        private void SetInfo(string i_title, string i_text, TextAnchor i_textAnhor = TextAnchor.MiddleCenter)
        {
            //ダイアログのタイトル、示文言を設定する
            SetTitle(i_title);
            // The text's alignment defaults to MiddleCenter whenever a caller leaves out
            // i_textAnhor, as Open does.
            this.m_contents.text = i_text;
            this.m_contents.alignment = i_textAnhor;
        }

        //-----------------------------------------------
        //オープン
        //-----------------------------------------------
        public void Open(UnityEngine.Events.UnityAction i_Open, UnityEngine.Events.UnityAction i_Close)
        {
            // Reset on each open so a true left over from an earlier Yes does not carry over if
            // this opening ends some other way.
            IsYes = false;

            //サイトの.メッセージを設定
            SetInfo(TitleDefine.TEXT_TERMS_OF_SERVICE_CONFIRM_TITLE, TitleDefine.TEXT_TERMS_OF_SERVICE_CONFIRM_TEXT);
            SetAction(i_Open, i_Close);
            _Open();
        }

        //-----------------------------------------------
        //オープン
        //-----------------------------------------------
        private void _Open()
        {
            CommonDialogManager.Instance.SetCamea();

            base.Open();
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        /// <param name="i_yes">trueならはいが押された</param>
        private void Close(bool i_yes)
        {
            // IsYes is set before base.Close so anything that runs during the close already sees
            // this choice.
            IsYes = i_yes;

            base.Close();
        }
    }
} // end namespace Title
