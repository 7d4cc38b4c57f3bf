/*
 * Current game session: game id, in-game flag, both players' PlayerData, CPU and master-client
 * flags, the result, and the event sender and listener for in-match messages. Ping pairs with the
 * PongReceived event; StartCpuGame, ConfirmResult and SendScore finish through callbacks, while
 * Cleanup is synchronous.
 */
using System;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Game.Network;
using Alralin.Modules.MatchMaking.Data;

namespace Alralin.Modules.Interfaces
{
    public interface IGameManager
    {
        event EventHandler PongReceived;

        string GameId { get; }
        bool IsInGame { get; }
        PlayerData MyData { get; }
        PlayerData OpponentData { get; }
        bool IsCpu { get;  }
        bool IsMasterClient { get; }
        IGameResult GameResult { get; }
        void Ping(Action<Exception> callback);
        IEventListener EventListener { get; }
        IEventSender EventSender { get; }
        void StartCpuGame(int deckId, Action<Exception> callback);
        void ConfirmResult(bool me, bool op, int rounds, Action<Exception> callback);
        void SendScore(string gameType, IGameScore gameScore, Action<Exception> callback);
        void Cleanup();
    }
}
