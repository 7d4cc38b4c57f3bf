/*
 * Turn setup phase: it always asks for the capacity point recovery phase at once, and Start only
 * runs the base step that disables the component.
 */
using UnityEngine;

namespace Battle
{
	public sealed class BattleTurnSetupPhaseTask : BattleTaskBase
	{
        public override TaskChangeRequest OwnTask
        {
            get
            {
                return TaskChangeRequest.ToTurnSetupPhase;
            }
        }

        protected override void Start()
        {
            base.Start();
        }

		public override void Entry()
		{
		}
		public override void Leave()
		{
		}
		
		public override TaskChangeRequest GetTaskChangeRequest()
		{
			return TaskChangeRequest.ToCapacityPointRecoveryPhase;
		}
	}
}
