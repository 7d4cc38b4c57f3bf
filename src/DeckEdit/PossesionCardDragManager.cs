/*
 * Runs drags of owned cards into the deck. A drag creates a dragging copy under the parent panel
 * and locks list scrolling unless dragging is locked. Ending a drag unlocks scrolling, adds the
 * card through the CardPoolController singleton if the pointer is over the drop target, and then
 * notifies listeners. DropTargetImmediate adds a card without a drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DeckEdit {
public class PossesionCardDragManager : MonoBehaviour {
	[Tooltip("ドラッグを開始した際に生成するプレハブ。通常は「DeckEdit/DragingCard」")]
	[SerializeField]
	private GameObject			draggingCardPrefab;
	[Tooltip("ドラッグ中のカードの親となるゲームオブジェクト。通常は「Canvas/WrapPanel」")]
	[SerializeField]
	private GameObject			m_ParentObj;
	[Tooltip("カードがドラッグされた際にスクロールを停止したいオブジェクト。普通は「...PossessionCardListPanel/ScrollPanel」")]
	[SerializeField]
	private ScrollRectEx		scroll;
	[SerializeField]
	private CardPoolController	m_CardPoolController;
	[SerializeField]
	private GameObject			m_DropTargetObj;

	private bool				isCardDragLock;

	public Action<CardID> EventDragStart{ get; set; } 
	public Action EventDragEnd{ get; set; }

	private GameObject			DraggingObject { get; set; }



	public void TryBeginPossesionCardDrag(PosessionCardInfo cardInfo) {
		Debug.Log("TryBeginPossesionCardDrag isCardDragLock : " + isCardDragLock);
		// While dragging is locked nothing happens: no copy, no scroll lock and no start event.
		if (!isCardDragLock) {
			CreateDraggingCard (cardInfo);

			scroll.LockScroll ();

			if (this.EventDragStart != null)
				this.EventDragStart (cardInfo.CardID);
		}
	}

	public void SetIsDropEnabled(bool isDropEnabled)
	{
		// Does nothing when no dragging copy exists.
		if (this.DraggingObject == null)
			return;

		var draggingCardController = this.DraggingObject.GetComponent<DraggingCardController>();
		draggingCardController.IsDropEnabled = isDropEnabled;
	}

	void CreateDraggingCard(PosessionCardInfo cardInfo, bool isImmediate = false) {
		RectTransform creContObj = UnityEx.CreateAddChildUGUI(m_ParentObj, draggingCardPrefab.GetComponent<RectTransform>(), false);
		DraggingObject = creContObj.gameObject;
		var controller = DraggingObject.GetComponent<DraggingCardController>();

		controller.Init(cardInfo, m_CardPoolController.GetResizeCell(DeckCardResizeInfo.TYPE.NORMAL), isImmediate);
	}

	public void OnEndCardDrag(PosessionCardInfo cardInfo, Vector2 position) {
		scroll.UnlockScroll ();

		if (IsDropTarget (position))
			DropTarget (cardInfo);

		if (this.EventDragEnd != null)
			this.EventDragEnd ();
	}

	public void DropTarget(PosessionCardInfo cardInfo) {
		CardPoolController cardPool = SingletonMonoBehaviour<CardPoolController>.Instance;
		cardPool.AddCardToDeck (cardInfo.CardID, false, true);
	}

	public void DropTargetImmediate(PosessionCardInfo cardInfo) {
		// Creates the dragging copy in immediate mode and flags it, then adds the card at once.
		CreateDraggingCard(cardInfo, isImmediate:true);
		
		var controller = DraggingObject.GetComponent<DraggingCardController>();
		controller.IsImmediateDrop = true;
		
		DropTarget (cardInfo);
	}

	public bool IsDropTarget(Vector2 position) {
		// ドロップ位置にターゲットが存在するか
		PointerEventData pointData = new PointerEventData(EventSystem.current);
		// The raycast uses the current input position, not the position argument. A hit counts
		// when any hit object has the same name as m_DropTargetObj.
		pointData.position = InputUtility.GetInputPos();
		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(pointData, results);
		return results.Any(res => res.gameObject.name == m_DropTargetObj.name);
	}

	//! カードドラッグを禁止
	public void LockDragCard()
	{
		this.isCardDragLock = true;
	}

	//! カードドラッグの禁止解除
	public void UnlockDragCard()
	{
		this.isCardDragLock = false;
	}
}
}
