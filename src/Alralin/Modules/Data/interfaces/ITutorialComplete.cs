/*
 * Result passed to ITutorial.CompleteStep's callback: a HasReward flag and the Reward.
 */
namespace Alralin.Modules.Data.interfaces
{
    public interface ITutorialComplete
    {
        bool HasReward { get; }
        IReward Reward { get; }
    }
}
