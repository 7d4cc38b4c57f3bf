/*
 * Advances the scene's ActisWindow tutorial sequence on every click of the assigned Button, or of
 * a Button on the same GameObject when none is assigned.
 */
using SystemTutorial;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace General
{
	public class CommonTutorialNextButton : MonoBehaviour 
	{
		[SerializeField]
		private Button m_Button = null;

		/// <summary>
		/// Use this for initialization
		/// </summary>
		void Start () 
		{
			if (m_Button == null)
			{
				m_Button = GetComponent<Button>();
			}

			if (m_Button != null)
			{
				m_Button.OnClickAsObservable().Subscribe(_ => { FindObjectOfType<ActisWindow>().NextSequence(); }).AddTo(this);
			}
		}
	}
}
