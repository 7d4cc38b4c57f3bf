/*
 * Pairs a flag saying whether tutorial completion grants a reward with the reward itself, both
 * fixed at construction.
 */
using Alralin.Modules.Data.interfaces;


namespace Alralin.Modules.Data.Mock
{
	public class MockTutorialComplete : ITutorialComplete
	{
		public MockTutorialComplete(bool hasReward, IReward reward)
		{
			HasReward = hasReward;
			Reward = reward;
		}

		public bool HasReward { get; private set; }
		public IReward Reward { get; private set; }
	}
}
