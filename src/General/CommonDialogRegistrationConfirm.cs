/*
 * Shows a confirmation dialog whose body switches among three panels chosen by DisplayType, with a
 * passed ID shown in a text field. Open writes the ID, activates the one matching panel and then
 * opens the base dialog; SetInfo supplies the title and message. The close and display buttons
 * both just close the dialog. The forget button opens a reminder page in a web view without
 * closing the dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace General
{
    public class CommonDialogRegistrationConfirm : CommonDialogBase
    {
        /// <summary>
        /// 表示「DisplayType
        /// </summary>
        public enum DisplayType
        {
            /// <summary>
            /// The ordinals index m_DisplayList, so the serialized list needs at least three
            /// entries in this order.
            /// </summary>
            REGISTRATION,// データ移行登録
            DISPLAY,     // データ移行再表示
            FORGET,      // セガID忘れた場合
        }

        /// <summary>
        /// 表示文字
        /// </summary>
        [SerializeField]
        [Tooltip("表示文字列")]
        Text m_Contents;

        /// <summary>
        /// 表示を単にとじる
        /// </summary>
        [Tooltip("閉じるボタン")]
        [SerializeField]
        Button m_ButtonClose;

        /// <summary>
        /// 種類
        /// </summary>
        [Tooltip("表示物リスト")]
        [SerializeField]
        List<GameObject> m_DisplayList;

        /// <summary>
        /// 表示するSEGA ID
        /// </summary>
        [Tooltip("セガID")]
        [SerializeField]
        Text m_DorbetorId;

        /// <summary>
        /// 確認を押したとき
        /// </summary>
        [SerializeField]
        [Tooltip("セガID表示ボタン")]
        Button m_ButtonDisplay;

        /// <summary>
        /// セガIDを忘れた時
        /// </summary>
        [Tooltip("セガID忘れたボタン")]
        [SerializeField]
        Button m_ButtonForget;

        void Start()
        {
            // ボタンにイベントを登録
            m_ButtonClose.OnClickAsObservable().Subscribe(_ =>
            {
                Close();
            })
            .AddTo(this);
            m_ButtonDisplay.OnClickAsObservable().Subscribe(_ =>
            {
                Close();
            })
            .AddTo(this);
            m_ButtonForget.OnClickAsObservable().Subscribe(_ =>
            {
                WebViewController.Instance.OpenWebViewDialog(CommonDialogDefine.URL_SEGAID_REMIND);
            }).AddTo(this);
        }

        /// <summary>
        /// 呼び出し用
        /// </summary>
        public void SetInfo(string i_title, string i_text)
        {
            SetTitle(i_title);
            m_Contents.text = i_text;
        }

        /// <summary>
        /// 開く
        /// </summary>
        public void Open(DisplayType i_type,string i_id)
        {
            SingletonMonoBehaviour<CommonDialogManager>.Instance.SetCamea();
            // The ID text is written before the dialog opens, so the panel never appears with a
            // previous caller's ID.
            m_DorbetorId.text = i_id;
            SetupDisPlay(i_type);
            base.Open();
        }

        /// <summary>
        /// Hiding every entry first keeps exactly one panel active. For example, Open(FORGET, id)
        /// after Open(REGISTRATION, id) deactivates index 0 and activates index 2. A type whose
        /// ordinal is beyond the end of the list throws ArgumentOutOfRangeException.
        /// </summary>
        private void SetupDisPlay(DisplayType i_type)
        {
            // まずはすべてoff
            foreach (GameObject target in m_DisplayList)
            {
                target.SetActive(false);
            }
            // 該当のボタンをON
            m_DisplayList[(int)i_type].SetActive(true);
        }

        /// <summary>
        /// ダイアログを閉じる
        /// </summary>
        public override void Close()
        {           
            base.Close();
        }
    }
}
