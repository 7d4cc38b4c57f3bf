/*
 * Shows the RP held before and after a conversion in an animated window. SetInfo fills both
 * numbers and clears any earlier callbacks and the finished flag, so SetAction must be called
 * after it. Open and Close each play their animation, wait for it through
 * PackOpenUtility.WaitAnimation, then set IsFinished and run their callback; Close also hides the
 * object afterwards, and that hidden state is what IsClosed reports.
 */
namespace PackOpen
{
    using General;
    using UniRx;
    using UnityEngine;
    using UnityEngine.Events;

    /// <summary>
    /// RP変換画面
    /// </summary>
    public class ConvertPointWindow : MonoBehaviour
    {
        /// <summary>
        /// 変換前の所持RP
        /// </summary>
        [Tooltip("変換前の所持RPポイント"), SerializeField]
        private SimpleNumberViewer m_PrevPoint = default;

        /// <summary>
        /// 変換後の所持RP
        /// </summary>
        [Tooltip("変換後の所持RPポイント"), SerializeField]
        private SimpleNumberViewer m_AfterPoint = default;

        /// <summary>
        /// Animator
        /// </summary>
        [Tooltip("アニメ"), SerializeField]
        private Animator m_Animator = default;

        /// <summary>
        /// 画面起動後
        /// </summary>
        private UnityAction m_ActionOpen;

        /// <summary>
        /// 画面終了後
        /// </summary>
        private UnityAction m_ActionClose;

        /// <summary>
        /// 終了フラグ
        /// </summary>
        private bool m_IsFinished;

        /// <summary>
        /// 終了フラグ
        /// </summary>
        public bool IsFinished { get { return m_IsFinished; } }

        /// <summary>
        /// 初期処理
        /// </summary>
        private void Start()
        {

        }

        /// <summary>
        /// 画面情報の変更
        /// </summary>
        public void SetInfo(int i_before, int i_after)
        {
            m_PrevPoint.OnValueChange(i_before);
            m_AfterPoint.OnValueChange(i_after);
            // Callbacks from an earlier use are cleared here, so SetAction must come after this
            // call.
            m_ActionOpen = null;
            m_ActionClose = null;
            m_IsFinished = false;
        }

        /// <summary>
        /// アクションの登録
        /// </summary>
        public void SetAction(UnityAction i_Open, UnityAction i_Close)
        {
            m_ActionOpen = i_Open;
            m_ActionClose = i_Close;
        }

        /// <summary>
        /// 画面を開く
        /// </summary>
        public void Open()
        {
            m_IsFinished = false;
            // Activated before the animation plays, since an inactive object's animator does not
            // run.
            gameObject.SetActive(true);
            m_Animator.Play("convert_rp_in");

            Observable.FromCoroutine(
                () => PackOpenUtility.WaitAnimation(m_Animator,
                () =>
                {
                    m_IsFinished = true;
                    if (m_ActionOpen != null)
                    {
                        // Runs only after the in animation has finished.
                        m_ActionOpen();
                    }
                })).Subscribe(_ => { }).AddTo(this);
        }

        /// <summary>
        /// 画面を閉じる
        /// </summary>
        public void Close()
        {
            m_IsFinished = false;
            m_Animator.Play("convert_rp_out");

            Observable.FromCoroutine(
                () => PackOpenUtility.WaitAnimation(m_Animator,
                () =>
                {
                    m_IsFinished = true;
                    if (m_ActionClose != null)
                    {
                        m_ActionClose();
                    }
                    // Hidden after the close callback runs, so IsClosed turns true only once the
                    // out animation and the callback are done.
                    gameObject.SetActive(false);
                })).Subscribe(_ => { }).AddTo(this);
        }

        /// <summary>
        /// 画面が閉じてるかどうか
        /// </summary>
        public bool IsClosed()
        {
            return !gameObject.activeSelf;
        }
	}
}
