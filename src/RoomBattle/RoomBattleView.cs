/*
 * Builds and drives the room battle screen. Initialize sets the room id, creates the hidden VS
 * object and then loads the host panel and the guest panel, one after the other, through two
 * RoomPlayerController instances. Later calls forward player updates, animation start and match
 * success to those controllers. SetMessage keeps one transient RoomMessageObject on screen and
 * notifies OnSetMessage each time one is shown.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace RoomBattle
{
	/// <summary>
	/// ルームバトルシーンで生成されるView
	/// </summary>
	public class RoomBattleView : MonoBehaviour
	{
		/// <summary>
		/// SetMessageでメッセージが表示された直後に呼ばれるイベント
		/// </summary>
		public Action OnSetMessage { get; set; }

		/// <summary>
		/// SetBlockRaycast toggles blocksRaycasts on this group, so one flag enables or disables
		/// input for every element under it.
		/// </summary>
		[SerializeField] private CanvasGroup CanvasGroup = null;
		[SerializeField] private RoomPlayerController m_RoomPlayerHost = null;
		[SerializeField] private RoomPlayerController m_RoomPlayerGuest = null;
		[SerializeField] private Text m_TextRoomId = null;
		[SerializeField] private GameObject m_RootRoomMessageObject = null;
		[SerializeField] private GameObject m_PrefabRoomMessageObject = null;
		[SerializeField] private GameObject m_ObjVSRoot = null;
		/// <summary>撤退するボタン</summary>
		[SerializeField] public Button BtnBack = null;

        [SerializeField] public RoomBattleButtonReady BtnReadyObject = null;

		/// <summary>
		/// 初期化
		/// </summary>
		public IEnumerator Initialize(string roomId, RoomPlayerInfo playerInfoHost, RoomPlayerInfo playerInfoGuest, Action onSetMessage)
		{
			m_TextRoomId.text = roomId;
			// The handler stored here runs on every later SetMessage call, not only on the first.
			OnSetMessage = onSetMessage;
			BtnReadyObject.Initialize(false);
			// ObjVS stays null until this line runs, so ChangeEnableVS needs Initialize to have
			// started first.
			ObjVS = UnityEx.CreateAddChild(m_ObjVSRoot, SingletonMonoBehaviour<RoomBattleResources>.Instance.m_PrefabVS, false);
			ObjVS.SetActive(false);
			// Each yield waits for the whole nested coroutine, so the host panel is fully loaded
			// before the guest starts loading.
			yield return m_RoomPlayerHost.Initialize(playerInfoHost, RoomPlayerSide.Host);
			yield return m_RoomPlayerGuest.Initialize(playerInfoGuest, RoomPlayerSide.Guest);
		}

		/// <summary>
		/// アニメーションを開始
		/// </summary>
		public void StartAnimation()
		{
			m_RoomPlayerHost.StartAnimation();
			m_RoomPlayerGuest.StartAnimation();
		}

		/// <summary>
		/// レイキャストの有効無効を切り替える
		/// </summary>
		public void SetBlockRaycast(bool isEnable)
		{
			CanvasGroup.blocksRaycasts = isEnable;
		}

		public IEnumerator UpdatePlayer(RoomPlayerSide side, RoomPlayerInfo playerInfo)
		{
			if (side == RoomPlayerSide.Host)
			{
				yield return m_RoomPlayerHost.UpdatePlayer(playerInfo);
			}
			else
			{
				yield return m_RoomPlayerGuest.UpdatePlayer(playerInfo);
			}
		}

		/// <summary>
		/// 画面上にメッセージを表示する
		/// </summary>
		public void SetMessage(string message, bool isNeedSE = true, Action callback = null)
		{
			// Only one message is kept at a time: a message still fading is destroyed at once and
			// replaced.
			if (RoomMessageObject != null)
			{
				Destroy(RoomMessageObject.gameObject);
				RoomMessageObject = null;
			}

			var go = UnityEx.CreateAddChild(m_RootRoomMessageObject, m_PrefabRoomMessageObject, false);
			// If the prefab has no RoomMessageObject, nothing is initialized, yet OnSetMessage
			// below still fires.
			RoomMessageObject = go.GetComponent<RoomMessageObject>();
			if (RoomMessageObject != null)
			{
				RoomMessageObject.Initialize(message, isNeedSE, callback);
			}
			
			if(OnSetMessage != null)
			{
				OnSetMessage();
			}
		}
		
		/// <summary>
		/// Removes the current message at once, without waiting for its fade-out to finish.
		/// </summary>
		public void RemoveMessage()
		{
			if (RoomMessageObject != null)
			{
				Destroy(RoomMessageObject.gameObject);
				RoomMessageObject = null;
			}
		}

		/// <summary>マッチングが成立した時</summary>
		public void SetupMatchingSuccess()
		{
			m_RoomPlayerHost.SetupMatchingSuccess();
			m_RoomPlayerGuest.SetupMatchingSuccess();
		}

		public void ChangeEnableVS(bool isEnable)
		{
			if (isEnable)
			{
				ObjVS.SetActive(true);
			}
			else
			{
				// Hiding also disposes any animation held in DisposableAnim before the VS object
				// is deactivated.
				if (DisposableAnim != null)
				{
					DisposableAnim.Dispose();
				}
				ObjVS.SetActive(false);
			}
		}
		private GameObject ObjVS { get; set; }
		/// <summary>
		/// Holds the single message currently on screen, or null once it is removed or replaced.
		/// </summary>
		private RoomMessageObject RoomMessageObject { get; set; }
		private IDisposable DisposableAnim { get; set; }
	}
}
