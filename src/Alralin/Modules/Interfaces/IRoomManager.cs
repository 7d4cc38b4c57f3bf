/*
 * Rooms: create, join, leave, ping and pong, deck selection and its cancel, ready status, and
 * kick. Every method but Create takes the room id, and each finishes through a callback named cb.
 * The eleven events report joins, leaves, kicks, status and stats changes, pings and pongs, deck
 * selection and battle start.
 */
using System;
using Alralin.Modules.Room.Data;

namespace Alralin.Modules.Interfaces
{
    public interface IRoomManager
    {
        event EventHandler<RoomJoinedData> RoomJoin;
        event EventHandler<RoomIdUserIdArgs> RoomLeave;
        event EventHandler<RoomIdArgs> RoomAllLeave;
        event EventHandler<RoomIdArgs> RoomKick;
        event EventHandler<RoomPlayerStatusChangedArgs> RoomPlayerStatusChanged;
        event EventHandler<RoomStatsUpdate> RoomStatsUpdated;
        event EventHandler<RoomIdUserIdArgs> RoomPing;
        event EventHandler<RoomIdUserIdArgs> RoomPong;
        event EventHandler<RoomIdArgs> RoomSelectDeckId;
        event EventHandler<RoomIdArgs> RoomDeckSelectionCancel;
        event EventHandler RoomBattleStart;

        string RoomId { get; }
        /// <summary>
        /// PlayerStatus is a bool, the same type as the readyStatus passed to SetPlayerStatus.
        /// </summary>
        bool PlayerStatus { get; }

        void Create(Action<RoomJoinedData, Exception> cb);
        void Join(string roomId, Action<RoomJoinedData, Exception> cb);
        void Leave(string roomId, Action<Exception> cb);
        void Ping(string roomId, Action<Exception> cb);
        /// <summary>
        /// Pong takes a user id as well as the room id.
        /// </summary>
        void Pong(string roomId, string userId, Action<Exception> cb);
        void SetDeckId(string roomId, int deckId, Action<Exception> cb);
        void CancelDeckSelection(string roomId, Action<Exception> cb);
        void SetPlayerStatus(string roomId, bool readyStatus, Action<Exception> cb);
        void Kick(string roomId ,string userid, Action<Exception> cb);
    }
}
