// Stand-in for UniRx's Subject<T>, ReactiveProperty<T> and IConnectableObservable<T> (UniRx, Unity
// plug-in). The subjects hand on to System.Reactive's.
extern alias rx;
using System;
using System.Collections.Generic;
using RxSubject = rx::System.Reactive.Subjects;

namespace UniRx
{
	public sealed class Subject<T> : IObserver<T>, IObservable<T>, IDisposable
	{
		private readonly RxSubject.Subject<T> m_Inner = new RxSubject.Subject<T>();

		public void OnNext(T value) { m_Inner.OnNext(value); }

		public void OnError(Exception error) { m_Inner.OnError(error); }

		public void OnCompleted() { m_Inner.OnCompleted(); }

		public IDisposable Subscribe(IObserver<T> observer) { return m_Inner.Subscribe(observer); }

		public void Dispose() { m_Inner.Dispose(); }
	}

	/// <summary>A value that notifies its observers when it changes; a new observer gets the current value first.</summary>
	[Serializable]
	public class ReactiveProperty<T> : IObservable<T>, IDisposable
	{
		private T m_Value;
		private readonly RxSubject.Subject<T> m_Changed = new RxSubject.Subject<T>();

		public ReactiveProperty() { }

		public ReactiveProperty(T initialValue) { m_Value = initialValue; }

		public T Value
		{
			get { return m_Value; }
			set
			{
				if (EqualityComparer<T>.Default.Equals(m_Value, value)) return;
				SetValueAndForceNotify(value);
			}
		}

		public void SetValueAndForceNotify(T value)
		{
			// After Dispose, UniRx stores the value but sends no notice. This stub still hands the
			// value to the System.Reactive subject even after Dispose.
			m_Value = value;
			m_Changed.OnNext(value);
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			if (m_Changed.IsDisposed) { observer.OnCompleted(); return new BooleanDisposable(); }
			observer.OnNext(m_Value);
			return m_Changed.Subscribe(observer);
		}

		public void Dispose()
		{
			if (m_Changed.IsDisposed) return;
			m_Changed.OnCompleted();
			m_Changed.Dispose();
		}

		public override string ToString() { return m_Value == null ? "(null)" : m_Value.ToString(); }
	}

	public interface IConnectableObservable<T> : IObservable<T>
	{
		IDisposable Connect();
	}

	internal sealed class ConnectableObservable<T> : IConnectableObservable<T>
	{
		private readonly RxSubject.IConnectableObservable<T> m_Inner;

		public ConnectableObservable(RxSubject.IConnectableObservable<T> inner) { m_Inner = inner; }

		public IDisposable Connect() { return m_Inner.Connect(); }

		public IDisposable Subscribe(IObserver<T> observer) { return m_Inner.Subscribe(observer); }
	}
}
