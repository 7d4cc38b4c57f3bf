/*
 * Exposes the detail-filter, color-filter and sort buttons of its item controller as click
 * streams, and passes interactable changes on to that controller.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace DeckEdit
{
	public class DeckFilterProcessController : MonoBehaviour
	{
		public DeckFilterProcessItemController m_ItemController;
		public System.IObservable<UniRx.Unit> OnClickDetailFilterAsObservable { get; private set; }
		public System.IObservable<UniRx.Unit> OnClickColorFilterAsObservable { get; private set; }
		public System.IObservable<UniRx.Unit> OnClickSortAsObservable { get; private set; }

		/// <summary>
		/// The three streams stay null until this coroutine has gone past the item controller's own
		/// setup, so subscribers must wait for Initialize to finish.
		/// </summary>
		public IEnumerator Initialize()
		{
			yield return m_ItemController.Initialize();
			RegisterEvent();
		}

		public void SetInteractable(bool isEnabled)
		{
			m_ItemController.SetInteractable(isEnabled);
		}

		/// <summary>
		/// 各ボタンのイベントにイベント発行イベントを登録
		/// </summary>
		void RegisterEvent()
		{
			// Each property holds the button's own click stream, so subscribing to it is the same
			// as subscribing to the button directly.
			OnClickDetailFilterAsObservable = m_ItemController.BtnDetail.OnClickAsObservable();
			OnClickColorFilterAsObservable = m_ItemController.BtnColor.OnClickAsObservable();
			OnClickSortAsObservable = m_ItemController.BtnSort.OnClickAsObservable();
		}

	}
}
