/*
 * Drives a two-player room screen. On start it plays BGM and initializes the view with host and
 * guest info, then registers button handlers and room event listeners through RoomBattleHelper.
 * Whether both seats are filled decides if the Ready button shows and the ping timer runs, and a
 * ping/pong cycle on two timers detects an unresponsive opponent. A Ready press followed by the
 * deck-select event leads to matching success and a fade into DeckSelect, while leaves, room
 * teardown, kicks and disconnects go through LeavePlayerProcess and may return to TopMenu.
 * IsMatchingSuccess and IsProcessingDisconnect are shared flags that gate the buttons and the
 * Ready flow.
 */
using General;
using UnityEngine;
using UniRx;
using System;
using System.Collections;
using System.Collections.Generic;
using static Battle.Server.ConnectionCheck;
using Alralin.Modules.Room.Data;

namespace RoomBattle
{
	public class RoomBattleController : MonoBehaviour
	{
		[SerializeField]
		private CriAtomSource m_BGMSource = null;

		[SerializeField]
		private RoomBattleView m_RoomBattleView = null;

		[SerializeField]
		private RoomBattleTimer m_PingTimer = null;

		[SerializeField]
		private RoomBattleTimer m_PongTimer = null;

		#region variables
		/// <summary>
		/// Defaults to Host until Start reads the real side from RoomBattleHelper; message wording,
		/// kick handling and disconnect handling all branch on it.
		/// </summary>
		private RoomPlayerSide MySideInRoom = RoomPlayerSide.Host;

		/// <summary>
		/// Holds the subscription that loads the joined guest into the view, so a later join
		/// disposes the earlier load before starting a new one.
		/// </summary>
		private IDisposable DisposableConnectPlayer { get; set; }
		/// <summary>
		/// Set by MatchingSuccessProcess and cleared on each Ready press; the Ready reply checks it
		/// to tell whether the match already completed while the request was in flight.
		/// </summary>
		private bool IsMatchingSuccess { get; set; }
		/// <summary>
		/// Wait after a join, a pong or a leave; ResponseWait after one pong timeout. A second
		/// timeout while still in ResponseWait counts as a disconnect.
		/// </summary>
		private RivalConnection.EState ConnectStateOpponent { get; set; }
		/// <summary>
		/// True only while the back confirmation dialog is open, so OnSetMessage knows there is a
		/// select dialog to close.
		/// </summary>
		private bool IsActiveBackSceneDialog { get; set; }
		/// <summary>
		/// True from disconnect detection until LeavePlayerProcess runs its callback; it blocks
		/// Back and Ready, and every change is mirrored to RoomBattleHelper.
		/// </summary>
		private bool IsProcessingDisconnect { get; set; }
		#endregion

		#region unity
		void Start()
		{
			SoundObjectManager.Instance.PlayBGM(m_BGMSource.cueName, true, null);

			MySideInRoom = GetRoomPlayerSide();

			// Initialize runs as a coroutine, and the fade-in and view animation start only after
			// it completes, so the listeners are already registered when the screen appears.
			Observable.FromCoroutine(() => Initialize(GetRoomId()))
			.Subscribe(
				_ =>
				{
					SingletonMonoBehaviour<FadeManager>.Instance.FadeIn(0.2f, () =>
					{
						m_RoomBattleView.StartAnimation();
					});
				})
			.AddTo(this);
		}

		void OnDestroy()
		{
			RoomBattleHelper.FinalizeProcess();
		}
		#endregion

		#region initialize
		// 初期化
		IEnumerator Initialize(string roomId)
		{
			// OnSetMessage is handed to the view as a callback; the coroutine waits for the view's
			// own initialization before continuing.
			yield return m_RoomBattleView.Initialize(roomId, GetPlayerInfo(RoomPlayerSide.Host), GetPlayerInfo(RoomPlayerSide.Guest), OnSetMessage);

			SingletonMonoBehaviour<SEManager<General.CommonSEManager.CueId>>.Instance.Play(General.CommonSEManager.CueId.kDialogOpen, null);

			// Setup runs only after the view is ready, because UpdateReady touches the view's
			// Ready object and VS display.
			Setup();
		}

		// セットアップ
		private void Setup()
		{
			// Listeners and timers are set up before the first UpdateReady, which may start the
			// ping timer when both seats are already filled.
			RegisterRelation();

			UpdateReady();
		}

		// メッセージ設定時に呼ぶ
		private void OnSetMessage()
		{
			// A newly set room message takes precedence over a pending back confirmation, so the
			// open select dialog is closed.
			if (IsActiveBackSceneDialog)
			{
				var dialog = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogSelect;

				dialog.Close();
			}
		}

		// 入室者が退室したときのメッセージ
		private void SetRoomMessageLeave(string playerName)
		{
			// For the host, the name is followed by a has-left text; for a guest, the name is
			// followed by the room-dissolved text.
			m_RoomBattleView.SetMessage(playerName + (MySideInRoom == RoomPlayerSide.Host ? "さんが\n退室しました。" : "ホストがルームを破棄しました。\n\n退室してください。"), true, null);
		}

		// 通信が切断されたときのメッセージ
		private void SetRoomMessageDisconnect()
		{
			m_RoomBattleView.SetMessage("ゲストの通信が不安定なようです。", true, null);
		}

		// 自分が対戦を申し込んだ時のメッセージ
		private void SetRoomMessageSendBattleRequest(RoomPlayerInfo playerInfo)
		{
			// Nothing is shown when the opponent's seat has no player data yet.
			if (playerInfo.GetPlayerData() != null)
			{
				m_RoomBattleView.SetMessage(playerInfo.GetPlayerData().Name + "さんに、\n対戦を申し込みました。", true, null);
			}
		}

		// 相手が対戦を申し込んだ時のメッセージ
		private void SetRoomMessageRecieveBattleRequest(RoomPlayerStatusChangedArgs args, RoomPlayerInfo playerInfo)
		{
			Logging.Log("SetRoomMessageRecieveBattleRequest");

			if (playerInfo.GetPlayerData() != null)
			{
				m_RoomBattleView.SetMessage(playerInfo.GetPlayerData().Name + "さんから、\n対戦の申し込みを受けました。", true, null);
			}
		}

		// マッチング成功時のメッセージ
		private void SetRoomMessageMachingSuccess(System.Action callback)
		{
			m_RoomBattleView.SetMessage("マッチングが完了しました。\nデッキ選択をおこないます。", true, callback);
		}

		// 入出室、退室、準備完了、選択デッキなどのイベントリスナーと戻る・Readyボタンの処理の登録
		private void RegisterRelation()
		{
			// After a successful ping the pong timer starts; a pong arriving first stops it and
			// restarts the ping timer, otherwise CallbackPongTimer runs.
			m_PingTimer.Initialize(15f, CallbackPingTimer, "PingTimer");
			m_PongTimer.Initialize(10f, CallbackPongTimer, "PongTimer");

			// UniRx checks the value once per frame and emits only when it changes.
			this.ObserveEveryValueChanged(_ => IsProcessingDisconnect)
			.Subscribe(isProcessing =>
			{
				RoomBattleHelper.SetProcessingDisconnect(isProcessing);
			});

			// 戻るボタンを押した時
			m_RoomBattleView.BtnBack.OnClickAsObservable()
			.Subscribe(_ =>
			{
				if (IsProcessingDisconnect)
				{
					Debug.Log("BtnBack doesent work for IsProcessingDisconnect");

					return;
				}

				// Back asks for confirmation first, and only a Yes answer leaves the room and
				// returns to TopMenu.
				OnClickBackScene(isYes =>
				{
					if (isYes)
					{
						BackScene(true);
					}
				});
			})
			.AddTo(this);

			// Readyボタンを押した時
			m_RoomBattleView.BtnReadyObject.BtnReady.OnClickAsObservable()
			.Subscribe(_ =>
			{
				if (IsProcessingDisconnect)
				{
					Debug.Log("BtnReadyObject doesent work for IsProcessingDisconnect");

					return;
				}

				// Cleared before the request so that a deck-select event arriving during the call
				// is still detected by the check in the reply.
				IsMatchingSuccess = false;

				SingletonMonoBehaviour<LoadingWindowManager>.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);

				RoomBattleHelper.Ready(GetRoomId(), true, Exception =>
				{
					Logging.Log("Ready");

					SingletonMonoBehaviour<LoadingWindowManager>.Instance.Close();

					if (Exception != null)
					{
						RoomBattleHelper.CommonProcessNetworkError(null, Exception, string.Empty, "エラー");

						return;
					}

					// When matching already succeeded during the request, MatchingSuccessProcess
					// has closed the Ready object and set its own message, so the request-sent
					// message is skipped.
					if (!IsMatchingSuccess)
					{
						SetRoomMessageSendBattleRequest(GetPlayerInfo(MySideInRoom == RoomPlayerSide.Host ? RoomPlayerSide.Guest : RoomPlayerSide.Host));

						m_RoomBattleView.BtnReadyObject.Close();
					}
				});
			})
			.AddTo(this);

			// ゲストが入室してきた時のリスナー登録
			RoomBattleHelper.SetEventRoomJoin(playerInfo =>
			{
				// Only guest joins are handled; a join event for the host side is ignored.
				if (playerInfo.RoomPlayerSide == RoomPlayerSide.Guest)
				{
					SingletonMonoBehaviour<SEManager<General.CommonSEManager.CueId>>.Instance.Play(General.CommonSEManager.CueId.kDialogOpen, null);

					JoinedPlayer(playerInfo);
				}
			});

			// 誰かが退室した時のリスナー登録
			RoomBattleHelper.SetEventRoomLeave((side, playerName) =>
			{
				LeavePlayer(playerName);
			});

			// ホストが部屋を破棄（退室）した時のリスナー登録
			RoomBattleHelper.SetEventRoomAllLeave(() =>
			{
				LeaveAllPlayer();
			});

			// 対戦するプレイヤーが決定した時のリスナー登録
			RoomBattleHelper.SetEventRoomPlayerStatusChanged((args, playerInfo) =>
			{
				SetRoomMessageRecieveBattleRequest(args, playerInfo);
			});

			// RoomStatsが変更された
			RoomBattleHelper.SetEventRoomStatsUpdated((isNotInRoom, args, playerInfo) =>
			{
				// Stats updates are only logged.
				Debug.Log("callback stats update : " + isNotInRoom);
			});

			// デッキが選択された時の処理
			RoomBattleHelper.SetEventRoomSelectDeckId(() =>
			{
				MatchingSuccessProcess();
			});

			// Pingを受信した際の処理
			RoomBattleHelper.SetEventRoomPing(args =>
			{
				PingRecieved(args);
			});

			// Pongを受信した際の処理
			RoomBattleHelper.SetEventRoomPong(args =>
			{
				PongRecieved(args);
			});

			// Kickされた際の処理
			RoomBattleHelper.SetEventRoomKick(args =>
			{
				RecievedKick(args);
			});
		}

		// 戻るボタンが押された際の事前処理（RoomBattleControllerでほかの処理より先に走る処理）
		private void OnClickBackScene(Action<bool> callback)
		{
			m_RoomBattleView.RemoveMessage();

			// Both branches give an empty title.
			var titleMessage = MySideInRoom == RoomPlayerSide.Host ? string.Empty : string.Empty;
			var textMessage = MySideInRoom == RoomPlayerSide.Host ? "ホストが退室してしまうと、\nゲストがルームに入室できなくなります。\n退室しますか？" : "このルームを退室しますか？";

			// Set before the dialog shows and cleared in its callback whichever answer is chosen.
			IsActiveBackSceneDialog = true;

			RoomBattleHelper.SetupDialogSelect(titleMessage, textMessage, isYes =>
			{
				IsActiveBackSceneDialog = false;

				callback(isYes);
			});
		}

		// シーン遷移
		private void BackScene(bool isNeedLeave = true)
		{
			Debug.Log("BackScene");

			// Both timers stop first, so no ping fires while the leave request and fade run.
			m_PingTimer.OnStop();
			m_PongTimer.OnStop();

			// When isNeedLeave is false, the server Leave call is skipped and the screen fades
			// straight to TopMenu. If Leave fails, the common error handler runs and the scene
			// stays.
			if (isNeedLeave)
			{
				SingletonMonoBehaviour<LoadingWindowManager>.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);

				RoomBattleHelper.Leave(GetRoomId(), Exception =>
				{
					Logging.Log("Leave");

					SingletonMonoBehaviour<LoadingWindowManager>.Instance.Close();

					if (Exception != null)
					{
						RoomBattleHelper.CommonProcessNetworkError(null, Exception, string.Empty, "エラー");

						return;
					}

					SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(0.2f, () =>
					{
						RoomBattleHelper.LoadScene("TopMenu", gameObject);
					});
				});
			}
			else
			{
				SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(0.2f, () =>
				{
					RoomBattleHelper.LoadScene("TopMenu", gameObject);
				});
			}
		}

		// マッチング成功時の処理
		private void MatchingSuccessProcess()
		{
			Logging.Log("MatchingSuccessProcess");

			IsMatchingSuccess = true;

			// The menu SE plays only when that manager instance exists.
			if (SingletonMonoBehaviour<SEManager<MenuSEManager.CueId>>.Instance != null)
			{
				SingletonMonoBehaviour<SEManager<MenuSEManager.CueId>>.Instance.Play(MenuSEManager.CueId.kChangeDeckOriginarity, null);
			}

			// With IsMatchingSuccess now true, UpdateReady closes the Ready object rather than
			// opening it. Back is then disabled so the player cannot leave during the transition.
			UpdateReady();

			m_RoomBattleView.BtnBack.interactable = false;

			m_RoomBattleView.SetupMatchingSuccess();

			SetRoomMessageMachingSuccess(() =>
			{
				// Battle mode is set to ROOM just before DeckSelect loads, after the success
				// message's callback and the fade-out.
				SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(0.2f, () =>
				{
					SingletonMonoBehaviour<GameDataManager>.Instance.BattleMode = GameDataManager.eBattleMode.ROOM;
					RoomBattleHelper.LoadScene("DeckSelect", gameObject);
				});
			});
		}
		#endregion

		#region player enter, left
		// プレイヤー入室時
		private void JoinedPlayer(RoomPlayerInfo playerInfo)
		{
			Logging.Log("JoinedPlayer : " + playerInfo.RoomPlayerSide);

			// A new guest restarts the ping/pong state from Wait.
			InitializeConnectStateOpponent();

			UpdateReady();

			SingletonMonoBehaviour<LoadingWindowManager>.Instance.Open(LoadingWindowManager.OpenType.LOADING);

			if (DisposableConnectPlayer != null)
			{
				DisposableConnectPlayer.Dispose();
			}

			DisposableConnectPlayer = Observable.FromCoroutine(() => m_RoomBattleView.UpdatePlayer(RoomPlayerSide.Guest, playerInfo))
			.Subscribe(_ =>
			{
				SingletonMonoBehaviour<LoadingWindowManager>.Instance.Close();

				m_RoomBattleView.StartAnimation();
			})
			.AddTo(this);
		}

		// プレイヤー退室時
		private void LeavePlayer(string playerName)
		{
			Logging.Log("LeavePlayer playerName : " + playerName);

			UpdateReady();

			SetRoomMessageLeave(playerName);

			// Passes an empty message and no callback; for the guest seat this only clears the
			// slot and refreshes Ready.
			LeavePlayerProcess(RoomPlayerSide.Guest, string.Empty, false, null);
		}

		// ホストが部屋を破棄した時
		private void LeaveAllPlayer()
		{
			Logging.Log("LeaveAllPlayer");

			// Only a guest reacts to the host dissolving the room; the host ignores the event.
			if (MySideInRoom != RoomPlayerSide.Host)
			{
				UpdateReady();

				LeavePlayerProcess(RoomPlayerSide.Host, "ホストがルームを破棄しました。\n\n退室してください。", false, null);
			}
		}
		#endregion

		#region ping pong
		// Pongでタイムアウトした時のチェック用
		private void InitializeConnectStateOpponent()
		{
			ConnectStateOpponent = RivalConnection.EState.Wait;
		}

		// 相手にネットワーク通信がつながっているかチェックのために送信
		private void CallbackPingTimer()
		{
			Debug.Log("CallPing");

			// The pong timeout starts only after the ping request succeeds; on error the common
			// handler runs and no pong wait begins.
			RoomBattleHelper.Ping(GetRoomId(), Exception =>
			{
				Debug.Log("Callback by Ping : " + Exception);

				if (Exception != null)
				{
					RoomBattleHelper.CommonProcessNetworkError(null, Exception, string.Empty, "エラー");

					return;
				}

				m_PongTimer.OnStart();
			});
		}

		// PingRequestが送られた時
		private void PingRecieved(RoomIdUserIdArgs args)
		{
			Debug.Log("PingRecieved");

			// Replies to the opponent's ping; nothing else changes locally on success.
			RoomBattleHelper.Pong(GetRoomId(), Exception =>
			{
				Debug.Log("Callback by Pong : " + Exception);

				if (Exception != null)
				{
					RoomBattleHelper.CommonProcessNetworkError(null, Exception, string.Empty, "エラー");

					return;
				}
			});
		}

		// PongRequestが送られた時
		private void PongRecieved(RoomIdUserIdArgs args)
		{
			Debug.Log("PongRecieved");

			// A pong resets the state to Wait, restarts the ping interval and cancels the pending
			// timeout.
			InitializeConnectStateOpponent();

			m_PingTimer.OnStart();
			m_PongTimer.OnStop();
		}

		private void CallbackPongTimer()
		{
			Debug.Log("CallbackPongTimer");

			// Example: a ping goes out and no pong arrives, so the state moves from Wait to
			// ResponseWait and a ping is resent. On the second timeout the state is still
			// ResponseWait, so DisconnectedOpponentPlayer runs.
			if (ConnectStateOpponent == RivalConnection.EState.Wait)
			{
				Debug.Log("ConnectStateOpponent : " + ConnectStateOpponent);

				ConnectStateOpponent = RivalConnection.EState.ResponseWait;

				CallbackPingTimer();
			}
			else
			{
				Debug.Log("ConnectStateOpponent : " + ConnectStateOpponent);

				DisconnectedOpponentPlayer();
			}
		}
		#endregion

		private void RecievedKick(RoomIdArgs args)
		{
			// Only a guest treats a kick as a disconnect; the host is the side that sends the kick
			// in DisconnectedOpponentPlayer.
			if (MySideInRoom == RoomPlayerSide.Guest)
			{
				DisconnectedOpponentPlayer();
			}
		}

		private void DisconnectedOpponentPlayer()
		{
			Debug.Log("DisconnectedOpponentPlayer");

			IsProcessingDisconnect = true;

			m_PingTimer.OnStop();
			m_PongTimer.OnStop();

			// The host kicks the guest on the server before clearing the guest seat locally. A
			// guest skips the kick and shows an OK dialog that returns to TopMenu.
			if (MySideInRoom == RoomPlayerSide.Host)
			{
				Debug.Log("Guest is Disconnected");

				SingletonMonoBehaviour<LoadingWindowManager>.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);

				RoomBattleHelper.Kick(GetRoomId(), Exception =>
				{
					Debug.Log("Callback Kick");

					SingletonMonoBehaviour<LoadingWindowManager>.Instance.Close();

					if (Exception != null)
					{
						RoomBattleHelper.CommonProcessNetworkError(null, Exception, string.Empty, "エラー");

						return;
					}

					RoomBattleHelper.DisconnectedOpponentPlayer();

					SetRoomMessageDisconnect();

					// IsProcessingDisconnect is true here; the callback clears it after the guest
					// seat has been emptied in the view.
					LeavePlayerProcess(RoomPlayerSide.Guest, null, IsProcessingDisconnect, () =>
					{
						IsProcessingDisconnect = false;
					});
				});
			}
			else
			{
				Debug.Log("Host is Disconnected");

				RoomBattleHelper.DisconnectedOpponentPlayer();

				// Passing true makes BackScene call Leave on the server after the OK dialog; the
				// flag clears right after BackScene starts.
				LeavePlayerProcess(RoomPlayerSide.Host, "ホストの通信が不安定なようです。\n\n退室してください。", IsProcessingDisconnect, () =>
				{
					IsProcessingDisconnect = false;
				});
			}
		}

		/// <summary>
		/// leavePlayerSide names the seat that was vacated. Host means this client is the guest,
		/// who exits through an OK dialog. Guest means the host stays and only refreshes the view.
		/// isProcessingDisconnect becomes BackScene's isNeedLeave.
		/// </summary>
		private void LeavePlayerProcess(RoomPlayerSide leavePlayerSide, string message = "", bool isProcessingDisconnect = false, Action callback = null)
		{
			Debug.Log("LeavePlayerProcess");

			InitializeConnectStateOpponent();

			if (leavePlayerSide == RoomPlayerSide.Host)
			{
				SingletonMonoBehaviour<LoadingWindowManager>.Instance.Open(LoadingWindowManager.OpenType.LOADING);

				Observable.FromCoroutine(() => m_RoomBattleView.UpdatePlayer(RoomPlayerSide.Host, null))
				.Subscribe(_ =>
				{
					SingletonMonoBehaviour<LoadingWindowManager>.Instance.Close();

					UpdateReady();

					m_RoomBattleView.RemoveMessage();

					RoomBattleHelper.SetupDialogOk(string.Empty, message, () =>
					{
						BackScene(isProcessingDisconnect);

						if (callback != null)
						{
							callback();
						}
					});
				})
				.AddTo(this);
			}
			else
			{
				SingletonMonoBehaviour<LoadingWindowManager>.Instance.Open(LoadingWindowManager.OpenType.LOADING);

				Observable.FromCoroutine(() => m_RoomBattleView.UpdatePlayer(RoomPlayerSide.Guest, null))
				.Subscribe(_ =>
				{
					SingletonMonoBehaviour<LoadingWindowManager>.Instance.Close();

					UpdateReady();

					if (callback != null)
					{
						callback();
					}
				})
				.AddTo(this);
			}
		}

		#region utility
		private void UpdateReady()
		{
			// Both seats filled: open Ready and start pinging unless matched, then show VS. Either
			// seat empty: close Ready, stop both timers and hide VS.
			if (GetPlayerInfo(RoomPlayerSide.Host) != null &&
				GetPlayerInfo(RoomPlayerSide.Guest) != null)
			{
				if (!IsMatchingSuccess)
				{
					m_RoomBattleView.BtnReadyObject.Open();

					m_PingTimer.OnStart();
				}
				else
				{
					m_RoomBattleView.BtnReadyObject.Close();
				}

				m_RoomBattleView.ChangeEnableVS(true);
			}
			else
			{
				m_RoomBattleView.BtnReadyObject.Close();

				m_PingTimer.OnStop();
				m_PongTimer.OnStop();

				m_RoomBattleView.ChangeEnableVS(false);
			}
		}

		private RoomPlayerInfo GetPlayerInfo(RoomPlayerSide side)
		{
			return RoomBattleHelper.GetPlayerInfo(side);
		}

		private string GetPlayerName(RoomPlayerSide side)
		{
			var roomPlayerInfo = GetPlayerInfo(side);

			// Returns an empty string when the seat or its player data is missing.
			if (roomPlayerInfo != null &&
				roomPlayerInfo.GetPlayerData() != null)
			{
				return roomPlayerInfo.GetPlayerData().Name;
			}

			return string.Empty;
		}

		private RoomPlayerSide GetRoomPlayerSide() { return RoomBattleHelper.GetRoomPlayerSide(); }

		private string GetRoomId() { return RoomBattleHelper.GetRoomId(); }
		#endregion
	}
}
