/*
 * Holds one AI's command lists, one per decision kind: action, block, target selection, intercept
 * and hand adjustment. The constructor stores the five given lists as they are, and the setters
 * are private, so no member here reassigns them after construction.
 */
using System.Collections.Generic;

namespace Battle.Server
{
	/// <summary>
	/// AI記述用データ
	/// </summary>
	public class AIData
	{
		public AIData(
			List<CPUCommandAction> action,
			List<CPUCommandBlock> block,
			List<CPUCommandTargetSelect> target,
			List<CPUCommandIntercept> intercept,
			List<CPUCommandHandAdjust> hand )
		{
			this.ActionCommands = action;
			this.BlockCommands = block;
			this.TargetSelectCommands = target;
			this.InterceptCommands = intercept;
			this.HandAdjustCommands = hand;
		}

		public List<CPUCommandAction> ActionCommands { get; private set; }
		public List<CPUCommandBlock> BlockCommands { get; private set; }
		public List<CPUCommandTargetSelect> TargetSelectCommands { get; private set; }
		public List<CPUCommandIntercept> InterceptCommands { get; private set; }
		public List<CPUCommandHandAdjust> HandAdjustCommands { get; private set; }
	}
}
