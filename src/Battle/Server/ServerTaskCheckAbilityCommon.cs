/*
 * Queues, for one ability timing, the full chain of ability checks around an attack or a trigger,
 * ending with an intercept check. Exec fills the AbilityManager's shared original-attacker,
 * blocker and player fields, then chains tasks one behind another through `last`. The order is
 * attacker abilities, a field ability update, blocker abilities, the other units of each side,
 * both sides' triggers, and finally ServerTaskCheckIntercept.
 */
using Battle.Dbg;
using Battle.Server.Ability;
using UnityEngine;

namespace Battle.Server
{
	public class ServerTaskCheckAbilityCommon : ServerTaskBase
	{
		private Ability_Timing m_Timing = Ability_Timing.PreDuel;
		private Ability_TriggerType m_Type = Ability_TriggerType.Monster;
		private CardHandle m_TriggerHandle = CardHandle.None;
		private CardHandle m_AtkHandle = CardHandle.None;
		private CardHandle m_BlkHandle = CardHandle.None;
		private ServerTaskBase m_NextTask = null;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="timing">タイミング</param>
		/// <param name="type">発動条件</param>
		/// <param name="sendPlayer">送り先Player</param>
		/// <param name="atkHandle">攻撃ユニット</param>
		/// <param name="nextTask">次につなげるタスク</param>
		public ServerTaskCheckAbilityCommon(Ability_Timing timing, Ability_TriggerType type, int sendPlayer, CardHandle triggerHandle, CardHandle atkHandle, CardHandle blkHandle, ServerTaskBase nextTask = null)
		{
			m_Timing = timing;
			m_Type = type;
			m_PlayerId = sendPlayer;
			m_TriggerHandle = triggerHandle;
			m_AtkHandle = atkHandle;
			m_BlkHandle = blkHandle;
			// nextTask is optional; when it is given, Exec also queues a target selection for the
			// attacker followed by nextTask.
			m_NextTask = nextTask;
		}

		/// <summary>No attacking or blocking unit, no next task.</summary>
		public ServerTaskCheckAbilityCommon(Ability_Timing timing, Ability_TriggerType type, int sendPlayer, CardHandle triggerHandle)
			: this(timing, type, sendPlayer, triggerHandle, CardHandle.None, CardHandle.None, null)
		{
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
			// トリガーから発生したタイミングの場合
			// 攻撃ユニット =発動トリガー
			// ブロック = 無し
			if (m_AtkHandle == CardHandle.None && m_BlkHandle == CardHandle.None)
			{
				// The trigger-only constructor leaves both units as None, so the trigger card
				// stands in as the attacker, and every opponent unit is checked later because no
				// blocker is excluded.
				m_AtkHandle = m_TriggerHandle;
				m_BlkHandle = CardHandle.None;
			}

			if (m_NextTask != null)
			{
				ServerTaskBase xxTask = new ServerTaskUnitSelectTarget(m_PlayerId, m_AtkHandle);
				// The target selection is queued directly behind this task, and nextTask directly
				// behind that selection.
				BattleServer.Instance.TaskManager.AddTaskInterruptBehind(this, xxTask);
				BattleServer.Instance.TaskManager.AddTaskInterruptBehind(xxTask, m_NextTask);
			}

			// These shared AbilityManager fields hold the original attacker, blocker and player
			// for the checks queued below, so they are set before any check task runs.
			BattleServer.Instance.AbilityManager.OrgAtkIndex = m_AtkHandle;
			BattleServer.Instance.AbilityManager.OrgBlkIndex = m_BlkHandle;
			BattleServer.Instance.AbilityManager.OrgPlayerId = m_PlayerId;
			BattleServerAbilityManager.BtlInfo btlInfo = new BattleServerAbilityManager.BtlInfo(m_PlayerId, m_AtkHandle, m_BlkHandle);

			// Both intercept-cancel flags are cleared here, so a cancel left over from an earlier
			// check cannot carry into this timing.
			BattleServer.Instance.AbilityManager.SetInterceptCancelAtk(false);
			BattleServer.Instance.AbilityManager.SetInterceptCancelDef(false);

			ServerPlayerInfo myInfo = BattleServer.Instance.BattleInfo.PlayerInfo(m_PlayerId);
			ServerPlayerInfo otherInfo = BattleServer.Instance.BattleInfo.PlayerInfo(BattleServer.Instance.BattleInfo.GetOpponentPlayerId(m_PlayerId));

			// アタックサイド
			ServerUnitInfo atk = myInfo.FieldInfo.GetUnit(m_AtkHandle);
			// ディフェンスサイド
			ServerUnitInfo blk = otherInfo.FieldInfo.GetUnit(m_BlkHandle);

			// `last` is the tail of the chain; each Check call queues behind it and returns the
			// new tail, which keeps the steps in the order written.
			ServerTaskBase last = this;

			// 攻撃ユニット
			if (atk != null)
			{
				last = BattleServer.Instance.AbilityManager.CheckUnitOnly(last, m_Timing, m_Type,
				  myInfo.Turn, m_AtkHandle, m_TriggerHandle, btlInfo, myInfo.Turn);
			}

			// 攻撃力の更新
			ServerTaskBase task = new ServerTaskFieldAbilityUpdate();
			// Attack power is refreshed after the attacker's abilities, so the blocker's checks
			// see the updated values.
			BattleServer.Instance.TaskManager.AddTaskInterruptBehind(last, task);
			last = task;

			// ブロックユニット
			if (blk != null)
			{
				last = BattleServer.Instance.AbilityManager.CheckUnitOnly(last, m_Timing, m_Type,
				  otherInfo.Turn, m_BlkHandle, m_TriggerHandle, btlInfo, myInfo.Turn);
			}

			// 自分即発特殊能力
			foreach (ServerUnitInfo unit in myInfo.FieldInfo.UnitList)
			{
				// The attacker was already checked above, so it is skipped to avoid running its
				// abilities twice at this timing.
				if (unit.CardHandle != m_AtkHandle)
				{
					last = BattleServer.Instance.AbilityManager.CheckUnitOnly(last, m_Timing, m_Type,
						myInfo.Turn, unit.CardHandle, m_TriggerHandle, btlInfo, myInfo.Turn);
				}
			}

			// 相手即発特殊能力
			foreach (ServerUnitInfo unit in otherInfo.FieldInfo.UnitList)
			{
				// The blocker is skipped for the same reason; with no blocker, every opponent unit
				// is checked.
				if (unit.CardHandle != m_BlkHandle)
				{
					last = BattleServer.Instance.AbilityManager.CheckUnitOnly(last, m_Timing, m_Type,
						otherInfo.Turn, unit.CardHandle, m_TriggerHandle, btlInfo, myInfo.Turn);
				}
			}

			// 自分トリガー
			last = BattleServer.Instance.AbilityManager.CheckTriggerOnly(last, m_Timing, m_Type,
				myInfo.Turn, m_TriggerHandle, myInfo.Turn, btlInfo);

			// 相手トリガー
			last = BattleServer.Instance.AbilityManager.CheckTriggerOnly(last, m_Timing, m_Type,
				myInfo.Turn, m_TriggerHandle, otherInfo.Turn, btlInfo);

			// インターセプト
			BattleServer.Instance.AbilityManager.InterceptTurn = -1;
			// InterceptTurn is reset to -1 just before the intercept check is queued as the last
			// task of the chain.
			task = new ServerTaskCheckIntercept(m_Timing, m_Type, m_PlayerId, m_TriggerHandle, m_AtkHandle, m_BlkHandle, btlInfo);
			BattleServer.Instance.TaskManager.AddTaskInterruptBehind(last, task);
			last = task;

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
