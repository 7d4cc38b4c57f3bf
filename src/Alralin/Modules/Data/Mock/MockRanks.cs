/*
 * Lazily builds a static list of five ranks with consecutive, non-overlapping AP bands of ten,
 * logging before and after the load.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Alralin.Modules.Data.interfaces;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Data.Mock
{
	public class MockRanks
	{
		static List<IRank> ranks;

		private static void Load()
		{
			Log.Info("Load Rank From Mock Data");
			// Bands cover 0 to 49 without gaps, so an AP of 25 falls only in the rank with Id 3.
			ranks = new List<IRank>()
			{
				new MockRank(1, "Ｄ５", 0, 9),
				new MockRank(2, "Ｄ４", 10, 19),
				new MockRank(3, "Ｄ３", 20, 29),
				new MockRank(4, "Ｄ２", 30, 39),
				new MockRank(5, "Ｄ１", 40, 49),
			};
			Log.Info("Finished " + ranks);
		}

		public static ReadOnlyCollection<IRank> GetRanks()
		{
			if (ranks == null)
			{
				Load();
			}
			return ranks.AsReadOnly();
		}

	}
}
