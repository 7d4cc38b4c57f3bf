// Stand-in for UniRx's pointer triggers (UniRx.Triggers, Unity plug-in): components that turn the
// EventSystems pointer down/up handlers of a UI object into observables.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
	public class ObservablePointerDownTrigger : ObservableTriggerBase, IPointerDownHandler
	{
		private Subject<PointerEventData> m_Down;

		void IPointerDownHandler.OnPointerDown(PointerEventData eventData) { if (m_Down != null) m_Down.OnNext(eventData); }

		private void OnDestroy() { Complete(m_Down); }

		public IObservable<PointerEventData> OnPointerDownAsObservable() { return Lazy(ref m_Down); }
	}

	public class ObservablePointerUpTrigger : ObservableTriggerBase, IPointerUpHandler
	{
		private Subject<PointerEventData> m_Up;

		void IPointerUpHandler.OnPointerUp(PointerEventData eventData) { if (m_Up != null) m_Up.OnNext(eventData); }

		private void OnDestroy() { Complete(m_Up); }

		public IObservable<PointerEventData> OnPointerUpAsObservable() { return Lazy(ref m_Up); }
	}

	public static partial class ObservableTriggerExtensions
	{
		/// <summary>
		/// This extension takes any Component, while UniRx's version takes only a UIBehaviour.
		/// </summary>
		public static IObservable<PointerEventData> OnPointerDownAsObservable(this Component component)
		{
			if (component == null || component.gameObject == null) return Observable.Empty<PointerEventData>();
			return Trigger<ObservablePointerDownTrigger>(component.gameObject).OnPointerDownAsObservable();
		}

		public static IObservable<PointerEventData> OnPointerUpAsObservable(this Component component)
		{
			if (component == null || component.gameObject == null) return Observable.Empty<PointerEventData>();
			return Trigger<ObservablePointerUpTrigger>(component.gameObject).OnPointerUpAsObservable();
		}
	}
}
