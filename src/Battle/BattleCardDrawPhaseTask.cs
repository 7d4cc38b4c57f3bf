using UnityEngine;

namespace Battle
{
	/// <summary>
	/// カードドローフェイズ タスク
	/// </summary>
	public sealed class BattleCardDrawPhaseTask : BattleTaskBase
	{
        /// <summary>
		/// このクラスのタスクタイプを返す
		/// </summary>
		public override TaskChangeRequest OwnTask {
			// Identifies this task as the card draw phase.
			get {
				return TaskChangeRequest.ToCardDrawPhase;
			}
		}

		/// <summary>
		/// 生成時にタスクを生成する
		/// </summary>
		/// <returns>The task change request.</returns>
		public override TaskChangeRequest GetTaskChangeRequest()
		{
			// After card draw the battle moves on to the unit activate phase.
			return TaskChangeRequest.ToUnitActivatePhase;
		}

		/// <summary>
		/// 入場時の初期化
		/// </summary>
		public override void Entry()
		{
		}
	}
      
}
