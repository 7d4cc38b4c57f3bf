/*
 * Pairs a MockSeasonDetails with a MockReward behind the ISeasonDetails and IReward interfaces,
 * storing the references it is given.
 */
using Alralin.Modules.Data.interfaces;

namespace Alralin.Modules.Data.Mock
{

    public class MockSeasonReward : ISeasonReward
    {

        public ISeasonDetails Details { get; private set; }
        public IReward Reward { get; private set; }

        public MockSeasonReward(MockSeasonDetails details, MockReward reward)
        {
            Details = details;
            Reward = reward;
        }
    }
}
