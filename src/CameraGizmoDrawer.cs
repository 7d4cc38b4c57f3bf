/*
 * Draws the attached camera's view volume as a scene-view gizmo, in edit mode too. Orthographic
 * cameras get a wire box and perspective cameras a frustum.
 */
using UnityEngine;

/// <summary>
/// 指定したカメラの範囲をギズモで表示する
/// </summary>
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class CameraGizmoDrawer : MonoBehaviour
{
    public Color gizmosColor = Color.gray;

	private void OnDrawGizmos()
    {
        var c = GetComponent<Camera>();
        var fov = c.fieldOfView;
        var orthographicSize = c.orthographicSize;
        var farClipPlane = c.farClipPlane;
        var nearClipPlane = c.nearClipPlane;
        var cameraAspect = c.aspect;

        var originalColor = Gizmos.color;

        Gizmos.color = gizmosColor;
        var lastMatrix = Gizmos.matrix;
        // Scaling x by the aspect ratio stretches the unit-aspect shapes below to the camera's
        // real width.
        Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, new Vector3(cameraAspect, 1, 1));
        if (c.orthographic)
        {
            // The box is centered halfway between the clip planes. Near 1 and far 11 give a depth
            // of 10 centered at z 6.
            Gizmos.DrawWireCube(new Vector3(0, 0, (farClipPlane - nearClipPlane) / 2 + nearClipPlane), new Vector3(orthographicSize * 2, orthographicSize * 2, farClipPlane - nearClipPlane));
        }
        else
        {
            Gizmos.DrawFrustum(Vector3.zero, fov, farClipPlane, nearClipPlane, 1f);
        }

        // Restores color and matrix so later gizmo drawing is unaffected.
        Gizmos.color = originalColor;
        Gizmos.matrix = lastMatrix;
    }
}
