/*
 * For full-screen card items, the scene's ADeckCardDetailWindowController prepares each newly
 * attached object. On every item update it maps the item index onto that object and returns the
 * card info, which initialises the CardDetailFullScreenObjectController found under the object.
 * OnPostSetupItems must run before any update arrives, since that is where the listener is
 * registered.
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
	[RequireComponent(typeof(InfiniteScrollFullScreen))]
	public class ItemControllerInfiniteFullScreen : UIBehaviour,IInfiniteScrollSetup
	{
		/// <summary>
		/// アイテムの生成
		/// </summary>
		/// <param name="obj"></param>
		public void OnInitializeAttachObject(GameObject obj)
		{
            ADeckCardDetailWindowController controller = FindObjectOfType<ADeckCardDetailWindowController>();
            controller.InitializeAttachObject(obj);
		}

		/// <summary>
		/// 無限スクロールのイベント
		/// </summary>
		public void OnPostSetupItems()
		{
			// UnityEvent listeners are not deduplicated, so calling this setup twice would deliver
			// each update twice.
			GetComponent<InfiniteScrollFullScreen>().onUpdateItem.AddListener(OnUpdateItem);
			GetComponentInParent<ScrollRect>().movementType = ScrollRect.MovementType.Unrestricted;
		}

		/// <summary>
		/// 生成したアイテムの更新
		/// </summary>
		/// <param name="itemCount"></param>
		/// <param name="obj"></param>
		public void OnUpdateItem(int itemCount,GameObject obj)
		{
            ADeckCardDetailWindowController controller = FindObjectOfType<ADeckCardDetailWindowController>();
			PosessionCardInfo info = controller.SetupCardFullScreenObject(itemCount, obj);

			// The detail view is initialised from the info the controller just returned for the
			// same index, keeping the object and its details in step.
			CardDetailFullScreenObjectController cardDetail = obj.GetComponentInChildren<CardDetailFullScreenObjectController>();
			cardDetail.Initialize(info);
		}
	}
}
