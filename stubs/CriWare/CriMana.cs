// Stand-in for CRIWARE Sofdec2 (CriMana.Player, CriManaMovieController): a movie player that
// keeps its file and volume. Prepare makes it Ready; Play starts it when a file is set (an error
// otherwise), and a movie that does not loop reports PlayEnd once MovieLength seconds of game
// time have passed. No frames are decoded.
using UnityEngine;

namespace CriMana
{
	public class Player
	{
		public enum Status
		{
			Stop,
			Prep,
			Ready,
			Playing,
			PlayEnd,
			Error
		}

		public enum SetMode
		{
			New,
			Append
		}

		/// <summary>How long a movie that does not loop plays, in seconds of game time.</summary>
		private const float MovieLength = 1f;

		private Status m_Status = Status.Stop;
		private string m_Path;
		private float m_StartTime;
		private float m_PausedAt = -1f;

		internal bool loop;
		internal float volume = 1f;

		public Status status
		{
			get
			{
				float now = m_PausedAt >= 0f ? m_PausedAt : Time.time;
				if (m_Status == Status.Playing && !loop && now - m_StartTime >= MovieLength)
				{
					m_Status = Status.PlayEnd;
				}
				return m_Status;
			}
		}

		public bool SetFile(CriFsBinder binder, string moviePath, SetMode setMode = SetMode.New)
		{
			if (string.IsNullOrEmpty(moviePath)) return false;
			m_Path = moviePath;
			return true;
		}

		public void SetVolume(float volume)
		{
			this.volume = volume;
		}

		public void SetSeekPosition(int frameNumber)
		{
		}

		public void Prepare()
		{
			m_Status = m_Path != null ? Status.Ready : Status.Error;
		}

		internal void Start()
		{
			m_PausedAt = -1f;
			m_StartTime = Time.time;
			m_Status = m_Path != null ? Status.Playing : Status.Error;
		}

		internal void Stop()
		{
			m_PausedAt = -1f;
			m_Status = Status.Stop;
		}

		internal void Pause(bool sw)
		{
			if (sw && m_PausedAt < 0f)
			{
				m_PausedAt = Time.time;
			}
			else if (!sw && m_PausedAt >= 0f)
			{
				m_StartTime += Time.time - m_PausedAt;
				m_PausedAt = -1f;
			}
		}
	}
}

public class CriManaMovieController : MonoBehaviour
{
	private readonly CriMana.Player m_Player = new CriMana.Player();

	public CriMana.Player player { get { return m_Player; } }

	public bool loop
	{
		get { return m_Player.loop; }
		set { m_Player.loop = value; }
	}

	public void Play()
	{
		m_Player.Start();
	}

	public void Stop()
	{
		m_Player.Stop();
	}

	public void Pause(bool sw)
	{
		m_Player.Pause(sw);
	}
}
