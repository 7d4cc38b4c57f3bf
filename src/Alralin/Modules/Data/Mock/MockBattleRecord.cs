/*
 * Reports one fixed record whose WinCount plus LossCount equals TotalCount (1 + 12344 = 12345).
 */
using Alralin.Modules.Data.interfaces;

namespace Alralin.Modules.Data.Mock
{
	public class MockBattleRecord : IBattleRecord
	{
		public MockBattleRecord()
		{
			TotalCount = 12345;
			WinCount = 1;
			LossCount = 12344;
		}

		public int TotalCount { get; private set; }

		public int WinCount { get; private set; }

		public int LossCount { get; private set; }
	}
}
