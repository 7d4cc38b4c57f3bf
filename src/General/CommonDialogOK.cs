/*
 * Shows a message dialog with a title, body text and exactly one visible button chosen by the
 * caller. Every button only closes the dialog, so the chosen ButtonType changes which button the
 * user sees, not what a click does. Callers set the texts with SetInfo and then call Open with the
 * button type.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace General
{
    public class CommonDialogOK : CommonDialogBase
    {
        /// <summary>
        /// 表示文字
        /// </summary>
        [Tooltip("表示文字列")]
        [SerializeField]
        Text m_Contents;

        /// <summary>
        /// ボタンリスト
        /// </summary>
        [SerializeField]
        [Tooltip("ボタンリスト")]
        Button[] m_ButtonList;

        /// <summary>
        /// Each member's ordinal is an index into m_ButtonList, so the serialized array must hold
        /// five buttons in this order. A shorter array makes Start throw IndexOutOfRangeException.
        /// </summary>
        public enum ButtonType
        {
            CLOSE,   // 閉じるボタン
            OK,      // OKボタン
            TiTLE,   // タイトルボタン
            RETRY,   // リトライボタン
            OFFICIAL,// 公式ページへのボタン
        }
        /// <summary>
        /// Subscriptions are made once here; AddTo(this) disposes them together with the
        /// GameObject.
        /// </summary>
        void Start()
        {
            // ボタンにイベントを登録
            m_ButtonList[(int)ButtonType.CLOSE].OnClickAsObservable().Subscribe(_ =>
            {
                Close();
            })
            .AddTo(this);
            m_ButtonList[(int)ButtonType.OK].OnClickAsObservable().Subscribe(_ =>
            {
                Close();
            })
            .AddTo(this);
            m_ButtonList[(int)ButtonType.TiTLE].OnClickAsObservable().Subscribe(_ =>
            {
                Close();
            })
            .AddTo(this);
            m_ButtonList[(int)ButtonType.RETRY].OnClickAsObservable().Subscribe(_ =>
            {
                Close();
            })
            .AddTo(this);
            m_ButtonList[(int)ButtonType.OFFICIAL].OnClickAsObservable().Subscribe(_ =>
            {
                Close();
            })
            .AddTo(this);
        }
        /// <summary>
        /// 呼び出し用
        /// </summary>
        public void SetInfo(string i_title,string i_text)
        {
            SetTitle(i_title);
            m_Contents.text=i_text;
        }

        /// <summary>
        /// 開く
        /// </summary>
        public void Open(ButtonType i_type = ButtonType.CLOSE)
        {
            SingletonMonoBehaviour<CommonDialogManager>.Instance.SetCamea();
            SetupButton(i_type);
            base.Open();
        }

        /// <summary>
        /// Every button is hidden first so that a type shown by an earlier Open does not stay
        /// visible. For example, Open(RETRY) after Open(OK) hides OK and shows only the button at
        /// index 3.
        /// </summary>
        private void SetupButton(ButtonType i_type = ButtonType.CLOSE)
        {
            // まずはすべてoff
            foreach (Button target in m_ButtonList)
            {
                target.gameObject.SetActive(false);
            }
            // 該当のボタンをON
            m_ButtonList[(int)i_type].gameObject.SetActive(true);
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
