/*
 * Replay summary: client version, ranking players, rank position, replay id and round count.
 */
using System.Collections.Generic;
using Alralin.Modules.Replay.Data;

namespace Alralin.Modules.Data.interfaces {
	/// <summary>
	/// リプレイのメタ情報のインターフェース
	/// </summary>
	public interface IReplayMeta {
        string ClientVersion { get; }
        List<ReplayRankingPlayer> Players { get; }
		int RankPos { get; }
        string ReplayId { get; }
        int Rounds { get; }
	}
}
