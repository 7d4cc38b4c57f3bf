/*
 * Base for modal dialogs made of a mask behind a window, an optional title, and open and close
 * callbacks. Open and OpenWebView activate the object, bring it to the front and either wait for
 * the Animator or scale the window from zero to one with DOTween, calling OpenFinish when that
 * ends. Close plays the out animation or scales back to zero, then CloseFinish deactivates the
 * object. A web view dialog keeps the shared WebViewController hidden until the open animation
 * finishes and hides it as soon as closing starts. m_IsClosing blocks a second Close while the
 * first is still animating.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

namespace General
{
    /// <summary>
    /// ダイアログ表示のベースクラス
    /// </summary>
    public class CommonDialogBase : MonoBehaviour
    {
        /// <summary>
        /// 見出し
        /// </summary>
        [SerializeField]
        [Tooltip("見出し")]
        private Text m_Title;

        /// <summary>
        /// 外部タップ禁止用背景
        /// </summary>
        [SerializeField]
        [Tooltip("背景(マスク)")]
        private Button m_Mask;

        /// <summary>
        /// ウインドウ
        /// </summary>
        [SerializeField]
        [Tooltip("ウインドウ")]
        private Transform m_Window;

        /// <summary>
        /// ウィンドウアニメーション
        /// </summary>
        [SerializeField]
        [Tooltip("アニメーション")]
        protected Animator m_Animator;

        /// <summary>
        /// 開く際のAction
        /// </summary>
        protected UnityAction m_ActionOpen;

        /// <summary>
        /// 閉じる際のAction
        /// </summary>
        protected UnityAction m_ActionClose;

        /// <summary>
        /// 外部タップ禁止用背景の画像
        /// </summary>
        private Image m_Image;

        /// <summary>
        /// 表示状態に戻す際に使用するマスク表示時透明度
        /// </summary>
        private float m_Alpha;

        /// <summary>
        /// WEB ビューの表示中状態
        /// </summary>
        protected bool m_IsDispWebView = false;

        /// <summary>
        /// When true, opening moves both the parent and this dialog to the end of their sibling
        /// lists, so the dialog draws over its siblings.
        /// </summary>
        protected bool m_IsEnableLastSibling = true;

        /// <summary>
        /// 閉じるアニメーション中かどうか
        /// </summary>
        private bool m_IsClosing = false;

        /// <summary>
        /// ダイアログ初期化
        /// </summary>
        /// <param name="i_Open">開く</param>
        /// <param name="i_Close">閉じる</param>
        /// <param name="i_Tap">外部をタップした時</param>
        /// <param name="i_IsUseMask">マスク表示判定</param>
        public void Initialize(UnityAction i_Open, UnityAction i_Close, UnityAction i_Tap, bool i_IsUseMask)
        {
            SetAction(i_Open, i_Close);
            SetActionOutsideWindowTap(i_Tap);
            SetActiveMask(i_IsUseMask);
        }

        /// <summary>
        /// 見出し設定
        /// </summary>
        public void SetTitle(string i_Title)
        {
            if (m_Title != null)
            {
                m_Title.text = i_Title;
            }
        }

        /// <summary>
        /// ダイアログ開ｋ時のリスナー設定
        /// </summary>
        public void SetAction(UnityAction i_Open = null, UnityAction i_Close = null)
        {
            // Both callbacks are replaced together; calling with no arguments clears them.
            m_ActionOpen = i_Open;
            m_ActionClose = i_Close;
        }

        /// <summary>
        /// 外部をタップした時のリスナー設定
        /// </summary>
        public void SetActionOutsideWindowTap(UnityAction i_Call)
        {
            // Existing listeners are cleared first, so passing null leaves outside taps doing
            // nothing, and repeated calls never stack listeners.
            m_Mask.onClick.RemoveAllListeners();
            if (m_Mask != null && i_Call != null)
            {
                m_Mask.onClick.AddListener(i_Call);
            }
        }

        /// <summary>
        /// マスク表示切り替え
        /// </summary>
        public void SetActiveMask(bool i_Active)
        {
            // The mask's authored alpha is captured on first use only, so later calls can restore
            // it after it was set to 0; for example an alpha of 0.5 comes back as 0.5 when the
            // mask is shown again.
            if (m_Image == null)
            {
                m_Image = m_Mask.gameObject.GetComponent<Image>();
                Color color = m_Image.color;
                m_Alpha = color.a;
            }

            Color mask_color = m_Image.color;
            mask_color.a = i_Active ? m_Alpha : 0.0f;
            m_Image.color = mask_color;
        }

        /// <summary>
        /// ダイアログが開いているかどうか
        /// </summary>
        public bool IsOpen()
        {
            // Open state is the object's own active flag, so it is CloseFinish deactivating the
            // object that marks the dialog closed.
            return gameObject.activeSelf;
        }

        /// <summary>
        /// ダイアログ開く
        /// </summary>
        public virtual void Open()
        {
            // Calls on an already open dialog do nothing, including the sound and the flag resets.
            if (!IsOpen())
            {
                if (m_IsEnableLastSibling == true)
                {
                    transform.parent.SetAsLastSibling();
                    transform.SetAsLastSibling();
                }

                // Activation has to come before StartCoroutine, since Unity cannot start a
                // coroutine on an inactive object.
                gameObject.SetActive(true);

                if (m_Animator != null)
                {
                    // No state is played here; the coroutine only waits for whatever the Animator
                    // runs after activation to end.
                    StartCoroutine(WaitForWindowAnimation(OpenFinish));
                }
                else
                {
                    StartCoroutine(WindowAnimation(Vector3.zero, Vector3.one, CommonDialogDefine.WINDOW_ANIMATION_TIME, OpenFinish));
                }

                SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play(CommonSEManager.CueId.kDialogOpen);

                // Plain Open clears the web view flag so OpenFinish and a later Close leave the
                // shared web view alone.
                m_IsDispWebView = false;
                m_IsClosing = false;
            }
        }

        /// <summary>
        /// ダイアログを開き、ブラウザをWindowに貼り付ける
        /// </summary>
        /// <param name="i_Url">URL</param>
        /// <param name="i_Left">WebView左オフセット</param>
        /// <param name="i_Top">WebView上オフセット</param>
        /// <param name="i_Right">WebView右オフセット</param>
        /// <param name="i_Bottom">WebView下オフセット</param>
        public virtual void OpenWebView(string i_Url, int i_Left, int i_Top, int i_Right, int i_Bottom)
        {
            if (!IsOpen())
            {
                if (m_IsEnableLastSibling == true)
                {
                    transform.parent.SetAsLastSibling();
                    transform.SetAsLastSibling();
                }

                gameObject.SetActive(true);

                if (m_Animator != null)
                {
                    StartCoroutine(WaitForWindowAnimation(OpenFinish));
                }
                else
                {
                    StartCoroutine(WindowAnimation(Vector3.zero, Vector3.one, CommonDialogDefine.WINDOW_ANIMATION_TIME, OpenFinish));
                }

                SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play(CommonSEManager.CueId.kDialogOpen);

                // Read later by OpenFinish, which makes the web view visible only once the open
                // animation has ended.
                m_IsDispWebView = true;
                m_IsClosing = false;

                // The shared controller is initialized, given the URL and margins, and kept hidden
                // until OpenFinish.
                WebViewController controller = SingletonMonoBehaviour<WebViewController>.Instance;
                controller.Initialize();
                controller.SetLoadURL(i_Url);
                controller.SetMargins(i_Left, i_Top, i_Right, i_Bottom);
                controller.SetVisibility(false);
            }
        }

        /// <summary>
        /// ダイアログを閉じる
        /// </summary>
        public virtual void Close()
        {
            // m_IsClosing stops a second Close from restarting the out animation; CloseFinish or
            // the next open clears it.
            if (IsOpen() && !m_IsClosing)
            {
                m_IsClosing = true;
                if (m_Animator != null)
                {
                    m_Animator.Play(CommonDialogDefine.WINDOW_OUT_ANIMATION_NAME);
                    StartCoroutine(WaitForWindowAnimation(CloseFinish));
                }
                else
                {
                    StartCoroutine(WindowAnimation(Vector3.one, Vector3.zero, CommonDialogDefine.WINDOW_ANIMATION_TIME, CloseFinish));
                }

                // The web view is hidden as soon as closing starts, not when the out animation
                // ends.
                if (m_IsDispWebView)
                {
                    SingletonMonoBehaviour<WebViewController>.Instance.SetVisibility(false);
                    m_IsDispWebView = false;
                }
            }
        }

        protected IEnumerator WaitForWindowAnimation(UnityAction i_Action)
        {
            // One frame passes before polling, giving the Animator an update after activation or
            // Play.
            yield return null;

            while (!m_Animator.IsAnimationEnd())
            {
                yield return null;
            }

            if (i_Action != null)
            {
                i_Action();
            }
        }

        protected IEnumerator WindowAnimation(Vector3 i_From, Vector3 i_To, float i_Time, UnityAction i_Action)
        {
            // The start scale is forced first, so opening always grows from zero and closing
            // shrinks from one, whatever the current scale.
            m_Window.localScale = i_From;
            Sequence mySequence = DOTween.Sequence();

            mySequence.Append(m_Window.DOScale(i_To, i_Time));

            // Polls once per frame until the tween stops, then runs the callback.
            while (mySequence.IsPlaying()) {
                yield return null;
            }

            if (i_Action != null)
            {
                i_Action();
            }
        }

        /// <summary>
        /// Runs when the open animation ends; the web view is shown before m_ActionOpen is called.
        /// </summary>
        private void OpenFinish()
        {
            if (m_IsDispWebView)
            {
                SingletonMonoBehaviour<WebViewController>.Instance.SetVisibility(true);
            }

            if (m_ActionOpen != null)
            {
                m_ActionOpen();
            }
        }

        protected void CloseFinish()
        {
            // Deactivating here, not in Close, is what makes IsOpen false; the close callback then
            // runs with the dialog already hidden.
            this.gameObject.SetActive(false);
            m_IsClosing = false;

            if (m_ActionClose != null)
            {
                m_ActionClose();
            }
        }

    }
}
