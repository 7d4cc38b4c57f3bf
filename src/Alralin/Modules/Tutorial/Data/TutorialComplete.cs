/*
 * Carries the server's answer to a completed tutorial step: whether a reward was given, and the
 * reward. With no arguments, it means no reward and a null Reward.
 */
using Alralin.Modules.Data.interfaces;

namespace Alralin.Modules.Tutorial.Data
{
    public class TutorialComplete : ITutorialComplete
    {
        public TutorialComplete(bool hasReward = false, IReward reward = null)
        {
            HasReward = hasReward;
            Reward = reward;
        }

        public bool HasReward { get; private set; }
        public IReward Reward { get; private set; }
    }
}
