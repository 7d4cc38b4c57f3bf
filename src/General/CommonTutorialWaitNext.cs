/*
 * Waits m_WaitFrame frames after Start, then advances the scene's ActisWindow tutorial sequence if
 * one exists; the timer is disposed along with this component.
 */
using SystemTutorial;
using UniRx;
using UnityEngine;

namespace General
{
	public class CommonTutorialWaitNext : MonoBehaviour
	{
		[SerializeField]
		private int m_WaitFrame = 30;

		/// <summary>
		/// Use this for initialization
		/// </summary>
		void Start ()
		{
			Observable.TimerFrame(m_WaitFrame).Subscribe(_ =>
			{
				var window = FindObjectOfType<ActisWindow>();
				if( window )
				{
					window.NextSequence();
				}
			}).AddTo(this);
		}
	}
}
