using UnityEngine;
using Battle.Server.Ability;
using Battle.Dbg;

namespace Battle.Server
{
	/// <summary>
	/// Applies continuing effects for one span, then queues a dead-unit check for the given side.
	/// </summary>
	public class ServerTaskCheckAbilitySpan : ServerTaskBase
	{
		private Turn m_SelfPlayer;
		private Ability_EffectSpan m_Span = Ability_EffectSpan.Dummy;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="selfPlayer">処理する側</param>
		/// <param name="span">タイミング</param>
		/// <param name="nextTask">次のタスク</param>
		public ServerTaskCheckAbilitySpan(Turn selfPlayer, Ability_EffectSpan span, ServerTaskBase nextTask = null)
		{
			m_SelfPlayer = selfPlayer;
			m_Span = span;
		}

		/// <summary>
		/// entry
		/// </summary>
		/// <returns>戻り値</returns>
		override protected bool Entry()
		{
			return true;
		}

		/// <summary>
		/// exec
		/// </summary>
		/// <returns>戻り値</returns>
		override protected bool Exec()
		{
			// 継続効果を調べて有効化する
			BattleServer.Instance.AbilityManager.CheckAbilitySpan(m_Span);
			BattleServer.Instance.AbilityManager.AddCheckAbilityDeadUnitsTask(m_SelfPlayer, this);

			return true;
		}

		/// <summary>
		/// leave
		/// </summary>
		/// <returns>戻り値</returns>
		override protected bool Leave()
		{
			return true;
		}
	}
}
