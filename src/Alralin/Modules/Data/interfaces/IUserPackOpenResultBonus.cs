/*
 * Bonus part of a pack-open result: one Id and its Count.
 */
namespace Alralin.Modules.Data.interfaces
{
    public interface IUserPackOpenResultBonus
    {
        int Id { get; }
        int Count { get; }
    }
}
