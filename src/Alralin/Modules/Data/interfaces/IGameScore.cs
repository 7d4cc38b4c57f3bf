/*
 * Score and rank holder with setters; SetRank takes an eTotalRank value.
 */
namespace Alralin.Modules.Data.interfaces {
	public interface IGameScore {
		int Score { get; }
		string Rank { get; }
		void SetScore(int score);
		void SetRank(Result.ResultDefine.eTotalRank rank); 
	}
}
