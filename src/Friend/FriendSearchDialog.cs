/*
 * Friend search dialog. It caps the input at nine characters, shows the player's own ID as three
 * groups of three, and handles the search button in one of three ways: an own-ID error, a
 * not-found notice for short input, or a lookup whose result is routed to the detail view. Every
 * search press closes the dialog except the short-input case. Cancel only closes it.
 */
using General;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using UniRx;

namespace Friend
{
	public class FriendSearchDialog : CommonDialogBase
	{
		[SerializeField]
		private InputField inputField = null;
		[SerializeField]
		private Text myUserID = null;
		[SerializeField]
		private Button searchButton = null;
		[SerializeField]
		private Button cancelButton = null;

		private readonly string errorTitle = "通信エラー";
		private readonly string errorInfo = "自分自身のIDです。";

		public void Initialize(UnityAction i_Open,UnityAction i_Close,UnityAction i_Tap, bool i_IsUseMask)
		{
			base.Initialize( i_Open, i_Close, i_Tap, i_IsUseMask );

			inputField.OnValueChangedAsObservable()
				//string型の入力変化のイベントをsubscribe
				.Subscribe( txt => 
					{
						// Assigning the cut text fires this handler again with exactly nine
						// characters, which passes; "1234567890" becomes "123456789".
						if (txt.Length> 9 ){
							inputField.text = txt.Substring(0,9);
						}
					})
				.AddTo( this );

			string myId = Alralin.Modules.Managers.FriendManager.Instance.MyFriendId;
			string sepalatedId = string.Empty;
			// Substring needs myId to have at least nine characters; "123456789" is shown as "123
			// 456 789".
			for (int i = 0; i < 3; i++) {
				int startIndex = i * 3;
				sepalatedId += myId.Substring (startIndex, 3);
				if (i != 2) {
					sepalatedId += " ";
				}
			}
			myUserID.text = sepalatedId;

			//検索ボタンが押された場合
			searchButton.OnClickAsObservable()
				.Subscribe( _ =>
					{
						//自分のフレンドIDを検索をかけた場合は、エラーを返す
						if( inputField.text == myId ){
							// The input is compared with the unspaced ID, as an exact string
							// match.
							CommonDialogOK dialog = CommonDialogManager.Instance.DialogOK;
							dialog.SetInfo( errorTitle, errorInfo );
							dialog.Open( CommonDialogOK.ButtonType.CLOSE );


						}else if( inputField.text.Length < 9 )
						{
							FriendCommonDialogManager.OpenNoticeDialog ("フレンド検索", "該当プレイヤーが\n見つかりませんでした。", null);
							// Returning here skips the Close below, so the dialog stays open for
							// the user to edit the ID.
							return;
						}else {
							// The lookup callback runs later, and the Close call after this block
							// runs as soon as the request has been started.
							FriendManager.Instance.GetDetailsByFriendId (inputField.text, (ex, friendDetail) => {
								if (ex != null) {
									//通信失敗した場合は詳細プレートを閉じる。
									FriendController.Instance.SetFriendDetailActive (false);

									// Both "server" and "friendIdNotFound" are shown to the user
									// as not found; any other message goes to error logging.
									if (ex.Message == "server" || ex.Message == "friendIdNotFound") {
										//該当プレイヤーがいない場合はポップアップを発生させる。
										FriendCommonDialogManager.OpenNoticeDialog ("フレンド検索", "該当プレイヤーが\n見つかりませんでした。", null);
									} else {
										ErrorLogging.Instance.OnNetworkErrorFromErrorList (ex.Message);
									}
								} else {

									// The found user is selected in the list before the checks
									// below, on every successful lookup.
									FriendListController.Instance.SetSelect (friendDetail.UserId);
									// The lists are checked in order: Friends, then Invitations,
									// then Requests. The first match picks NORMAL, PENDING or
									// WITHDRAW; with no match, the searched ID and the details are
									// passed instead.
									var friend = FriendManager.Instance.Friends.Where (f => f.UserId == friendDetail.UserId).FirstOrDefault ();
									if (friend != null) {
										FriendDetailController.Instance.SetData (friend, FriendDetailWindowType.NORMAL);
										return;
									}
									var invitation = FriendManager.Instance.Invitations.Where (f => f.UserId == friendDetail.UserId).FirstOrDefault ();
									if (invitation != null) {
										FriendDetailController.Instance.SetData (invitation, FriendDetailWindowType.PENDING);
										return;
									}
									var request = FriendManager.Instance.Requests.Where (f => f.UserId == friendDetail.UserId).FirstOrDefault ();
									if (request != null) {
										FriendDetailController.Instance.SetData (request, FriendDetailWindowType.WITHDRAW);
										return;
									}
									FriendDetailController.Instance.SetData (inputField.text, friendDetail);
								}
							});
						}

						Close();
					})
				.AddTo( this );

			//キャンセルボタンが押された場合
			cancelButton.OnClickAsObservable()
				.Subscribe( _ => 
					{
						Close();
					} )
				.AddTo( this );
		}
	}
}
