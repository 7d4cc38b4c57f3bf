/*
 * Hooks an infinite scroll's item-update event so that each updated item is filled in by the
 * scene's ADeckCardDetailWindowController. Setup also lets the parent ScrollRect move without
 * bounds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace DeckEdit
{
	/// <summary>
	/// Infiniteスクロールの見た目の処理
	/// </summary>
	[RequireComponent(typeof(InfiniteScroll))]
	public class ItemControllerInfinite : UIBehaviour,IInfiniteScrollSetup
	{
		/// <summary>
		/// Left empty: attached objects need no setup in this variant.
		/// </summary>
		public void OnInitializeAttachObject(GameObject obj)
		{
		}

		/// <summary>
		/// 無限スクロールのイベント
		/// </summary>
		public void OnPostSetupItems()
		{
			GetComponent<InfiniteScroll>().onUpdateItem.AddListener(OnUpdateItem);
			// Unrestricted removes clamping and elastic bounds, so the content can keep moving in
			// either direction.
			GetComponentInParent<ScrollRect>().movementType = ScrollRect.MovementType.Unrestricted;
		}

		/// <summary>
		/// 生成したアイテムの更新
		/// </summary>
		/// <param name="itemCount"></param>
		/// <param name="obj"></param>
		public void OnUpdateItem(int itemCount,GameObject obj)
		{
            // Looked up on every update; an ADeckCardDetailWindowController must exist in the
            // scene, as the result is used directly.
            ADeckCardDetailWindowController controller = FindObjectOfType<ADeckCardDetailWindowController>();
            controller.SetupCardDetail(itemCount, obj);
		}
	}
}
