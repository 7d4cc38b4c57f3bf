using Alralin.Modules.Data.Enums;

namespace Alralin.Modules.Data.interfaces {
	/// <summary>
	/// カードランキング（戦術カード）のインターフェース定義
	/// </summary>
	public interface ICardRanking {
		/// <summary>
		/// One card's entry in the ranking, with its points and its change in rank.
		/// </summary>
		int CardId { get; }				// カードID
		int Dop { get; }				// 登録DOP
		int Point { get; }				// 現在ポイント数
		float RpFluctuation { get; }    // RP増減％
		int RankPos { get; }			// ランキング順位
		RankingStatus Status { get; }	// ランキング順位の増減
	}
}
