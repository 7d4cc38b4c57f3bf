/*
 * Drives the loading overlay. Open shows a tips panel, spins a load icon, keeps the screen awake
 * and fades in. While the overlay is open, tips advance on a timer or when the mouse button is
 * released. Close fades out, hides the overlay and disposes both subscriptions. m_tipsDataList
 * must hold at least one entry, because Open reads the current index directly.
 */
using System;
using System.Collections;
using DG.Tweening;
using General;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class SceneLoadingController : MonoBehaviour
{
    [SerializeField, Tooltip("Tipsタイトル")] private Text m_textTipsTitle;
    [SerializeField, Tooltip("Tipsメッセージ")] private Text m_textTipsMessage;
    [SerializeField, Tooltip("Tipsカードのスプライト")] private Image m_pictureCards;
    [SerializeField, Tooltip("Tips切り替え時間")] private float m_changeTipsTime = 10.0f;
    [SerializeField, Tooltip("チップスデータ")] Title.Tips.Data[] m_tipsDataList;
    [SerializeField, TooltipAttribute("ロードウィンドウ")] private GameObject loadingWindow = null;
    [SerializeField, TooltipAttribute("ロードアイコン")] private GameObject loadIcon = null;
    [SerializeField, Tooltip("ロードアイコンが１回転する時間(秒)")] private float loadIconRotateTime = 4.0f;

    private IDisposable m_tap;
    private IDisposable m_timer;
    /// <summary>
    /// The index is kept between openings, so each Open resumes from the last tip shown.
    /// </summary>
    private int m_currentTipsIndex = 0;
    private float m_changeTipsTimer = 0.0f;

    private CanvasGroup canvas = null;

    public void SetTips(Title.Tips.Data i_data)
    {
        m_textTipsTitle.text = i_data.title;
        m_textTipsMessage.text = i_data.discription;
        m_pictureCards.sprite = i_data.sprite;
    }

    public void Open()
    {
        // Open keeps the device awake. Close restores the system setting once its fade-out
        // finishes.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // The CanvasGroup is looked up on every Open. Close checks it for null because Close may
        // run before any Open.
        canvas = GetComponentInParent<CanvasGroup>();
        SetTips(m_tipsDataList[m_currentTipsIndex]);
        _CommonOpenedDialogOpend();
        canvas.alpha = 1.0f;
        SetLoadIcon();

        // FadeReset(true) runs before the 0.2-second fade-in, and the fade-in's completion
        // callback is empty.
        SingletonMonoBehaviour<FadeManager>.Instance.FadeReset(true);
        SingletonMonoBehaviour<FadeManager>.Instance.FadeIn(0.2f, () =>
        {
        });
    }

    public void Close()
    {
        // The cleanup runs only after the fade-out completes, so the overlay stays visible during
        // the fade.
        SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(0.2f, ()=> 
        {
            if (canvas != null)
            {
                canvas.alpha = 0.0f;
            }
            HideLoadIcon();
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            if (m_tap != null)
            {
                m_tap.Dispose();
            }
            if (m_timer != null)
            {
                m_timer.Dispose();
            }
        });
    }

    private void _CommonOpenedDialogOpend()
    {
        // A tap resets the countdown to the full interval, so an automatic change never follows a
        // manual one sooner than m_changeTipsTime.
        m_tap = this.UpdateAsObservable()
            .Where(_ => Input.GetMouseButtonUp(0))
            .Subscribe(_ =>
            {
                m_changeTipsTimer = m_changeTipsTime;
                this.NextTipsIndex();
                this.SetTips(m_tipsDataList[m_currentTipsIndex]);
            }).AddTo(this);
        m_timer = Observable.FromCoroutine(this.ChangeTipsTimer).Subscribe().AddTo(this);
    }


    public IEnumerator ChangeTipsTimer()
    {
        m_changeTipsTimer = m_changeTipsTime;
        // This counts down by frame time and loops until m_timer is disposed. Example: with a
        // 10-second interval, about 600 frames at 60 fps pass before the next tip.
        for (;;)
        {
            m_changeTipsTimer -= Time.deltaTime;
            if (m_changeTipsTimer <= 0.0f)
            {
                m_changeTipsTimer = m_changeTipsTime;
                this.NextTipsIndex();
                this.SetTips(m_tipsDataList[m_currentTipsIndex]);
            }

            yield return null;
        }
    }

    public void NextTipsIndex()
    {
        int len = m_tipsDataList.Length;
      
            ++m_currentTipsIndex;
            // The index wraps to 0. Example: with 3 tips, index 2 becomes 3 and then resets to 0.
            if (m_currentTipsIndex >= len)
            {
                m_currentTipsIndex = 0;
        }
    }


    private void SetLoadIcon()
    {
        this.loadingWindow.SetActive(true);
      
        this.loadIcon.gameObject.transform.localRotation = Quaternion.identity;
        // Each loop turns the icon one full circle over loadIconRotateTime seconds at constant
        // speed. Loops are endless and incremental, so the angle keeps growing instead of snapping
        // back.
        this.loadIcon.GetComponent<RectTransform>().DORotate(new Vector3(0f, 0f, 360.0f), this.loadIconRotateTime, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
    }

    private void HideLoadIcon()
    {
        if (this.loadIcon != null)
        {
            // DOKill(false) stops the endless rotation without jumping it to its end. Open resets
            // the rotation to identity before restarting.
            this.loadIcon.transform.DOKill(false);
        }
        if (this.loadingWindow != null)
        {
            this.loadingWindow.SetActive(false);
        }
    }
}
