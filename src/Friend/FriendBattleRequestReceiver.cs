/*
 * Listens for incoming friend battle requests and cancellations from FriendManager, and shows the
 * matching dialogs only when the screen allows it. Setup registers the handlers once and Final
 * removes them. An incoming request opens a yes/no dialog right away only with a clear fade, no
 * open dialog, no scene load and the topmenu or casualmenu scene. Otherwise SolveReceivedRequest
 * picks it up later, once per scene change after the wait check clears, or after a decline
 * response. requestFriend limits handling to one request at a time.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System.Linq;
using General;
using Option;
using Alralin.Modules.Managers;
using System;

namespace Friend
{
	public class FriendBattleRequestReceiver : SingletonMonoBehaviour<FriendBattleRequestReceiver>
	{
		EventHandler<Alralin.Modules.Friend.Data.FriendBattleRequestArgs> receivedBattleRequestHander = null;
		EventHandler cancelBattleRequestHander = null;
		/// <summary>
		/// Null means no request is being handled. It is set when a dialog opens or a sent request
		/// succeeds, and cleared on decline, on accept failure and on a cancel notice.
		/// </summary>
		FriendRequestInfo? requestFriend;

		/// <summary>
		/// ダイアログが選択された
		/// これを使わないケースはキャンセル受信（キャンセル受信はダイアログを閉じて再表示する）
		/// </summary>
		bool DialogSelected = false;
		/// <summary>
		/// 初期化処理が呼ばれたか
		/// </summary>
		bool isInited = false;
		/// <summary>
		/// 現在受信したキャンセルのレスポンスを受信処理中か
		/// </summary>
		bool ProcessingCancel = false;
		/// <summary>
		/// シーン遷移監視ObserverがRegistedに登録されているか
		/// </summary>
		bool RegistedSceneCheckObserver = false;

		/// <summary>
		/// 対戦申請情報を記録する。
		/// レシーバーでの監視対象はどこでもダイアログを出してしまうので一旦ここで対戦申請情報をストックしておく。
		/// ダイアログが表示された時に記録。ダイアログが閉じられた時に初期化。
		/// キャンセルボタンで初期化。応答ボタンで初期化。
		/// 対戦申請情報がある場合、遷移後も記録は残しておく。
		/// </summary>
		/// <param name="userName">ユーザー名</param>
		/// <param name="userId">対象のユーザーID</param>
		public void SetFriendRequestInfo(string userName, string userId)
		{
			this.requestFriend = new FriendRequestInfo(userName, userId);
		}

		/// <summary>
		/// 対戦前情報を初期化
		/// </summary>
		public void ResetFriendRequestInfo()
		{
			this.requestFriend = null;
		}

		/// <summary>
		/// フレンド対戦の申請を持っているか
		/// </summary>
		public bool HasFriendRequest
		{
			get
			{
				// Looks only at FriendManager's received list and ignores requestFriend.
				var request = FriendManager.Instance.FriendBattleRequestReceived.FirstOrDefault();
				return request != null;
			}
		}

		/// <summary>
		/// レシーバー開始
		/// </summary>
		public void Setup()
		{
			// Guarded so repeated Setup calls don't add the handlers a second time.
			if (isInited)
			{
				return;
			}

			SetReceiver();
			isInited = true;
		}

		/// <summary>
		/// レシーバー終了
		/// </summary>
		protected override void Final()
		{
			if (!isInited)
			{
				return;
			}

			HideReceiver();
			isInited = false;
		}

		/// <summary>
		/// シーン遷移などの描画まわりの状態で処理待機にすべきかをチェック
		/// Trueだったら待機
		/// falseだったら表示できる
		/// </summary>
		/// <returns></returns>
		bool IsWaitCheck()
		{
			// フェードアウト中、シーン遷移中、ダイアログ表示中か
			var fade = FadeManager.Instance.IsFadeClear();
			var isSceneLoad = SceneLoadManager.Instance.isLoading;
			var isDialog = CommonDialogManager.Instance.IsOpenAnyDialog;

			// True while the fade is not clear, a scene is loading or any dialog is open.
			return (!fade || isSceneLoad || isDialog);
		}

		bool IsEnableShowDialog(bool changeScene)
		{
			var fade = FadeManager.Instance.IsFadeClear();
			// changeScene chooses between CurrentScene's value and ActiveScene; every call in this
			// class passes false.
			var scene = changeScene ? CurrentSceneManager.Instance.CurrentScene.Value : CurrentSceneManager.Instance.ActiveScene;
			var isDialog = CommonDialogManager.Instance.IsOpenAnyDialog;

			return (fade && !isDialog && (scene == "topmenu" || scene == "casualmenu"));
		}

		/// <summary>
		/// 対戦申請/変更のハンドラを登録
		/// </summary>
		public void SetReceiver()
		{
			receivedBattleRequestHander = (sender, args) =>
			{
				// フレンド対戦が拒否の状態ならキャンセル
				if (!EnviromentManager.Instance.PermissionFriendBattle)
				{
					// With friend battles turned off, the request is declined at once.
					// CancelBattle's callback then skips SolveReceivedRequest, because the same
					// permission check fails.
					this.CancelBattle(args.BattleId);
					return;
				}

				// 日を跨いで表示できると困るので、ゲーム中となっている以外で表示させる
				// シーン遷移中にダイアログが開こうとした時はシーン遷移後にダイアログを開くようにする
				if (this.IsEnableShowDialog(false) && !SceneLoadManager.Instance.isLoading)
				{
					// While another request is recorded, nothing opens here; SolveReceivedRequest
					// checks the received list again later.
					if (this.requestFriend == null)
					{
						this.requestFriend = new FriendRequestInfo(args.Name, args.UserId);
						this.DialogOpen(args.BattleId, args.Name);
					}
				}
			};

			cancelBattleRequestHander = (sender, e) =>
			{
				// ダイアログ選択からの送信でない場合（自分以外からのキャンセルまたは自分自身がキャンセルしてサーバーから受け取った応答）
				if (!this.DialogSelected)
				{
					if (IsEnableShowDialog(false))
					{
						// A CommonDialogSelect on screen is treated as the incoming-request
						// dialog, and a FriendBattleDialog as the sender's waiting dialog.
						var dialog = FindObjectOfType<CommonDialogSelect>();
						if (dialog != null)
						{
							// 既に自分自身がキャンセルして、レスポンスを受けている場合は（受けた直後はフレンド申請情報がリストから取られていないので送信済み情報をチェックする）
							var hasRequestList = FriendManager.Instance.FriendBattleRequestReceived.Where(friend => (friend.UserId == this.requestFriend.Value.userId)).FirstOrDefault();
							// If the friend is still in the received list, the cancel is treated
							// as the reply to this player's own action, and the dialog is left
							// alone.
							if (hasRequestList != null)
							{
								// キャンセルレスポンスから出た時は何もしないようにする
								return;
							}

							// CommonSelectの初期化(というかclear)を行う
							dialog.SetAction(() => { }, () => { });
							// The actions are replaced with empty ones first, so closing doesn't
							// run the yes/no callback and send an accept or decline.
							dialog.Close();
							FriendCommonDialogManager.OpenNoticeDialog("対戦申請", string.Format("{0}さんは\n現在対戦できない状態です。", this.requestFriend.Value.name), null);
							// 表示中のダイアログのデータは初期化
							this.requestFriend = null;
						}
						else
						{
							// 申請中のダイアログが表示されているか
							var requestDialog = FindObjectOfType<FriendBattleDialog>();
							if (requestDialog != null)
							{
								// 既に自分自身がキャンセルして、レスポンスを受けている場合は（受けた直後はフレンド申請情報がリストから取られていないので送信済み情報をチェックする）
								var hasRequestList = FriendManager.Instance.FriendBattleRequestSent.Where(friend => (friend.UserId == this.requestFriend.Value.userId)).FirstOrDefault();
								// Same check as above, but against the sent list, because this
								// branch handles the sender's waiting dialog.
								if (hasRequestList != null)
								{
									// キャンセルレスポンスから出た時は何もしないようにする
									return;
								}

								// CommonSelectの初期化(というかclear)を行う
								requestDialog.SetAction(() => { }, () => { });
								requestDialog.Close();
								FriendCommonDialogManager.OpenNoticeDialog("対戦申請", string.Format("{0}さんは\n現在対戦できない状態です。", this.requestFriend.Value.name), null);
								// 表示中のダイアログのデータは初期化
								this.requestFriend = null;
							}
						}
					}
				}
				else
				{
					// ここを通るのはダイアログ表示時にすでに申請キャンセル受信済
					// 送信者から見たら到達状態はキャンセルではなく取り下げ。
					// REST送信端末から取り下げボタンを押したが回線障害で消息不明…の場合は、表示中ダイアログが無いのでこの左側の分岐を通ります。
					this.DialogSelected = false;
				}
			};

			FriendManager.Instance.ReceivedBattleRequest += this.receivedBattleRequestHander;
			FriendManager.Instance.BattleCanceled += this.cancelBattleRequestHander;

			// シーン遷移時は待機チェック後に受信済みの申請を確認する
			CurrentSceneManager.Instance.CurrentScene
			.Subscribe(_ =>
			{
				// The flag keeps at most one wait observer pending, so several scene changes
				// before the screen settles share a single check.
				if (!RegistedSceneCheckObserver)
				{
					RegistedSceneCheckObserver = true;

					// 待機チェックを来たら解除して役目を終了
					this.UpdateAsObservable().Where(_2 => !IsWaitCheck()).Take(1).Subscribe(__ =>
					{
						// フェードアウト中・シーン遷移中・ダイアログ表示中にならなかったら、リクエスト受けを確認する
						if (IsEnableShowDialog(false) && !ProcessingCancel)
						{
							// 受けたときにダイアログが出せる場合はこの中に入るはず
							// フェードクリア後に初回だけ現在の対戦申請ステータスを確認する（ここで指定するのはisWaitCheckがFalseになった時（つまりフェードアウト・シーン遷移・ダイアログが消えた時））
							SolveReceivedRequest();
						}

						// Observerの登録フラグを戻す
						RegistedSceneCheckObserver = false;
					}).AddTo(this);
				}
			}).AddTo(this);
		}

		void SolveReceivedRequest()
		{
			// 受けたときにダイアログが出せない場合はこの中に入るはず
			var request = FriendManager.Instance.FriendBattleRequestReceived.FirstOrDefault();
			// Only the first received request is considered, and only when no other request is
			// being handled.
			if (this.requestFriend == null && request != null)
			{
				this.requestFriend = new FriendRequestInfo(request.Name, request.UserId);
				this.DialogOpen(request.BattleId, request.Name);
			}
		}

		/// <summary>
		/// ダイアログを表示する
		/// </summary>
		/// <param name="battleId"></param>
		/// <param name="friendName"></param>
		void DialogOpen(string battleId, string friendName)
		{
			// 各Dialogを消す
			var dialogs = FindObjectsOfType<CommonDialogBase>();
			// Every open CommonDialogBase is closed first, so the request dialog is the only one
			// showing.
			if (dialogs.Count() > 0)
			{
				foreach (var openedDialog in dialogs)
				{
					openedDialog.Close();
				}
			}

			var dialog = CommonDialogManager.Instance.DialogSelect;
			dialog.SetInfo("対戦申請", string.Format("{0}さんから\n対戦申請が届きました。\n対戦しますか？", friendName), TextAnchor.MiddleCenter);
			dialog.SetAction(null, () =>
			{
				// The close action reads IsYes to choose between accepting and declining.
				if (dialog.IsYes)
				{
					this.AcceptBattle(battleId);
				}
				else
				{
					this.CancelBattle(battleId);
					// キャンセルした時は、通知を保管しておく必要がないのでデータを初期化
					this.requestFriend = null;
					// ここで本当だったら表示する場合がある通知を止める（相手がキャンセルして戦闘済みの場合は別途解除ロジックがあるみたい）
					CurrentSceneManager.Instance.SetTrigger();
				}
				// ダイアログ選択からの送信なのでフラグを立てる（立てないとキャンセル通知が受け取られた時にダイアログが自動包みされてしまう！）
				this.DialogSelected = true;
				// 次回接続されたときのためにClickイベントを削っておく
				dialog.SetAction(null, null);
			});

			dialog.Open(CommonDialogSelect.ButtonType.YES_NO);
		}

		void AcceptBattle(string battleId)
		{
			FriendManager.Instance.AcceptBattleRequest(
				battleId,
				ex =>
				{
					if (ex != null)
					{
						Debug.LogWarning(ex.Message);
						// On failure the player sees a notice that the friend can't battle, and
						// the record is cleared so a later request can open a dialog.
						FriendCommonDialogManager.OpenNoticeDialog("対戦申請", string.Format("{0}さんは\n現在対戦できない状態です。", this.requestFriend.Value.name), null);
						this.requestFriend = null;
					}
					else
					{
						GameDataManager.Instance.BattleMode = GameDataManager.eBattleMode.FRIEND;
						// The fade colour is set to transparent black before the 0.2-second
						// fade-out, and then DeckSelect is loaded in friend mode.
						FadeManager.Instance.SetColor(new Color(0f, 0f, 0f, 0f));
						FadeManager.Instance.FadeOut(0.2f, () => { AssetLoader.Instance.LoadScene("DeckSelect", false).Subscribe().AddTo(this); });
					}
				});
		}

		/// <summary>
		/// レスポンス処理中フラグをオンにして処理開始
		/// 処理終了した際にオフに戻す
		/// </summary>
		/// <param name="battleId"></param>
		void CancelBattle(string battleId)
		{
			// ProcessingCancel stays on from the request until its callback, whether the call
			// failed or not. After that, the next received request is shown if permission and the
			// screen allow it.
			this.ProcessingCancel = true;
			FriendManager.Instance.CancelBattleRequest(
				battleId,
				ex =>
				{
					this.ProcessingCancel = false;
					if (ex != null)
					{
						Debug.LogWarning(ex.Message);
					}
					if (EnviromentManager.Instance.PermissionFriendBattle && this.IsEnableShowDialog(false) && !SceneLoadManager.Instance.isLoading)
					{
						this.SolveReceivedRequest();
					}
				});
		}

		/// <summary>
		/// 対戦申請/変更のハンドラを登録解除
		/// </summary>
		public void HideReceiver()
		{
			FriendManager.Instance.ReceivedBattleRequest -= this.receivedBattleRequestHander;
			FriendManager.Instance.BattleCanceled -= this.cancelBattleRequestHander;
			this.receivedBattleRequestHander = null;
		}
	}
}
