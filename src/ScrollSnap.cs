using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A vertical ScrollRect that eases to a whole page after each drag. verticalPages is the last page
/// index (pages less one) and is set before Initialize; the top page is verticalPages.
/// </summary>
public class ScrollSnap : ScrollRect
{
	public float smooth = 10;
	public int verticalPages;

	protected int pageIndex;
	protected float targetYPosition = 1;
	protected bool dragging;

	public void Initialize()
	{
		pageIndex = verticalPages;
		verticalNormalizedPosition = 1;
		targetYPosition = GetSnapPosition();
	}

	void Update()
	{
		if (dragging || verticalPages < 1 || verticalNormalizedPosition == targetYPosition)
			return;
		verticalNormalizedPosition = Mathf.Lerp(verticalNormalizedPosition, targetYPosition, smooth * Time.deltaTime);
		if (Mathf.Abs(verticalNormalizedPosition - targetYPosition) < 0.0009f)
			verticalNormalizedPosition = targetYPosition;
	}

	public override void OnBeginDrag(PointerEventData eventData)
	{
		base.OnBeginDrag(eventData);
		dragging = true;
	}

	public override void OnEndDrag(PointerEventData eventData)
	{
		base.OnEndDrag(eventData);
		if (verticalPages > 0)
			pageIndex = Mathf.Clamp(Mathf.RoundToInt(verticalNormalizedPosition * verticalPages), 0, verticalPages);
		targetYPosition = GetSnapPosition();
		dragging = false;
	}

	protected float GetSnapPosition()
	{
		return verticalPages > 0 ? (float)pageIndex / verticalPages : 1;
	}
}
