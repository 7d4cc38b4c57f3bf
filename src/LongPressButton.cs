/*
 * Detects single clicks, double clicks, long presses and swipes on a UI element, and works with a
 * parent LongPressScroll when the pointer drags. Update counts pressed frames and ends the
 * isPlaying lockout. A coroutine fires OnLongClick after m_TimeForOnLongClick seconds. OnClick
 * holds back a single click for m_TimeForOnClick so that a second click can turn it into
 * OnDoubleClick. EndPress sorts the pointer displacement into one of four swipe events. Pointer
 * input is ignored while DeckEditInputBlock.IsBlocking is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using DeckEdit;

/// <summary>
/// Pointer-down starts a long-press timer; pointer-up picks between a drag passed to the parent
/// LongPressScroll, a click, or nothing, then checks for a swipe (a dragging scroll checks it at
/// its end drag instead). After an accepted action, isPlaying rejects presses for
/// m_TimeForWaitNextAction seconds.
/// </summary>
[AddComponentMenu("P31/Utility/LongPress Button")]

/// <summary>
/// 連続クリック(ダブルクリック、トリプルクリック、長押しクリック)対応のボタンのためのクラス
/// ※ダブルクリック、トリプルクリックは、要件とプロジェクトの進行度合いから、単にドラッグ・リースイベントでの検出になりました。
/// 　ダブルクリックのUI実装も完了してましたが、 切り替えが容易ではなかったので、長押しクリックのような継続イベント時に有効という解釈に。
/// </summary>
public class LongPressButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Compared against m_TimeCounter, which Update raises once per frame while pressed, so the
    /// limit depends on frame rate.
    /// </summary>
    [Tooltip("クリック判定と認識するための、クリック継続時間（フレーム）。デフォルトは10フレーム以内に離すとクリックと認識する。")] [SerializeField]
    protected int m_CountForOnClick = 10;

    [Tooltip("１クリック判定用の受付時間")] [SerializeField]
    protected float m_TimeForOnClick = 0.3f;

    [Tooltip("長押し判定用の受付時間")] [SerializeField]
    protected float m_TimeForOnLongClick = 0.7f;

    [Tooltip("次操作までの受付無効時間")] [SerializeField]
    protected float m_TimeForWaitNextAction = 0.3f;

    [Tooltip("ドラッグ判定とする移動距離")] [SerializeField]
    protected float m_DragLength = 5;

    // パブリックメンバ
    public bool isPressed { get; protected set; }

    /// <summary>
    /// Set by LongPressScroll.Initialize, or found in the parents on the first release that needs
    /// it.
    /// </summary>
    public LongPressScroll scroll { get; set; }
    public Vector2 beginPointerDownPos { get; protected set; }


    // プロテクティッドメンバ
    protected int	m_TimeCounter;	// クリック判定用フレームカウンター

    // プライベートメンバ
    private Coroutine   m_CoWaitLongClick;
    private float       m_TimeWaitNextStart;

    private Coroutine CoWaitOnClick;
    private float time;
    private bool isPlaying;

    
    public UnityEngine.Events.UnityEvent RightSwipped;
    public UnityEngine.Events.UnityEvent LeftSwipped;
    public UnityEngine.Events.UnityEvent UpSwipped;
    public UnityEngine.Events.UnityEvent DownSwipped;
    public UnityEngine.Events.UnityEvent EventOnClick;
    
    public Action<CardID> EventOnLongClick;

    //--------------------------------------------------------------------------
    //!	更新
    //--------------------------------------------------------------------------
    private	void	Update()
    {
        if( isPressed )
        {
            m_TimeCounter++;
        }
        else
        {
            m_TimeCounter = 0;
        }
        // The lockout ends once m_TimeForWaitNextAction seconds have passed since the last
        // WaitNextAction or rejected press.
        if(( isPlaying ) && ( Time.time - m_TimeWaitNextStart > m_TimeForWaitNextAction ))
        {
            isPlaying = false;
        }
    }

    //--------------------------------------------------------------------------
    //!	ポインターダウン
    //!	@param	eventData	ポインターイベントデータ
    //--------------------------------------------------------------------------
    public  virtual void OnPointerDown(PointerEventData eventData)
    {
        if (DeckEditInputBlock.IsBlocking)
        {
            Debug.LogWarning("LongPressButton OnPointerDown (!DeckEditInputController.Instance.IsBlocksRayCasts())");
            return;
        }


        // A press during the lockout is rejected and restarts the lockout timer, so repeated
        // tapping keeps the lockout active.
        if (isPlaying)
        {
            m_TimeWaitNextStart = Time.time;
            return;
        }

        Debug.LogWarning("LP OnPointerDown");

        beginPointerDownPos = eventData.position;
        isPressed           = true;
        m_TimeCounter       = 0;

        // Any earlier long-press timer is stopped before a new one starts, so only one runs per
        // press.
        m_CoWaitLongClick = StopCoroutineSafe(m_CoWaitLongClick);
        m_CoWaitLongClick = StartCoroutine(CoWaitLongClick());
    }

    //--------------------------------------------------------------------------
    //!	ポインターアップ
    //!	@param	eventData	ポインターイベントデータ
    //--------------------------------------------------------------------------
    public  virtual void OnPointerUp(PointerEventData eventData)
    {
        if (DeckEditInputBlock.IsBlocking)
        {
            Debug.LogWarning("LongPressButton OnPointerUp (!DeckEditInputController.Instance.IsBlocksRayCasts())");
            return;
        }

        Debug.LogWarning("LP OnPointerUp");

        m_CoWaitLongClick = StopCoroutineSafe(m_CoWaitLongClick);

        // isPressed is already false after a long press has fired or when the press was rejected.
        // In that case only the swipe check runs, and no click.
        if(!isPressed)
        {
            EndPress(eventData.position);
            return;
        }

        if( scroll == null )
        {
            // GetComponentInParent also checks this object. Without a LongPressScroll, the release
            // does nothing further, not even the swipe check.
            LongPressScroll lp = GetComponentInParent<LongPressScroll>();
            if(lp == null)
                return;
            scroll = lp.GetComponent<LongPressScroll>();
        }
        // Movement beyond m_DragLength hands the button to the scroll for its end drag and starts
        // the lockout. A short, quick release is a click. A long hold that moved little triggers
        // neither.
        if( IsDragLength( eventData.position ) == true )
        {
            scroll.CheckPressedStill( this );
            WaitNextAction();
        }
        else if( m_TimeCounter <= m_CountForOnClick )
        {
            OnClick();
        }
        // While the scroll drags, its end drag runs the swipe check for the button it holds.
        if( !scroll.isDrag )
            EndPress( eventData.position );
    }

    public virtual  void OnDrag( Vector2 position ){}
           public virtual  void OnLongClick(){}
           public virtual  void OnDoubleClick(){}
    public virtual void OnClick()
    {
        Debug.LogWarning("LP OnClick:Time.time" + Time.time + " / time:" + time + " / isPlaying:" + isPlaying);
        isPressed = false;
        // A click within m_TimeForOnClick of the previous one becomes a double click and cancels
        // the pending single click. Example: with clicks at 1.00 and 1.20 s and a window of 0.3,
        // 0.20 < 0.3, so it is a double click. A lone click fires EventOnClick once coWait sees
        // more than 0.3 s pass.
        if (Time.time - time < m_TimeForOnClick && !isPlaying)
        {
            Debug.LogWarning("LP OnDoubleClick");
            OnDoubleClick();
            CoWaitOnClick = StopCoroutineSafe(CoWaitOnClick);
            WaitNextAction();
        }
        else
        {
            CoWaitOnClick = StartCoroutine(coWait());
            time = Time.time;
        }
    }

    private IEnumerator coWait()
    {
        var wait = Time.time;

        while (true)
        {
            if (Time.time - wait > m_TimeForOnClick)
                break;

            yield return null;
        }

        _OnClick();

        CoWaitOnClick = null;
    }

    private IEnumerator CoWaitLongClick()
    {
        var wait = Time.time;

        while (true)
        {
            if (Time.time - wait > m_TimeForOnLongClick)
            {
                Debug.LogWarning("OnLongClick");
                OnLongClick();
                // Clearing isPressed makes the later pointer up skip the click logic.
                isPressed = false; 
                break;
            }

            yield return null;
        }
    }

    //--------------------------------------------------------------------------
    //!	クリック判定処理
    //--------------------------------------------------------------------------
    private void _OnClick()
    {
        Debug.LogWarning("LP _OnClick");
        // If a lockout started in the meantime, for example by a drag release or a double click,
        // the single click is dropped.
        if (isPlaying)
        {
            return;
        }
        EventOnClick.Invoke();
        WaitNextAction();
    }

    private bool    IsDragLength( Vector2 position )
    {
        Vector2 length = position - beginPointerDownPos;

        // Each axis is tested separately, so (3, 6) with the default of 5 counts as a drag through
        // y alone.
        return ( length.x > m_DragLength || length.x < -m_DragLength || length.y > m_DragLength || length.y < -m_DragLength );
    }

    //--------------------------------------------------------------------------
    //!	次のアクションまで待つ設定
    //--------------------------------------------------------------------------
    private void    WaitNextAction()
    {
        isPlaying = true;
        m_TimeWaitNextStart	= Time.time;
    }

    public virtual void EndPress(Vector2 position)
    {
        Vector2 length = position - beginPointerDownPos;
        // A fixed threshold in screen pixels. x is tested before y, so a displacement of (60, 80)
        // reports only a right swipe.
        const int dis = 50;
        if (length.x > dis)
        {
            RightSwipped.Invoke();
        }
        else if (length.x < -dis)
        {
            LeftSwipped.Invoke();
        }
        else if (length.y > dis)
        {
            UpSwipped.Invoke();
        }
        else if (length.y < -dis)
        {
            DownSwipped.Invoke();
        }
    }

    private Coroutine StopCoroutineSafe(Coroutine coroutine)
    {
        if( coroutine != null )
        {
            StopCoroutine( coroutine );
        }
        // Returns null so callers clear their handle in the same assignment.
        return null;
    }

}
