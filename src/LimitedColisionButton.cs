/*
 * A Button whose pointer down only counts when the mouse position, mapped through the main camera,
 * falls inside the CircleCollider2D on the same object. A click only fires after such an accepted
 * down.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LimitedColisionButton : Button
{
    [SerializeField] private bool isPointerDown;

    public Action OnPointerDownAction;
    public Action OnPointerClickAction;

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (IsHit())
        {
            base.OnPointerDown(eventData);
            OnPointerDownAction?.Invoke();
            isPointerDown = true;
        }
        else
        {
            return;
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        // Releasing outside the circle clears the flag, so the click that follows is dropped.
        if (!IsHit())
        {
            isPointerDown = false;
        }
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (isPointerDown)
        {
            base.OnPointerClick(eventData);
            OnPointerClickAction?.Invoke();
            isPointerDown = false;
        }
        else
        {
            return;
        }
    }

    protected bool IsHit()
    {
        // Reads Input.mousePosition rather than the event position, and needs both Camera.main and
        // a CircleCollider2D.
        var position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        var mos = new Vector2(position.x, position.y);
        var result = GetComponent<CircleCollider2D>().OverlapPoint(mos);
        return result;
    }
}
