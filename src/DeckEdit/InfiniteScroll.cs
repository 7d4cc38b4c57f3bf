/*
 * Passes the base scroll's attach and post-setup hooks on to an IInfiniteScrollSetup component on
 * the same GameObject, when one exists.
 */
using UnityEngine;

namespace DeckEdit
{
	/// <summary>
	/// デッキ編集の再利用スクロール: 両方向に終わりなく回り、
	/// アイテムの生成とセットアップ完了を IInfiniteScrollSetup に知らせる.
	/// </summary>
	public class InfiniteScroll : UtilInfiniteScroll
	{
		public static readonly int ITEM_MARGIN = 2;

		public void Setup(bool isScroll)
		{
			// Uses a fixed margin of two items, with false and 0 for the base class's other
			// parameters.
			Setup(isScroll, ITEM_MARGIN, false, 0);
		}

		protected override void OnAttachItem(GameObject obj)
		{
			IInfiniteScrollSetup setup = GetComponent(typeof(IInfiniteScrollSetup)) as IInfiniteScrollSetup;
			if (setup != null)
			{
				setup.OnInitializeAttachObject(obj);
			}
		}

		protected override void OnPostSetup()
		{
			IInfiniteScrollSetup setup = GetComponent(typeof(IInfiniteScrollSetup)) as IInfiniteScrollSetup;
			if (setup != null)
			{
				setup.OnPostSetupItems();
			}
		}
	}
}
