/*
 * Makes a dragged deck item follow the pointer until it is released. Every frame it moves to the
 * input position. On the first frame with no touch, it emits and completes OnReleased, clears the
 * exchange flag, re-enables cells and buttons, and destroys itself.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace DeckList
{
	public class DeckDragController : MonoBehaviour {

		RectTransform rect;
		bool isReleased = false;

		Subject<Unit> onReleased = new Subject<Unit>();
		public IObservable<Unit> OnReleased { get { return onReleased.AsObservable(); } }

		void Start () {
			Init();
		}

		public void Init(){

			// Input座標に移動
			rect = GetComponent<RectTransform>();
			rect.position = InputUtility.GetInputPosOnMainCamera();

			// Moving to the last sibling draws the item above its siblings.
			transform.SetAsLastSibling();
		}

		void Update()
		{
			if (!isReleased && !InputUtility.IsTouch())
			{
				onReleased.OnNext(Unit.Default);
				onReleased.OnCompleted();
				// 辞めたときに消す
				SingletonMonoBehaviour<DeckList.DeckDragManager>.Instance.isExchangeDeck = false;
				SingletonMonoBehaviour<DeckList.DeckDragManager>.Instance.SetEnableDeckCell(true);
				SingletonMonoBehaviour<DeckList.DeckDragManager>.Instance.SetEnableButtons(true);
				Destroy(gameObject);

				// The flag stops a second release from being handled before the deferred Destroy
				// takes effect, since OnReleased has already completed.
				isReleased = true;

			}
			else
			{
				// Input座標に移動
				rect.position = InputUtility.GetInputPosOnMainCamera();
			}
		}
	}
}
