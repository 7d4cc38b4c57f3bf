/*
 * ScrollRect that snaps vertically to pages, one page per child component of type T under content.
 * Initialize collects the cells, starts at the top page and hooks UpdateScroll to every frame.
 * While no drag is under way, UpdateScroll eases verticalNormalizedPosition toward
 * targetYPosition. Ending a drag picks the nearest page and retargets. Initialize must run first,
 * because cells is null until then.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class VerticalScrollSnap<T> : ScrollRect where T : Component
{
	public float smooth = 10;

	protected int pageMax;
	public float pageHeight;
	[SerializeField]
	protected int pageIndex;

	[SerializeField]
	protected int cellIndex;

	protected List<T> cells;
	protected float targetYPosition;

	protected float perPage;
	protected bool dragging;
	protected int amount;

	public bool forcePositionUpdate;

	public void Initialize()
	{
		cells = content.GetComponentsInChildren(typeof(T)).Select(c => c as T).ToList();
		pageMax = cells.Count -1;
		// With 5 cells, pageMax is 4 and perPage is 0.25, so page i sits at i × 0.25; cells[0]
		// below needs at least one cell.
		perPage = 1f / pageMax;

		var cellRect = cells[0].GetComponent<RectTransform>();
		pageHeight = cellRect.sizeDelta.y;
		// The last page index matches a normalized position of 1, which is the top of a
		// ScrollRect.
		pageIndex = pageMax;
		cellIndex = pageIndex;

		verticalNormalizedPosition = 1;
		targetYPosition = GetSnapPosition();

		this.UpdateAsObservable()
			.Subscribe( _ => UpdateScroll() )
			.AddTo( this );
	}

	protected void UpdateScroll()
	{

		if (cells.Count < 2) {
			return;
		}
		if (!dragging && verticalNormalizedPosition != targetYPosition) {
			// Each frame covers smooth × deltaTime of the remaining gap; at 60 fps with smooth 10
			// that is about one sixth, and within 0.0009 the position is set exactly.
			verticalNormalizedPosition = Mathf.Lerp (verticalNormalizedPosition, targetYPosition, smooth * Time.deltaTime);
			if (Mathf.Abs (verticalNormalizedPosition - targetYPosition) < 0.0009f) {
				verticalNormalizedPosition = targetYPosition;
			}
		}
		// This flag is consumed once and recomputes the target from the current pageIndex.
		if (forcePositionUpdate) {
			forcePositionUpdate = false;
			targetYPosition = GetSnapPosition ();
		}
	}

	public override void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
	{
		base.OnBeginDrag(eventData);
		dragging = true;
	}

	public override void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
	{
		base.OnEndDrag(eventData);
		UpdateIndex();
		targetYPosition = GetSnapPosition();
		dragging = false;
	}
		
	protected void UpdateIndex()
	{
		var index = -1;
		if (!vertical || pageMax == 0) return;
		// A position of 0.6 with perPage 0.25 gives 2.4, which rounds to page 2, clamped to
		// 0..pageMax; amount records how many pages the drag moved.
		index = Mathf.RoundToInt(normalizedPosition.y / perPage);
		index = Mathf.Clamp(index, 0, pageMax);
		amount = index - pageIndex;
		pageIndex = index;
	}

	protected float GetSnapPosition()
	{
		return vertical && pageMax > 0 ? pageIndex * perPage : normalizedPosition.x;
	}
}
