/*
 * Dialog shown to the player who sends a friend battle request. Initialize(userID, userName) sets
 * up the base dialog with a mask and sends the request; on failure it logs the network error and
 * hides the friend detail. On success it shows the waiting text, records the request in
 * FriendBattleRequestReceiver and subscribes to BattleAccepted, which switches to friend mode,
 * fades and loads DeckSelect. It also lets the cancel button withdraw the request. CloseInner
 * closes the dialog without destroying it, while Close also destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;
using Alralin.Modules.Managers;
using Alralin.Modules.Friend.Data;
using General;

namespace Friend
{
	public class FriendBattleDialog : CommonDialogBase
	{
		[SerializeField, Tooltip("表示文字列")]
		UnityEngine.UI.Text m_Contents = null;

		[SerializeField, Tooltip("申請取り下げボタン")]
		Button cancelButton = null;

		/// <summary>
		/// Kept in a field so OnDestroy can remove the same delegate from BattleAccepted; it stays
		/// null if the request failed.
		/// </summary>
		EventHandler acceptedHandler = null;

		public void Initialize(UnityEngine.Events.UnityAction i_Open, UnityEngine.Events.UnityAction i_Close, UnityEngine.Events.UnityAction i_Tap, bool i_IsUseMask)
		{
			SetAction(i_Open, i_Close);
			SetActiveMask(i_IsUseMask);
		}

		public void Initialize(string userID, string userName)
		{
			Initialize(null, null, null, true);

			FriendManager.Instance.RequestBattle(userID,
					(battleId, ex) =>
					{
						if (ex != null)
						{
							ErrorLogging.Instance.OnNetworkErrorFromErrorList(ex.Message);
							FriendController.Instance.SetFriendDetailActive(false);
							return;
						}
						//申請成功
						m_Contents.text = string.Format("{0}さんに\n対戦申請を送りました。\nしばらくお待ちください。", userName);
						SetTitle("対戦申請");
						FriendBattleRequestReceiver.Instance.SetFriendRequestInfo(userName, userID);

						acceptedHandler = (sender, e) =>
						{
							Debug.LogWarning("Accept Request");
							GameDataManager.Instance.BattleMode = GameDataManager.eBattleMode.FRIEND;
							// CloseInner is used here because Close destroys the object, and this
							// dialog must survive until the scene load below finishes.
							CloseInner();
							FadeManager.Instance.SetColor(new Color(0f, 0f, 0f, 0f));
							FadeManager.Instance.FadeOut(0.2f, () =>
							{
								// Take(1) makes Close, which destroys this dialog, run once after
								// the first emission from the scene load.
								AssetLoader.Instance.LoadScene("DeckSelect", false).Take(1).Subscribe(__ => Close()).AddTo(this);
							});
						};
						FriendManager.Instance.BattleAccepted += acceptedHandler;

						cancelButton.OnClickAsObservable()
							.Subscribe(_ =>
							{
								CloseInner();
								// The withdrawal result is only logged. The receiver's recorded
								// request is cleared right away, without waiting for the server.
								CancelConnection(battleId);
								FriendBattleRequestReceiver.Instance.ResetFriendRequestInfo();
								CurrentSceneManager.Instance.SetTrigger();
								Close();
							}).AddTo(this);
					});
		}

		void OnDestroy()
		{
			FriendManager.Instance.BattleAccepted -= acceptedHandler;
		}

		void CancelConnection(string battleId)
		{
			FriendManager.Instance.CancelBattleRequest(
				battleId,
				ex =>
				{
					if (ex != null)
					{
						Debug.Log("対戦申請" + ex.Message);
					}
				});
		}

		public override void Open()
		{
			base.Open();
		}

		public override void Close()
		{
			base.Close();

			UnityEngine.Object.Destroy(gameObject);
		}

		//ここからUnityeventでCloseを呼ばないためのもの
		void CloseInner()
		{
			base.Close();
		}
	}

	/// <summary>
	/// 対戦申請情報構造体
	/// </summary>
	public struct FriendRequestInfo
	{
		/// <summary>
		/// Name and ID of the friend in the request being handled; FriendBattleRequestReceiver
		/// stores it as a nullable, and null means no request is in progress.
		/// </summary>
		public string name;
		public string userId;

		public FriendRequestInfo(string name_, string userId_)
		{
			this.name = name_;
			this.userId = userId_;
		}
	}
}
