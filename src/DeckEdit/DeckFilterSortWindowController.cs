/*
 * Drives the sort popup: Initialize wires every sort button and order button found under the
 * window, plus the mask panel, and then closes the popup at once. Order buttons act as a radio
 * group in which the chosen button is made non-interactable. A sort button reports its command and
 * whether ascending is chosen, then closes the popup. Open and Close animate the window's scale in
 * the same way as the color filter popup and run the optional open and close callbacks when their
 * tweens complete.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Alralin.Modules.StaticData.Types;
using UniRx;
using DG.Tweening;

namespace DeckEdit
{
	/// <summary>
	/// ソート窓コントローラー
	/// </summary>
	public class DeckFilterSortWindowController : MonoBehaviour
	{
		#region	 汎用メンバ変数
		[SerializeField] RectTransform m_RectWindow;
		[SerializeField] Button m_ButtonMaskPanel;
		#endregion	 汎用メンバ変数

		#region 汎用プロパティ
		private List<DeckFilterSortButtonObject> BtnSortObjs { get; set; }
		private List<DeckFilterOrderButtonObject> BtnOrderObjs { get; set; }
		private bool IsOpen { get; set; }
		private Action CallbackOpen { get; set; }
		private Action CallbackClose { get; set; }
		#endregion

		#region	汎用メンバ関数

		public IEnumerator Initialize(Action callbackOpen, Action callbackClose, Action<DeckFilter.SIMPLE_SORT_COMMAND_ALL, bool> callbackEnd)
		{
			CallbackOpen = callbackOpen;
			CallbackClose = callbackClose;

			// ボタンオブジェクト取得
			BtnSortObjs = this.m_RectWindow.GetComponentsInChildren<DeckFilterSortButtonObject>().ToList();
			BtnSortObjs.ForEach(buttonObj =>
			{
				buttonObj.Button.OnClickAsObservable().Subscribe(_ =>
				{
					// The order is read at click time, so it reflects whichever order button was
					// pressed last, or the inspector state if none was pressed.
					callbackEnd(buttonObj.Sort, IsAscened());
					this.Close(0f);
				})
				.AddTo(this);
			});

			BtnOrderObjs = this.m_RectWindow.GetComponentsInChildren<DeckFilterOrderButtonObject>().ToList();
			BtnOrderObjs.ForEach(buttonObj =>
			{
				buttonObj.Button.OnClickAsObservable().Subscribe(_ =>
				{
					OnClickOrder(buttonObj);
				})
				.AddTo(this);
			});

			this.m_ButtonMaskPanel.OnClickAsObservable().Subscribe(_ =>
			{
				this.Close(0f);
			})
			.AddTo(this);

			this.Close(0f);

			yield break;
		}

		public void Open(float time = 0.3f)
		{
			this.gameObject.SetActive(true);
			m_RectWindow.localScale = new Vector2(0.7f, 0.7f);
			m_RectWindow.DOScale(Vector2.one, time).SetEase(Ease.OutBack).OnComplete(() =>
			{
				IsOpen = true;
				if (CallbackOpen != null)
				{
					CallbackOpen();
				}
			});
		}

		public void Close(float time = 0.2f)
		{
			IsOpen = false;
			m_RectWindow.DOScale(Vector2.zero, time).SetEase(Ease.OutQuart).OnComplete(() =>
			{
				this.gameObject.SetActive(false);
				if (CallbackClose != null)
				{
					CallbackClose();
				}
			});
		}

		/// <summary>
		/// Ascending counts as chosen when the ascending button is disabled. This needs a child
		/// order button with ASCEND, because FirstOrDefault gives null when there is none.
		/// </summary>
		bool IsAscened()
		{
			return !BtnOrderObjs.Where(x => x.Order == DeckFilter.SORT_ORDER_TYPE.ASCEND).FirstOrDefault().Button.interactable;
		}

		/// <summary>
		/// Disables only the clicked order and re-enables every other one. For example, clicking
		/// DESCEND leaves ASCEND clickable, and IsAscened then returns false.
		/// </summary>
		void OnClickOrder(DeckFilterOrderButtonObject buttonObj)
		{
			BtnOrderObjs.ForEach(x =>
			{
				x.Button.interactable = !(x.Order == buttonObj.Order);
			});
		}
		#endregion
	}
}
