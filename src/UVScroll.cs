/*
 * Scrolls the _MainTex texture of the renderer's own copy of its material at a constant speed per
 * second, on both axes.
 */
using UnityEngine;

public class UVScroll : MonoBehaviour
{
    private float m_X;
    private float m_Y;

    private Material m_Material;

    [SerializeField, Tooltip("1秒あたりに進む値")]
    private float m_ScrollSpeedX = 0.1f;

    [SerializeField, Tooltip("1秒あたりに進む値")]
    private float m_ScrollSpeedY = 0.1f;

    private void Start()
    {
        // Cloning keeps other renderers that share the original material from scrolling too.
        m_Material = CloneMaterial(GetComponent<Renderer>().sharedMaterial);
        GetComponent<Renderer>().sharedMaterial = m_Material;
        m_Material.SetTextureOffset("_MainTex", Vector2.zero);
    }

    private void Update()
    {
        // Mathf.Repeat keeps the value in [0,1): for example, 0.98 + 0.05 wraps to 0.03, so the
        // float never grows without bound.
        m_X = Mathf.Repeat(m_X + Time.deltaTime * m_ScrollSpeedX, 1);
        m_Y = Mathf.Repeat(m_Y + Time.deltaTime * m_ScrollSpeedY, 1);
        var offset = new Vector2(m_X, m_Y);

        m_Material.SetTextureOffset("_MainTex", offset);
    }

    private Material CloneMaterial(Material srcMaterial)
    {
        var newMaterial = new Material(srcMaterial) {
            shader = srcMaterial.shader,
            mainTexture = srcMaterial.mainTexture,
        };
        return newMaterial;
    }
}
