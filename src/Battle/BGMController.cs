/*
 * Plays battle background music through one CRI Atom source on this object. Init caches that
 * source and resets the playing-BGM record in SoundObjectManager; Play maps a BGMIndex value to a
 * cue name and starts it; Stop halts the same source.
 */
using General;
using UnityEngine;
using UnityEngine.UI;

namespace Battle
{
	public class BGMController : SingletonMonoBehaviour<BGMController>
	{
        public enum BGMIndex
        {
            Dummy,
            Marunouti,
            Yokohama,
            Oosaka,
            Sapporo,
            Fuzi,
            Kyoto,
            Miyakozima,
            Num,
        }
        /// <summary>
        /// Entries match BGMIndex by position, so Dummy plays the first cue. A new enum value
        /// before Num needs a cue at the same position here.
        /// </summary>
        private static readonly string[] BGMCueName = new string[(int)BGMIndex.Num]
        {
            "bgm_018",
            "bgm_002",
            "bgm_011",
            "bgm_014",
            "bgm_015",
            "bgm_016",
            "bgm_013",
            "bgm_017",
        };

        private CriAtomSource m_CriSource;

        protected override void Init()
        {
            m_CriSource = transform.SafeGetComponent<CriAtomSource>();

            SoundObjectManager.Instance.ResetPlayingBGM();
        }

        public void Play(int index)
        {
            // An index of Num or above, such as 8 with eight cues, is logged and ignored.
            if (index >= (int)BGMIndex.Num)
            {
                Debug.Log("登録されてないBGM：" + index);
                return;
            }

            m_CriSource.cueName = BGMCueName[index];
            m_CriSource.Play();
        }

        public void Stop()
        {
            m_CriSource.Stop();
        }
    }
}
