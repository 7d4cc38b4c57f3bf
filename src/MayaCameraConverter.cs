/*
 * Each frame after animation, sets the child camera's field of view from this object's local z
 * scale.
 */
using UnityEngine;

/// <summary>
/// Mayaからエクスポートしたカメラデータを使用する場合のコンバータ
/// </summary>
public class MayaCameraConverter : MonoBehaviour
{
    Camera targetCamera;

    void Awake()
    {
        targetCamera = GetComponentInChildren<Camera>();
    }

    /// <summary>
    /// Mayaは回転するとカメラのパースも変化するので、localScaleの値を使用
    /// </summary>
    void LateUpdate()
    {
        // LateUpdate runs after animation has written the scale, so the value read is this
        // frame's.
        targetCamera.fieldOfView = transform.localScale.z;
    }
}
