/*
 * List item for the opponent of the player's latest battle. Initialize fills the name from the
 * last battle log entry. A CPU opponent gets a colored tag and a disabled button. A human opponent
 * gets a button that clears the list selection, fetches details by user ID and shows them, with
 * the window type set by which friend list holds the user. With no logs, the name is blank and the
 * button only clears the selection and hides the detail panel.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

using UniRx;
using General;
using Alralin.Modules.Data.interfaces;
using System.Linq;
using Alralin.Modules.User.Data;
using Alralin.Modules.Managers;

namespace Friend
{
	public class LastestBattleUserItem : MonoBehaviour {

		[SerializeField]
		private Text userNameText = null;

		[SerializeField]
		private Image selectImage = null;
		public void SetSelectImage(bool isSelect){
			selectImage.enabled = isSelect;

		}
		public IEnumerator Initialize() 
		{
			if (UserDataManager.Instance.UserStats.BattleLogs.Count > 0) {
				// Last() takes the final log entry, and the `as` cast gives null if that entry is
				// not a BattleLog.
				BattleLog lastestLog = UserDataManager.Instance.UserStats.BattleLogs.Last () as BattleLog;
				userNameText.text = lastestLog.OpponentName;
				if (lastestLog.IsCpu) {
					// The CPU tag is appended as rich-text color markup after the opponent name.
					userNameText.text += "<color=#8aff00> (CPU)</color>";
					GetComponent<Button> ().interactable = false;

				} else {
					//フレンド情報表示ボタンを押した時の処理
					Button detailButton = GetComponent<Button> ();
					detailButton.interactable = true;
					detailButton.OnClickAsObservable()
						.Subscribe( _ =>
							{

								// The reset runs before the request, so the old selection is
								// cleared even if the request fails.
								FriendListController.Instance.ListItemsReset();
								//情報を全て空にして通信
								FriendManager.Instance.GetDetailsByUserId (lastestLog.OpponentId, ( ex, f ) => {

									if (ex != null) {
										ErrorLogging.Instance.OnNetworkErrorFromErrorList (ex.Message);

									} else {

										//フレンドリストにいた場合
										var friend = FriendManager.Instance.Friends.Where(f_ => { 

											return f_.UserId == lastestLog.OpponentId;
										}).FirstOrDefault();
										if( friend != null ){
											FriendDetailController.Instance.SetData( friend, FriendDetailWindowType.NORMAL );
											return;
										}

										//相手からもらったフレンド申請一覧にいた場合
										var invitation = FriendManager.Instance.Invitations.Where (f_ => f_.UserId == lastestLog.OpponentId).FirstOrDefault ();
										if (invitation != null) {
											FriendDetailController.Instance.SetData (invitation, FriendDetailWindowType.PENDING);
											return;
										}

										//フレンドに申請中一覧にいた場合
										var request = FriendManager.Instance.Requests.Where (f_ => f_.UserId == lastestLog.OpponentId).FirstOrDefault ();
										if (request != null) {
											FriendDetailController.Instance.SetData (request, FriendDetailWindowType.WITHDRAW);
											return;
										}

										//どこにもいない場合
										FriendDetailController.Instance.SetData( f.FriendId, f);
									}
								});
								// The item is marked selected as soon as the request starts,
								// without waiting for its result.
								SetSelectImage( true );
							} )
						.AddTo( this );
				}

			} else {
				userNameText.text = string.Empty;
				//フレンド情報表示ボタンを押した時の処理
				GetComponent<Button> ().OnClickAsObservable()
					.Subscribe( _ =>
						{
							FriendListController.Instance.ListItemsReset();
							//表示をしないように画面を格納しておく
							FriendController.Instance.SetFriendDetailActive( false );
						} )
					.AddTo( this );
			}
			yield break;
		}
	}
}
