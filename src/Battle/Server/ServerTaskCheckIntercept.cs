/*
 * Gives both players turns to use intercepts at one ability timing. CheckInterceptIsUse holds a
 * still-may-check flag for each side and which side is up. The first Exec creates it with both
 * sides enabled and self first. Each later Exec flips the side and re-enables it, drops sides
 * whose intercepts are unavailable or whose battle units died at PreDuel, and asks
 * AbilityManager.CheckInterceptOnly for the side that is up. The task leaves when both flags are
 * off.
 */
using Battle.Dbg;
using Battle.Server.Ability;

namespace Battle.Server
{
	public class ServerTaskCheckIntercept : ServerTaskBase
	{
		private Ability_Timing m_Timing = Ability_Timing.PreDuel;
		private Ability_TriggerType m_Type = Ability_TriggerType.Monster;
		private CardHandle m_SelfHandle = CardHandle.None;
		private CardHandle m_OppoHandle = CardHandle.None;
		private CardHandle m_TriggerHandle = CardHandle.None;
		private BattleServerAbilityManager.BtlInfo m_BtlInfo;
		private CheckInterceptIsUse m_CheckInfo = null;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="timing">タイミング</param>
		/// <param name="type">発動条件</param>
		/// <param name="sendPlayer">送り先Player</param>
		/// <param name="atkHandle">処理する側のユニット</param>
		/// <param name="blkHandle">処理しない側のユニット</param>
		public ServerTaskCheckIntercept(Ability_Timing timing, Ability_TriggerType type, int sendPlayer, CardHandle triggerHandle, CardHandle atkHandle, CardHandle blkHandle, BattleServerAbilityManager.BtlInfo btlInfo)
		{
			m_Timing = timing;
			m_Type = type;
			m_PlayerId = sendPlayer;
			m_TriggerHandle = triggerHandle;
			m_SelfHandle = atkHandle;
			m_OppoHandle = blkHandle;
			m_BtlInfo = btlInfo;
		}

		protected override bool Entry()
		{
			return true;
		}

		protected override bool Exec()
		{
			BattleDebug.Instance.AddLog(
			  "【ServerTaskCheckIntercept】" +
			  "Timing:" + m_Timing +
			  " PlayerId:" + m_PlayerId +
			  " SelfIndex:" + m_SelfHandle +
			  " OppoIndex:" + m_OppoHandle
			  );

			// データがnullなら、初回である
			if (m_CheckInfo == null)
			{
				// First pass: both sides may intercept, and the self side goes first.
				m_CheckInfo = new CheckInterceptIsUse(true, true, true);
			}
			else
			{
				// The end test runs before the flip, so the task leaves only if the previous pass
				// left both sides off.
				if (m_CheckInfo.IsBothEnd())
				{
					TaskStateChange(TaskState.Leave);
					return true;
				}

				// 攻守交代させ使用可にする
				m_CheckInfo.CheckIsSelf = !m_CheckInfo.CheckIsSelf;
				// The side coming up is switched back on. For example, pass 2 moves to the
				// opponent with OpponentIsCheck true, and pass 3 moves back to self with
				// SelfIsCheck true.
				if (m_CheckInfo.CheckIsSelf)
				{
					m_CheckInfo.SelfIsCheck = true;
				}
				else
				{
					m_CheckInfo.OpponentIsCheck = true;
				}
			}

			int oppo = BattleServer.Instance.BattleInfo.GetOpponentPlayerId(m_PlayerId);
			ServerPlayerInfo selfInfo = BattleServer.Instance.BattleInfo.PlayerInfo(m_PlayerId);
			ServerPlayerInfo oppoInfo = BattleServer.Instance.BattleInfo.PlayerInfo(oppo);

			// 能力が封じられていない事
			if (!BattleServer.Instance.AbilityManager.IsInterceptAvailable(
			  m_Timing, m_Type,
			  selfInfo.Turn, m_TriggerHandle,
			  selfInfo.Turn, m_BtlInfo))
			{
				// A side whose intercepts are not available at this timing is switched off for
				// this pass, even if the flip just enabled it.
				m_CheckInfo.SelfIsCheck = false;
			}

			if (!BattleServer.Instance.AbilityManager.IsInterceptAvailable(
			  m_Timing, m_Type,
			  selfInfo.Turn, m_TriggerHandle,
			  oppoInfo.Turn, m_BtlInfo))
			{
				m_CheckInfo.OpponentIsCheck = false;
			}

			// ユニット死亡チェック
			if (m_Timing == Ability_Timing.PreDuel)
			{
				ServerUnitInfo selfUnit = selfInfo.FieldInfo.GetUnit(m_SelfHandle);
				ServerUnitInfo oppoUnit = oppoInfo.FieldInfo.GetUnit(m_OppoHandle);
				// At PreDuel, both sides stop if the attacker is gone or dead, if a named blocker
				// is missing, or if the blocker is dead. A None blocker with no unit does not
				// count as dead.
				if (selfUnit == null || selfUnit.IsDead ||
				  ((m_OppoHandle != CardHandle.None && oppoUnit == null) || (oppoUnit != null && oppoUnit.IsDead)))
				{
					m_CheckInfo.SelfIsCheck = false;
					m_CheckInfo.OpponentIsCheck = false;

					UnityEngine.Debug.LogWarning("<color=red>ユニットが死んだので攻撃シーン前インターセプトチェック終了</color>");
				}
			}

			// 両プレイヤーチェック終了していたら終了
			if (m_CheckInfo.IsBothEnd())
			{
				// Checked again after the availability and death tests, which may have switched
				// both sides off.
				TaskStateChange(TaskState.Leave);
				return true;
			}

			//--------------------------
			// インターセプトあり
			//--------------------------

			if (m_CheckInfo.CheckIsSelf)
			{
				// インターセプト選択監視ポイント
				BattleServer.Instance.BattleManager.OnInterceptSelect(BattleServer.Instance.BattleInfo.Counter.InterceptSelect++);

				// Both branches fire the same watchpoint; they differ only in whose turn is passed
				// as the user and in the side flag.
				InterceptCheck(selfInfo, selfInfo, m_TriggerHandle, true);
			}
			else
			{
				// インターセプト選択監視ポイント
				BattleServer.Instance.BattleManager.OnInterceptSelect(BattleServer.Instance.BattleInfo.Counter.InterceptSelect++);

				InterceptCheck(selfInfo, oppoInfo, m_TriggerHandle, false);
			}
			// False keeps the task in Exec, so the next pass switches sides.
			return false;
		}

		/// <summary>
		/// leave
		/// </summary>
		/// <returns>戻り値</returns>
		override protected bool Leave()
		{
			// アフターの場合はポップする。
			if (m_Timing == Ability_Timing.AbilityAfter)
			{
				// At the AbilityAfter timing, one entry is popped from the AbilityManager's
				// effect-type stack when the task leaves.
				BattleServer.Instance.AbilityManager.PopEffType(false);
			}
			return true;
		}

		private void InterceptCheck(ServerPlayerInfo trigggerPlayerInfo, ServerPlayerInfo userPlayerInfo, CardHandle selfHandle, bool isAtkSide)
		{
			CardHandle card_id = selfHandle;

			// The trigger player is always the self side, and the trigger type is passed as
			// Monster whatever m_Type holds. m_CheckInfo is passed along so the check can read the
			// per-side flags.
			BattleServer.Instance.AbilityManager.CheckInterceptOnly(this, m_Timing, Ability_TriggerType.Monster, trigggerPlayerInfo.Turn, card_id, userPlayerInfo.Turn, m_BtlInfo, isAtkSide, m_CheckInfo);
		}

		/// <summary>
		/// State of the alternation: whether self and opponent may still check, and whether self is
		/// the side currently up.
		/// </summary>
		public class CheckInterceptIsUse
		{
			public CheckInterceptIsUse(bool selfCheck, bool opponentCheck, bool isSelf)
			{
				SelfIsCheck = selfCheck;
				OpponentIsCheck = opponentCheck;
				CheckIsSelf = isSelf;
			}

			public bool SelfIsCheck { get; set; }

			public bool OpponentIsCheck { get; set; }

			public bool CheckIsSelf { get; set; }

			/// <summary>
			/// True only when neither side may check any more, which ends the loop.
			/// </summary>
			public bool IsBothEnd()
			{
				return !SelfIsCheck && !OpponentIsCheck;
			}

			/// <summary>
			/// Writes only the flag of the side that is currently up; the other side is left
			/// unchanged.
			/// </summary>
			public void SetNowCheck(bool isUse)
			{
				if (CheckIsSelf)
				{
					SelfIsCheck = isUse;
				}
				else
				{
					OpponentIsCheck = isUse;
				}
			}
		}
	}
}
