/*
 * Turns two-finger pinch gestures on the deck edit screen into stepwise card-size changes. Update
 * runs a small state machine. A first touch opens a 0.2-second window, and a second touch inside
 * it records the starting finger distance, sets the shared blocking flag and locks the owned-card
 * scroll. While pinching, the ratio of current to starting distance is compared with the zoom
 * thresholds, and at most one size step is applied per gesture. The card under a finger is then
 * found by UI raycast, and the DeckEditManager on the same object resizes and scrolls to it.
 * Lifting fingers resets the state and unlocks the scroll.
 */
using Alralin.Modules.Managers;
using DeckEdit;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DeckEdit
{
/// <summary>
/// デッキ編集画面のピンチ入力制御
/// </summary>
[RequireComponent(typeof(DeckEditManager))]
public class DeckEditInputController : SingletonMonoBehaviour<DeckEditInputController>
{
    #region Variables

    /// <summary>
    /// 拡縮コマンドを検出するための2点間の最小距離。
    /// </summary>
    [Tooltip("拡縮コマンドを検出するための2点間の最小距離。")]
    public float m_PinchInDetectionLength = 30f;

    /// <summary>
    /// 縮小コマンドを検出するための2点間距離の変動率。デフォルトは0.5fで、2点間距離を半分にすると検出する。
    /// </summary>
    [Tooltip("縮小コマンドを検出するための2点間距離の変動率。デフォルトは0.5fで、2点間距離を半分にすると検出する。")]
    public float m_PinchInDetectionScale = 0.5f;

    /// <summary>
    /// 拡大コマンドを検出するための2点間距離の変動率。デフォルトは2.0fで、2点間距離を2倍にすると検出する。
    /// </summary>
    [Tooltip("拡大コマンドを検出するための2点間距離の変動率。デフォルトは2.0fで、2点間距離を2倍にすると検出する。")]
    public float m_PinchOutDetectionScale = 2.0f;

    /// <summary>
    /// 現在の拡大状況
    /// </summary>
    private DeckCardResizeInfo.TYPE type = DeckCardResizeInfo.TYPE.NORMAL;

    /// <summary>
    /// ピンチアウトの一本目をタップしていた場所を記録しておく
    /// </summary>
    private Vector2 m_FirstTouch = new Vector2();
    #endregion Variables

    /// <summary>
    /// 当該シーン固有マネージャ（デッキ編集管理クラス）
    /// </summary>
    private DeckEditManager DeckEditManager { get; set; }

    /// <summary>
    /// 初期化メソッド
    /// </summary>
    protected override void Init()
    {
        // コンポーネントを取得して格納する
        DeckEditManager = base.GetComponent<DeckEditManager>();
    }

    #region Pinch関連

    /// <summary>
    /// Gesture states driven by Update; NONE also serves as the "no pending change" value for
    /// pinchStatusNext.
    /// </summary>
    private enum PINCH_STATUS
    {
        NONE = -1,

        /// <summary>
        /// Idle: watching touch counts for a first finger and then a second one.
        /// </summary>
        UP = 0,

        /// <summary>
        /// Two fingers down and their distance is compared with pinchLength every frame.
        /// </summary>
        PINCH = 1,

        /// <summary>
        /// One size step has been applied; nothing more happens until fewer than two fingers
        /// remain.
        /// </summary>
        WAIT = 2,
    }

    /// <summary>
    /// キャンバスグループ
    /// </summary>
    public CanvasGroup m_canvasGroup;

    /// <summary>
    /// 所持カードのロングプレススクロール
    /// </summary>
    public LongPressScroll m_Scroll;

    /// <summary>
    /// ピンチ状態
    /// </summary>
    private PINCH_STATUS pinchStatus = PINCH_STATUS.NONE;

    /// <summary>
    /// ピンチ状態。次フレームで仮反映されて実際の値になる
    /// </summary>
    private PINCH_STATUS pinchStatusNext = PINCH_STATUS.NONE;

    /// <summary>
    /// ピンチ始点の２本の指の中間点
    /// </summary>
    private Vector2 center;

    /// <summary>
    /// ピンチ開始時の2点間の距離。
    /// </summary>
    private float pinchLength;


    /// <summary>
    /// 拡大・縮小
    /// </summary>
    /// <param name="type"></param>
    public void Resize(DeckCardResizeInfo.TYPE type)
    {
        // DeckEditManager is only assigned in Init from the same GameObject, so this guards calls
        // made before Init runs.
        if (DeckEditManager != null)
        {
            DeckEditManager.Resize(type);
        }
    }

    /// <summary>
    /// 拡大・縮小
    /// </summary>
    /// <param name="type"></param>
    public void ResizeAndScrollToTarget(DeckCardResizeInfo.TYPE type, CardID cardID)
    {
        // The resize goes first, so the scroll to the card is computed against the new layout.
        if (DeckEditManager != null)
        {
            // リサイズ 
            this.Resize(type);

            // 対象のカードへスクロール
            DeckEditManager.ScrollToTargetInPossession(cardID);
        }
    }

    /// <summary>
    /// Always returns null, so callers can stop a coroutine and clear its field in one assignment.
    /// </summary>
    private Coroutine StopCoroutineSafe(Coroutine coroutine)
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }

        return null;
    }

    /// <summary>
    /// 2本目のタッチを待つコルーチン
    /// </summary>
    private Coroutine m_CoWaitAccept2Tap;

    /// <summary>
    /// 処理を受け付けている
    /// </summary>
    private bool IsValidAccepting { get; set; }

    /// <summary>
    /// 処理をうけつけた時間
    /// </summary>
    private float TimeOfAcceptStart { get; set; }

    /// <summary>
    /// Ends the two-finger acceptance window: if the second finger has not arrived within 0.2
    /// seconds of TimeOfAcceptStart, pinching is refused until a new first touch.
    /// </summary>
    private IEnumerator CoWaitAccept2Tap()
    {
        while ((Time.time - TimeOfAcceptStart) < 0.2f)
        {
            yield return null;
        }

        // 指定の時間まで待たれていたら、状態をオフにする
        IsValidAccepting = false;
    }

    /// <summary>
    /// Stages a return to UP rather than setting it directly, so the commit loop in Update applies
    /// it after the switch. It clears the shared block flag and stops the window coroutine.
    /// </summary>
    private void Reset(bool isScrollUnlock = false)
    {
        pinchStatusNext = PINCH_STATUS.UP;
        TimeOfAcceptStart = 0;
        DeckEditInputBlock.IsBlocking = false;

        m_CoWaitAccept2Tap = StopCoroutineSafe(m_CoWaitAccept2Tap);

        // Only unlock when a lock may have been taken; the too-close-fingers path passes false
        // because it runs before LockScroll.
        if (isScrollUnlock)
        {
            m_Scroll.UnlockScroll();
        }
    }

    /// <summary>
    /// Touch count from the previous frame, used to detect the frames where fingers go down or all
    /// lift.
    /// </summary>
    private int TouchCountBefore { get; set; }
    private void Update()
    {
        switch (pinchStatus)
        {
            case PINCH_STATUS.WAIT:
                Debug.LogWarning("PINCH_STATUS.WAIT");
                if (Input.touchCount < 2)
                {
                    Debug.LogWarning("PINCH_STATUS.WAIT (Input.touchCount < 2)");
                    this.Reset(isScrollUnlock : true);
                }
                break;

            case PINCH_STATUS.UP:
                // 指を離してスクロールなどしたときのために、シングルタップでもハンドルする
                if (Input.touchCount == 0 && TouchCountBefore >= 1)
                {
                    this.Reset(isScrollUnlock : true);
                }
                else if (Input.touchCount == 1 && TouchCountBefore == 0)
                {
                    Debug.LogWarning("Input.touchCount == 1");
                    // A first finger has just landed, so the acceptance window restarts from now.
                    TimeOfAcceptStart = Time.time;
                    IsValidAccepting = true;
                    m_CoWaitAccept2Tap = StopCoroutineSafe(m_CoWaitAccept2Tap);
                    m_CoWaitAccept2Tap = StartCoroutine(CoWaitAccept2Tap());
                }

                // タッチして移動を開始した際に、Input.touchCount が 2以上になるのを捕捉する。
                if (Input.touchCount > 1)
                {
                    // This returns from Update, skipping the status commit and the
                    // TouchCountBefore update at the end of the frame.
                    if (!IsValidAccepting)
                    {
                        return;
                    }

                    m_CoWaitAccept2Tap = StopCoroutineSafe(m_CoWaitAccept2Tap);

                    Debug.LogWarning("PINCH_STATUS.WAIT (Input.touchCount > 1)");
                    Touch touch0 = Input.GetTouch(0);
                    Touch touch1 = Input.GetTouch(1);

                    // Stored so that a zoom-in later targets the card where the first finger was
                    // when the pinch began.
                    m_FirstTouch = touch0.position;

                    Debug.LogWarning("FIRST touch0.position :" + touch0.position + " / touch1.position :" + touch1.position);
                    pinchLength = Vector2.Distance(touch0.position, touch1.position);
                    // With the default of 30, fingers 20 px apart are too close to measure a
                    // reliable ratio, so the gesture is abandoned.
                    if (pinchLength < m_PinchInDetectionLength)
                    {
                        this.Reset(isScrollUnlock : false);
                        break;
                    }

                    center = (touch0.position + touch1.position) * 0.5f;
                    center = convertWorldPoint(center);
                    print(touch0.position + ", " + touch1.position + ", " + center);
                    // Staged and committed below in this same frame, so the PINCH block also runs
                    // now; its distance change is zero, so it returns early.
                    pinchStatusNext = PINCH_STATUS.PINCH;
                    DeckEditInputBlock.IsBlocking = true;
                    m_Scroll.LockScroll();
                }
                break;
            case PINCH_STATUS.PINCH:
                Debug.LogWarning("PINCH_STATUS.WAIT");
                if (Input.touchCount < 2)
                {
                    Debug.LogWarning("PINCH_STATUS.WAIT (Input.touchCount < 2)");
                    this.Reset(isScrollUnlock : true);
                }
                break;
        }

        // Runs at most once: it copies the staged status into pinchStatus and marks nothing
        // pending.
        while (pinchStatusNext != PINCH_STATUS.NONE)
        {
            pinchStatus = pinchStatusNext;
            pinchStatusNext = PINCH_STATUS.NONE;
        }

        if (pinchStatus == PINCH_STATUS.PINCH)
        {
            Debug.LogWarning("pinchStatus == PINCH_STATUS.PINCH");
            Touch touch0 = Input.GetTouch(0);
            Touch touch1 = Input.GetTouch(1);

            float nowPinchLength = Vector2.Distance(touch0.position, touch1.position);
            float diff = nowPinchLength - pinchLength;
            if (diff < 0f)
            {
                diff *= -1f;
            }

            // For example, start 100 px and now 125 px gives a diff of 25, below the default 30,
            // so nothing is compared yet. The touch count is still recorded because this return
            // skips the end of Update.
            if (diff < m_PinchInDetectionLength)
            {
                // 距離の変化が小さく比較対象にならない場合は、処理を行わずreturnする
                TouchCountBefore = Input.touchCount;
                return;
            }

            // Ratio of current to starting distance: 100 px to 210 px gives 2.1, which is at least
            // 2.0, so zoom in; 100 px to 45 px gives 0.45, which is at most 0.5, so zoom out.
            float nowBojumiper = nowPinchLength / pinchLength;
            Debug.Log("now :" + nowPinchLength + " / bef :" + pinchLength);
            Debug.LogWarning("touch0.position :" + touch0.position + " / touch1.position :" + touch1.position);


            if (nowBojumiper >= m_PinchOutDetectionScale)
            {
                Debug.LogWarning("IN now :" + nowPinchLength + " / bef :" + pinchLength + " / scale:" + nowBojumiper
                    + " / m_PinchOutDetectionScale :" + m_PinchOutDetectionScale
                    );

                // 拡大判定
                // 最終値超えてたら一個目に戻す
                if (((int)type + 1) >= Enum.GetNames(typeof(DeckCardResizeInfo.TYPE)).Length)
                {
                    type = DeckCardResizeInfo.TYPE.NORMAL;
                }
                else
                {
                    type = type + 1;
                }
                Debug.Log("type :" + type);
                // Setting WAIT directly instead of staging it limits each gesture to one step
                // until the fingers lift.
                pinchStatus = PINCH_STATUS.WAIT;
                var cardID = GetCardIDOnPointer(m_FirstTouch);
                Debug.Log("ID :" + cardID.Val + " / " + StaticDataManager.Instance.GetCard((int)cardID.Val)?.Name);
                // リサイズ
                ResizeAndScrollToTarget(type, cardID);
            }
            else if (nowBojumiper <= m_PinchInDetectionScale)
            {
                Debug.LogWarning("OUT now :" + nowPinchLength + " / bef :" + pinchLength + " / scale:" + nowBojumiper
                    + " / m_PinchOutDetectionScale :" + m_PinchOutDetectionScale
                    );

                // 縮小判定
                // 0より低かったら最大値を入れる
                if (((int)type - 1) < 0)
                {
                    type = DeckCardResizeInfo.TYPE.MINIMUM;
                }
                else
                {
                    type = type - 1;
                }
                Debug.Log("type :" + type);

                pinchStatus = PINCH_STATUS.WAIT;
                // Zoom-out targets the first finger's current position, not the stored starting
                // position.
                var cardID = GetCardIDOnPointer(touch0.position);
                Debug.Log("ID :" + cardID.Val + " / " + StaticDataManager.Instance.GetCard((int)cardID.Val)?.Name);
                // リサイズ
                ResizeAndScrollToTarget(type, cardID);

            }
        }

        TouchCountBefore = Input.touchCount;
    }

    /// <summary>
    /// 指定したポイントにあるキャラクターIDを取得する
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    private CardID GetCardIDOnPointer(Vector2 position)
    {
        // Raycasts every UI element at the screen point and returns the ID of the first hit that
        // carries a PossesionCardController, or CardID.Empty if there is none.
        PointerEventData pointer = new PointerEventData(EventSystem.current);
        pointer.position = position; // スクリーン座標                      

        // レイキャスト結果格納先
        List<RaycastResult> raycastResult = new List<RaycastResult>();

        RaycastResult raycasthit = new RaycastResult();

        // ポインター位置にレイキャスト
        EventSystem.current.RaycastAll(pointer, raycastResult);
        if (raycastResult.Count > 0)
        {
            // 持ち出したレイキャストからPossesionCardControllerを所持してるビューを取得する
            raycasthit = raycastResult.Where(res => res.gameObject.GetComponent<PossesionCardController>() != null).FirstOrDefault();

            // ビューを保持してなかったら、戻る
            if (raycasthit.gameObject == null)
            {
                return CardID.Empty;
            }

            // カードのキャラクターIDを取得する
            var card = raycasthit.gameObject.GetComponent<PossesionCardController>();
            if (card != null)
            {
                return card.CardId;
            }
        }

        return CardID.Empty;
    }


    /// <summary>
    /// 拡大・縮小リクエストを受け付けているか
    /// </summary>
    /// <returns></returns>
    public bool IsBlocksRayCasts()
    {
        // Reports the shared static flag: it is true from pinch start until Reset.
        return DeckEditInputBlock.IsBlocking;
    }

    /// <summary>
    /// スクリーンの座標をワールド座標に置き換える
    /// </summary>
    /// <param name="po"></param>
    /// <returns></returns>
    private Vector2 convertWorldPoint(Vector2 po)
    {
        // The screen point is given depth 0, and only x and y of the world result are kept.
        Vector3 ret = Camera.main.ScreenToWorldPoint(new Vector3(po.x, po.y, 0));
        return new Vector2(ret.x, ret.y);
    }

    #endregion


}
}
