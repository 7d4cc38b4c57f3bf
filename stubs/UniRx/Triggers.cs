// Stand-in for UniRx.Triggers (UniRx, Unity plug-in): components that turn a GameObject's messages
// (Update, OnDisable, OnDestroy) into observables. The Unity stand-in's frame loop calls the messages
// by name.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx.Triggers
{
	public abstract class ObservableTriggerBase : MonoBehaviour
	{
		internal static Subject<T> Lazy<T>(ref Subject<T> subject)
		{
			return subject ?? (subject = new Subject<T>());
		}

		internal static void Complete<T>(Subject<T> subject)
		{
			if (subject != null) subject.OnCompleted();
		}
	}

	public class ObservableUpdateTrigger : ObservableTriggerBase
	{
		private Subject<Unit> m_Update;

		private void Update() { if (m_Update != null) m_Update.OnNext(Unit.Default); }

		private void OnDestroy() { Complete(m_Update); }

		public IObservable<Unit> UpdateAsObservable() { return Lazy(ref m_Update); }
	}

	public class ObservableEnableTrigger : ObservableTriggerBase
	{
		private Subject<Unit> m_Disable;

		private void OnDisable() { if (m_Disable != null) m_Disable.OnNext(Unit.Default); }

		private void OnDestroy() { Complete(m_Disable); }

		public IObservable<Unit> OnDisableAsObservable() { return Lazy(ref m_Disable); }
	}

	/// <summary>Fires on destroy, also for an object that was never active, and disposes what AddTo gave it.</summary>
	public class ObservableDestroyTrigger : ObservableTriggerBase
	{
		private Subject<Unit> m_Destroy;
		private readonly List<IDisposable> m_Disposables = new List<IDisposable>();
		private bool m_Called;

		internal override void DestroyComponent(bool wasActive)
		{
			base.DestroyComponent(wasActive);
			if (m_Called) return;
			m_Called = true;
			foreach (IDisposable d in m_Disposables.ToArray()) d.Dispose();
			m_Disposables.Clear();
			if (m_Destroy != null) { m_Destroy.OnNext(Unit.Default); m_Destroy.OnCompleted(); }
		}

		public void AddDisposableOnDestroy(IDisposable disposable)
		{
			if (m_Called) disposable.Dispose();
			else m_Disposables.Add(disposable);
		}

		public IObservable<Unit> OnDestroyAsObservable()
		{
			if (m_Called) return Observable.ReturnUnit();
			return Lazy(ref m_Destroy);
		}
	}

	public static partial class ObservableTriggerExtensions
	{
		internal static T Trigger<T>(GameObject gameObject) where T : Component
		{
			T trigger = gameObject.GetComponent<T>();
			return trigger != null ? trigger : gameObject.AddComponent<T>();
		}

		public static IObservable<Unit> UpdateAsObservable(this Component component)
		{
			if (component == null || component.gameObject == null) return Observable.Empty<Unit>();
			return UpdateAsObservable(component.gameObject);
		}

		public static IObservable<Unit> UpdateAsObservable(this GameObject gameObject)
		{
			if (gameObject == null) return Observable.Empty<Unit>();
			return Trigger<ObservableUpdateTrigger>(gameObject).UpdateAsObservable();
		}

		public static IObservable<Unit> OnDisableAsObservable(this Component component)
		{
			if (component == null || component.gameObject == null) return Observable.Empty<Unit>();
			return OnDisableAsObservable(component.gameObject);
		}

		public static IObservable<Unit> OnDisableAsObservable(this GameObject gameObject)
		{
			if (gameObject == null) return Observable.Empty<Unit>();
			return Trigger<ObservableEnableTrigger>(gameObject).OnDisableAsObservable();
		}

		public static IObservable<Unit> OnDestroyAsObservable(this Component component)
		{
			if (component == null || component.gameObject == null) return Observable.ReturnUnit();
			return OnDestroyAsObservable(component.gameObject);
		}

		public static IObservable<Unit> OnDestroyAsObservable(this GameObject gameObject)
		{
			if (gameObject == null) return Observable.ReturnUnit();
			return Trigger<ObservableDestroyTrigger>(gameObject).OnDestroyAsObservable();
		}
	}
}
