/*
 * Activates the target GameObject when this component is enabled and deactivates it when this
 * component is disabled; a null target is ignored.
 */
using UnityEngine;

public class SyncObjectActiveSelf : MonoBehaviour
{
    [SerializeField]
    private GameObject target;

    public void SetTarget(GameObject value)
    {
        // The target's active state is not changed until the next OnEnable or OnDisable.
        target = value;
    }

    private void OnEnable()
    {
        if (target != null)
        {
            target.SetActive(true);
        }
    }

    private void OnDisable()
    {
        if (target != null)
        {
            target.SetActive(false);
        }
    }
}
