/*
 * Read-only joker entry: Id, CustomId, experience, level, and battle win and lose counts.
 */
namespace Alralin.Modules.Data.interfaces
{
    public interface IUserJoker
    {
        int Id { get; }
        int CustomId { get; }
        int Experience { get; }
        int Level { get; }
        int BattleWin { get; }
        int BattleLose { get; }
    }
}
