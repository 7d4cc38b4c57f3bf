/*
 * Each frame, turns this object to share the rotation of a chosen camera, or of the main camera if
 * none is set, tilted by a fixed offset.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    [SerializeField, Tooltip("Billboard対象のカメラ、指定無しでメインカメラ")]
    private Camera m_targetCamera;
    private Quaternion m_adjustEuler;
    private Transform m_targetToFace;

    [Tooltip("カメラに対する傾斜")]
    [SerializeField]
    private Vector3 m_rotation = new Vector3();

    private void Start()
    {
        if (m_targetCamera == null)
        {
            m_targetToFace = Camera.main.transform;
        }
        else
        {
            m_targetToFace = m_targetCamera.transform;
        }

        m_adjustEuler = Quaternion.Euler(m_rotation);
    }

    private void Update()
    {
        if (m_targetToFace != null)
        {
            // Copies the camera's orientation rather than aiming at its position, then applies the
            // offset in the camera's frame, so the object stays parallel to the view plane.
            transform.rotation = m_targetToFace.rotation * m_adjustEuler;
        }
    }
}
