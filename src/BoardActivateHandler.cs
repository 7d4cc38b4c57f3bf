/*
 * Shows the board and text objects while a pointer is held down on this object and hides them on
 * release. Either reference may be left empty and is then skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

[RequireComponent(typeof(RaycastTarget))]
public class BoardActivateHandler : MonoBehaviour,IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private GameObject m_borad;
    [SerializeField]
    private GameObject m_text;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (m_borad != null)
        {
            m_borad.SetActive(true);
        }
        if (m_text != null)
        {
            m_text.SetActive(true);
        }
    }

    /// <summary>
    /// Pointer-up reaches the object that got the press, so both hide even if the release happens
    /// elsewhere.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (m_borad != null)
        {
            m_borad.SetActive(false);
        }
        if (m_text != null)
        {
            m_text.SetActive(false);
        }
    }

}
