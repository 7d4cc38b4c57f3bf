/*
 * Snaps a ScrollRectLock's content to the nearest multiple of a cell pitch after the user drags.
 * Start subscribes to the scroll's drag events and applies the first ResizeInfo if there is one.
 * When a drag ends with snapping on, a coroutine waits until the velocity along the chosen axis
 * drops to the threshold. It then rounds the content's anchored position to the pitch, tweens it
 * there with DOTween, and reports the target through EventOnEndDrag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace General
{
	[RequireComponent(typeof(LayoutElement))]
	[RequireComponent(typeof(ScrollRectLock))]
	public class ScrollLockControllerInfinite : MonoBehaviour
	{
		[Serializable]
		public class ResizeInfo
		{
			public Vector2 Cell;
			public Vector2 Spacing;
		}

		/// <summary>
		/// The pitch for each entry is Cell plus Spacing, per axis.
		/// </summary>
		public List<ResizeInfo> m_ResizeInfos; // Resize時に入れる値。インデックスをresizeIdに対応させる
		public bool m_IsSnap = true; // 自動スナップを有効にするかどうか
		public float m_SnapStartVelocity = 200; // 自動スナップが始まる速度の閾値
		public float m_SnapDuration = 0.2f; // スナップにかかる時間
		public bool m_IsHorizontal = true; // 横方向のスクロールなのかどうか。falseなら縦方向のスクロール
		public System.Action<float> EventOnEndDrag { get; set; }

		private ScrollRectLock m_Scroll;
		private Vector2 m_ScrollDelta; // ドラッグ中の移動量
		private Coroutine m_Coroutine;
		private Vector2 m_SnapCellSize = Vector2.zero;

		private void Start()
		{
			m_Scroll = GetComponent<ScrollRectLock>();
			m_Scroll.onBeginDrag.AddListener(OnBeginDrag);
			m_Scroll.onDrag.AddListener(OnDrag);
			m_Scroll.onEndDrag.AddListener(OnEndDrag);
			//resize 0 use
			if (m_ResizeInfos.Count > 0) {
				Resize(0);
			}
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			// ドラッグ開始時のみ動く
			m_ScrollDelta = Vector2.zero;
		}

		public void OnDrag(PointerEventData eventData)
		{
			// ドラッグ中の移動量(プラスが右下、マイナスが左上)
			m_ScrollDelta += eventData.delta;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			// ドラッグ終了後に自動スナップを開始する
			if (m_IsSnap) {
				// Stopping the earlier wait loop keeps a quick second drag from producing two
				// snaps.
				if (m_Coroutine != null) StopCoroutine(m_Coroutine);
				m_Coroutine = StartCoroutine(coWaitSnapStart());
			}
		}

		public void ResetPosition()
		{
			// Stopping inertia first keeps leftover velocity from moving the content away from the
			// reset position.
			m_Scroll.StopMovement();
			m_Scroll.verticalNormalizedPosition = 1;
		}

		public void Resize(Vector2 cellSize)
		{
			m_SnapCellSize = cellSize;
			ResetPosition();
		}

		public void Resize(int resizeId)
		{
			var info = m_ResizeInfos[resizeId];
			// For example, Cell (200,100) with Spacing (10,5) gives a pitch of (210,105).
			var snapSize = new Vector2(info.Cell.x + info.Spacing.x, info.Cell.y + info.Spacing.y);
			Resize(snapSize);
		}

		private IEnumerator coWaitSnapStart()
		{
			// Only the scroll axis is checked, and the absolute value covers both directions.
			while (Mathf.Abs(m_IsHorizontal ? m_Scroll.velocity.x : m_Scroll.velocity.y) > m_SnapStartVelocity) {
				yield return null;
			}
			Snap();
		}

		// スクロールスナップを行う
		private void Snap()
		{
			var target = m_Scroll.content;
			float to = 0;

			if (m_IsHorizontal) {
				var sign = target.anchoredPosition.x >= 0 ? 1 : -1;
				// Adding half a pitch toward the sign and then truncating with the int cast rounds
				// half away from zero. With pitch 210, x=100 gives 205/210 → 0 → 0, and x=-320
				// gives -425/210 → -2 → -420.
				to = (int)((target.anchoredPosition.x + (sign * m_SnapCellSize.x / 2)) / m_SnapCellSize.x) * m_SnapCellSize.x;
			}
			else {
				var sign = target.anchoredPosition.y >= 0 ? 1 : -1;
				// This is the same rounding on y, using the vertical pitch.
				to = (int)((target.anchoredPosition.y + (sign * m_SnapCellSize.y / 2)) / m_SnapCellSize.y) * m_SnapCellSize.y;
			}
			Move(to);
		}

		public void Move(float target)
		{
			// Uses the inspector duration and always raises EventOnEndDrag.
			Move(target, m_SnapDuration, true);
		}

		public void Move(float target, float snapDuration, bool isEventInvoke)
		{
			// 途中で止めたときには、速度情報を元に移動しないように停止する
			m_Scroll.StopMovement();
			// 移動処理
			if (m_IsHorizontal)
				m_Scroll.content.DOAnchorPosX(target, snapDuration, true);
			else
				m_Scroll.content.DOAnchorPosY(target, snapDuration, true);

			// This fires as soon as the tween starts and passes the intended target rather than a
			// reached position.
			if (EventOnEndDrag != null && isEventInvoke) {
				EventOnEndDrag(target);
			}
		}
	}
}
