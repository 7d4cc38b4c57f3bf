// Stand-in for Unity's coroutine types (Unity engine): Coroutine, YieldInstruction and the waits.
// PlayerLoop advances them once a frame; WaitForSeconds counts game time, so no real time passes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour Owner;
		internal readonly IEnumerator Routine;
		internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
		internal object Waiting;
		internal float WaitUntilTime;
		internal int StepFrame = -1;
		internal bool Finished;
		internal string MethodName;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Owner = owner;
			Routine = routine;
			Stack.Push(routine);
		}

		internal void Stop()
		{
			Finished = true;
			if (Owner != null) Owner.m_Coroutines.Remove(this);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }

		public bool MoveNext() { return keepWaiting; }

		public virtual void Reset() { }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		private readonly Func<bool> m_Predicate;

		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }

		public override bool keepWaiting { get { return m_Predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal Func<bool> m_IsDone = () => true;

		public bool isDone { get { return m_IsDone(); } }

		/// <summary>
		/// Progress is only 0 or 1 here; Unity's AsyncOperation reports fractional progress while
		/// it loads.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
	}
}
