/*
 * Dialog that shows a message and reports the user's choice through a callback: true for re-input,
 * false for cancel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace RoomBattle
{
	public class DialogReInputRoomID : MonoBehaviour
	{
		[SerializeField]
		private Button m_BtnReInput;

		[SerializeField]
		private Button m_BtnCancel;

		[SerializeField]
		private Text m_Text;

		/// <summary>
		/// Each call adds new subscriptions, so calling this twice would run the callback twice per
		/// click.
		/// </summary>
		public void Initialize(string text, Action<bool> callback)
		{
			this.m_Text.text = text;
			this.m_BtnReInput.OnClickAsObservable().Subscribe(delegate(Unit _)
			{
				callback(true);
			}).AddTo(this);
			this.m_BtnCancel.OnClickAsObservable().Subscribe(delegate(Unit _)
			{
				callback(false);
			}).AddTo(this);
		}
	}
}
