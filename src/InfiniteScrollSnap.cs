/*
 * Turns a horizontal ScrollRect into a looping pager whose pages are the content's child
 * components of type T. Initialize gathers the cells and starts a per-frame UpdateScroll. When a
 * drag ends, UpdateIndex picks the nearest page and UpdateScroll eases toward it. Once the view
 * settles on an end page, a cell moves from the opposite end and the page index steps back by one,
 * so a neighbor stays on both sides.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InfiniteScrollSnap<T> : ScrollRect where T : Component {
    public float smooth = 10f;

    protected float pageMax;
    public float pageWidth;
    [SerializeField]
    protected float pageIndex;
    [SerializeField]
    protected int cellIndex;
    protected List<T> cells;

    protected float targetXPosition;
    protected float perPage;
    protected bool dragging;

    protected int amount;
    public bool forcePositionUpdate;

    public void Initialize() {
        cells = content.GetComponentsInChildren(typeof(T)).Select(com => com as T).ToList();

        // Each cell is one page: with five cells, pageMax is 4 and perPage is 0.25 in normalized
        // scroll units.
        pageMax = cells.Count - 1;
        perPage = 1f / pageMax;

        // At least one cell is required, and page width is read from the first.
        RectTransform cellRT = cells[0].GetComponent<RectTransform>();
        pageWidth = cellRT.sizeDelta.x;

        pageIndex = 0;
        cellIndex = (int) pageIndex;

        // Starting on page 0, CheckPageMin moves the last cell to the front and steps to page 1,
        // leaving a cell to the left.
        if ((pageIndex == 0 || pageIndex == pageMax) && pageMax > 1) {
            CheckPageMax();
            CheckPageMin();
        } else {
            horizontalNormalizedPosition = pageIndex / pageMax;
        }

        targetXPosition = GetSnapPosition();

        gameObject.GetComponent<Image>().color = Color.white;

        // The subscription is disposed along with this component.
        this.UpdateAsObservable().Subscribe(a => UpdateScroll()).AddTo(this);
    }

    protected void UpdateScroll() {
        // With one cell, pageMax is 0, so there is nothing to page between.
        if (cells.Count < 2) return;

        if (!dragging && horizontalNormalizedPosition != targetXPosition) {
            horizontalNormalizedPosition = Mathf.Lerp(horizontalNormalizedPosition, targetXPosition, smooth * Time.deltaTime);
            // Lerp only approaches the target, so the position is snapped once it is within 9e-4.
            if (Mathf.Abs(horizontalNormalizedPosition - targetXPosition) < 9e-4f) {
                horizontalNormalizedPosition = targetXPosition;
            }
        }

        if (forcePositionUpdate) {
            forcePositionUpdate = false;
            targetXPosition = GetSnapPosition();
        }

        // Cells are recycled only after the ease has landed and no drag is active.
        if (Mathf.Abs(horizontalNormalizedPosition - targetXPosition) < .000005f && Mathf.Abs(amount) != 0 && !dragging) {
            if (amount > 0) {
                CheckPageMax();
            } else if (amount < 0) {
                CheckPageMin();
            }

            targetXPosition = GetSnapPosition();
            amount = 0;
        }
    }

    public override void OnBeginDrag(PointerEventData eventData) {
        base.OnBeginDrag(eventData);

        dragging = true;
    }

    public override void OnEndDrag(PointerEventData eventData) {
        base.OnEndDrag(eventData);

        UpdateIndex();
        targetXPosition = GetSnapPosition();
        dragging = false;
    }

    protected void UpdateIndex() {
        int indx = -1;

        if (!horizontal || pageMax == 0) {
            return;
        }

        // This picks the nearest page: with perPage 0.25, an x of 0.6 gives 2.4, which rounds to
        // 2.
        indx = Mathf.RoundToInt(normalizedPosition.x / perPage);
        indx = Mathf.Clamp(indx, 0, (int) pageMax);
        amount = indx - (int) pageIndex;
        pageIndex = indx;

        if (amount > 0) {
            cellIndex = (cellIndex + amount) % cells.Count;
        } else if (amount < 0) {
            // Adding Count before the final modulo keeps the index non-negative: from 0, moving -1
            // with 5 cells gives 4.
            cellIndex = ((cellIndex + amount) % cells.Count + cells.Count) % cells.Count;
        }
    }

    protected void CheckPageMax() {
        if (pageMax == 0) {
            return;
        }
        if (pageIndex == pageMax) {
            pageIndex = pageIndex == 0 ? pageMax : pageIndex - 1;
            horizontalNormalizedPosition = pageIndex / pageMax;
            // Moving the first child to the end, together with the index drop, keeps the same cell
            // in view.
            cells.Where(cell => cell.transform.GetSiblingIndex() == 0).First().transform.SetAsLastSibling();
        }
    }

    protected void CheckPageMin() {
        if (pageMax == 0) {
            return;
        }
        if (pageIndex == 0) {
            pageIndex = pageIndex == pageMax ? 0 : pageIndex + 1;
            horizontalNormalizedPosition = pageIndex / pageMax;
            cells.Where(cell => cell.transform.GetSiblingIndex() == pageMax).First().transform.SetAsFirstSibling();
        }
    }

    protected float GetSnapPosition() {
        return horizontal && pageMax > 0 ? pageIndex * perPage : normalizedPosition.x;
    }
}
