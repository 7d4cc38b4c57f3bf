/*
 * Score categories numbered 0 to 5: Thinking, Battle, Life, Ability, Joker and Total.
 */
namespace Alralin.Modules.Data.Enums
{
    public enum GameScoreType
    {
        Thinking = 0,
        Battle = 1,
        Life = 2,
        Ability = 3,
        Joker = 4,
        Total = 5,
    }
}
