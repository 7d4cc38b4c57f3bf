/*
 * Two-value outcome of a battle, Win stored as 0 and Loss as 1.
 */
namespace Alralin.Modules.Data.Enums
{
    public enum BattleResult
    {
        Win = 0,
        Loss = 1
    }
}
