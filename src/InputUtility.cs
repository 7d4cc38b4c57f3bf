/*
 * Reads a single pointer position from either one touch or the mouse, optionally converted to
 * world space through the main camera.
 */
using UnityEngine;

/// <summary>
/// 入力値はタップ・マウスどちらも取得
/// </summary>
public class InputUtility
{
    /// <summary>
    /// キー入力・タップチェック
    /// </summary>
    /// <returns></returns>
    public static bool IsTouch()
    {
        // Exactly one touch counts. Two or more fingers count only if the mouse button also reads
        // as held.
        return Input.touches.Length == 1 || Input.GetMouseButton(0);
    }

    /// <summary>
    /// 入力位置取得(タッチ・マウス)
    /// </summary>
    /// <returns></returns>
    public static Vector2 GetInputPos()
    {
        // With zero or several touches, the mouse position is used instead.
        if (Input.touches.Length == 1)
        {
            return Input.GetTouch(0).position;
        }
        else
        {
            return Input.mousePosition;
        }
    }

    /// <summary>
    /// メインカメラでの入力座標取得
    /// </summary>
    /// <returns></returns>
    public static Vector2 GetInputPosOnMainCamera()
    {
        if (Camera.main == null)
        {
            return Vector2.zero;
        }

        // The screen point's z is 0, and the world result is cut to x and y. With no main camera,
        // the result is (0,0).
        return Camera.main.ScreenToWorldPoint(GetInputPos());
    }
}
