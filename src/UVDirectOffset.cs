/*
 * Gives the renderer its own copy of its material, then writes the serialized m_Offset to the
 * _MainTex offset every frame, so changes made in the inspector show at once.
 */
using UnityEngine;

public class UVDirectOffset : MonoBehaviour
{
    private Material m_Material;

    [SerializeField]
    private Vector2 m_Offset = Vector2.zero;

    private void Start()
    {
        // Cloning keeps the offset from changing other renderers that share the original material
        // asset.
        m_Material = CloneMaterial(GetComponent<Renderer>().sharedMaterial);
        GetComponent<Renderer>().sharedMaterial = m_Material;
        // Starts from a zero offset until the first Update applies m_Offset.
        m_Material.SetTextureOffset("_MainTex", Vector2.zero);
    }

    private void Update()
    {
        m_Material.SetTextureOffset("_MainTex", m_Offset);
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
