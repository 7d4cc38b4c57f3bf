/*
 * Pairs one season's details with the reward tied to it.
 */
namespace Alralin.Modules.Data.interfaces
{
    public interface ISeasonReward
    {
        ISeasonDetails Details { get; }
        IReward Reward { get; }
    }
}
