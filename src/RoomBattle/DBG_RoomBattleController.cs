/*
 * Connects debug room-battle buttons and a toggle to methods that log their own name and then call
 * the matching DBG_DummyServerRoomBattle method. Leaving calls a different method depending on the
 * player's room side. A per-frame check keeps the canvas group's interactable flag the same as the
 * back button's.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace RoomBattle
{
	public class DBG_RoomBattleController : MonoBehaviour
	{
		[SerializeField]
		private CanvasGroup m_CanvasGroup;

		[SerializeField]
		private Button m_BtnBack;

		[SerializeField]
		private Button m_BtnEntry;

		[SerializeField]
		private Button m_BtnLeave;

		[SerializeField]
		private Button m_BtnRequest;

		[SerializeField]
		private Toggle m_TglDisconnect;

		private void Start()
		{
			this.m_BtnEntry.OnClickAsObservable().Subscribe(delegate(Unit _)
			{
				this.DummyAPI_OnClickRoomJoin(true);
			}).AddTo(this);
			this.m_BtnLeave.OnClickAsObservable().Subscribe(delegate(Unit _)
			{
				this.DummyAPI_OnClickRoomLeave(true);
			}).AddTo(this);
			this.m_BtnRequest.OnClickAsObservable().Subscribe(delegate(Unit _)
			{
				this.DummyAPI_OnClickPlayerReady(true);
			}).AddTo(this);
			// Passes the toggle's new state straight through as the disconnect flag.
			this.m_TglDisconnect.OnValueChangedAsObservable().Subscribe(delegate(bool isOn)
			{
				this.DummyAPI_OnClickDisconnect(isOn);
			}).AddTo(this);
			// Polled on every Update. It also emits the starting value, so the canvas group
			// matches the back button from the first frame.
			this.ObserveEveryValueChanged((DBG_RoomBattleController _) => this.m_BtnBack.interactable, FrameCountType.Update).Subscribe(delegate(bool _)
			{
				this.m_CanvasGroup.interactable = this.m_BtnBack.interactable;
			}).AddTo(this);
		}

		public void DummyAPI_OnClickRoomJoin(bool isPlayerSideHost)
		{
			Debug.Log("DBG_RoomBattleController.DummyAPI_OnClickRoomJoin");
			DBG_DummyServerRoomBattle.Instance.DummyAPI_OnClickRoomJoin();
		}

		public void DummyAPI_OnClickRoomLeave(bool isPlayerSideHost)
		{
			Debug.Log("DBG_RoomBattleController.DummyAPI_OnClickRoomLeave");
			// A Guest calls the all-leave method, and any other side calls the single leave
			// method.
			if (RoomBattleHelper.GetRoomPlayerSide() == RoomPlayerSide.Guest)
			{
				DBG_DummyServerRoomBattle.Instance.DummyAPI_OnClickRoomAllLeave();
			}
			else
			{
				DBG_DummyServerRoomBattle.Instance.DummyAPI_OnClickRoomLeave();
			}
		}

		public void DummyAPI_OnClickPlayerReady(bool isPlayerSideHost)
		{
			Debug.Log("DBG_RoomBattleController.DummyAPI_OnClickPlayerReady");
			DBG_DummyServerRoomBattle.Instance.DummyAPI_OnClickPlayerReady();
		}

		public void DummyAPI_OnClickDisconnect(bool isOn)
		{
			Debug.Log("DBG_RoomBattleController.DummyAPI_OnClickDisconnect");
			DBG_DummyServerRoomBattle.Instance.DummyAPI_OnClickDisconnect(isOn);
		}
	}
}
