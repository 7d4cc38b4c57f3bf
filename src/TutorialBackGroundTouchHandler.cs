/*
 * Forwards every pointer-down on this object to a serialized UnityEvent, to which SetEvent adds
 * listeners at runtime.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class TutorialBackGroundTouchHandler : MonoBehaviour, IPointerDownHandler
{
	[SerializeField]
	private UnityEvent onPointerDown;

	public void SetEvent(UnityAction action)
	{
		onPointerDown.AddListener(action);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		onPointerDown.Invoke();
	}
}
