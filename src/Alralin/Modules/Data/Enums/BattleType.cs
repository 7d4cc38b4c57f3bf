/*
 * Kinds of battle, Casual, Ranked, Friend and Room, numbered 0 to 3.
 */
namespace Alralin.Modules.Data.Enums
{
    public enum BattleType
    {
        Casual = 0,
        Ranked = 1,
        Friend = 2,
        Room = 3,
    }
}
