/*
 * Base component for playing a movie through the CriManaMovieController required on the same
 * GameObject. Play sets the player volume to movie volume times master volume, starts playback,
 * and restarts a coroutine that checks each fixed update for the PlayEnd status, invoking
 * OnFinished once it is reached. Subclasses that override Awake must call the base so m_manaPlayer
 * is set before Play.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using Option;

namespace General
{
	[RequireComponent(typeof(CriManaMovieController))]
	public class MovieViewBase : MonoBehaviour
	{
		protected static readonly string kMovieDirectory = string.Empty;
		protected static readonly string kMovieFileExtension = string.Empty;

		[SerializeField]
		UnityEvent m_onFinished;
		public UnityEvent OnFinished {
			get { return m_onFinished; }
		}

		protected CriManaMovieController m_manaPlayer;

		protected virtual void Awake()
		{
			m_manaPlayer = GetComponent<CriManaMovieController>();
		}

		public void Play()
		{
			m_manaPlayer.player.SetVolume(EnviromentManager.Instance.MovieVolume * EnviromentManager.Instance.MasterVolume);
			m_manaPlayer.Play();

			StopCoroutine("CheckFinished");
			if(m_onFinished != null)
			{
				StartCoroutine("CheckFinished");
			}
		}

		public void Pause(bool sw)
		{
			m_manaPlayer.Pause(sw);
		}

		public void Stop()
		{
			m_manaPlayer.Stop();
		}

		private IEnumerator CheckFinished()
		{
			while(true)
			{
				if(m_onFinished == null) { yield break; }

				if(m_manaPlayer.player.status == CriMana.Player.Status.PlayEnd)
				{
					m_onFinished.Invoke();
					yield break;
				}

				yield return new WaitForFixedUpdate();
			}
		}
	}
}
