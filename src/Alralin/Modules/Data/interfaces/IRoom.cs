/*
 * Room data with the same members as IReplay: client version, rounds, seed, game id and type,
 * date, and player, result and history lists.
 */
using System;
using System.Collections.Generic;
using Alralin.Modules.MatchMaking.Data;
using Alralin.Modules.Replay.Data;
using Alralin.Modules.Game.Results;

namespace Alralin.Modules.Data.interfaces {
	/// <summary>
	/// ルームのインターフェース
	/// </summary>
	public interface IRoom {
        string ClientVersion { get; }
        int Rounds { get; }
        int Seed { get; }
        string GameId { get; }
        string GameType { get; }
        DateTime Date { get; }
        List<PlayerData> Players { get; }
        List<GameResult> Results { get; }
        List<ReplayHistory> History { get; }
    }
}
