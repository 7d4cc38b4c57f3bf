/*
 * Lazily builds a static list of five ranking schedule entries on the first request and returns a
 * read-only view of the same list on every later call.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.StaticData.Data;

namespace Alralin.Modules.Data.Mock
{
	public class MockRankingSchedule
	{
		private static List<IRankingSchedule> schedule;

		private static void Load()
		{
			schedule = new List<IRankingSchedule>();
			// The ids run from 1 to 5 in insertion order, and all other arguments are the same
			// across entries apart from the name and third value.
			schedule.Add(new RankingSchedule (1, "A Ranking 1", 1, 30, "m", 0, 1477839872090f));
			schedule.Add(new RankingSchedule (2, "A Ranking 2", 2, 30, "m", 0, 1477839872090f));
			schedule.Add(new RankingSchedule (3, "A Ranking 3", 3, 30, "m", 0, 1477839872090f));
			schedule.Add(new RankingSchedule (4, "A Ranking 4", 4, 30, "m", 0, 1477839872090f));
			schedule.Add(new RankingSchedule (5, "A Ranking 5", 5, 30, "m", 0, 1477839872090f));
		}

		public static ReadOnlyCollection<IRankingSchedule> GetApRankingSchedule()
		{
			// A null list is the only trigger for Load, so the list is built once per process.
			if (schedule == null)
			{
				Load();
			}
			return schedule.AsReadOnly();
		}
	}
}
