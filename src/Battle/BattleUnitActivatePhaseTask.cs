/*
 * Unit activation phase: it asks for the main phase straight away and does no work on Entry.
 */
using UnityEngine;

namespace Battle
{
	public sealed class BattleUnitActivatePhaseTask : BattleTaskBase
	{
        public override TaskChangeRequest OwnTask
        {
            get
            {
                return TaskChangeRequest.ToUnitActivatePhase;
            }
        }

		public override TaskChangeRequest GetTaskChangeRequest()
		{
			return TaskChangeRequest.ToMainPhase;
		}

		public override void Entry()
		{
		}
	}
}
