/*
 * Holds one joker entry's ids, experience and level as values set by the constructor, with wins
 * and losses fixed at 0.
 */
using Alralin.Modules.Data.interfaces;

namespace Alralin.Modules.Data.Mock
{
	public class MockUserJoker : IUserJoker
	{
		/// <summary>
		/// Without the optional arguments a joker starts at 250 experience and level 1.
		/// </summary>
		public MockUserJoker(int id, int customId, int experience = 250, int level = 1)
		{
			this.Id = id;
			this.CustomId = customId;
			this.Experience = experience;
			this.Level = level;
            this.BattleWin = 0;
            this.BattleLose = 0;
		}

	    public int Id { get; private set; }

		public int CustomId { get; private set; }

		public int Experience { get; private set; }

		public int Level { get; private set; }

        public int BattleWin { get; private set; }

        public int BattleLose { get; private set; }
		
		public override string ToString()
		{
			return string.Format("[MockUserJoker Id:{0}, CustomId:{1}]", this.Id, this.CustomId);
		}
	}
}
