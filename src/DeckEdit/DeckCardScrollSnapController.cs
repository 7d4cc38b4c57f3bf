/*
 * Snaps a vertical card list to whole rows and blocks card drags while the user scrolls
 * vertically. Scroll drag deltas are summed from drag begin, and more than 50 units of vertical
 * travel locks card drags. Drag end unlocks them. If snapping is on, it restarts a coroutine that
 * waits for vertical velocity to settle, then tweens the content to the nearest row. Resize must
 * set the cell size before snapping or paging, since both divide by it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace DeckEdit
{
	public class DeckCardScrollSnapController : MonoBehaviour
	{
		[SerializeField]
		private ScrollRectEx m_Scroll;
		[SerializeField]
		private bool m_IsSnap = true;
		[SerializeField]
		private float m_SnapStartVelocity = 200f;
		[SerializeField]
		private float m_SnapDuration = 0.2f;

		private Vector2 m_SnapCellSize;
		private Vector2 m_ScrollDelta;
		private Coroutine m_Coroutine;
		private RectTransform rect;

		private RectTransform Rect
		{
			get
			{
				if (rect == null)
				{
					rect = GetComponent<RectTransform>();
				}
				return rect;
			}
		}

		private void Awake()
		{
			m_Scroll.onBeginDrag.AddListener(OnBeginDrag);
			m_Scroll.onDrag.AddListener(OnDrag);
			m_Scroll.onEndDrag.AddListener(OnEndDrag);
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			m_ScrollDelta = Vector2.zero;
		}

		public void OnDrag(PointerEventData eventData)
		{
			m_ScrollDelta += eventData.delta;

			// The lock is requested on every drag event past the threshold, not just once.
			if (Mathf.Abs(m_ScrollDelta.y) > 50f)
			{
				var manager = FindObjectOfType<DeckCardDragManager>();
				manager.LockDragCard();
			}
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			var manager = FindObjectOfType<DeckCardDragManager>();
			manager.UnlockDragCard();

			if (m_IsSnap)
			{
				// Stopping the pending wait keeps at most one snap queued.
				if (m_Coroutine != null)
				{
					StopCoroutine(m_Coroutine);
				}
				m_Coroutine = StartCoroutine(coWaitSnapStart());
			}
		}

		public void Resize(Vector2 cellSize)
		{
			m_SnapCellSize = cellSize;
			// Resetting also scrolls to the top, where 1 is the top in normalized terms.
			m_Scroll.verticalNormalizedPosition = 1.0f;
		}

		private IEnumerator coWaitSnapStart()
		{
			// Waits frame by frame until vertical speed is at or below m_SnapStartVelocity.
			while (Mathf.Abs(m_Scroll.velocity.y) > m_SnapStartVelocity)
			{
				yield return null;
			}
			Snap();
		}

		private void Snap()
		{
			var content = m_Scroll.content;
			// Rounds to the nearest row. With cell height 100, y=240 gives (240+50)/100=2.9,
			// truncated to 2, so the target is 200. y=260 gives 3.1, so the target is 300.
			float target = ((int)((content.anchoredPosition.y + m_SnapCellSize.y / 2) / m_SnapCellSize.y)) * m_SnapCellSize.y;
			content.DOAnchorPosY(target, m_SnapDuration, true);
			Move(((int)((content.anchoredPosition.y + m_SnapCellSize.y / 2) / m_SnapCellSize.y)) * m_SnapCellSize.y);
		}

		private void Move(float target)
		{
			// StopMovement clears scroll inertia so it does not fight the tween.
			m_Scroll.StopMovement();
			var content = m_Scroll.content;
			content.DOAnchorPosY(target, m_SnapDuration, true);
		}

		public void MovePage(int pageNo)
		{
			// Counts how many whole rows fit in this object's height.
			var rowNum = (int)(Rect.sizeDelta.y / m_SnapCellSize.y);
			int page = pageNo;

			// 指定ページを基準に一つ前のページを中心に表示スクロールしない場合は先頭へ戻る（計算して無理に移動しない）
			page -= 2;
			// With 4 visible rows, pageNo 6 scrolls to 4 rows down, leaving two rows above it.
			// pageNo 3 (below 4) or pageNo 1 (negative after subtraction) returns to the top.
			if (page < 0 || pageNo < rowNum)
			{
				page = 0;
			}

			Move(m_SnapCellSize.y * page);
		}
	}
}
