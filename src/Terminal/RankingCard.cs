/*
 * Plain containers for ranking entries read through the data interfaces: card rankings grouped
 * under a Dop value and collected with a Period, joker and agent rankings with a Period, agent
 * rankings also with a RankingId, and win-loss rankings with no extra field.
 */
using Alralin.Modules.Data.interfaces;

namespace Terminal
{
	public class RankingCardList
	{
		public System.Collections.Generic.List<RankingCard> CardList;

		public string Period { get; set; }
	}

	public class RankingCard
	{
		public System.Collections.Generic.List<ICardRanking> RankingList;

		public int Dop { get; set; }
    }

	public class RankingJoker
	{
		public System.Collections.Generic.List<IJokerRanking> RankingList;

		public string Period { get; set; }
	}

	public class RankingAgentList
	{
		public System.Collections.Generic.List<RankingAgent> AgentList;
    }

	public class RankingAgent
	{
		public System.Collections.Generic.List<IPlayerRanking> RankingList;

		public string Period { get; set; }

		public int RankingId { get; set; }
	}

	public class RankingWin
	{
		public System.Collections.Generic.List<IWinLossRanking> RankingList;
	}
}
