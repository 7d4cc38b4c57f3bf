/*
 * Debug entry screen that fades in over 0.2 seconds when it starts. Each press of its button adds
 * a room-battle dialog under the canvas.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace RoomBattle
{
	public class DBG_RoomBattleEntryController : MonoBehaviour
	{
		[SerializeField]
		private Canvas m_Canvas;

		[SerializeField]
		private GameObject m_PrefabRoomBattleDialog;

		[SerializeField]
		private Button m_BtnRoomBattle;

		private void Start()
		{
			this.m_BtnRoomBattle.OnClickAsObservable().Subscribe(delegate(Unit _)
			{
				this.OnClickRoomBattle();
			}).AddTo(this);
			SingletonMonoBehaviour<General.FadeManager>.Instance.FadeIn(0.2f, delegate
			{
			});
		}

		private void OnClickRoomBattle()
		{
			// Creates a new instance on every click, so repeated clicks stack several dialogs.
			this.m_Canvas.gameObject.CreateAddChild(this.m_PrefabRoomBattleDialog, false);
		}
	}
}
