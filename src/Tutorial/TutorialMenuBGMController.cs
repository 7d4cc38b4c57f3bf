/*
 * Singleton that plays the tutorial menu's looping BGM: Init caches the CriAtomSource on the same
 * object, Play picks a cue by enum and hands it to SoundObjectManager, and IsPlay checks that
 * cached source's status and cue name.
 */
using UnityEngine;
using General;


namespace Tutorial
{
	public class TutorialMenuBGMController : SingletonMonoBehaviour<TutorialMenuBGMController> 
	{
		private CriAtomSource m_CriSource;
		[Tooltip( "bgm" )][SerializeField]	
		private string[] m_CueNameList;
		
		public enum eBgmKind
		{
			VIEW_OF_THE_WORLD_INTRODUCTION  = 0,
			TUTORIAL_MENU                   = 1,
		}

		protected override void Init()
		{
			m_CriSource = transform.SafeGetComponent<CriAtomSource>();
		}

		public void Play( eBgmKind i_bgmKind )
		{
			// The enum's integer value indexes m_CueNameList, so the serialized list must hold at
			// least two cues in enum order.
			m_CriSource.cueName = m_CueNameList[ (int)i_bgmKind ];
			m_CriSource.loop = true;
			m_CriSource.name = m_CriSource.cueName;//フェード処理名取得用

			SoundObjectManager.Instance.PlayBGM( m_CriSource.cueName, true, null );
		}

		public void Stop()
		{
			m_CriSource.Stop();
		}

		public bool IsPlay()
		{
			if( m_CriSource.status == CriAtomSource.Status.Playing )
			{
				return true;
			}

			return false;
		}

		public bool IsPlay( eBgmKind i_bgmKind )
		{
			if( IsPlay() &&
				m_CriSource.cueName.CompareTo(m_CueNameList[ (int)i_bgmKind ]) == 0
				)
			{
				return true;
			}

			return false;
		}
	}
}
