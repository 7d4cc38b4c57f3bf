/*
 * Static layer over RoomManager.Instance that keeps the local and opponent RoomPlayerInfo for the
 * current room and turns RoomManager events into simple callbacks. Create and Join build those
 * infos from the RoomJoinedData the server returns. The event handlers then update or clear them
 * as an opponent joins, leaves, readies, picks a deck or is kicked. Each SetEvent method stores
 * one callback in a static field and subscribes a handler, and the matching Remove method, or
 * FinalizeProcess for all nine, unsubscribes it. While IsProcessingDisconnect is set from outside,
 * the leave, status, stats and deck handlers drop their events.
 */
using System;
using System.Linq;
using UniRx;
using Alralin.Modules.Managers;
using Alralin.Modules.Room.Data;
using General;

namespace RoomBattle
{
    public static class RoomBattleHelper
    {
        /// <summary>
        /// Set by Create or Join; cleared by Initialize and by the all-leave event.
        /// </summary>
        public static RoomPlayerInfo MyPlayerInfo { get; private set; }

        /// <summary>
        /// Set on Join (the host) or by the join event (a guest entering this host's room); cleared
        /// on leave, kick, all-leave and DisconnectedOpponentPlayer.
        /// </summary>
        public static RoomPlayerInfo OpponentPlayerInfo { get; private set; }

        /// <summary>
        /// Each callback field keeps only the latest callback passed to its SetEvent method; the
        /// Remove methods unsubscribe the handler but leave the field assigned.
        /// </summary>
        static Action<RoomPlayerInfo> CallbackRoomJoin;

        static Action<RoomPlayerSide, string> CallbackRoomLeave;

        static Action CallbackRoomAllLeave;

        static Action<RoomPlayerStatusChangedArgs, RoomPlayerInfo> CallbackRoomPlayerStatusChanged;

        static Action<bool, RoomStatsUpdate, RoomPlayerInfo> CallbackRoomStatsUpdated;

        static Action CallbackRoomSelectDeckId;

        static Action<RoomIdUserIdArgs> CallbackRoomPing;

        static Action<RoomIdUserIdArgs> CallbackRoomPong;

        static Action<RoomIdArgs> CallbackRoomKick;

        /// <summary>
        /// When true, the leave, player status, stats and deck handlers return early; join,
        /// all-leave, ping, pong and kick handlers ignore it.
        /// </summary>
        static bool IsProcessingDisconnect { get; set; }

        /// <summary>
        /// Resets player data and the disconnect flag only; callbacks and RoomManager subscriptions
        /// are left for FinalizeProcess.
        /// </summary>
        public static void Initialize()
        {
            RoomBattleHelper.MyPlayerInfo = null;
            RoomBattleHelper.OpponentPlayerInfo = null;
            IsProcessingDisconnect = false;
        }

        /// <summary>
        /// Each Remove uses -=, which drops one subscription, so a SetEvent method called twice
        /// still leaves one handler after this runs.
        /// </summary>
        public static void FinalizeProcess()
        {
            RemoveEventRoomJoin();
            RemoveEventRoomLeave();
            RemoveEventRoomAllLeave();
            RemoveEventRoomKick();
            RemoveEventRoomPlayerStatusChanged();
            RemoveEventRoomStatsUpdated();
            RemoveEventRoomPing();
            RemoveEventRoomPong();
            RemoveEventRoomSelectDeckId();
        }

        /// <summary>
        /// If the local player is Host, asking for Host returns MyPlayerInfo and asking for Guest
        /// returns OpponentPlayerInfo, which is null while no opponent is present. Before any room
        /// is set up, both sides return null.
        /// </summary>
        public static RoomPlayerInfo GetPlayerInfo(RoomPlayerSide side)
        {
            if (MyPlayerInfo != null)
            {
                if (MyPlayerInfo.RoomPlayerSide == side)
                {
                    return MyPlayerInfo;
                }

                // 引数にて指定されたsideが
                // 自分と相手でMyPlayerInfoが見つからなかった場合は
                // 相手のみを返す
                return OpponentPlayerInfo;
            }

            return null;
        }

        /// <summary>
        /// Reads the side that the entry dialog stored in GameDataManager, not the side held in
        /// MyPlayerInfo.
        /// </summary>
        public static RoomPlayerSide GetRoomPlayerSide()
        {
            return SingletonMonoBehaviour<GameDataManager>.Instance.RoomBattlePlayerSide;
        }

        public static string GetRoomId()
        {
            return RoomManager.Instance.RoomId;
        }

        /// <summary>
        /// Success is judged only by whether SetupJoinedMyData accepts the returned data; on
        /// success the new room ID goes back with a null exception.
        /// </summary>
        public static void Create(Action<Exception, string> callback)
        {
            RoomManager.Instance.Create(((joinedData, Exception) =>
            {
                if (!SetupJoinedMyData(joinedData, RoomPlayerSide.Host))
                {
                    UnityEngine.Debug.LogError("invalid joinedData");
                    callback(new Exception("invalid joinedData"), null);
                    return;
                }

                callback(null, joinedData.RoomId);
            }));
        }

        /// <summary>
        /// Checks run in order: the server exception, then the local player as Guest, then the
        /// host's entry as the opponent, so on success both infos are filled.
        /// </summary>
        public static void Join(string roomId, Action<Exception> callback)
        {
            RoomManager.Instance.Join(roomId, ((joinedData, Exception) =>
            {
                if (Exception != null)
                {
                    callback(Exception);
                    return;
                }

                if (!SetupJoinedMyData(joinedData, RoomPlayerSide.Guest))
                {
                    UnityEngine.Debug.LogError("invalid joinedData");
                    callback(new Exception("invalid joinedData"));
                    return;
                }

                if (!SetupJoinedOpponentData(joinedData, RoomPlayerSide.Host))
                {
                    UnityEngine.Debug.LogError("invalid joinedData");
                    callback(new Exception("invalid joinedData"));
                    return;
                }

                callback(null);
            }));
        }

        /// <summary>
        /// Host takes the entry keyed by HostUserId; Guest takes the first entry whose key differs
        /// from it. With no such entry, FirstOrDefault yields a default pair and its Value is still
        /// passed to SetPlayerData, and the method returns true.
        /// </summary>
        static bool SetupJoinedMyData(RoomJoinedData joinedData, RoomPlayerSide side)
        {
            if (joinedData == null || joinedData.Players == null || joinedData.Players.Count == 0)
            {
                return false;
            }

            var playerData = (side == RoomPlayerSide.Host)
            ? joinedData.Players[joinedData.HostUserId]
            : joinedData.Players.Where(pair => pair.Key != joinedData.HostUserId).FirstOrDefault().Value;

            MyPlayerInfo = new RoomPlayerInfo(side);
            MyPlayerInfo.SetPlayerData(playerData);
            return true;
        }

        /// <summary>
        /// Same selection as SetupJoinedMyData but stored in OpponentPlayerInfo; side is the
        /// opponent's side: a joining guest passes Host, and a host handling the join event passes
        /// Guest.
        /// </summary>
        static bool SetupJoinedOpponentData(RoomJoinedData joinedData, RoomPlayerSide side)
        {
            if (joinedData == null || joinedData.Players == null || joinedData.Players.Count == 0)
            {
                return false;
            }

            // 「相手プレイヤーのSide情報を」
            // 逆に指定して用意する

            var playerData = (side == RoomPlayerSide.Host)
            ? joinedData.Players[joinedData.HostUserId]
            : joinedData.Players.Where(pair => pair.Key != joinedData.HostUserId).FirstOrDefault().Value;

            OpponentPlayerInfo = new RoomPlayerInfo(side);
            OpponentPlayerInfo.SetPlayerData(playerData);

            return true;
        }

        /// <summary>
        /// In the callback the local player is marked battle-requested on every response, whatever
        /// readyStatus was sent and whether an exception came back; the exception is then
        /// forwarded.
        /// </summary>
        public static void Ready(string roomId, bool readyStatus, Action<Exception> callback)
        {
            RoomManager.Instance.SetPlayerStatus(roomId, readyStatus, ((Exception) =>
            {
                MyPlayerInfo.ChangeBattleRequested(true);

                if (callback != null)
                {
                    callback(Exception);
                }
            }));
        }

        public static void Leave(string roomId, Action<Exception> callback)
        {
            RoomManager.Instance.Leave(roomId, callback);
        }

        /// <summary>
        /// Reads the opponent's user ID before the request; on the response the opponent is cleared
        /// and the local battle request is reset before the callback runs.
        /// </summary>
        public static void Kick(string roomId, Action<Exception> callback)
        {
            string id = OpponentPlayerInfo.GetPlayerData().UserId;
            RoomManager.Instance.Kick(roomId, id, ((Exception) =>
            {
                OpponentPlayerInfo = null;

                MyPlayerInfo.ChangeBattleRequested(false);

                if (callback != null)
                {
                    callback(Exception);
                }
            }));
        }

        public static void Ping(string roomId, Action<Exception> callback)
        {
            RoomManager.Instance.Ping(roomId, ((Exception) =>
            {
                if (callback != null)
                {
                    callback(Exception);
                }
            }));
        }

        /// <summary>
        /// Addressed to the opponent's user ID; with no opponent data it logs and returns without
        /// invoking the callback, so the caller gets no response.
        /// </summary>
        public static void Pong(string roomId, Action<Exception> callback)
        {
            if (OpponentPlayerInfo == null || OpponentPlayerInfo.GetPlayerData() == null)
            {
                UnityEngine.Debug.LogError("[Pong] Opponent Player Data is invalid");
                return;
            }

            RoomManager.Instance.Pong(roomId, OpponentPlayerInfo.GetPlayerData().UserId, ((Exception) =>
            {
                if (callback != null)
                {
                    callback(Exception);
                }
            }));
        }

        public static void SetDeckId(string roomId, int deckId, Action<Exception> callback)
        {
            RoomManager.Instance.SetDeckId(roomId, deckId, ((Exception) =>
            {
                if (callback != null)
                {
                    callback(Exception);
                }
            }));
        }

        // 入室時のイベント
        public static void SetEventRoomJoin(Action<RoomPlayerInfo> callback)
        {
            CallbackRoomJoin = callback;
            RoomManager.Instance.RoomJoin += RoomJoinProcess;
        }

        public static void RemoveEventRoomJoin()
        {
            RoomManager.Instance.RoomJoin -= RoomJoinProcess;
        }

        /// <summary>
        /// Fires when another player joins; the opponent side is fixed as Guest, so this fits the
        /// host's view. On unusable data the callback receives null.
        /// </summary>
        static void RoomJoinProcess(object obj, RoomJoinedData joinedData)
        {
            // 入室成功時に、送られてきたJoinedDataから
            // 新しく入室したユーザー情報だけを自分の持つ相手の情報に
            // 反映するには、相手が入室したことを知ってから反映する
            if (!SetupJoinedOpponentData(joinedData, RoomPlayerSide.Guest))
            {
                UnityEngine.Debug.LogError("invalid joinedData");
                if (CallbackRoomJoin != null)
                {
                    CallbackRoomJoin(null);
                }
                return;
            }

            if (CallbackRoomJoin != null)
            {
                CallbackRoomJoin(RoomBattleHelper.OpponentPlayerInfo);
            }
        }

        // 退室時のイベント
        public static void SetEventRoomLeave(Action<RoomPlayerSide, string> callback)
        {
            CallbackRoomLeave = callback;
            RoomManager.Instance.RoomLeave += RoomLeaveProcess;
        }

        public static void RemoveEventRoomLeave()
        {
            RoomManager.Instance.RoomLeave -= RoomLeaveProcess;
        }

        /// <summary>
        /// The nickname is read before the opponent is cleared; the side reported is the opposite
        /// of the local side, so a local Host hears that the Guest left.
        /// </summary>
        static void RoomLeaveProcess(object obj, RoomIdUserIdArgs args)
        {
            if (IsProcessingDisconnect)
            {
                UnityEngine.Debug.Log("IsProcessingDisconnect RoomLeave");
                return;
            }

            // 退室イベントが来たときに
            // 自分の情報に相手の情報が残っていると
            // 相手の情報を更新しないときに相手の情報が
            // 退室した以前の状態で保存された状態で
            // 残ってしまうので毎回nullにする
            string nickname = (RoomBattleHelper.OpponentPlayerInfo == null) ? string.Empty : RoomBattleHelper.OpponentPlayerInfo.GetPlayerData().Name;

            OpponentPlayerInfo = null;

            // 退室時はTrueの状態にしていると
            // 新しく入室してくる人との整合性がとりづらくなるので
            // Falseにする
            MyPlayerInfo.ChangeBattleRequested(false);

            if (CallbackRoomLeave != null)
            {
                CallbackRoomLeave(RoomBattleHelper.GetRoomPlayerSide() == RoomPlayerSide.Host ? RoomPlayerSide.Guest : RoomPlayerSide.Host, nickname);
            }
        }

        // 全員退室時のイベント
        public static void SetEventRoomAllLeave(Action callback)
        {
            CallbackRoomAllLeave = callback;
            RoomManager.Instance.RoomAllLeave += RoomAllLeaveProcess;
        }

        public static void RemoveEventRoomAllLeave()
        {
            RoomManager.Instance.RoomAllLeave -= RoomAllLeaveProcess;
        }

        /// <summary>
        /// Clears both infos, whereas a single leave keeps MyPlayerInfo and clears only the
        /// opponent.
        /// </summary>
        static void RoomAllLeaveProcess(object obj, RoomIdArgs args)
        {
            MyPlayerInfo = null;
            OpponentPlayerInfo = null;

            if (CallbackRoomAllLeave != null)
            {
                CallbackRoomAllLeave();
            }
        }
        // Player Statusの変更イベント
        public static void SetEventRoomPlayerStatusChanged(Action<RoomPlayerStatusChangedArgs, RoomPlayerInfo> callback)
        {
            CallbackRoomPlayerStatusChanged = callback;
            RoomManager.Instance.RoomPlayerStatusChanged += RoomPlayerStatusChangedProcess;
        }

        public static void RemoveEventRoomPlayerStatusChanged()
        {
            RoomManager.Instance.RoomPlayerStatusChanged -= RoomPlayerStatusChangedProcess;
        }

        /// <summary>
        /// Only a ready status of true is handled; false is logged and dropped. The opponent is
        /// then marked battle-requested before the callback.
        /// </summary>
        static void RoomPlayerStatusChangedProcess(object obj, RoomPlayerStatusChangedArgs args)
        {
            if (IsProcessingDisconnect)
            {
                UnityEngine.Debug.Log("IsProcessingDisconnect RoomPlayerStatusChanged");
                return;
            }

            if (!args.ReadyStatus)
            {
                UnityEngine.Debug.LogError("not surported this version");
                return;
            }

            OpponentPlayerInfo.ChangeBattleRequested(true);

            if (CallbackRoomPlayerStatusChanged != null)
            {
                CallbackRoomPlayerStatusChanged(args, RoomBattleHelper.OpponentPlayerInfo);
            }
        }

        // Stats Updatedイベント
        public static void SetEventRoomStatsUpdated(Action<bool, RoomStatsUpdate, RoomPlayerInfo> callback)
        {
            CallbackRoomStatsUpdated = callback;
            RoomManager.Instance.RoomStatsUpdated += RoomStatsUpdatedProcess;
        }

        public static void RemoveEventRoomStatsUpdated()
        {
            RoomManager.Instance.RoomStatsUpdated -= RoomStatsUpdatedProcess;
        }

        /// <summary>
        /// The callback receives the stats together with the opponent info held at that moment,
        /// which may be null.
        /// </summary>
        static void RoomStatsUpdatedProcess(object obj, RoomStatsUpdate args)
        {
            if (IsProcessingDisconnect)
            {
                UnityEngine.Debug.Log("IsProcessingDisconnect RoomStatsUpdated");
                return;
            }

            bool notInRoom = IsNotInRoom(args);
            if (CallbackRoomStatsUpdated != null)
            {
                CallbackRoomStatsUpdated(notInRoom, args, RoomBattleHelper.OpponentPlayerInfo);
            }
        }

        static bool IsNotInRoom(RoomStatsUpdate args)
        {
            return false;
        }

        // DeckId選出済みのイベント
        public static void SetEventRoomSelectDeckId(Action callback)
        {
            CallbackRoomSelectDeckId = callback;
            RoomManager.Instance.RoomSelectDeckId += RoomSelectDeckIdProcess;
        }

        public static void RemoveEventRoomSelectDeckId()
        {
            RoomManager.Instance.RoomSelectDeckId -= RoomSelectDeckIdProcess;
        }

        /// <summary>
        /// An opponent's deck choice marks the opponent battle-requested, the same as a ready
        /// status of true.
        /// </summary>
        static void RoomSelectDeckIdProcess(object obj, RoomIdArgs args)
        {
            if (IsProcessingDisconnect)
            {
                UnityEngine.Debug.Log("IsProcessingDisconnect SetEventRoomSelectDeckId");
                return;
            }

            OpponentPlayerInfo.ChangeBattleRequested(true);

            if (CallbackRoomSelectDeckId != null)
            {
                CallbackRoomSelectDeckId();
            }
        }

        /// <summary>
        /// Has the same effect on player data as the leave handler, but fires no callback and
        /// ignores the disconnect flag.
        /// </summary>
        public static void DisconnectedOpponentPlayer()
        {
            // 相手が退室して自分一人になった
            // かつ自分がまだ選択を終えていなかった時点で
            // Falseにして、相手を示すPlayerInfoを
            // 完全に初期化する
            MyPlayerInfo.ChangeBattleRequested(false);
            OpponentPlayerInfo = null;
        }

        /// <summary>
        /// Callers set this to true while handling a disconnect and back to false afterwards; until
        /// then the gated handlers drop events.
        /// </summary>
        public static void SetProcessingDisconnect(bool isProcessing)
        {
            UnityEngine.Debug.Log("SetProcessingDisconnect : " + isProcessing);
            IsProcessingDisconnect = isProcessing;
        }

        public static void SetEventRoomPing(Action<RoomIdUserIdArgs> callback)
        {
            CallbackRoomPing = callback;
            RoomManager.Instance.RoomPing += RoomPingProcess;
        }

        public static void RemoveEventRoomPing()
        {
            RoomManager.Instance.RoomPing -= RoomPingProcess;
        }

        /// <summary>
        /// Ping, pong and kick handlers forward the arguments unchanged and are not gated by the
        /// disconnect flag.
        /// </summary>
        static void RoomPingProcess(object obj, RoomIdUserIdArgs args)
        {
            if (CallbackRoomPing != null)
            {
                CallbackRoomPing(args);
            }
        }

        public static void SetEventRoomPong(Action<RoomIdUserIdArgs> callback)
        {
            CallbackRoomPong = callback;
            RoomManager.Instance.RoomPong += RoomPongProcess;
        }

        public static void RemoveEventRoomPong()
        {
            RoomManager.Instance.RoomPong -= RoomPongProcess;
        }

        static void RoomPongProcess(object obj, RoomIdUserIdArgs args)
        {
            if (CallbackRoomPong != null)
            {
                CallbackRoomPong(args);
            }
        }

        public static void SetEventRoomKick(Action<RoomIdArgs> callback)
        {
            CallbackRoomKick = callback;
            RoomManager.Instance.RoomKick += RoomKickProcess;
        }
        public static void RemoveEventRoomKick()
        {
            RoomManager.Instance.RoomKick -= RoomKickProcess;
        }

        static void RoomKickProcess(object obj, RoomIdArgs args)
        {
            if (CallbackRoomKick != null)
            {
                CallbackRoomKick(args);
            }
        }

        /// <summary>
        /// Closes the shared select dialog first so it is not left open under the OK dialog;
        /// returns the OK dialog so the caller can adjust or close it.
        /// </summary>
        public static CommonDialogOK SetupDialogOk(string title, string message, Action OnEventProcessEnd)
        {
            var select = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogSelect;
            if (select.IsOpen())
            {
                select.Close();
            }

            var ok = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogOK;
            ok.SetInfo(title, message);
            ok.SetAction(null, () =>
            {
                if (OnEventProcessEnd != null)
                {
                    OnEventProcessEnd();
                }
            });

            ok.Open(CommonDialogOK.ButtonType.CLOSE);
            return ok;
        }

        /// <summary>
        /// The outside-tap action is cleared, so only the yes/no buttons answer; OnEventProcessEnd
        /// is called without a null check and must be non-null.
        /// </summary>
        public static CommonDialogSelect SetupDialogSelect(string title, string message, Action<bool> OnEventProcessEnd)
        {
            var dialog = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogSelect;
            dialog.SetInfo(title, message, UnityEngine.TextAnchor.MiddleCenter);
            dialog.SetActionOutsideWindowTap(null);
            dialog.SetAction(null, () =>
            {
                OnEventProcessEnd(dialog.IsYes);
            });
            dialog.Open(CommonDialogSelect.ButtonType.YES_NO);
            return dialog;
        }

        /// <summary>
        /// Logs message followed by the exception, passes exception.Message to ErrorLogging, then
        /// calls the optional callback; exception must be non-null.
        /// </summary>
        public static void CommonProcessNetworkError(System.Action<Exception> callback, Exception exception, string message = "", string title = "エラー")
        {
            UnityEngine.Debug.LogError(message + exception);

            SingletonMonoBehaviour<ErrorLogging>.Instance.OnNetworkErrorFromErrorList(exception.Message);

            if (callback != null)
            {
                callback(exception);
            }
        }

        /// <summary>
        /// The load runs as a UniRx stream whose subscription is disposed with go, so it lives only
        /// as long as that object.
        /// </summary>
        public static void LoadScene(string sceneName, UnityEngine.GameObject go)
        {
            SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene(sceneName, false).Subscribe().AddTo(go);
        }
    }
}
