/*
 * On start, deactivates this Text's parent object, hiding it and all of its children.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class BuildVersionView : MonoBehaviour {
    [SerializeField]
    private string m_filename = string.Empty;

    void Start () {

        gameObject.transform.parent.gameObject.SetActive(false);
    }
}
