// Stand-in for UniRx's coroutine bridge (UniRx, Unity plug-in): FromCoroutine, ToObservable of a
// coroutine, StartAsCoroutine, ToYieldInstruction and AsAsyncOperationObservable. The coroutines run
// on MainThreadDispatcher on the Unity stand-in's frame loop.
extern alias rx;
using System;
using System.Collections;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Rx = rx::System.Reactive.Linq.Observable;

namespace UniRx
{
	public static partial class Observable
	{
		public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine, bool publishEveryYield = false)
		{
			return FromCoroutine<Unit>((observer, cancel) => WrapUnit(coroutine(), observer, cancel));
		}

		/// <summary>Each subscription starts the coroutine on the dispatcher; disposing stops it.</summary>
		public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, CancellationToken, IEnumerator> coroutine)
		{
			return Rx.Create<T>(observer =>
			{
				BooleanDisposable cancel = new BooleanDisposable();
				Coroutine running = null;
				BooleanDisposable result = new BooleanDisposable(() =>
				{
					cancel.Dispose();
					MainThreadDispatcher.StopCoroutineOnDispatcher(running);
				});
				running = MainThreadDispatcher.StartCoroutine(coroutine(observer, new CancellationToken(cancel)));
				return result;
			});
		}

		// Steps the routine itself so that its exceptions reach the observer as OnError.
		private static IEnumerator WrapUnit(IEnumerator routine, IObserver<Unit> observer, CancellationToken cancel)
		{
			while (routine != null)
			{
				bool hasNext;
				Exception error = null;
				try
				{
					hasNext = routine.MoveNext();
				}
				catch (Exception e)
				{
					hasNext = false;
					error = e;
				}
				if (cancel.IsCancellationRequested) yield break;
				if (error != null) { observer.OnError(error); yield break; }
				if (!hasNext) break;
				yield return routine.Current;
			}
			if (cancel.IsCancellationRequested) yield break;
			observer.OnNext(Unit.Default);
			observer.OnCompleted();
		}

		public static IObservable<Unit> ToObservable(this IEnumerator coroutine, bool publishEveryYield = false)
		{
			return FromCoroutine<Unit>((observer, cancel) => WrapUnit(coroutine, observer, cancel));
		}

		public static Coroutine StartAsCoroutine<T>(this IObservable<T> source, CancellationToken cancel = default(CancellationToken))
		{
			return StartAsCoroutine(source, null, null, cancel);
		}

		public static Coroutine StartAsCoroutine<T>(this IObservable<T> source, Action<T> onResult, CancellationToken cancel = default(CancellationToken))
		{
			return StartAsCoroutine(source, onResult, null, cancel);
		}

		/// <summary>
		/// Runs the sequence to its end as a coroutine on the dispatcher, then hands its last value to
		/// onResult (or its error to onError; with no onError the error is thrown in the coroutine).
		/// </summary>
		public static Coroutine StartAsCoroutine<T>(this IObservable<T> source, Action<T> onResult, Action<Exception> onError, CancellationToken cancel = default(CancellationToken))
		{
			return MainThreadDispatcher.StartCoroutine(RunAsCoroutine(new ObservableYieldInstruction<T>(source, false), onResult, onError, cancel));
		}

		private static IEnumerator RunAsCoroutine<T>(ObservableYieldInstruction<T> wait, Action<T> onResult, Action<Exception> onError, CancellationToken cancel)
		{
			while (!wait.IsDone)
			{
				if (cancel.IsCancellationRequested) { wait.Dispose(); yield break; }
				yield return null;
			}
			if (wait.HasError)
			{
				if (onError != null) onError(wait.Error);
				else ExceptionDispatchInfo.Capture(wait.Error).Throw();
			}
			else if (wait.HasResult && onResult != null)
			{
				onResult(wait.Result);
			}
		}

		public static ObservableYieldInstruction<T> ToYieldInstruction<T>(this IObservable<T> source)
		{
			return new ObservableYieldInstruction<T>(source, true);
		}
	}

	/// <summary>A wait that lasts until the sequence ends; it keeps the last value or the error.</summary>
	public class ObservableYieldInstruction<T> : CustomYieldInstruction, IDisposable
	{
		private readonly IDisposable m_Subscription;
		private readonly bool m_ThrowOnError;

		public ObservableYieldInstruction(IObservable<T> source, bool throwOnError)
		{
			m_ThrowOnError = throwOnError;
			m_Subscription = source.Subscribe(new AnonymousObserver<T>(
				v => { Result = v; HasResult = true; },
				e => { Error = e; IsDone = true; },
				() => IsDone = true));
		}

		public bool IsDone { get; private set; }
		public bool HasResult { get; private set; }
		public bool HasError { get { return Error != null; } }
		public bool IsCanceled { get; private set; }
		public T Result { get; private set; }
		public Exception Error { get; private set; }

		public override bool keepWaiting
		{
			get
			{
				if (IsDone && HasError && m_ThrowOnError) ExceptionDispatchInfo.Capture(Error).Throw();
				return !IsDone && !IsCanceled;
			}
		}

		public void Dispose()
		{
			IsCanceled = true;
			if (m_Subscription != null) m_Subscription.Dispose();
		}
	}

	public static class AsyncOperationExtensions
	{
		/// <summary>Emits the operation once it is done, then completes.</summary>
		public static IObservable<T> AsAsyncOperationObservable<T>(this T asyncOperation, IProgress<float> progress = null) where T : AsyncOperation
		{
			return Observable.FromCoroutine<T>((observer, cancel) => WaitFor(asyncOperation, observer, cancel));
		}

		private static IEnumerator WaitFor<T>(T operation, IObserver<T> observer, CancellationToken cancel) where T : AsyncOperation
		{
			while (!operation.isDone)
			{
				if (cancel.IsCancellationRequested) yield break;
				yield return null;
			}
			observer.OnNext(operation);
			observer.OnCompleted();
		}
	}
}
