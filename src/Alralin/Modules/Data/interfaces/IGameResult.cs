/*
 * Outcome of a finished game: AP and joker results, win flag and reward.
 */
using Alralin.Modules.Game.Results;

namespace Alralin.Modules.Data.interfaces {

	/// <summary>
	/// ゲーム結果のインターフェース
	/// </summary>
	public interface IGameResult {
		ApResult ApResult { get;}
		JokerResult JokerResult { get;}
		bool Won { get; }
		IReward Reward { get; }
	}
}
