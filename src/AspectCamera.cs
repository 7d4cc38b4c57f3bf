/*
 * Letterboxes or pillarboxes the attached camera to a fixed aspect ratio and draws a colored
 * backdrop behind it. Start runs once: it builds a shared background camera holding a frame
 * prefab, shrinks this camera's viewport rect, moves the frame's top and bottom pieces to match,
 * removes the frame layer from the other cameras, then removes this component. The background
 * camera is static, so all instances share the one created by whichever starts first.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class AspectCamera : MonoBehaviour
{
    private static readonly string CameraName = "BlackEdgeCamera";
    private static readonly string ResPath = "Prefabs/AspectRateFrame";
    private static readonly string ObjPath_Frame = "AspectRateFrame";
    private static readonly string ObjPath_FrameOver = "FrameOver";
    private static readonly string ObjPath_FrameUnder = "FrameUnder";
    private static readonly string LayerName = "AspectRatio";

    private Camera m_Camera;
    /// <summary>
    /// Shared by every instance, so later instances reuse it instead of making another.
    /// </summary>
    private static Camera m_BackgroundCamera;

    [SerializeField]
    private Vector2 m_AspectSize = new Vector2(16f, 9f);
    [SerializeField]
    private Vector2 m_StartPoint = new Vector2(0, 0);
    [SerializeField]
    private Vector2 m_Size = new Vector2(1, 1);
    [SerializeField]
    private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
    [SerializeField]
    private Color32 m_BackgroundColor = Color.black;

    void Start()
    {
        m_Camera = GetComponent<Camera>();

        // Order matters here. The frame must exist before SetFramePosition looks it up, and the
        // viewport rect must be final before SetFramePosition reads its height.
        CreateBackgroundCamera();
        UpdateScreenRate();
        SetFramePosition();

        //===以下レンダリング除外処理フィルタリング

        var cameras = FindObjectsOfType<Camera>();
        for (int i = 0; i < cameras.Length; ++i)
        {
            //バックグラウンドカメラは除外
            if (cameras[i] == m_BackgroundCamera) continue;
            // Only cameras present at this moment lose the frame layer, so the background camera
            // is the only one that draws it. The & 31 keeps the shift within 0..31, and a missing
            // layer name gives -1, which becomes 31.
            cameras[i].cullingMask &= ~(1 << (LayerMask.NameToLayer(LayerName) & 31));
        }

        // Removes only this component, and the camera keeps the rect set above.
        DestroyImmediate(this);
    }

    private void CreateBackgroundCamera()
    {
        if(m_BackgroundCamera != null) return;

        var parent = new GameObject(CameraName);

        m_BackgroundCamera = parent.AddComponent<Camera>();
        // Low depth makes it clear the screen to the background color before the other cameras
        // draw over it.
        m_BackgroundCamera.depth = -99;
        m_BackgroundCamera.orthographic = true;
        m_BackgroundCamera.fieldOfView = 1.0f;
        m_BackgroundCamera.farClipPlane = 10f;
        m_BackgroundCamera.nearClipPlane = 1f;
        // Cleared first so this camera renders only the frame layer.
        m_BackgroundCamera.cullingMask = 0;
        m_BackgroundCamera.cullingMask |= 1 << (LayerMask.NameToLayer(LayerName) & 31);
        m_BackgroundCamera.depthTextureMode = DepthTextureMode.None;
        m_BackgroundCamera.backgroundColor = m_BackgroundColor;
        m_BackgroundCamera.renderingPath = RenderingPath.VertexLit;
        m_BackgroundCamera.clearFlags = CameraClearFlags.Color;
        m_BackgroundCamera.useOcclusionCulling = false;

        // The frame is parented under the camera object, so SetFramePosition can find it by child
        // path.
        var frame = UnityEx.CreateInstanceForResources(parent, ResPath, false);
        frame.name = ObjPath_Frame;

        GameObject.DontDestroyOnLoad(m_BackgroundCamera);
        parent.hideFlags = HideFlags.NotEditable;
    }

    private void SetFramePosition()
    {
        // Visible half height in world units is the rect height fraction times the orthographic
        // half size, e.g. 0.9 × 5 = 4.5.
        float half_height = m_Camera.rect.height * m_Camera.orthographicSize;

        UnityEx.SetLocalY(m_BackgroundCamera.transform.FindChild(ObjPath_Frame + "/" + ObjPath_FrameOver).transform , half_height);
        UnityEx.SetLocalY(m_BackgroundCamera.transform.FindChild(ObjPath_Frame + "/" + ObjPath_FrameUnder).transform, -half_height);
    }

    private void UpdateScreenRate()
    {
        // Both ratios are height over width. For example, 16:9 gives 0.5625.
        float target_aspect = m_AspectSize.y / m_AspectSize.x;
        float window_aspect = (float)Screen.height / (float)Screen.width;
        float scale;
        float startpoint_w = m_StartPoint.x;
        float startpoint_h = m_StartPoint.y;
        float w = m_Size.x;
        float h = m_Size.y;

        // If the target is taller than the window, the width shrinks; otherwise the height
        // shrinks. A 1920×1200 window gives 0.625, and 0.5625 < 0.625, so scale is 0.9 and h
        // becomes 0.9.
        if (target_aspect > window_aspect)
        {
            scale = window_aspect / target_aspect;
            w = scale * m_Size.x;
        }
        else
        {
            scale = target_aspect / window_aspect;
            h = scale * m_Size.y;
        }

        //pivot基準になるように座標調整
        startpoint_w = m_Pivot.x - (m_Pivot.x - startpoint_w) * (w / m_Size.x);
        // Keeps the start point inside the normalized 0..1 viewport.
        if (startpoint_w < 0) startpoint_w = 0;
        if (startpoint_w > 1) startpoint_w = 1;

        // With pivot 0.5, start 0 and h 0.9, the start becomes 0.5 − 0.5 × 0.9 = 0.05, which
        // centers the bars.
        startpoint_h = m_Pivot.y - (m_Pivot.y - startpoint_h) * (h / m_Size.y);
        if (startpoint_h < 0) startpoint_h = 0;
        if (startpoint_h > 1) startpoint_h = 1;

        m_Camera.rect = new Rect(startpoint_w, startpoint_h, w, h);
    }
}
