// Stand-in for UniRx's MainThreadDispatcher and main-thread scheduler (UniRx, Unity plug-in).
// A hidden MonoBehaviour on the Unity stand-in's frame loop: it hosts the coroutines of
// FromCoroutine/StartAsCoroutine and runs timers and per-frame work in game time (Time.time,
// Time.frameCount), so waits take frames, not wall-clock time. PlayerLoop.Reset destroys it with
// everything pending; the next use makes a new one.
extern alias rx;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using IScheduler = rx::System.Reactive.Concurrency.IScheduler;
using ISchedulerPeriodic = rx::System.Reactive.Concurrency.ISchedulerPeriodic;

namespace UniRx
{
	public sealed class MainThreadDispatcher : MonoBehaviour
	{
		private static MainThreadDispatcher s_Instance;

		internal sealed class Work : IDisposable
		{
			public float DueTime;
			public int DueFrame;
			public Func<bool> Step;   // true: run again later
			public bool Disposed;
			public void Dispose() { Disposed = true; }
		}

		private readonly List<Work> m_Work = new List<Work>();

		public static MainThreadDispatcher Instance
		{
			get
			{
				if (s_Instance == null)
				{
					GameObject go = new GameObject("MainThreadDispatcher");
					DontDestroyOnLoad(go);
					s_Instance = go.AddComponent<MainThreadDispatcher>();
				}
				return s_Instance;
			}
		}

		public static Coroutine StartCoroutine(IEnumerator routine, bool unused = false)
		{
			return ((MonoBehaviour)Instance).StartCoroutine(routine);
		}

		public static void StopCoroutineOnDispatcher(Coroutine coroutine)
		{
			if (s_Instance != null && coroutine != null) s_Instance.StopCoroutine(coroutine);
		}

		/// <summary>
		/// Runs step on the first frame whose Time.time reaches dueTime and whose frameCount reaches
		/// dueFrame, then again each frame while it returns true, until the result is disposed.
		/// </summary>
		internal static IDisposable Schedule(float dueTime, int dueFrame, Func<bool> step)
		{
			Work w = new Work { DueTime = dueTime, DueFrame = Math.Max(dueFrame, Time.frameCount + 1), Step = step };
			Instance.m_Work.Add(w);
			return w;
		}

		private void Update()
		{
			foreach (Work w in m_Work.ToArray())
			{
				if (w.Disposed) { m_Work.Remove(w); continue; }
				// Tolerance for the float sum of fixed time steps.
				if (Time.time + 0.0001f < w.DueTime || Time.frameCount < w.DueFrame) continue;
				bool again;
				try
				{
					again = w.Step();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					again = false;
				}
				if (!again) { w.Disposed = true; m_Work.Remove(w); }
			}
		}
	}

	/// <summary>The scheduler that System.Reactive's timers run on here: game time, one tick a frame.</summary>
	public sealed class FrameScheduler : IScheduler, ISchedulerPeriodic, IServiceProvider
	{
		public static readonly FrameScheduler Instance = new FrameScheduler();

		private static readonly DateTimeOffset s_Epoch = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);

		public DateTimeOffset Now { get { return s_Epoch + TimeSpan.FromSeconds(Time.time); } }

		public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action)
		{
			return Schedule(state, TimeSpan.Zero, action);
		}

		public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
		{
			Inner inner = new Inner();
			inner.Timer = MainThreadDispatcher.Schedule(Time.time + (float)Math.Max(0.0, dueTime.TotalSeconds), 0, () =>
			{
				inner.Result = action(this, state);
				return false;
			});
			return inner;
		}

		public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action)
		{
			return Schedule(state, dueTime - Now, action);
		}

		public IDisposable SchedulePeriodic<TState>(TState state, TimeSpan period, Func<TState, TState> action)
		{
			float step = (float)Math.Max(0.0, period.TotalSeconds);
			float due = Time.time + step;
			IDisposable timer = null;
			timer = MainThreadDispatcher.Schedule(due, 0, () =>
			{
				state = action(state);
				due += step;
				((MainThreadDispatcher.Work)timer).DueTime = due;
				return true;
			});
			return timer;
		}

		public object GetService(Type serviceType)
		{
			return serviceType == typeof(ISchedulerPeriodic) ? this : null;
		}

		private sealed class Inner : IDisposable
		{
			public IDisposable Timer;
			public IDisposable Result;
			public void Dispose()
			{
				Timer.Dispose();
				if (Result != null) Result.Dispose();
			}
		}
	}
}
