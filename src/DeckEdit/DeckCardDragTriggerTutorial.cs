/*
 * Provides a tutorial-only area for starting a card drag in deck editing. On Start it hooks the
 * drag start and drag end handlers to the scene's DeckCardDragManager. It then checks every frame
 * for a press that has moved horizontally farther than dragBeginLength from where it began. When
 * that happens it hides itself and asks the drag manager to drag the card found for m_CardIdArt.
 * When the manager reports a drag start, the dragged card is moved in front of the tutorial UI.
 */
namespace DeckEdit
{
	using UniRx;
	using UniRx.Triggers;
	using UnityEngine;
	using SystemTutorial;

	/// <summary>
	/// デッキ編成チュートリアルでカードのドラッグを開始できる範囲の実装.
	/// </summary>
	public class DeckCardDragTriggerTutorial : DragTriggerTutorial
	{
		//----------------------------------------------------------
		#region MonoBehaviour function

		/// <summary>
		/// Start this instance.
		/// </summary>
		void Start ()
		{
			// Handlers are hooked before the per-frame watch starts; if no DeckCardDragManager
			// exists in the scene, nothing is hooked.
			this.RegisterRelation();

			// ドラッグの監視スタート
			this.UpdateAsObservable()
				.Where(_ => this.isDragging && ! this.isDragStarted)
				.Where(_ => System.Math.Abs(beginPointerDownPos.x - InputUtility.GetInputPos().x) > dragBeginLength)
				.Subscribe(_ => {
					this.SetupDragStart();
					// Setting this after SetupDragStart makes the filter above reject later
					// frames, so one press starts at most one drag while the flag stays true.
					this.isDragStarted = true;
				})
				.AddTo(this)
				;
			
		}
		#endregion MonoBehaviour function
		//----------------------------------------------------------


		//----------------------------------------------------------
		#region private method

		protected override void RegisterRelation()
		{
			var dragMgr = FindObjectOfType<DeckCardDragManager>();
			if (dragMgr != null) {
				// ドラッグ開始
				dragMgr.EventDragStart += this.OnEventDragStart;
				// ドラッグ終了
				dragMgr.EventDragEnd += this.OnEventDragEnd;
			}
		}

		protected override void UnRegisterRelation()
		{
			// The manager is looked up again here; removing a handler that was never added is a
			// no-op for C# events.
			var dragMgr = FindObjectOfType<DeckCardDragManager>();
			if (dragMgr != null) {
				// ドラッグ開始
				dragMgr.EventDragStart -= this.OnEventDragStart;
				// ドラッグ終了
				dragMgr.EventDragEnd -= this.OnEventDragEnd;
			}
		}

		/// <summary>
		/// Setups the drag start.
		/// </summary>
		protected override void SetupDragStart()
		{
			// ドラッグ開始
			this.gameObject.SetActive(false);
			this.isPressed = false;

			// DragManagerを取得しドラッグ開始を開始
			var targetCardInfo = UserDeckDataManager.Instance.GetInfo (this.m_CardIdArt);
			var dragMgr = FindObjectOfType<DeckCardDragManager> ();
			dragMgr.TryBeginPossesionCardDrag (targetCardInfo);

		}

		/// <summary>
		/// Raises the event drag start event.
		/// </summary>
		protected override void OnEventDragStart(CardID cardID)
		{
			//--------------------------------------------
			// ドラッグ中のオブジェクトをゲーム表示最前面に配置する.
			//--------------------------------------------
			var controller = FindObjectOfType<DraggingDeckCardController>();
			var uiMgr = FindObjectOfType<TutorialUIManager>();
			if (controller != null && uiMgr != null) {
				// Reparenting under the tutorial UI and then moving to the last sibling makes uGUI
				// draw the dragged card after, and so above, every other tutorial element.
				controller.transform.SetParent (uiMgr.transform);
				controller.GetComponent<RectTransform> ().SetAsLastSibling ();
			}
		}

		#endregion private method
		//----------------------------------------------------------
	}
}
