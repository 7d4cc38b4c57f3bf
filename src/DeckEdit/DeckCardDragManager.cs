/*
 * Handles dragging a card out of the deck list. Starting a drag spawns a dragging-card object,
 * locks the possession list's scroll and raises EventDragStart with the card's ID. Ending a drag
 * unlocks the scroll and raycasts at the current input position. If the drop target is hit, the
 * card is reduced from the deck through the card pool singleton, and then EventDragEnd fires. A
 * double tap spawns the dragging object flagged for immediate drop and reduces the card at once. A
 * lock flag, toggled from outside, blocks new drags.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DeckEdit
{
	public class DeckCardDragManager : MonoBehaviour
	{
		/// <summary>ドラッグを開始した際に生成するプレハブ。通常は「DeckEdit/DragingCard」</summary>
		[SerializeField, Tooltip("ドラッグを開始した際に生成するプレハブ。通常は「DeckEdit/DragingCard」")] GameObject draggingCardPrefab;

		/// <summary>ドラッグ中のカードの親となるゲームオブジェクト。通常は「Canvas/WrapPanel」</summary>
        [SerializeField, Tooltip("ドラッグ中のカードの親となるゲームオブジェクト。通常は「Canvas/WrapPanel」")] GameObject m_ParentObj;

		/// <summary>カードがドラッグされた際にスクロールを停止したいオブジェクト。普通は「...PossessionCardListPanel/ScrollPanel」</summary>
        [SerializeField, Tooltip("カードがドラッグされた際にスクロールを停止したいオブジェクト。普通は「...PossessionCardListPanel/ScrollPanel」")] ScrollRectEx scroll;

		/// <summary>カードプール制御クラス参照</summary>
		[SerializeField] CardPoolController m_CardPoolController;

		/// <summary>ドロップ対象の親オブジェクト</summary>
		[SerializeField] GameObject m_DropTargetObj;

		/// <summary>
		/// While true, TryBeginPossesionCardDrag does nothing. The scroll snap controller sets it
		/// once vertical scrolling passes 50 units and clears it on drag end.
		/// </summary>
		bool isCardDragLock;

		public System.Action<CardID> EventDragStart { get; set; }
		public System.Action EventDragEnd { get; set; }

		/// <summary>
		/// Holds only the most recently spawned dragging object, because each creation overwrites
		/// it.
		/// </summary>
		GameObject DraggingObject { get; set; }

		public void TryBeginPossesionCardDrag(EditDeckCardInfo cardInfo)
		{
			if (!isCardDragLock)
			{
				CreateDraggingCard(cardInfo);
				// Locking keeps the list from moving under the finger while the card is carried.
				scroll.LockScroll();
				EventDragStart?.Invoke(cardInfo.CardID);
			}
		}

		void CreateDraggingCard(EditDeckCardInfo cardInfo)
		{
			// The prefab's RectTransform is instantiated under m_ParentObj, then sized with the
			// card pool's NORMAL cell size.
			var instantiateDragingObject = m_ParentObj.CreateAddChildUGUI(
				draggingCardPrefab.GetComponent<RectTransform>());
			DraggingObject = instantiateDragingObject.gameObject;
			var draggingController = DraggingObject.GetComponent<DraggingDeckCardController>();
            draggingController.Init(cardInfo, m_CardPoolController.GetResizeCell(DeckCardResizeInfo.TYPE.NORMAL));
		}

		public void OnEndCardDrag(EditDeckCardInfo cardInfo, Vector2 position)
		{
			// Unlocked before the hit test, so the scroll is restored whether or not the drop
			// lands; EventDragEnd fires in both cases.
			scroll.UnlockScroll();
			if (IsDropTarget(position))
			{
				DropTarget(cardInfo);
			}
			EventDragEnd?.Invoke();
		}

		public void DropTarget(EditDeckCardInfo cardInfo)
		{
			// Goes through the static Instance, not the serialized m_CardPoolController.
			var pool = CardPoolController.Instance;
			pool.ReduceCardFromDeck(cardInfo.CardID);
		}

		public void DropTargetImmediate(EditDeckCardInfo cardInfo)
		{
			// ダブルタップした（選択時アニメーション無し）
			CreateDraggingCard(cardInfo);
			var draggingController = DraggingObject.GetComponent<DraggingDeckCardController>();
			draggingController.IsImmediateDrop = true;
			DropTarget(cardInfo);
		}

		public bool IsDropTarget(Vector2 position)
		{
			var pointer = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
			// Hit-tests the live input position from InputUtility, not the position argument.
			pointer.position = InputUtility.GetInputPos();

			var results = new List<UnityEngine.EventSystems.RaycastResult>();
			UnityEngine.EventSystems.EventSystem.current.RaycastAll(pointer, results);

			// Matches by name, so any hit object whose name equals m_DropTargetObj's name counts
			// as the drop target.
			return results.Any(res => res.gameObject.name == m_DropTargetObj.name);
		}

		public void LockDragCard()
		{
			isCardDragLock = true;
		}

		public void UnlockDragCard()
		{
			isCardDragLock = false;
		}
	}
}
