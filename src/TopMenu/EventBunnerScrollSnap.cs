/*
 * Adds timed auto-advance, a swipe threshold and a row of pager dots to an infinite snap scroller
 * of event banners. Initialize loads the lit and unlit dot sprites, then starts the auto-scroll
 * timer and the pager watcher. The timer subscription is disposed when a drag begins and when the
 * object is destroyed, and a new one is made when the drag ends. PageScroll tweens the normalized
 * position by one page, then IndexCheck works out the new page and cell index, and SetPager reacts
 * to the cellIndex change by moving the lit dot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using General;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TopMenu
{
	public class EventBunnerScrollSnap : InfiniteScrollSnap<EventBunnerButton> {

		[HideInInspector]
		[SerializeField]
		private int scrollInterval;
		[HideInInspector]
		[SerializeField]
		private float animationTime;
		[SerializeField]
		private GameObject pagerContent;
		[SerializeField]
		private List<Image> pagerList = new List<Image>();
		private Sprite pagerOn;
		private Sprite pagerOff;
		private IDisposable disposableAutoScroll;

		private Vector2 beginDragPosition = Vector2.zero;

		public IEnumerator Initialize()
		{
			base.Initialize();

			yield return TextureAtlasManager.Instance
				.SetSprite("Textures/TopMenu/atlas_top_menu_00/atlas_top_menu_00", "top_info_pagecontrol_On", 
				(Sprite result) => { pagerOn = result; });
			yield return TextureAtlasManager.Instance
				.SetSprite("Textures/TopMenu/atlas_top_menu_00/atlas_top_menu_00", "top_info_pagecontrol_Normal",
				(Sprite result) => { pagerOff = result; });

			AutoScroll();
			SetPager();

			this.OnDestroyAsObservable().Subscribe(_ =>
			{
				disposableAutoScroll.Dispose();
			}).AddTo(this);
		}

		public override void OnBeginDrag(PointerEventData eventData)
		{
			base.OnBeginDrag(eventData);

			// The timer stops for the length of the drag so that it can't move the page while the
			// user holds it.
			disposableAutoScroll.Dispose();

			// The press position is where the finger first went down, not where the drag threshold
			// was crossed.
			beginDragPosition = eventData.pressPosition;
		}

		public override void OnEndDrag(PointerEventData eventData)
		{
			var endDragPosition = eventData.position;
			var dragX = endDragPosition.x - beginDragPosition.x;

			// A swipe of more than 5 pixels to the right goes back one page and more than 5 to the
			// left goes forward; within ±5 the view only snaps. For example, dragX = 40 calls
			// PageScroll(true).
			if (dragX > 5)      PageScroll(true);
			else if (dragX < -5) PageScroll(false);

			beginDragPosition = Vector2.zero;

			targetXPosition = GetSnapPosition();
			dragging = false;

			AutoScroll();
		}

		//auto scroll next page at every interval.
		void AutoScroll()
		{
			disposableAutoScroll = Observable.Interval(TimeSpan.FromSeconds(scrollInterval))
				.Where(_ => {
					// Ticks are ignored while dragging is set, which includes a running PageScroll
					// tween, and when there is at most one cell. Every tick that passes moves
					// forward one page.
					return cells.Count > 1 && dragging == false;
				})
				.Subscribe(_ => PageScroll(false));
		}

		void PageScroll(bool isBack)
		{
			dragging = true;
			var amount = isBack ? -1 : 1;
			// The tween target is (pageIndex + amount) / pageMax; for example, pageIndex 1 and
			// pageMax 4 moving forward gives 2 / 4 = 0.5.
			DOTween.To(x => horizontalNormalizedPosition = x, horizontalNormalizedPosition, (pageIndex + amount) / pageMax, animationTime)
				.OnComplete(() =>
				{
					//コンセプト違い対応&次後ページ送り対応
					IndexCheck();
					targetXPosition = GetSnapPosition();
					dragging = false;
				});
		}
        
		void SetPager()
		{
			pagerList = pagerContent.GetComponentsInChildren<Image>().ToList();

			int lastIndex = cellIndex;
			// Skip(1) drops the value emitted when the subscription starts, so only real index
			// changes move the dot.
			this.ObserveEveryValueChanged(sp => sp.cellIndex)
				.Skip(1)
				.Subscribe(index =>
				{
					// The direction is read from the cell index itself: amount is cleared once the
					// scroll settles, which may come before this check.
					bool isBack = (index == lastIndex - 1) || (lastIndex == 0 && index == cells.Count - 1);
					lastIndex = index;
					if (pagerList.Count > 1)
					{
						// The lit dot is found by matching its sprite name against pagerOn, so the
						// sprites must already be loaded.
						int currentIndex = pagerList.FindIndex(pager => pager.sprite.name == pagerOn.name);

						// The lit dot moves one step in the direction of the last page change and
						// wraps at either end.
						int nextIndex = isBack
							? ((currentIndex - 1 < 0) ? pagerList.Count - 1 : currentIndex - 1)
							: ((currentIndex + 1 > pagerList.Count - 1) ? 0 : currentIndex + 1);
						pagerList[nextIndex].sprite = pagerOn;
						pagerList[currentIndex].sprite = pagerOff;
					}
				})
				.AddTo(this);
		}

		protected void IndexCheck()
		{
			var currentIndex = -1;

			if (pageMax == 0) return;
				// The page comes from rounding position over perPage and is clamped to 0..pageMax;
				// for example, x 0.5 with perPage 0.25 gives page 2.
				currentIndex = Mathf.RoundToInt(normalizedPosition.x / perPage);
				currentIndex = Mathf.Clamp(currentIndex, 0, (int)pageMax);
				amount = currentIndex - (int)pageIndex;
				pageIndex = currentIndex;
				
				if (amount > 0)
				{
					// Moving forward wraps cellIndex to 0 once it has reached pageMax, and moving
					// back from 0 wraps to the last cell. A zero page change leaves cellIndex
					// alone.
					cellIndex = (cellIndex >= pageMax) ? 0 : cellIndex + amount;
				}
				else if (amount < 0)
				{
					cellIndex = (cellIndex <= 0f) ? cells.Count - 1 : cellIndex + amount;
				} else { return; }
		}

	}
}
