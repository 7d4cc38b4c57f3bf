/*
 * Draws a pointer and particle effect where the primary mouse button or touch is held, on a canvas
 * that survives scene loads. Start waits out the splash screen, hides the pointer, then subscribes
 * to per-frame updates for press, hold and release. A press shows the pointer and cancels any
 * fade, and holding keeps it under the cursor. A release stops the particles and runs FadeOut,
 * after which the pointer is hidden unless a new press came in.
 */
using System;
using System.Collections;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using General;

/// <summary>
/// Gameオブジェクトにアタッチする 広告系に対し最上位に表示する
/// </summary>
public class TouchPointer : MonoBehaviour
{
    /// <summary>
    /// Gates only showing on press and following while held; a release still fades a pointer that
    /// is already shown.
    /// </summary>
    public bool Enable { get; set; }
    /// <summary>
    /// 画面にシェイクなどのカメラ操作が入る場合は、このプロパティで位置ズレを補正をおこなってやる必要があります。
    /// クエスト詳細画面を参考にしてください。
    /// </summary>
    public float PositionZ { get; set; }

    [SerializeField]
    private GameObject m_pointer;
    [SerializeField]
    private CanvasGroup m_canvasGroup;
    [SerializeField]
    private ParticleSystem m_particle;

    [Tooltip("ミリ秒")]
    [SerializeField]
    [Range(0.0f, 1)]
    private float m_hideDelay = 0.3f;

    [Range(0.0f, 1)]
    [Tooltip("ミリ秒")]
    [SerializeField]
    private float m_endScale = 0.3f;

    private float m_hideCounter;
    /// <summary>
    /// Set by SetActive(true) and cleared on release; the fade's end handler checks it to tell
    /// whether a new press came during the fade.
    /// </summary>
    private bool m_isButtonDown;
    private IDisposable m_fader;

    private Canvas m_Canvas = null;

    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
        Enable = true;
        DontDestroyOnLoad(this); //自信がThisを上書きしてるＳｃｅｎｅ間を跨いで存在するようになる
        m_Canvas = GetComponent<Canvas>();
    }

    /// <summary>
    /// After each scene load, the flags are reset and the canvas camera goes back to Camera.main.
    /// </summary>
    void OnLevelWasLoaded()
    {
        Enable = true;
        PositionZ = 0;
        m_Canvas.worldCamera = Camera.main;
    }

    /// <summary>
    /// カメラを指定する
    /// </summary>
    /// <param name="camera"></param>
    public void SetCamera(Camera camera)
    {
        // A null camera is ignored and the current one is kept.
        if (camera != null)
        {
            m_Canvas.worldCamera = camera;
        }
    }

    /// <summary>
    /// Start
    /// </summary>
    /// <returns></returns>
    IEnumerator Start()
    {
        yield return new WaitWhile(() => Application.isShowingSplashScreen == true);

        //MonoBehaviourの初期化でキャンバス表示順変更
        SetActive(false);

        var c = gameObject.SafeGetComponent<Canvas>();
        if (c)
        {
            c.sortingOrder = GameDataManager.CANVAS_SORTING_ORDER_TOUCH;
        }

        m_fader = null;


        // ボタンを押した瞬間
        this.UpdateAsObservable()
            .Where(_ => Enable)
            .Where(_ => Input.GetMouseButtonDown(0))
            .Subscribe(_ => SetActive(true));

        // ボタンを離した瞬間
        this.UpdateAsObservable()
            .Where(_ => !Input.GetMouseButton(0))
            .Where(_ => m_isButtonDown)
            .Subscribe(_ =>
            {

                // Runs only on the first frame the button is not held after a press.
                m_isButtonDown = false;
                m_particle.Stop();

                // FromCoroutine emits once the coroutine ends; disposing m_fader, as SetActive
                // does on a new press, stops the fade part way.
                m_fader = Observable.FromCoroutine(FadeOut).Subscribe(__ =>
                    {

                        // フェードアウト後にボタンが押されていなかった場合のみ非表示
                        if (!m_isButtonDown)
                        {
                            SetActive(false);
                        }
                    }
                );
            })
            .AddTo(this);

        // ボタンを押し続けている場合
        this.UpdateAsObservable()
            .Where(_ => Enable && m_pointer.activeSelf)
            .Where(_ => Input.GetMouseButton(0))
            .Subscribe(_ => UpdatePointerPosition())
            .AddTo(this);
    }

    private void SetActive(bool isActive)
    {
        m_pointer.SetActive(isActive);

        if (isActive)
        {
            UpdatePointerPosition();

            m_isButtonDown = true;
            // Resets the alpha and scale that a fade may have left part done.
            m_canvasGroup.alpha = 1;
            m_pointer.transform.SetScale(1f, 1f, 1f);
            m_particle.Play();
        }
        else
        {
            m_particle.Stop();
        }

        // フェーダーがあれば破棄
        DisposeFader();
    }

    /// <summary>
    /// ポインターの座標を更新
    /// </summary>
    private void UpdatePointerPosition()
    {
        if (Input.GetMouseButton(0))
        {
            // Needs a world camera on the canvas; the converted z is discarded in favour of
            // PositionZ.
            Vector3 pos = m_Canvas.worldCamera.ScreenToWorldPoint(Input.mousePosition);
            pos.z = PositionZ;
            m_pointer.transform.position = pos;
            m_particle.transform.position = pos;
        }
    }

    /// <summary>
    /// フェードアウト処理
    /// </summary>
    private IEnumerator FadeOut()
    {
        m_hideCounter = m_hideDelay;
        var waitForEndFrame = new WaitForEndOfFrame();
        while (m_hideCounter > 0)
        {
            m_hideCounter -= Time.deltaTime;

            // ポインタが消えていくの処理
            var alpha = m_hideCounter / m_hideDelay;
            m_canvasGroup.alpha = alpha;
            var scale = Mathf.Lerp(m_endScale, 1, alpha);
            m_pointer.transform.SetScale(scale, scale, 1f);

            yield return waitForEndFrame;
        }
    }

    /// <summary>
    /// フェーダーがあれば破棄
    /// </summary>
    private void DisposeFader()
    {
        if (m_fader != null)
        {
            m_fader.Dispose();
            m_fader = null;
        }
    }

}
