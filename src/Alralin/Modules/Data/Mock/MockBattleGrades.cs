/*
 * Supplies fixed counts for each grade from S down to D through IBattleGrade; the constructor
 * assigns every value once and the private setters leave callers only able to read them.
 */
using Alralin.Modules.Data.interfaces;

namespace Alralin.Modules.Data.Mock
{
	public class MockBattleGrades : IBattleGrade
	{
		public int S { get; private set; }
		public int APlus { get; private set; }
		public int AMinus { get; private set; }
		public int BPlus { get; private set; }
		public int BMinus { get; private set; }
		public int CPlus { get; private set; }
		public int CMinus { get; private set; }
		public int D { get; private set; }

		public MockBattleGrades()
		{
			S = 6;
			APlus = 5;
			AMinus = 1;
			BPlus = 3;
			BMinus = 1;
			CPlus = 12;
			CMinus = 6;
			D = 0;
		}
	}
}
