/*
 * Immutable record for one joker and ability pair. UserJokers fills Id with the joker id and
 * CustomId with the ability id, and copies experience, level and battle results from the tome. The
 * defaults apply only where a caller omits those arguments.
 */
using Alralin.Modules.Data.interfaces;

namespace Alralin.Modules.Joker.Data
{
    public class UserJoker : IUserJoker
    {
        public UserJoker(int id, int customId, int experience = 250, int level = 1, int win = 0, int lose = 0)
        {
            Id = id;
            CustomId = customId;

            Experience = experience;

            Level = level;

            BattleWin = win;
            BattleLose = lose;
        }

        public int Id { get; private set; }
        public int CustomId { get; private set; }

        public int Experience { get; private set; }

        public int Level { get; private set; }

        public int BattleWin { get; private set; }
        public int BattleLose { get; private set; }

        public override string ToString()
        {
            return string.Format("[Joker Id:{0}, CustomId:{1}]", Id, CustomId);
        }
    }
}
