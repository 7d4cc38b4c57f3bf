using General;
using UnityEngine;

namespace Title
{
	/// <summary>
	/// タイトルBGM制御
	/// </summary>
	public class TitleBGMController  : SingletonMonoBehaviour<TitleBGMController> 
	{
		[SerializeField]
		[Tooltip("bgm")]
		string bgm = "bgm_005";
		/// <summary>
		/// 初期化
		/// </summary>
		protected override void Init()
		{
			// Init caches the source; Play, Stop and IsPlay assume it is present.
			m_CriSource=transform.SafeGetComponent<CriAtomSource>();
		}
		
		/// <summary>
		/// 再生
		/// </summary>
		public void Play()
		{
			m_CriSource.cueName = bgm;
			// Looping is set on every call so the title BGM repeats.
			m_CriSource.loop = true;
			m_CriSource.Play();
		}
		
		/// <summary>
		/// 停止
		/// </summary>
		public void Stop()
		{
			m_CriSource.Stop();
		}
		
		/// <summary>
		/// 演奏中フラグ
		/// </summary>
		/// <returns>true 演奏中</returns>
		public bool IsPlay()
		{
			// Only the Playing status counts, so a preparing cue reports false.
			return m_CriSource.status == CriAtomSource.Status.Playing;
		}
		CriAtomSource m_CriSource;
	}
}
