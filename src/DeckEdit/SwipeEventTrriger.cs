/*
 * Classifies a drag by its net movement from pointer-down to drag end and raises one of four
 * direction events.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace DeckEdit
{
	/// <summary>
	/// スワイプのイベントを行うスクリプト
	/// <see cref="SwipeEventTrriger"/>> 
	/// </summary>
	public class SwipeEventTrriger : MonoBehaviour, IDragHandler,IBeginDragHandler,IEndDragHandler,IPointerDownHandler
	{
		public UnityEvent RightSwipped;
		public UnityEvent LeftSwipped;
		public UnityEvent UpSwipped;
		public UnityEvent DownSwipped;
		
		Vector2 beginDragPos;
		
		public void OnPointerDown(PointerEventData eventData)
		{
			// Taken at pointer-down, not at drag begin, so movement before the drag threshold
			// still counts.
			beginDragPos = eventData.position;
		}
		public void OnBeginDrag (PointerEventData eventData)
		{
			
		}
		
		public void OnDrag (PointerEventData eventData)
		{
		}
		
		public void OnEndDrag (PointerEventData eventData)
		{
			// Horizontal is checked first, so a move of (60, 80) raises RightSwipped, not
			// UpSwipped; a move within 50 on both axes raises nothing.
			Vector2 distanceVector = eventData.position - beginDragPos;
			int magnitude = 50;
			//Right
			if (distanceVector.x > magnitude)
			{
				RightSwipped.Invoke();
			}
			//Left
			else if(distanceVector.x < -magnitude)
			{
				LeftSwipped.Invoke();
			}
			//UP
			else if(distanceVector.y > magnitude)
			{
				UpSwipped.Invoke();
			}
			//down
			else if(distanceVector.y < -magnitude)
			{
				DownSwipped.Invoke();
			}
		}
	}
}
