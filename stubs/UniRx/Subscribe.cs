// Stand-in for UniRx's ObservableExtensions (Subscribe, SubscribeWithState) and
// DisposableExtensions (AddTo) (UniRx, Unity plug-in). Subscribe hands on to System.Reactive; an
// error with no onError is thrown, as UniRx does. AddTo disposes with the GameObject.
extern alias rx;
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;
using UniRx.Triggers;
using RxSubscribe = rx::System.ObservableExtensions;

namespace UniRx
{
	public static class ObservableExtensions
	{
		private static readonly Action<Exception> s_Throw = ex => ExceptionDispatchInfo.Capture(ex).Throw();
		private static readonly Action s_Nop = () => { };

		public static IDisposable Subscribe<T>(this IObservable<T> source)
		{
			return RxSubscribe.Subscribe(source, _ => { }, s_Throw, s_Nop);
		}

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
		{
			return RxSubscribe.Subscribe(source, onNext, s_Throw, s_Nop);
		}

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted)
		{
			return RxSubscribe.Subscribe(source, onNext, s_Throw, onCompleted);
		}

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError)
		{
			return RxSubscribe.Subscribe(source, onNext, onError, s_Nop);
		}

		public static IDisposable SubscribeWithState<T, TState>(this IObservable<T> source, TState state, Action<T, TState> onNext)
		{
			return RxSubscribe.Subscribe(source, v => onNext(v, state), s_Throw, s_Nop);
		}
	}

	public static class DisposableExtensions
	{
		/// <summary>Disposes when the GameObject is destroyed (at once if it already is).</summary>
		public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
		{
			if (gameObject == null)
			{
				disposable.Dispose();
				return disposable;
			}
			ObservableDestroyTrigger trigger = gameObject.GetComponent<ObservableDestroyTrigger>();
			if (trigger == null) trigger = gameObject.AddComponent<ObservableDestroyTrigger>();
			trigger.AddDisposableOnDestroy(disposable);
			return disposable;
		}

		public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
		{
			if (gameObjectComponent == null)
			{
				disposable.Dispose();
				return disposable;
			}
			return AddTo(disposable, gameObjectComponent.gameObject);
		}
	}
}
