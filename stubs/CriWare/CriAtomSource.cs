// Stand-in for CRIWARE ADX2's CriAtomSource: a sound source component. Play starts the cue when
// its cue sheet is registered (an error otherwise); a cue that does not loop reports PlayEnd once
// CueLength seconds of game time have passed. Pause holds the playback time.
using UnityEngine;

public class CriAtomSource : MonoBehaviour
{
	public enum Status
	{
		Stop,
		Prep,
		Playing,
		PlayEnd,
		Error
	}

	/// <summary>How long a cue that does not loop plays, in seconds of game time.</summary>
	private const float CueLength = 1f;

	public string cueName = string.Empty;
	public string cueSheet = string.Empty;
	public bool loop = false;
	public float volume = 1f;
	public float pitch = 0f;

	private Status m_Status = Status.Stop;
	private float m_StartTime;
	private float m_PausedAt = -1f;

	private float Elapsed
	{
		get { return (m_PausedAt >= 0f ? m_PausedAt : Time.time) - m_StartTime; }
	}

	public Status status
	{
		get
		{
			if (m_Status == Status.Playing && !loop && Elapsed >= CueLength)
			{
				m_Status = Status.PlayEnd;
			}
			return m_Status;
		}
	}

	/// <summary>Playback time in milliseconds.</summary>
	public long time
	{
		get { return status == Status.Playing ? (long)(Elapsed * 1000f) : 0; }
	}

	public void Play()
	{
		m_PausedAt = -1f;
		m_StartTime = Time.time;
		m_Status = CriAtom.GetCueSheet(cueSheet) != null ? Status.Playing : Status.Error;
	}

	public void Stop()
	{
		m_PausedAt = -1f;
		m_Status = Status.Stop;
	}

	public void Pause(bool sw)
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
