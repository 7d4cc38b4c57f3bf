/*
 * Builds fixed ranking records for highest, current and last entries in three shapes: a win count
 * with a season id, a win-loss count with a numeric timestamp, and an event name with a rank. Each
 * container's constructor creates its three leaf objects directly from literals, so changing a
 * value means editing the container, not the leaf class. Callers reach everything only through the
 * interface getters, because all setters are private.
 */
using Alralin.Modules.Data.interfaces;

namespace Alralin.Modules.Data.Mock
{
	public class MockBattleRanking : IBattleRanking
	{
		public MockBattleRanking()
		{
			// Arguments map to count, rank and season id in that order, so Highest reads Count 1
			// and Rank 24, while Last reads Count 8 and Rank 12.
			Highest = new MockBattleRankingWin(1, 24, "2016-1-9");
			Current = new MockBattleRankingWin(3, 24, "2016-2-9");
			Last = new MockBattleRankingWin(8, 12, "2016-2-9");
		}

		public IBattleRankingWin Highest { get; private set; }

		public IBattleRankingWin Current { get; private set; }

		public IBattleRankingWin Last { get; private set; }
	}

	public class MockBattleRankingWinLoss : IBattleRankingWinLoss
	{
		public MockBattleRankingWinLoss()
		{
			// Timestamp is 0 for all three entries; only count and rank tell them apart.
			Highest = new MockBattleWinLoss(1, 24, 0);
			Current = new MockBattleWinLoss(3, 24, 0);
			Last = new MockBattleWinLoss(8, 12, 0);
		}

		public IBattleWinLoss Highest { get; private set; }

		public IBattleWinLoss Current { get; private set; }

		public IBattleWinLoss Last { get; private set; }
	}

	public class MockBattleRankingEvents : IBattleRankingEvents
	{
		public MockBattleRankingEvents()
		{
			// All three events share rank 22, so only Name distinguishes them.
			Highest = new MockBattleRankingEvent("event 1", 22);
			Current = new MockBattleRankingEvent("event 2", 22);
			Last = new MockBattleRankingEvent("event 3", 22);
		}

		public IBattleRankingEvent Highest { get; private set; }

		public IBattleRankingEvent Current { get; private set; }

		public IBattleRankingEvent Last { get; private set; }
	}

	public class MockBattleRankingEvent : IBattleRankingEvent
	{
		public MockBattleRankingEvent(string name, int rank)
		{
			Name = name;
			Rank = rank;
		}

		public string Name { get; private set; }

		public int Rank { get; private set; }
	}

	public class MockBattleRankingWin : IBattleRankingWin
	{
		/// <summary>
		/// Values are stored as given, with no range or format checks on count, rank or the season
		/// id string.
		/// </summary>
		public MockBattleRankingWin(int count, int rank, string seasonId)
		{
			Count = count;
			Rank = rank;
			SeasonId = seasonId;
		}

		public int Count { get; private set; }

		public int Rank { get; private set; }

		public string SeasonId { get; private set; }
	}

	public class MockBattleWinLoss : IBattleWinLoss
	{
		public MockBattleWinLoss(int count, int rank, double timestamp)
		{
			Count = count;
			Rank = rank;
			Timestamp = timestamp;
		}

		public int Count { get; private set; }

		public int Rank { get; private set; }

		public double Timestamp { get; private set; }
	}
}
