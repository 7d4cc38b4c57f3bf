/*
 * A horizontal ScrollRect that snaps to one cell per page and wraps endlessly by moving cells
 * between the two ends of the content. Initialize collects the cells, sets perPage to 1/(count-1)
 * and starts on the working agent's index. Update lerps toward targetXPosition and, on reaching an
 * end page, rotates a cell and shifts the page back by one. OnEndDrag turns the drag into a page
 * step. pageIndex tracks the visual position, cellIndex tracks which entry of cells is shown, and
 * every change reports the agent through AgentChange.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Linq;

namespace DeckEdit
{
	public class DeckAgentCustomizeScrollSnap : ScrollRect
	{
		public float smooth = 10f;
		private Vector2 normalizedPositionBeforeDrag = Vector2.zero;

		/// <summary>
		/// Cell count minus one. With a single cell this is 0, and the paging methods return early.
		/// </summary>
		private float pageMax;

		public float pageWidth;

		[SerializeField]
		private float pageIndex;

		/// <summary>
		/// Index into cells in collection order, which stays fixed while the sibling order rotates.
		/// </summary>
		[SerializeField]
		private int cellIndex;

		[SerializeField]
		List<DeckAgentCustomizeCell> cells;

		public Action<int> AgentChange;

		private float targetXPosition;
		private float perPage = 0f;
		private bool dragging = false;
		/// <summary>
		/// Signed page step of the last drag, which Update uses to pick the end to wrap.
		/// </summary>
		private int amount = 0;
		public bool forcePositionUpdate;


		public void Initialize()
		{
			cells = content.GetComponentsInChildren<DeckAgentCustomizeCell>().ToList();

			pageMax = cells.Count - 1;
			// With one cell this divides by zero; the later users check pageMax before relying on
			// perPage.
			perPage = 1f / pageMax;
			pageWidth = cells[0].GetComponent<RectTransform>().sizeDelta.x;
			pageIndex = DeckAgentCustomizeDataManager.Instance.IndexOfPosessionAgent;

			cellIndex = (int)pageIndex;

			// Starting on an end page wraps at once. For example, with 5 cells and index 4,
			// CheckPageMax moves the first sibling to the end and shows page 3.
			if (pageIndex == 0 || pageIndex == pageMax)
			{
				CheckPageMax();
				CheckPageMin();
			}
			else
			{
				horizontalNormalizedPosition = (pageIndex / pageMax);
			}

			targetXPosition = GetSnapPosition();

			GetComponent<CanvasGroup>().alpha = 1;
		}

		private void Update()
		{
			if (!dragging && horizontalNormalizedPosition != targetXPosition)
			{
				horizontalNormalizedPosition = Mathf.Lerp(horizontalNormalizedPosition, targetXPosition, smooth * Time.deltaTime);

				// Within 0.009 of the target, the position is snapped and the pending wrap is
				// applied.
				if (Mathf.Abs(horizontalNormalizedPosition - targetXPosition) < 0.009f)
				{
					// 端に近づいたならSiblingIndexを調整しながら連続化させる
					horizontalNormalizedPosition = targetXPosition;
					if (amount > 0)
					{
						CheckPageMax();
					}
					else if (amount < 0)
					{
						CheckPageMin();
					}

					targetXPosition = GetSnapPosition();
					amount = 0;
				}
			}

			if (forcePositionUpdate)
			{
				forcePositionUpdate = false;
				targetXPosition = GetSnapPosition();
			}
		}

		public override void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
		{
			normalizedPositionBeforeDrag = normalizedPosition;
			base.OnBeginDrag(eventData);
			dragging = true;
		}

		public override void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
		{
			base.OnEndDrag(eventData);
			UpdateIndex();
			targetXPosition = GetSnapPosition();
			dragging = false;
			SingletonMonoBehaviour<SEManager<General.MenuSEManager.CueId>>.Instance.Play(General.MenuSEManager.CueId.kChangePage);
		}

		private void UpdateIndex()
		{
			int indexToJump = -1;

			if (!horizontal || pageMax == 0)
			{
				return;
			}

			var isPositve = normalizedPosition.x - normalizedPositionBeforeDrag.x > 0;
			var releaseRateAdjuster = 0.48f;
			// perPage*0.48 nudges the release point in the drag direction, so a short drag moves
			// on a page. With 5 cells, perPage is 0.25, and a rightward release at 0.30 gives
			// (0.30+0.12)/0.25 = 1.68, which is page 2 rather than 1.
			var adjust = perPage * releaseRateAdjuster * (isPositve ? 1 : -1);

			indexToJump = Mathf.RoundToInt((normalizedPosition.x + adjust) / perPage);
			indexToJump = Mathf.Clamp(indexToJump, 0, (int)pageMax);

			amount = indexToJump - (int)pageIndex;

			pageIndex = indexToJump;

			if (amount > 0)
			{
				cellIndex = (cellIndex + amount) % cells.Count;
			}
			else if (amount < 0)
			{
				// The double modulo keeps a negative sum in range. For example, cellIndex 0 with
				// amount -1 and 5 cells gives 4.
				cellIndex = ((cellIndex + amount) % cells.Count + cells.Count) % cells.Count;
			}
			else
			{
				return;
			}

			AgentChange(cells[cellIndex].agentID);
		}

		private void CheckPageMax()
		{
			if (pageMax == 0)
			{
				return;
			}

			if (pageIndex == pageMax)
			{
				// Steps back one page and moves the first sibling to the end, so the content
				// shifts by one cell and the same cell stays on screen.
				pageIndex = pageIndex == 0 ? pageMax : pageIndex - 1;
				horizontalNormalizedPosition = (pageIndex / pageMax);
				cells.Where(cell => cell.transform.GetSiblingIndex() == 0).First().transform.SetAsLastSibling();
			}
		}

		private void CheckPageMin()
		{
			if (pageMax == 0)
			{
				return;
			}

			if (pageIndex == 0)
			{
				pageIndex = pageIndex == pageMax ? 0 : pageIndex + 1;
				horizontalNormalizedPosition = (pageIndex / pageMax);
				// The mirror of CheckPageMax: it steps forward one page and moves the last sibling
				// to the front.
				cells.Where(cell => cell.transform.GetSiblingIndex() == pageMax).First().transform.SetAsFirstSibling();
			}
		}

		public void PageJump()
		{
			var index = cells.FindIndex(cell => cell.IsMatch(DeckAgentCustomizeDataManager.Instance.posessionAgentInfo.id));
			Debug.Log(index);
			if (index == -1)
			{
				Debug.LogError("Not Found Page");
				return;
			}

			// Rotates the first sibling to the end and advances cellIndex one step at a time until
			// the wanted cell is current. Each intermediate agent is reported through AgentChange,
			// and pageIndex stays unchanged.
			while (cellIndex != index)
			{
				cells.Where(cell => cell.transform.GetSiblingIndex() == 0).First().transform.SetAsLastSibling();
				cellIndex = cellIndex >= pageMax ? 0 : cellIndex + 1;
				AgentChange(cells[cellIndex].agentID);
			}

			targetXPosition = GetSnapPosition();
		}

		private float GetSnapPosition()
		{
			// The snap target is the normalized x of pageIndex. Without horizontal scrolling, or
			// with a single cell, the current position is kept.
			return horizontal && pageMax > 0 ? pageIndex * perPage : normalizedPosition.x;
		}
	}
}
