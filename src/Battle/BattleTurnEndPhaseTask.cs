/*
 * Turn end phase: the request is Keep from Awake and from each Entry until ToTurnSetup or ToReslt
 * picks the turn setup phase or the result phase. Whichever of the two is called last before the
 * request is read wins.
 */
using UnityEngine;

namespace Battle
{
	public sealed class BattleTurnEndPhaseTask : BattleTaskBase
	{
        public override TaskChangeRequest OwnTask
        {
            get
            {
                return TaskChangeRequest.ToTurnEndPhase;
            }
        }

		private TaskChangeRequest taskChangeRequest;

		public override TaskChangeRequest GetTaskChangeRequest()
        {
            return this.taskChangeRequest;
        }

        void Awake()
        {
            this.taskChangeRequest = TaskChangeRequest.Keep;
        }

		public override void Entry()
		{
			this.taskChangeRequest = TaskChangeRequest.Keep;
		}
		public override void Leave()
		{
		}

		public void ToTurnSetup()
		{
			this.taskChangeRequest = TaskChangeRequest.ToTurnSetupPhase;
		}

		public void ToReslt()
		{
			this.taskChangeRequest = TaskChangeRequest.ToResultPhase;
		}
	}
}
