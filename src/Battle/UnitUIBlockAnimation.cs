/*
 * Shows the block animation and, once the Animator reports that it has ended, runs the stored
 * callback and deactivates itself. Set activates the object and stores the callback, and Update
 * polls for the end of the animation.
 */
#pragma warning disable 219
using UnityEngine;
using UnityEngine.UI;

namespace Battle
{
    [RequireComponent(typeof(Animator))]
    public class UnitUIBlockAnimation : MonoBehaviour
    {
        private UnityEngine.Events.UnityAction m_CallBack;

        private Animator m_Anim;

        void Awake()
        {
            m_Anim = GetComponent<Animator>();
        }

        public void Set(UnityEngine.Events.UnityAction action)
        {
            gameObject.SetActive(true);

            m_CallBack = action;
        }

        void Update()
        {
            // With no callback the object stays active after the animation ends, because
            // deactivation happens only together with the callback.
            if (m_Anim.IsAnimationEnd() && m_CallBack != null)
            {
                m_CallBack();
                gameObject.SetActive(false);
            }
        }
    }
}
