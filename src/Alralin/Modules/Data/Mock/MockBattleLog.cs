/*
 * Describes one fixed battle-log entry, a ranked win against a non-CPU opponent at a set time,
 * with every value assigned once in the constructor and read-only afterwards.
 */
using System;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Data.Enums;

namespace Alralin.Modules.Data.Mock
{
	public class MockBattleLog : IBattleLog
	{
		public MockBattleLog()
		{
			Date = new DateTime(2016, 06, 21, 17, 23, 00);
			Type = BattleType.Ranked;
			OpponentName = "Tuna Player";
			// A fresh GUID is drawn for each instance, so two logs built here never share an
			// OpponentId even though all other fields match.
			OpponentId = Guid.NewGuid().ToString();
			Result = BattleResult.Win;
			IsCpu = false;
		}

		public DateTime Date { get; private set; }

		public BattleType Type { get; private set; }

		public string OpponentName { get; private set; }

		public string OpponentId { get; private set; }

		public BattleResult Result { get; private set; }

		public bool IsCpu { get; private set; }
	}
}
