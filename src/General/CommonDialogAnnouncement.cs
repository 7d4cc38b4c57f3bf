/*
 * Announcement dialog that shows a title and a body, either as fixed text or, when the body is too
 * tall to fit, as scrolling text, and can instead host a web view inset by fixed margins. Both
 * opening paths first call the dialog manager's camera setup and then defer to the base dialog.
 * Open also scrolls back to the top.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

using Alralin.Modules.Managers;

namespace General
{
    /// <summary>
    /// お知らせ画面
    /// </summary>
    public class CommonDialogAnnouncement : CommonDialogBase
    {
        /// <summary>
        /// Passed to the base web view as left, top, right and bottom offsets, in that order.
        /// </summary>
        private static readonly int[] WEB_VIEW_MARGIN =
        {
            240,
            150,
            240,
            250
        };

        /// <summary>
        /// 閉じる(OK)ボタン
        /// </summary>
        [Tooltip("閉じる(OK)ボタン")]
        [SerializeField]
        private Button m_CloseButton;

        public ScrollRect ScrollRect
        {
            get
            {
                return m_ScrollRect;
            }
        }

        /// <summary>
        /// スクロール
        /// </summary>
        [Tooltip("スクロール")]
        [SerializeField]
        private ScrollRect m_ScrollRect;

        /// <summary>
        /// スクロールテキスト
        /// </summary>
        [Tooltip("スクロールテキスト")]
        [SerializeField]
        private Text m_ScrollText;

        /// <summary>
        /// テキスト固定
        /// </summary>
        [Tooltip("テキスト固定")]
        [SerializeField]
        private Text m_textFix;

        /// <summary>
        /// 開始処理
        /// </summary>
        private void Start()
        {
            // 閉じるボタン
            m_CloseButton.OnClickAsObservable()
                .Subscribe(_ => Close())
                .AddTo(this);
        }

        /// <summary>
        /// 画面表示
        /// </summary>
        /// <param name="i_title">タイトル</param>
        /// <param name="i_text">WEB ビュー URL か テキスト</param>
        public void SetInfo(string i_title, string i_text, TextAnchor i_textAnhor = TextAnchor.UpperLeft)
        {
            SetTitle(i_title);

            m_textFix.text = i_text;

            // The fixed text is filled first only to measure it: when its preferred height exceeds
            // its rect, for example 600 wanted against 400 available, the scrolling text takes
            // over and the fixed one is hidden.
            if (m_textFix.preferredHeight > m_textFix.rectTransform.rect.height)
            {
                m_textFix.gameObject.SetActive(false);
                m_ScrollText.gameObject.SetActive(true);

                m_ScrollText.text = i_text;
                m_ScrollText.alignment = i_textAnhor;
            }
            else
            {
                m_textFix.gameObject.SetActive(true);
                m_ScrollText.gameObject.SetActive(false);

                m_textFix.alignment = i_textAnhor;
            }
        }

        public override void Open()
        {
            SingletonMonoBehaviour<CommonDialogManager>.Instance.SetCamea();

            base.Open();

            // Runs after base.Open even when the dialog was already open, so a reused dialog
            // starts at the top; 1 is the top in normalized scroll position.
            ScrollRect.verticalNormalizedPosition = 1.0f;
        }

        /// <summary>
        /// ダイアログ クローズ
        /// </summary>
        public override void Close()
        {
            base.Close();
        }

        /// <summary>
        /// WebView表示
        /// </summary>
        public void OpenWebView(string i_Url)
        {
            SingletonMonoBehaviour<CommonDialogManager>.Instance.SetCamea();

            base.OpenWebView(i_Url, WEB_VIEW_MARGIN[0], WEB_VIEW_MARGIN[1], WEB_VIEW_MARGIN[2], WEB_VIEW_MARGIN[3]);
        }
    }
}
