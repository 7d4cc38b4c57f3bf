// Stand-in for UnityEngine.Animator (Unity engine) and its state and clip info. There is no animation
// graph: Play records the state, which then runs for a fixed length of game time, so
// GetCurrentAnimatorStateInfo(...).normalizedTime passes 1 (the state has finished) a few frames
// later. Update(deltaTime) moves the clock on at once; a trigger starts it again.
namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
	}

	public class AnimationClip : Object
	{
		public float frameRate { get; set; } = 30f;

		public float length { get { return Animator.StateLength; } }
	}

	public struct AnimatorClipInfo
	{
		private readonly AnimationClip m_Clip;

		internal AnimatorClipInfo(AnimationClip clip) { m_Clip = clip; }

		public AnimationClip clip { get { return m_Clip; } }
	}

	public struct AnimatorStateInfo
	{
		private readonly int m_Hash;
		private readonly float m_NormalizedTime;

		internal AnimatorStateInfo(int hash, float normalizedTime) { m_Hash = hash; m_NormalizedTime = normalizedTime; }

		public int shortNameHash { get { return m_Hash; } }
		public float normalizedTime { get { return m_NormalizedTime; } }
		public float length { get { return Animator.StateLength; } }
	}

	public class Animator : Behaviour
	{
		/// <summary>How long every state plays, in seconds of game time.</summary>
		internal const float StateLength = 1f / 3f;

		private int m_State;
		private float m_Start = Time.time;
		private float m_Offset;
		private float m_Advanced;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public float speed { get; set; } = 1f;

		public int layerCount { get { return 1; } }

		/// <summary>The last trigger set (there is no graph to follow it through).</summary>
		public int lastTrigger { get; private set; }

		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = (int)2166136261;
				foreach (char c in name ?? string.Empty) h = (h ^ c) * 16777619;
				return h;
			}
		}

		public void Play(string stateName) { Play(StringToHash(stateName), -1, float.NegativeInfinity); }

		public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }

		public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }

		/// <summary>A state already playing goes on unless a time is given, as in Unity.</summary>
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			if (stateNameHash == m_State && float.IsNegativeInfinity(normalizedTime)) return;
			m_State = stateNameHash;
			Restart(float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
		}

		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }

		/// <summary>A trigger moves the graph to a new state: its clock starts again.</summary>
		public void SetTrigger(int id)
		{
			lastTrigger = id;
			Restart(0f);
		}

		/// <summary>Moves the clock on by deltaTime at once (Update(0) only applies a pending Play).</summary>
		public void Update(float deltaTime) { m_Advanced += deltaTime * speed; }

		public void Stop() { }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			float t = m_Offset + ((Time.time - m_Start) * speed + m_Advanced) / StateLength;
			return new AnimatorStateInfo(m_State, t);
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			if (runtimeAnimatorController == null) return new AnimatorClipInfo[0];
			return new[] { new AnimatorClipInfo(new AnimationClip()) };
		}

		private void Restart(float normalizedTime)
		{
			m_Start = Time.time;
			m_Offset = normalizedTime;
			m_Advanced = 0f;
		}
	}
}
