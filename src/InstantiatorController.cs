/*
 * Spawns the serialized prefab on request, optionally at a given transform's position and
 * rotation, and optionally parents it under the serialized parent. When no prefab is set, it logs
 * a warning and returns null.
 */
using UnityEngine;

public class InstantiatorController : MonoBehaviour
{
    [SerializeField] private GameObject prefab;

    [SerializeField] private GameObject parent;

    public GameObject Prefab => prefab;

    public GameObject Parent => parent;

    public GameObject Instantiate(Transform origin, bool worldPositionStays)
    {
        GameObject instance = null;

        if (prefab != null)
        {
            if (origin != null)
            {
                instance = Instantiate(prefab, origin.position, origin.rotation) as GameObject;
            }
            else
            {
                instance = Instantiate(prefab) as GameObject;
            }

            if (parent != null)
            {
                // With worldPositionStays false, the origin pose is reused as the local pose under
                // the parent.
                instance.transform.SetParent(parent.transform, worldPositionStays);
            }
        }
        else
        {
            Debug.LogWarning("prefab is not registered");
        }

        return instance;
    }
}
