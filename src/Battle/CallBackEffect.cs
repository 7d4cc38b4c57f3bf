/*
 * Plays an Animator-driven effect and hides it when the animation ends or the object is disabled.
 * OnEvent1 and OnEvent2 forward to the callbacks stored by Activate and skip any that are unset.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Battle
{
	internal class CallBackEffect : MonoBehaviour
	{
		public UnityAction onEvent1;
		public UnityAction onEvent2;

	    private Animator m_Anim;
	    private bool m_IsActive;

		private void Awake()
		{
			m_Anim = GetComponent<Animator>();
			// Starts active, so an object animating from load hides itself when done even if
			// Activate is never called.
			m_IsActive = true;
		}

		private void Update()
		{
			if ( m_IsActive ) {
				if ( m_Anim.IsAnimationEnd() ) {
					End();
				}
			}
		}

	    public void Activate( UnityAction timing1, UnityAction timing2 = null )
	    {
	        onEvent1 = timing1;
	        onEvent2 = timing2;
	        m_IsActive = true;
	        gameObject.SetActive( true );
	    }

	    public bool IsEnd()
	    {
	        return !m_IsActive;
	    }

		private void OnEvent1()
		{
			if ( onEvent1 != null ) {
				onEvent1();
			}
		}

		private void OnEvent2()
		{
			if ( onEvent2 != null ) {
				onEvent2();
			}
		}

	    private void OnDisable()
		{
	        if ( m_IsActive ) {
	            End();
	        }
		}

	    private void End()
	    {
	        // Cleared before hiding so the OnDisable that this triggers does not call End again.
	        m_IsActive = false;
	        gameObject.SetActive( false );
	    }
	}
}
// End of file
