// Stand-in for UniRx's UnityUIComponentExtensions and UnityEventExtensions (UniRx, Unity plug-in):
// the UI components' events (Button.onClick, Toggle/Slider/InputField.onValueChanged) as observables.
extern alias rx;
using System;
using UnityEngine.Events;
using UnityEngine.UI;
using Rx = rx::System.Reactive.Linq.Observable;

namespace UniRx
{
	public static class UnityEventExtensions
	{
		public static IObservable<Unit> AsObservable(this UnityEvent unityEvent)
		{
			return Rx.Create<Unit>(observer =>
			{
				UnityAction handler = () => observer.OnNext(Unit.Default);
				unityEvent.AddListener(handler);
				return new BooleanDisposable(() => unityEvent.RemoveListener(handler));
			});
		}

		public static IObservable<T> AsObservable<T>(this UnityEvent<T> unityEvent)
		{
			return Rx.Create<T>(observer =>
			{
				UnityAction<T> handler = v => observer.OnNext(v);
				unityEvent.AddListener(handler);
				return new BooleanDisposable(() => unityEvent.RemoveListener(handler));
			});
		}
	}

	public static class UnityUIComponentExtensions
	{
		public static IObservable<Unit> OnClickAsObservable(this Button button)
		{
			return button.onClick.AsObservable();
		}

		/// <summary>The current isOn first, then each change.</summary>
		public static IObservable<bool> OnValueChangedAsObservable(this Toggle toggle)
		{
			return Rx.Defer(() => Rx.StartWith(toggle.onValueChanged.AsObservable(), toggle.isOn));
		}

		/// <summary>The current value first, then each change.</summary>
		public static IObservable<float> OnValueChangedAsObservable(this Slider slider)
		{
			return Rx.Defer(() => Rx.StartWith(slider.onValueChanged.AsObservable(), slider.value));
		}

		/// <summary>The current text first, then each change.</summary>
		public static IObservable<string> OnValueChangedAsObservable(this InputField inputField)
		{
			return Rx.Defer(() => Rx.StartWith(inputField.onValueChanged.AsObservable(), inputField.text));
		}

		public static IDisposable SubscribeToInteractable(this IObservable<bool> source, Selectable selectable)
		{
			return source.Subscribe(x => selectable.interactable = x);
		}
	}
}
