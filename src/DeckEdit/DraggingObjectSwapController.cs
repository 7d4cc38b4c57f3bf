/*
 * Shows or hides a UI part by fading its CanvasGroup alpha with DOTween; by default it fades in
 * over 0.5 s and hides at once.
 */
#region BaseSetting

using DG.Tweening;
using UnityEngine;
#endregion

namespace DeckEdit
{
    public class DraggingObjectSwapController : MonoBehaviour
    {
        public CanvasGroup m_CanvasGroup;

        public void ChangeState(bool isOpen)
        {
            if (isOpen)
            {
                Open();
            }
            else
            {
                Close();
            }
        }

        public void Open(float time = 0.5f)
        {
            // DOKill stops any running fade first, so a later call takes over instead of competing
            // with it.
            m_CanvasGroup.DOKill();
            m_CanvasGroup.DOFade(1, time);
        }

        public void Close(float time = 0f)
        {
            m_CanvasGroup.DOKill();
            m_CanvasGroup.DOFade(0, time);
        }
    }
}
