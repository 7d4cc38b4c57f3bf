using UnityEngine;

namespace Battle
{
	/// <summary>
	/// CP回復フェイズ タスク
	/// </summary>
	public class BattleCapacityPointRecoveryPhaseTask : BattleTaskBase
	{
		/// <summary>
		/// このクラスのタスクタイプを返す
		/// </summary>
		public override TaskChangeRequest OwnTask {
			// Identifies this task as the CP recovery phase.
			get {
				return TaskChangeRequest.ToCapacityPointRecoveryPhase;
			}
		}

		/// <summary>
		/// 生成時にタスクを生成する
		/// </summary>
		/// <returns>The task change request.</returns>
		public override TaskChangeRequest GetTaskChangeRequest()
		{
			// After CP recovery the battle moves on to the card draw phase.
			return TaskChangeRequest.ToCardDrawPhase;
		}

		/// <summary>
		/// 入場時の初期化
		/// </summary>
		public override void Entry()
		{
		}		
	}
}
