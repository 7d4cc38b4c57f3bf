/*
 * Tracks tutorial progress in memory. CompleteStep accepts steps 1 to 5 and hands out a fixed
 * reward the first time step 5 is completed, while Skip sets a flag once.
 */
using System;
using System.Collections.Generic;
using Alralin.Modules.Data.interfaces;

namespace Alralin.Modules.Data.Mock
{
    public class MockTutorial : ITutorial
    {
        private const int maxStep = 5;

        public MockTutorial()
        {
            HasSkipped = false;
            ReceivedReward = false;
            LastCompletedStep = 0;
        }

        public bool ReceivedReward { get; private set; }

        public bool HasSkipped { get; private set; }

        public int LastCompletedStep { get; private set; }

        public void CompleteStep(int stepId, Action<ITutorialComplete, Exception> callback)
        {
            // Steps outside 1 to 5 fail without changing any state.
            if (stepId > maxStep || stepId <= 0)
            {
                var ex = new Exception("step is not valid");

                callback(null, ex);

                return;
            }

            MockTutorialReward reward = null;

            // ReceivedReward makes the reward one-time: completing step 5 again returns a result
            // with a null reward.
            if (stepId == maxStep && !ReceivedReward)
            {
                ReceivedReward = true;

                List<int> cardIds = new List<int>
                {
                    1, 2, 1, 1, 1, 1, 2, 2, 1
                };

                reward = new MockTutorialReward(cardIds, 200);
            }

            // Any valid step overwrites the last step, even an earlier one: after 5, completing 2
            // leaves 2.
            LastCompletedStep = stepId;

            callback(new MockTutorialComplete(false, reward), null);
        }

        public void Skip(Action<Exception> callback)
        {
            // A repeated skip also reports success.
            if (HasSkipped)
            {
                callback(null);

                return;
            }

            HasSkipped = true;

            callback(null);
        }
    }
}
