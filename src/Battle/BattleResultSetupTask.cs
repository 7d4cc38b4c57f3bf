/*
 * Result setup phase: it always requests the result phase, so it passes straight through without
 * waiting on any event.
 */
using UnityEngine;

namespace Battle
{
	public class BattleResultSetupTask : BattleTaskBase
	{
		public override TaskChangeRequest OwnTask
		{
			get
			{
				return TaskChangeRequest.ToResultSetupPhase;
			}
		}
		
		
		public override TaskChangeRequest GetTaskChangeRequest()
		{
			return TaskChangeRequest.ToResultPhase;
		}
		
		public override void Entry()
		{
		
		}
		public override void Leave()
		{
		}
	}
}
