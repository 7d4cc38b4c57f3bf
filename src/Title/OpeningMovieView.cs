/*
 * Plays the opening movie from a packed file. Start gives up if the file is missing; otherwise it
 * loads a binder and sets the movie on the player when the bind id is positive, or releases it.
 * Both Play overloads do nothing until the binder is bound. If playback has ended or stopped,
 * _Play prepares the player again and waits for Ready before calling the base Play. Disabling the
 * component or calling Dispose unbinds and drops the binder, after which IsReady is false.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Title
{
	[RequireComponent( typeof(CriManaMovieController) )]
	public class OpeningMovieView : General.MovieViewBase
	{
		private const string kMovieName = "ALRALIN-EDIT_HD"; 
		private BinderInfo m_binder;

		protected override void Awake()
		{
			base.Awake();

            // With looping off, the player reaches PlayEnd, which _Play checks before preparing
            // again.
            m_manaPlayer.loop = false;
		}

		IEnumerator Start()
		{
			// 元ムービーがないなら終了
			if (!IsExistOpeningFile())
			{
				yield break;
			}

			yield return BindManager.LoadBinder(this, kMovieName, new Action<BinderInfo>((_binder) => {
					m_binder = _binder;
					if( m_binder.bindID > 0 ) {
						m_manaPlayer.player.SetFile(m_binder.binder, kMovieName  + ".usm", CriMana.Player.SetMode.New);
					}
					else {
						Dispose();
					}
			}));
		}
		
		private bool IsReady()
		{
			return m_binder != null && m_binder.bindID != 0;
		}

		public bool IsExistOpeningFile()
		{
			return BindManager.IsExistCpkFile(kMovieName);
		}

		public void SetVisible(bool i_visible)
		{
			GetComponent<MeshRenderer>().enabled = i_visible;
		}

		public void Play()
		{
			if (!IsReady()) {
				return;
			}
					StartCoroutine( _Play());
		}

		private IEnumerator _Play()
		{
			if( m_manaPlayer.player.status == CriMana.Player.Status.PlayEnd || m_manaPlayer.player.status == CriMana.Player.Status.Stop ) {
				m_manaPlayer.player.Prepare();
				while( m_manaPlayer.player.status != CriMana.Player.Status.Ready ) {
					yield return null;
				}
			}
			base.Play();
		}

		public void Play( int i_seekPosition )
		{
			if (!IsReady()) {
				return;
			}

                        // The seek is set only when ready, and before Play, which may then
                        // re-prepare the player.
                        m_manaPlayer.player.SetSeekPosition(i_seekPosition);
			Play();

		}

		private void OnDisable()
		{
			if( m_binder != null ) {
				Dispose ();
			}
		}

		public void Dispose()
		{
			if( m_binder != null ) {
				if( m_binder.bindID > 0 ) {
					CriFsBinder.Unbind(m_binder.bindID);
					m_binder.bindID = 0;
				}
				m_binder.binder.Dispose();
				m_binder.binder =null;
				m_binder = null;
			}
		}
	}
}
