/*
 * Shows this object while its Animator plays, then hides it and calls the callback given to
 * Activate, once, when the animation finishes or the object is disabled early.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Battle
{
	internal class AnimationSpan : MonoBehaviour
	{
		private UnityAction onEnd;

		private Animator m_Anim;
		private bool m_IsActive;

		private void Awake()
		{
			m_Anim = GetComponent<Animator>();
			m_IsActive = false;
		}

		private void Update()
		{
			if ( m_IsActive ) {
				if ( m_Anim.IsAnimationEnd() ) {
					// Cleared before hiding, because SetActive(false) triggers OnDisable, which
					// would otherwise call onEnd a second time.
					m_IsActive = false;
					gameObject.SetActive( false );
					if ( onEnd != null ) {
						onEnd();
					}
				}
			}
		}

		public void Activate( UnityAction end )
		{
			gameObject.SetActive( true );
			onEnd = end;
			m_IsActive = true;
		}

		public bool IsEnd()
		{
			return !m_IsActive;
		}

		public void OnDisable()
		{
			if ( m_IsActive ) {
				m_IsActive = false;
				gameObject.SetActive( false );
				if ( onEnd != null ) {
					onEnd();
				}
			}
		}
	}
}
// End of file
