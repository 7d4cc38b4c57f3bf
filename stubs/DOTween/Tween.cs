// Stand-in for DOTween's tween engine (DG.Tweening, Unity plug-in): Tween, Tweener, Sequence and the
// DOTween entry points. A hidden component on the Unity stand-in's frame loop advances every playing
// tween by Time.deltaTime each frame: the value really moves over the duration along its ease, then
// OnComplete fires and the tween is killed. PlayerLoop.Reset drops every tween with that component.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum LoopType { Restart, Yoyo, Incremental }

	public enum RotateMode { Fast, FastBeyond360 }

	public enum LogBehaviour { Default, Verbose, ErrorsOnly }

	public abstract class Tween
	{
		public float timeScale = 1f;

		internal object m_Target;
		internal float m_Duration;
		internal int m_Loops = 1;
		internal LoopType m_LoopType;
		internal Ease m_Ease = Ease.OutQuad;
		internal TweenCallback m_OnComplete;
		internal Sequence m_Parent;
		internal bool m_Playing = true;
		internal bool m_Killed;
		internal bool m_Begun;
		private float m_Elapsed;

		/// <summary>Called once, when the tween first plays: tweeners read their start value here.</summary>
		internal virtual void Begin() { }

		/// <summary>Sets the value for the eased position t (0..1) in loop number loop.</summary>
		internal abstract void Apply(float t, int loop);

		internal float FullDuration { get { return m_Loops < 0 ? float.PositiveInfinity : m_Duration * Math.Max(m_Loops, 1); } }

		/// <summary>Advances by dt; true once the tween (all its loops) has finished.</summary>
		internal bool Advance(float dt)
		{
			if (!m_Begun) { m_Begun = true; Begin(); }
			m_Elapsed += dt;
			int loops = m_Loops < 0 ? int.MaxValue : Math.Max(m_Loops, 1);
			if (m_Duration <= 0f || (m_Loops >= 0 && m_Elapsed >= m_Duration * loops - 0.0001f))
			{
				Place(1f, loops - 1);
				return true;
			}
			int loop = (int)(m_Elapsed / m_Duration);
			Place((m_Elapsed - loop * m_Duration) / m_Duration, loop);
			return false;
		}

		private void Place(float position, int loop)
		{
			if (m_LoopType == LoopType.Yoyo && loop % 2 == 1) position = 1f - position;
			Apply(EaseFunctions.Evaluate(m_Ease, position), m_LoopType == LoopType.Incremental ? loop : 0);
		}

		/// <summary>Jumps to the end, as Complete does: the value ends at its last loop's end.</summary>
		internal void GotoEnd()
		{
			if (m_Loops < 0) return;
			if (!m_Begun) { m_Begun = true; Begin(); }
			Place(1f, Math.Max(m_Loops, 1) - 1);
		}

		internal void Finish()
		{
			if (m_Killed) return;
			m_Killed = true;
			if (m_OnComplete != null) m_OnComplete();
		}
	}

	public abstract class Tweener : Tween { }

	public sealed class Sequence : Tween
	{
		internal readonly List<KeyValuePair<float, Tween>> m_Parts = new List<KeyValuePair<float, Tween>>();
		internal float m_LastStart;
		private float m_Time;

		internal Sequence() { m_Ease = Ease.Linear; }

		internal void Add(float at, Tween part)
		{
			if (part.m_Parent == null) DOTween.Remove(part);
			part.m_Parent = this;
			m_Parts.Add(new KeyValuePair<float, Tween>(at, part));
			m_Duration = Math.Max(m_Duration, at + part.FullDuration);
		}

		// The parts run in sequence time: each starts at its position and runs at its own pace.
		internal override void Apply(float t, int loop)
		{
			float now = t * m_Duration;
			float dt = now - m_Time;
			m_Time = now;
			if (dt < 0f) return;
			foreach (KeyValuePair<float, Tween> part in m_Parts)
			{
				Tween tween = part.Value;
				if (tween.m_Killed || now < part.Key) continue;
				float step = Math.Min(dt, now - part.Key);
				if (tween.Advance(step * tween.timeScale)) tween.Finish();
			}
		}
	}

	public static class DOTween
	{
		public static float timeScale = 1f;

		private static readonly List<Tween> s_Tweens = new List<Tween>();
		private static DOTweenComponent s_Component;

		public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) { Ensure(); }

		public static Sequence Sequence()
		{
			Sequence s = new Sequence();
			Add(s);
			return s;
		}

		/// <summary>A tween of a float that only exists in the setter (DOTween's virtual tween).</summary>
		public static Core.TweenerCore<float, float, Plugins.Options.FloatOptions> To(Core.DOSetter<float> setter, float startValue, float endValue, float duration)
		{
			float current = startValue;
			Core.TweenerCore<float, float, Plugins.Options.FloatOptions> t = new Core.TweenerCore<float, float, Plugins.Options.FloatOptions>(
				() => current, v => { current = v; setter(v); }, endValue, duration, Mathf.LerpUnclamped);
			Add(t);
			return t;
		}

		/// <summary>Kills the tweens of the target; with complete they first jump to their end.</summary>
		public static int Kill(object target, bool complete = false)
		{
			int n = 0;
			foreach (Tween t in s_Tweens.ToArray())
			{
				if (!Equals(t.m_Target, target)) continue;
				t.Kill(complete);
				n++;
			}
			return n;
		}

		internal static T Add<T>(T tween) where T : Tween
		{
			Ensure();
			s_Tweens.Add(tween);
			return tween;
		}

		internal static void Remove(Tween tween) { s_Tweens.Remove(tween); }

		private static void Ensure()
		{
			if (s_Component != null) return;
			s_Tweens.Clear();   // left over from before PlayerLoop.Reset
			GameObject go = new GameObject("[DOTween]");
			UnityEngine.Object.DontDestroyOnLoad(go);
			s_Component = go.AddComponent<DOTweenComponent>();
		}

		internal static void Update()
		{
			foreach (Tween t in s_Tweens.ToArray())
			{
				if (t.m_Killed) { s_Tweens.Remove(t); continue; }
				UnityEngine.Object target = t.m_Target as UnityEngine.Object;
				if (!ReferenceEquals(target, null) && target == null) { t.m_Killed = true; s_Tweens.Remove(t); continue; }   // its target was destroyed (DOTween's safe mode)
				if (!t.m_Playing) continue;
				bool done;
				try
				{
					done = t.Advance(Time.deltaTime * timeScale * t.timeScale);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					done = true;
				}
				if (!done) continue;
				s_Tweens.Remove(t);
				try { t.Finish(); } catch (Exception e) { Debug.LogException(e); }
			}
		}
	}

	/// <summary>The hidden component that DOTween updates its tweens from.</summary>
	public sealed class DOTweenComponent : MonoBehaviour
	{
		private void Update() { DOTween.Update(); }
	}
}

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();

	public delegate void DOSetter<in T>(T pNewValue);

	/// <summary>A tween of one value through a getter and a setter.</summary>
	public class TweenerCore<T1, T2, TPlugOptions> : Tweener
	{
		private readonly DOGetter<T1> m_Getter;
		private readonly DOSetter<T1> m_Setter;
		private readonly Func<T1, T1, float, T1> m_Lerp;
		private readonly T1 m_End;
		private T1 m_Start;

		internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T1 endValue, float duration, Func<T1, T1, float, T1> lerpUnclamped)
		{
			m_Getter = getter;
			m_Setter = setter;
			m_End = endValue;
			m_Duration = duration;
			m_Lerp = lerpUnclamped;
		}

		internal override void Begin() { m_Start = m_Getter(); }

		// An incremental loop n runs from start + n * (end - start) onwards.
		internal override void Apply(float t, int loop) { m_Setter(m_Lerp(m_Start, m_End, loop + t)); }
	}
}

namespace DG.Tweening.Core.Enums
{
	public enum UpdateMode { Update }
}

namespace DG.Tweening.Plugins.Options
{
	public struct FloatOptions { }

	public struct VectorOptions { }
}
