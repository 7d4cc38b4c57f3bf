/*
 * Mulligan phase. The request field is not reset on Entry, so it holds its default value until
 * EndPhase asks for the turn setup phase.
 */
using UnityEngine;

namespace Battle
{
    public class BattleMulliganPhaseTask : BattleTaskBase
    {
        public override TaskChangeRequest OwnTask
        {
            get
            {
                return TaskChangeRequest.ToMulliganPhase;
            }
        }

		private TaskChangeRequest taskChangeRequest; 
		public override TaskChangeRequest GetTaskChangeRequest()
		{
			return this.taskChangeRequest;
		}

		public override void Entry()
		{
		}

		public void EndPhase()
		{
			this.taskChangeRequest = TaskChangeRequest.ToTurnSetupPhase;
		}
	}
}
