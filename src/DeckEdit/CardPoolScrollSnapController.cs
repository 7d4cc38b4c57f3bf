/*
 * Handles vertical scrolling of the card pool through a ScrollRectEx on the same object, raising
 * EventScrollStart when a drag begins and EventScrollEnd with the current page when motion stops.
 * After a drag, a coroutine waits for the velocity to fall and then either tweens to the nearest
 * row or just reports the end. Page math uses the cell size passed to Resize, which must be set
 * before MovePage, GetNowPage or Snap.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
#pragma warning disable 618

namespace DeckEdit
{
	public class CardPoolScrollSnapController : MonoBehaviour
	{
		/// <summary>
		/// Assigned in Start; null before then.
		/// </summary>
		public ScrollRectEx Scroll { get; set; }

		public System.Action EventScrollStart;
		public System.Action<int> EventScrollEnd;

		private Vector2 m_ScrollDelta = Vector2.zero;
		/// <summary>
		/// Only one wait coroutine runs at a time, because each drag end stops the previous one.
		/// </summary>
		private Coroutine m_Coroutine = null;

		public bool m_IsSnap = true;
		public float m_SnapStartVelocity = 200f;
		public float m_SnapDuration = 0.2f;

		private Vector2 m_SnapCellSize = Vector2.zero;
		private void Start()
		{
			Scroll = GetComponent<ScrollRectEx>();
			Scroll.onBeginDrag.AddListener(OnBeginDrag);
			Scroll.onDrag.AddListener(OnDrag);
			Scroll.onEndDrag.AddListener(OnEndDrag);
		}


		public void OnBeginDrag(PointerEventData eventData)
		{
			m_ScrollDelta = Vector2.zero;
			EventScrollStart?.Invoke();
		}

		public void OnDrag(PointerEventData eventData)
		{
			m_ScrollDelta += eventData.delta;
			// Once the vertical distance dragged since the drag began exceeds the threshold, card
			// dragging is locked; each drag end unlocks it.
			if (Mathf.Abs(m_ScrollDelta.y) > DeckEditDefine.DISTANCE_DETECT_DRAG)
			{
				var dragCardManager = FindObjectOfType<PossesionCardDragManager>();
				dragCardManager.LockDragCard();
			}
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			var dragCardManager = FindObjectOfType<PossesionCardDragManager>();
			dragCardManager.UnlockDragCard();

			if (m_IsSnap)
			{
				if (m_Coroutine != null)
				{
					StopCoroutine(m_Coroutine);
				}
				m_Coroutine = StartCoroutine(coWaitSnapStart());
			}
			else
			{
				if (m_Coroutine != null)
				{
					StopCoroutine(m_Coroutine);
				}
				m_Coroutine = StartCoroutine(CoWaitScrollEnd());
			}
		}

		private IEnumerator CoWaitScrollEnd()
		{
			while (Mathf.Abs(Scroll.velocity.y) > 10f)
			{
				yield return null;
			}

			ScrollEnd();
		}

		/// <summary>
		/// スクロールの位置をTopにする
		/// </summary>
		public void ResetPosition()
		{
			Scroll.StopMovement();
			Scroll.verticalNormalizedPosition = 1;
		}

		public void Resize(Vector2 cellSize)
		{
			m_SnapCellSize = cellSize;
			ResetPosition();
		}

		/// <summary>
		/// ページ数を指定してスクロールさせる
		/// </summary>
		/// <param name="pageNo"></param>
		/// <param name="isImmediately"></param>
		public void MovePage(int pageNo, bool isImmediately = false)
		{
			var rect = GetComponent<RectTransform>();
			// Height 640 with a 212 cell gives 3 rows, so page 2 targets 212×3×1=636.
			int rowNum = (int)(rect.sizeDelta.y / m_SnapCellSize.y);

			Move(m_SnapCellSize.y * rowNum * (pageNo - 1), isImmediately);
			Debug.Log(string.Format("height {0} / cellSize {1} = rowNum {2}",rect.sizeDelta.y, m_SnapCellSize.y, (int)(rect.sizeDelta.y / m_SnapCellSize.y)));
		}
		/// <summary>
		/// 現在参照中のページ番号を返す
		/// </summary>
		/// <returns></returns>
		public int GetNowPage()
		{
			var rect = GetComponent<RectTransform>();
			int rowNum = (int)(rect.sizeDelta.y / m_SnapCellSize.y);
			// A content y of 700 gives 700/636=1, so page 2.
			int pageNo = (int)(Scroll.content.anchoredPosition.y / (m_SnapCellSize.y * rowNum)) + 1;
			return pageNo;
		}

		private IEnumerator coWaitSnapStart()
		{
			while (Mathf.Abs(Scroll.velocity.y) > m_SnapStartVelocity)
			{
				yield return null;
			}

			Snap();
		}

		private void Snap()
		{
			var content = Scroll.content;
			// Rounds to the nearest row: cell 212 with y 330 gives (330+106)/212=2, so the target
			// is 424.
			Move((int)((content.anchoredPosition.y + (m_SnapCellSize.y / 2)) / m_SnapCellSize.y) * m_SnapCellSize.y);
		}

		private void Move(float target, bool isImmediately = false)
		{
			Scroll.StopMovement();

			// Duration 0 moves at once; the snapping flag rounds to whole pixels. ScrollEnd runs
			// on completion, so MovePage also raises EventScrollEnd.
			Scroll.content.DOAnchorPosY(target, isImmediately ? 0 : m_SnapDuration, true)
				.OnComplete(ScrollEnd);
		}

		private void ScrollEnd()
		{
			EventScrollEnd?.Invoke(GetNowPage());
		}
	}
}
