/*
 * Kinds of fixed decks: Starter, Tutorial and CPU, numbered 0 to 2.
 */
namespace Alralin.Modules.Data.Enums
{
    public enum StaticDeckType
    {
        Starter = 0,
        Tutorial = 1,
        CPU = 2,
    }
}
