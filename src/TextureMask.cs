/*
 * Projects this object's mask texture onto UI Graphic materials that use the two alpha-mask
 * shaders. Start resolves the shaders. Update recomputes materials when transform.hasChanged is
 * set, in edit mode as well. UpdateMaterials gathers the target graphics, removes duplicate
 * materials, and for each material computes the mask offset, scale and rotation in that material's
 * texture space. Overlay canvases get an extra conversion into canvas pixels. This object's
 * Renderer material gives the mask's own texture scale and offset.
 */
using UnityEngine;
using System.Collections.Generic;
using DalvoVan;

/// <summary>
/// Maskを適用するUIコンポーネント
/// 
/// 現状は子供かすぐ下の兄弟にあるRawImageとImageコンポーネントの
/// MaskTextureShader/Shader2D/Image_*を使うマテリアルにだけ効果を与える
/// Text(等)も同じ処理を書けば有効になる
/// 他のUIコンポーネントのシェーダーも同様に書けば有効になる
/// </summary>
[ExecuteInEditMode]
public class TextureMask : MonoBehaviour
{
    /// <summary>
    /// kChildren targets graphics under this object. kSibiling targets everything under its parent.
    /// </summary>
    enum kMode
    {
        kChildren,
        kSibiling
    };

    [SerializeField, Tooltip("Maskの適用先")]
    private kMode m_applyMode;

    HashSet<string> m_shaderNames = new HashSet<string>();
    HashSet<Shader> m_textureMaskShaders = new HashSet<Shader>();

    void Start()
    {
        // Only materials whose shader is in this set are changed.
        m_shaderNames.Add(ShaderList.GetShaderName(ShaderList.kShader2D.kAlphaMask));
        m_shaderNames.Add(ShaderList.GetShaderName(ShaderList.kShader2D.kAlphaMaskAdditive));

        foreach (var shaderName in m_shaderNames)
        {
            m_textureMaskShaders.Add(Shader.Find(shaderName));
        }

        MeshRenderer meshRenderer = this.GetComponent<MeshRenderer>();
        // In play mode the mask's own mesh is hidden. In edit mode it stays visible as a placement
        // guide.
        if (Application.isPlaying && meshRenderer != null)
        {
            meshRenderer.enabled = false;
        }

    }

    void Update()
    {
       
        // While the shader set is empty, each frame logs the names and skips updates.
        if (m_textureMaskShaders.Count == 0)
        {
            foreach (var shaderName in m_shaderNames)
            {
                Debug.Log("not found shader : " + shaderName);
            }
            return;
        }

        if (transform.hasChanged)
        {
            UpdateMaterials();
        }
    }

    void UpdateMaterials()
    {
        UnityEngine.UI.Graphic[] graphics = null;
        switch (m_applyMode)
        {
            case kMode.kChildren:
                graphics = this.gameObject.GetComponentsInChildren<UnityEngine.UI.Graphic>();
                break;
            case kMode.kSibiling:
                if (this.transform.parent != null)
                {
                    // This search starts at the parent, so it also covers this object and the
                    // siblings' descendants.
                    graphics = this.transform.parent.gameObject.GetComponentsInChildren<UnityEngine.UI.Graphic>();
                }
                break;
        }

        if (graphics != null)
        {
            HashSet<Material> marerialSet = new HashSet<Material>();
            Dictionary<Material, UnityEngine.UI.Graphic> marerialToOverlay = new Dictionary<Material, UnityEngine.UI.Graphic>();
            foreach (var graphic in graphics)
            {
                if (graphic.gameObject == this.gameObject)
                {
                    continue;
                }
                // HashSet.Add makes each shared material be handled once, which also stops the
                // later Dictionary.Add from seeing a duplicate key.
                if (m_textureMaskShaders.Contains(graphic.material.shader) && marerialSet.Add(graphic.material))
                {
                    var canvas = graphic.canvas;
                    // A Screen Space Camera canvas without a camera is treated the same as an
                    // overlay canvas.
                    if (canvas.renderMode == RenderMode.ScreenSpaceOverlay || (canvas.renderMode == RenderMode.ScreenSpaceCamera && canvas.worldCamera == null))
                    {
                        marerialToOverlay.Add(graphic.material, graphic);
                    }
                }
            }
            foreach (var material in marerialSet)
            {
                material.DisableKeyword("_CANVAS_OVERLAY");
                // Offset and scale begin in world units: the offset is the negative position, and
                // the scale is the inverse of the mask's world scale.
                Vector2 overlayScale = new Vector2(1.0f / this.transform.lossyScale.x, 1.0f / this.transform.lossyScale.y);
                Vector2 maskOffset = Vector2.zero;
                float maskRotation = 0f;
                maskOffset = new Vector2(-this.transform.position.x, -this.transform.position.y);
                maskRotation = this.transform.eulerAngles.z;

                RectTransform rt = this.GetComponent<RectTransform>();
                if (rt != null)
                {
                    Rect rect = rt.rect;
                    // After this shift, the offset is the negative of the rect's world centre. For
                    // pivot x = 0, width 200 and scale 1, it moves 100 units along right.
                    maskOffset += (Vector2)(this.transform.right * (rt.pivot.x - 0.5f) * rect.width * this.transform.lossyScale.x + this.transform.up * (rt.pivot.y - 0.5f) * rect.height * this.transform.lossyScale.y);
                    overlayScale.x /= rect.width;
                    overlayScale.y /= rect.height;
                }
                if (marerialToOverlay.ContainsKey(material))
                {
                    // For overlay canvases, the offset is brought into the graphic's local space
                    // and divided by scaleFactor. It is then rotated by the graphic's angles and
                    // moved by half the canvas size, so it is measured from the canvas corner in
                    // canvas units.
                    maskOffset = marerialToOverlay[material].transform.InverseTransformVector(maskOffset);
                    maskOffset.x *= marerialToOverlay[material].transform.lossyScale.x;
                    maskOffset.y *= marerialToOverlay[material].transform.lossyScale.y;
                    Canvas canvas = marerialToOverlay[material].canvas;
                    maskOffset /= canvas.scaleFactor;
                    maskOffset = RotateVector(maskOffset, marerialToOverlay[material].transform.eulerAngles);
                    maskOffset += canvas.GetComponent<RectTransform>().sizeDelta * 0.5f;
                    overlayScale *= canvas.scaleFactor;
                    material.EnableKeyword("_CANVAS_OVERLAY");
                }
                // This object must have a Renderer with a material, and that material's tiling and
                // offset adjust the final mapping.
                Vector2 maskScale = this.gameObject.GetComponent<Renderer>().sharedMaterial.mainTextureScale;
                overlayScale.x *= maskScale.x;
                overlayScale.y *= maskScale.y;
                var n = maskOffset;
                var s = Mathf.Sin(-maskRotation * Mathf.Deg2Rad);
                var c = Mathf.Cos(-maskRotation * Mathf.Deg2Rad);

                // The offset is rotated by the negative mask angle, scaled, and centred at half
                // the mask scale. Example: angle 0, width 200, world scale 1, mask centre at x =
                // 50, mask scale 1 gives −50 × 1/200 + 0.5 = 0.25.
                maskOffset.x = (c * n.x - s * n.y) * (overlayScale.x) + 0.5f * maskScale.x;
                maskOffset.y = (s * n.x + c * n.y) * (overlayScale.y) + 0.5f * maskScale.y;
                maskOffset += this.gameObject.GetComponent<Renderer>().sharedMaterial.mainTextureOffset;
                material.SetTextureOffset("_TextureMaskTex", maskOffset);
                material.SetTextureScale("_TextureMaskTex", overlayScale);
                // The rotation is sent to the shader in radians.
                material.SetFloat("_MaskRotation", maskRotation * Mathf.Deg2Rad);
            }
        }
    }

    Vector3 RotateVector(Vector3 point, Vector3 angles)
    {
        // Vector2 arguments widen to Vector3 with z = 0, and results narrow back to Vector2.
        return Quaternion.Euler(angles) * point;
    }

    void CreateMesh(Mesh mesh, float minX = -0.5f, float maxX = 0.5f, float minY = -0.5f, float maxY = 0.5f)
    {
        // This builds a quad covering the given bounds, unit-sized and centred at the origin by
        // default. It has two triangles, normals facing −Z and UVs from 0 to 1 at the corners.
        mesh.vertices = new Vector3[]{
            new Vector3(minX, minY, 0f),
            new Vector3(maxX, minY, 0f),
            new Vector3(minX, maxY, 0f),
            new Vector3(maxX, maxY, 0f)
        };

        mesh.triangles = new int[]{
            0,2,1,
            2,3,1
        };

        mesh.normals = new Vector3[]{
            -Vector3.forward,
            -Vector3.forward,
            -Vector3.forward,
            -Vector3.forward
        };

        mesh.uv = new Vector2[]{
            new Vector2(0f, 0f),
            new Vector2(1f, 0f),
            new Vector2(0f, 1f),
            new Vector2(1f, 1f)
        };
    }

}
