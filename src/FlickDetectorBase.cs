/*
 * Base for flick gestures. A subclass feeds touch begin, move and end positions into the protected
 * methods. On release, the swipe is classified into one of four directions and that direction's
 * event fires with this game object. Begin records the start and clears state, moves start a timer
 * once the pointer leaves a small margin, and end checks time, distance and direction. Positions
 * are in whatever units the caller passes.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Events.Custom;

public abstract class FlickDetectorBase : MonoBehaviour
{
    #region プロパティ

    /// <summary>
    /// フリック判定を受け付ける猶予時間(必須ではない)
    /// </summary>
    [SerializeField]
    private float acceptTime = 3.0f;
    /// <summary>
    /// フリックとして認識させる内積値(必須)
    /// </summary>
    [SerializeField]
    private float acceptDot = 0.7f;
    /// <summary>
    /// フリック判定が開始されたと応答するのに必要なマージン
    /// </summary>
    [SerializeField]
    private float detectMargin = 0.001f;
    /// <summary>
    /// 必要な移動距離
    /// </summary>
    [SerializeField]
    private float necessaryDistance = 0.1f;

    #endregion

    #region イベント

    [SerializeField]
    private UnityEventGameObject onFlickUp;
    [SerializeField]
    private UnityEventGameObject onFlickDown;
    [SerializeField]
    private UnityEventGameObject onFlickLeft;
    [SerializeField]
    private UnityEventGameObject onFlickRight;

    #endregion

    /// <summary>
    /// Set only by onTouchBegan, and every delta and swipe is measured from it.
    /// </summary>
    private Vector2 startPos = Vector2.zero; // タッチ開始位置
    private Vector2 inputVector = Vector2.zero; // タッチもしくはマウスの入力値
    private float duration = 0.0f; // タッチしてから現在までの経過時間
    private bool isFlickBegan = false;   // フリック開始フラグ

    // 各種パラメータの初期化
    private void ResetParam()
    {
        // フリック値のリセット.
        inputVector = Vector2.zero;
        isFlickBegan = false;
        duration = 0.0f;
    }

    protected void onTouchBegan(Vector2 point)
    {
        startPos = point;
        // startPos is set before ResetParam, which leaves it untouched.
        ResetParam();

        Debug.Log("Flick:Began");
    }

    protected void onTouchMoved(Vector2 point)
    {
        var delta = point - startPos;

        if (!isFlickBegan)
        {
            // Once latched true, it stays true until the next touch begins.
            isFlickBegan = delta.magnitude >= detectMargin;
        }

        if (isFlickBegan)
        {
            // Time before the margin is crossed isn't counted, and it grows only on frames where
            // onTouchMoved is called.
            duration += Time.deltaTime;
        }
    }

    protected void onTouchEnded(Vector2 point)
    {
        inputVector = point;
        // A zero duration passes, so a release with no moves is judged by distance alone.
        if (duration <= acceptTime)
        {
            var swipe = inputVector - startPos;
            if (swipe.magnitude >= necessaryDistance)
            {
                // Normalizing makes each dot product the cosine of the angle to that axis, so 0.7
                // accepts about 45 degrees either side.
                swipe = swipe.normalized;

                // どの方向にフリックしたか
                System.Func<Vector2, UnityEventGameObject, bool> add = (dir, listener) =>
                {
                    // A null listener skips that direction, letting a later one match instead.
                    if (Vector2.Dot(dir, swipe) >= acceptDot && listener != null)
                    {
                        listener.Invoke(gameObject);
                        return true;
                    }
                    return false;
                };

                // Horizontal directions are checked first. A swipe of (1,1) normalizes to (0.707,
                // 0.707), which passes 0.7 for right before up is tried, so only onFlickRight
                // fires.
                if (add(Vector2.left, onFlickLeft))
                {
                    Debug.Log("onFlickLeft");
                    return;
                }

                if (add(Vector2.right, onFlickRight))
                {
                    Debug.Log("onFlickRight");
                    return;
                }

                if (add(Vector2.up, onFlickUp))
                {
                    Debug.Log("onFlickUp");
                    return;
                }

                if (add(Vector2.down, onFlickDown))
                {
                    Debug.Log("onFlickDown");
                    return;
                }
            }
        }
    }

}
