// Stand-in for UniRx.Observable (UniRx, Unity plug-in): the factories and operators the scripts call.
// Plain operators hand on to System.Reactive; timers run on FrameScheduler (game time), frame counts
// and coroutines on MainThreadDispatcher, so nothing waits for real time.
extern alias rx;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx.Triggers;
using Rx = rx::System.Reactive.Linq.Observable;
using ImmediateScheduler = rx::System.Reactive.Concurrency.ImmediateScheduler;
using CurrentThreadScheduler = rx::System.Reactive.Concurrency.CurrentThreadScheduler;

namespace UniRx
{
	public static partial class Observable
	{
		// ---- factories ----

		public static IObservable<T> Return<T>(T value) { return Rx.Return(value, ImmediateScheduler.Instance); }

		public static IObservable<Unit> ReturnUnit() { return Return(Unit.Default); }

		public static IObservable<T> Empty<T>() { return Rx.Empty<T>(ImmediateScheduler.Instance); }

		public static IObservable<T> Throw<T>(Exception error) { return Rx.Throw<T>(error, ImmediateScheduler.Instance); }

		public static IObservable<long> Timer(TimeSpan dueTime) { return Rx.Timer(dueTime, FrameScheduler.Instance); }

		public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period) { return Rx.Timer(dueTime, period, FrameScheduler.Instance); }

		public static IObservable<long> Interval(TimeSpan period) { return Rx.Interval(period, FrameScheduler.Instance); }

		/// <summary>Emits 0 once dueTimeFrameCount frames have run, then completes.</summary>
		public static IObservable<long> TimerFrame(int dueTimeFrameCount, FrameCountType frameCountType = FrameCountType.Update)
		{
			// The frameCountType argument is ignored, so the wait always counts Update frames,
			// while UniRx can also count FixedUpdate or end-of-frame steps when asked.
			return Rx.Create<long>(observer =>
			{
				return MainThreadDispatcher.Schedule(0f, Time.frameCount + Math.Max(dueTimeFrameCount, 1), () =>
				{
					observer.OnNext(0L);
					observer.OnCompleted();
					return false;
				});
			});
		}

		/// <summary>Emits 0, 1, 2, ... every intervalFrameCount frames.</summary>
		public static IObservable<long> IntervalFrame(int intervalFrameCount, FrameCountType frameCountType = FrameCountType.Update)
		{
			return Rx.Create<long>(observer =>
			{
				long index = 0;
				// The frameCountType argument is ignored here as well, so ticks always follow
				// Update frames.
				int frames = Math.Max(intervalFrameCount, 1);
				int next = Time.frameCount + frames;
				return MainThreadDispatcher.Schedule(0f, 0, () =>
				{
					if (Time.frameCount < next) return true;
					next += frames;
					observer.OnNext(index++);
					return true;
				});
			});
		}

		public static IObservable<T> Merge<T>(this IEnumerable<IObservable<T>> sources) { return Rx.Merge(sources); }

		public static IObservable<T> Merge<T>(this IObservable<T> first, params IObservable<T>[] seconds)
		{
			return Rx.Merge(Enumerable.Concat(new[] { first }, seconds));
		}

		public static IObservable<T> Concat<T>(params IObservable<T>[] sources) { return Rx.Concat(sources); }

		/// <summary>Waits for every source to complete and emits their last values (an empty list emits at once).</summary>
		public static IObservable<T[]> WhenAll<T>(params IObservable<T>[] sources) { return WhenAll((IEnumerable<IObservable<T>>)sources); }

		public static IObservable<T[]> WhenAll<T>(this IEnumerable<IObservable<T>> sources)
		{
			return Rx.Create<T[]>(observer =>
			{
				IObservable<T>[] all = sources.ToArray();
				T[] values = new T[all.Length];
				int left = all.Length;
				bool failed = false;
				if (left == 0) { observer.OnNext(values); observer.OnCompleted(); return new BooleanDisposable(); }
				List<IDisposable> subscriptions = new List<IDisposable>();
				for (int i = 0; i < all.Length; i++)
				{
					int index = i;
					subscriptions.Add(all[i].Subscribe(new AnonymousObserver<T>(
						v => values[index] = v,
						e => { if (!failed) { failed = true; observer.OnError(e); } },
						() => { if (--left == 0 && !failed) { observer.OnNext(values); observer.OnCompleted(); } })));
				}
				return new BooleanDisposable(() => subscriptions.ForEach(s => s.Dispose()));
			});
		}

		public static IObservable<Unit> WhenAll(params IObservable<Unit>[] sources) { return WhenAll((IEnumerable<IObservable<Unit>>)sources); }

		public static IObservable<Unit> WhenAll(this IEnumerable<IObservable<Unit>> sources)
		{
			return WhenAll<Unit>(sources).Select(_ => Unit.Default);
		}

		// ---- operators ----

		public static IObservable<T> AsObservable<T>(this IObservable<T> source) { return Rx.AsObservable(source); }

		public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source) { return Rx.Select(source, _ => Unit.Default); }

		public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector) { return Rx.Select(source, selector); }

		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) { return Rx.Where(source, predicate); }

		public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector) { return Rx.SelectMany(source, selector); }

		public static IObservable<T> Take<T>(this IObservable<T> source, int count) { return Rx.Take(source, count); }

		public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate) { return Rx.TakeWhile(source, predicate); }

		public static IObservable<T> TakeUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other) { return Rx.TakeUntil(source, other); }

		public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, Component target) { return source.TakeUntil(target.OnDisableAsObservable()); }

		public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, Component target) { return source.TakeUntil(target.OnDestroyAsObservable()); }

		public static IObservable<T> Skip<T>(this IObservable<T> source, int count) { return Rx.Skip(source, count); }

		public static IObservable<T> SkipWhile<T>(this IObservable<T> source, Func<T, bool> predicate) { return Rx.SkipWhile(source, predicate); }

		public static IObservable<T> First<T>(this IObservable<T> source) { return Rx.FirstAsync(source); }

		public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source) { return Rx.DistinctUntilChanged(source); }

		public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) { return Rx.Do(source, onNext); }

		public static IObservable<T> Scan<T>(this IObservable<T> source, Func<T, T, T> accumulator) { return Rx.Scan(source, accumulator); }

		public static IObservable<IList<T>> Buffer<T>(this IObservable<T> source, TimeSpan timeSpan) { return Rx.Buffer(source, timeSpan, FrameScheduler.Instance); }

		/// <summary>Passes each notification on dueTime of game time later.</summary>
		public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime)
		{
			return Later(source, () => MainThreadDispatcher.Schedule(Time.time + (float)dueTime.TotalSeconds, 0, null));
		}

		public static IConnectableObservable<T> Publish<T>(this IObservable<T> source) { return new ConnectableObservable<T>(Rx.Publish(source)); }

		/// <summary>Ends the sequence quietly on an error of type TException, after handing it to errorAction.</summary>
		public static IObservable<T> CatchIgnore<T, TException>(this IObservable<T> source, Action<TException> errorAction) where TException : Exception
		{
			return Rx.Catch<T, TException>(source, ex =>
			{
				errorAction(ex);
				return Rx.Empty<T>(ImmediateScheduler.Instance);
			});
		}

		/// <summary>Passes a value on and then ignores the next ones until dueTime of game time has passed.</summary>
		public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime)
		{
			return Rx.Defer(() =>
			{
				float open = float.MinValue;
				return Rx.Where(source, _ =>
				{
					if (Time.time + 0.0001f < open) return false;
					open = Time.time + (float)dueTime.TotalSeconds;
					return true;
				});
			});
		}

		/// <summary>Passes each notification on dueFrameCount frames later.</summary>
		public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int dueFrameCount, FrameCountType frameCountType = FrameCountType.Update)
		{
			// The frameCountType argument is ignored, so the delay always counts Update frames.
			return Later(source, () => MainThreadDispatcher.Schedule(0f, Time.frameCount + Math.Max(dueFrameCount, 1), null));
		}

		// Each notification is passed on by its own dispatcher work, made by schedule (with no step yet).
		private static IObservable<T> Later<T>(IObservable<T> source, Func<IDisposable> schedule)
		{
			return Rx.Create<T>(observer =>
			{
				List<IDisposable> pending = new List<IDisposable>();
				Action<Action> later = a =>
				{
					MainThreadDispatcher.Work w = (MainThreadDispatcher.Work)schedule();
					w.Step = () => { pending.Remove(w); a(); return false; };
					pending.Add(w);
				};
				IDisposable subscription = source.Subscribe(new AnonymousObserver<T>(
					v => later(() => observer.OnNext(v)),
					e => later(() => observer.OnError(e)),
					() => later(observer.OnCompleted)));
				return new BooleanDisposable(() =>
				{
					subscription.Dispose();
					pending.ForEach(p => p.Dispose());
				});
			});
		}

		// ---- value watch ----

		/// <summary>
		/// Emits the selected value now and then each frame on which it changed; completes when the
		/// source (a Unity object) is destroyed.
		/// </summary>
		public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector, FrameCountType frameCountType = FrameCountType.Update, bool fastDestroyCheck = false)
			where TSource : class
		{
			// The frameCountType and fastDestroyCheck arguments are ignored, so the value is read
			// once per Update frame. A source that is not a Unity object is held strongly, so the
			// sequence never completes for it. UniRx instead holds such a source weakly and
			// completes once it is collected.
			return Rx.Create<TProperty>(observer =>
			{
				UnityEngine.Object unityObject = source as UnityEngine.Object;
				bool isUnityObject = source is UnityEngine.Object;
				if (source == null || (isUnityObject && unityObject == null)) { observer.OnCompleted(); return new BooleanDisposable(); }
				TProperty current = propertySelector(source);
				observer.OnNext(current);
				EqualityComparer<TProperty> comparer = EqualityComparer<TProperty>.Default;
				return MainThreadDispatcher.Schedule(0f, 0, () =>
				{
					if (isUnityObject && unityObject == null) { observer.OnCompleted(); return false; }
					TProperty value = propertySelector(source);
					if (comparer.Equals(current, value)) return true;
					current = value;
					observer.OnNext(value);
					return true;
				});
			});
		}
	}

	/// <summary>An observer made of three delegates (UniRx.Observer.Create).</summary>
	internal sealed class AnonymousObserver<T> : IObserver<T>
	{
		private readonly Action<T> m_OnNext;
		private readonly Action<Exception> m_OnError;
		private readonly Action m_OnCompleted;

		public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
		{
			m_OnNext = onNext;
			m_OnError = onError;
			m_OnCompleted = onCompleted;
		}

		public void OnNext(T value) { m_OnNext(value); }

		public void OnError(Exception error) { m_OnError(error); }

		public void OnCompleted() { m_OnCompleted(); }
	}
}
