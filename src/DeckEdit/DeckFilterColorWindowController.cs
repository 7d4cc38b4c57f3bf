/*
 * Drives a popup for choosing a card color filter: Initialize wires every color button found under
 * the group, plus the mask panel, and then closes the popup at once. Picking a color reports that
 * button's color through the click callback and closes the popup with no animation. Open scales
 * the group from 0.7 up to full size and sets the open flag only when that tween completes. Close
 * clears the flag at once and deactivates the object after shrinking the group to zero.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using DG.Tweening;

namespace DeckEdit
{
	/// <summary>
	/// カラー属性フィルター窓コントローラー
	/// </summary>
	public class DeckFilterColorWindowController : MonoBehaviour
	{
		#region	 汎用メンバ変数
		[SerializeField] RectTransform m_RectGroups;
		[SerializeField] Button m_ButtonMaskPanel;
		#endregion	 汎用メンバ変数

		#region 汎用プロパティ
		private List<DeckFilterColorButtonObject> ButtonObjs { get; set; }
		private bool IsOpen { get; set; }
		private Action CallbackOpen { get; set; }
		private Action CallbackClose { get; set; }
		#endregion

		#region	汎用メンバ関数

		public IEnumerator Initialize(Action callbackOpen, Action callbackClose, Action<Alralin.Modules.StaticData.Types.CardColor> callbackOnClick)
		{
			CallbackOpen = callbackOpen;
			CallbackClose = callbackClose;

			// ボタンオブジェクト取得
			ButtonObjs = this.m_RectGroups.GetComponentsInChildren<DeckFilterColorButtonObject>().ToList();
			ButtonObjs.ForEach(buttonObj =>
			{
				buttonObj.Button.OnClickAsObservable().Subscribe(_ =>
				{
					callbackOnClick(buttonObj.Color);
					this.Close(0f);
				})
				.AddTo(this);
			});

			this.m_ButtonMaskPanel.OnClickAsObservable().Subscribe(_ =>
			{
				this.Close(0f);
			})
			.AddTo(this);

			// Closing here sets the starting state: the popup ends up inactive, and the close
			// callback also runs once the zero-length tween completes.
			this.Close(0f);

			yield break;
		}

		public void Open(float time = 0.3f)
		{
			this.gameObject.SetActive(true);
			m_RectGroups.localScale = new Vector2(0.7f, 0.7f);
			m_RectGroups.DOScale(Vector2.one, time).SetEase(Ease.OutBack).OnComplete(() =>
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
			m_RectGroups.DOScale(Vector2.zero, time).SetEase(Ease.OutQuart).OnComplete(() =>
			{
				this.gameObject.SetActive(false);
				if (CallbackClose != null)
				{
					CallbackClose();
				}
			});
		}
		#endregion
	}
}
