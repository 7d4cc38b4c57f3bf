/*
 * Ranking movement used by card, joker and player rankings: Up, Down, Same or New, 0 to 3.
 */
namespace Alralin.Modules.Data.Enums
{
    public enum RankingStatus
    {
        Up = 0,
        Down = 1,
        Same = 2,
        New = 3,
    }
}
