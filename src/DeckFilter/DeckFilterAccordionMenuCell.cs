/*
 * Sets up a parent row of the filter accordion menu: it shows the filter's name and switches
 * between the normal and open arrow images on each click.
 */
using System;
using System.Linq.Expressions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UniRx;

namespace DeckFilter
{
    /// <summary>
    /// フィルターアコーディオンメニューCell
    /// </summary>
	public class DeckFilterAccordionMenuCell : AAccordionMenuCell
	{
		[SerializeField] Text m_Message;
		[SerializeField] Image m_ImgArrowNormal;
		[SerializeField] Image m_ImgArrowOpen;

		protected override IEnumerator _InitializeAsParent<T>(T data)
		{
			// The generic data must implement IFilterData; otherwise the cast throws.
			var filterData = (IFilterData)(object)data;
			this.m_Message.text = filterData.Name;
			var button = this.GetComponent<Button>();

			button.OnClickAsObservable().Subscribe(_ =>
			{
				// Each arrow is chosen from IsOpen as read when the click is handled: true shows
				// the normal arrow and false shows the open arrow.
				this.m_ImgArrowNormal.gameObject.SetActive(IsOpen);
				this.m_ImgArrowOpen.gameObject.SetActive(!IsOpen);
			})
			.AddTo(this);

			yield break;
		}
	}
}
