/*
 * Recorded game for replay: client version, round count, seed, game id and type, date, and
 * players, per-game results and history entries as mutable lists.
 */
using System;
using System.Collections.Generic;
using Alralin.Modules.MatchMaking.Data;
using Alralin.Modules.Replay.Data;
using Alralin.Modules.Game.Results;

namespace Alralin.Modules.Data.interfaces {
	/// <summary>
	/// リプレイのインターフェース
	/// </summary>
	public interface IReplay {
        string ClientVersion { get;}
		int Rounds { get; }
		int Seed { get; }
        string GameId { get; }
        string GameType { get; }
		DateTime Date { get; }
        List<PlayerData> Players { get;}
        List<GameResult> Results { get;}
        List<ReplayHistory> History { get;}
	}
}
