// Stand-in for UniRx.Unit (UniRx, Unity plug-in): the value of a signal that carries nothing.
using System;

namespace UniRx
{
	[Serializable]
	public struct Unit : IEquatable<Unit>
	{
		public static readonly Unit Default = new Unit();

		public bool Equals(Unit other) { return true; }

		public override bool Equals(object obj) { return obj is Unit; }

		public override int GetHashCode() { return 0; }

		public override string ToString() { return "()"; }

		public static bool operator ==(Unit first, Unit second) { return true; }

		public static bool operator !=(Unit first, Unit second) { return false; }
	}

	/// <summary>Stand-in for UniRx's CancellationToken, handed to cancellable coroutines.</summary>
	public struct CancellationToken
	{
		private readonly ICancelable m_Source;

		public CancellationToken(ICancelable source) { m_Source = source; }

		public bool IsCancellationRequested { get { return m_Source != null && m_Source.IsDisposed; } }
	}

	public interface ICancelable : IDisposable
	{
		bool IsDisposed { get; }
	}

	/// <summary>A disposable that remembers that it was disposed and runs an action once.</summary>
	internal sealed class BooleanDisposable : ICancelable
	{
		private Action m_OnDispose;

		public BooleanDisposable(Action onDispose = null) { m_OnDispose = onDispose; }

		public bool IsDisposed { get; private set; }

		public void Dispose()
		{
			if (IsDisposed) return;
			IsDisposed = true;
			Action a = m_OnDispose;
			m_OnDispose = null;
			if (a != null) a();
		}
	}

	public enum FrameCountType
	{
		Update,
		FixedUpdate,
	}
}
