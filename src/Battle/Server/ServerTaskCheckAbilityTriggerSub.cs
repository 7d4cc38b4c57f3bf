/*
 * Resolves one triggered ability of one card. The constructor fixes the using player from the
 * CheckInfo turn, notes whether the ability has a second efficacy, and finds the player whose unit
 * is attacking. Exec marks the card as not activated, counts a trigger use for the local player's
 * mission, and stops the attacker's auto-attack when the other player triggered. It shows the
 * ability window for cards in the trigger zone, then queues target choice for the first efficacy
 * and, if present, the second.
 */
using System;
using Battle.Dbg;
using Battle.Server.Ability;

namespace Battle.Server
{
	public class ServerTaskCheckAbilityTriggerSub : ServerTaskBase
	{
		private AbilityInfo m_Ability;
		private CardHandle m_CardHandle;
		private ServerCardInfo m_Card;
		private ServerTaskBase m_LastTask;
		private Ability_Timing m_Timing;
		private bool m_HasSecondEfficary;
		private AbilityTaskInfo m_AbilityTaskInfo;
		private BattleServerAbilityManager.AbilityTriggerInfo m_TriggerInfo;
		private BattleServerAbilityManager.BtlInfo m_BattleInfo;
		private ServerPlayerInfo m_cardUserPlayer;
		private ServerPlayerInfo m_nowAttackPlayer;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="ability">処理する能力のデータ</param>
		/// <param name="cardHandle">処理するカード</param> 
		public ServerTaskCheckAbilityTriggerSub(
		  BattleServerAbilityManager.CheckInfo checkInfo,
		  AbilityInfo ability,
		  CardHandle cardHandle,
		  ServerCardInfo card,
		  Ability_Timing timing,
		  BattleServerAbilityManager.AbilityTriggerInfo triggerInfo,
		  BattleServerAbilityManager.BtlInfo btlInfo,
		  AbilityTaskInfo taskInfo)
		{
			m_PlayerId = BattleServer.Instance.BattleInfo.GetTurnPlayer(checkInfo.UserPlayerTurn).Index;
			m_Ability = ability;
			m_CardHandle = cardHandle;
			m_Card = card;
			m_Timing = timing;
			m_TriggerInfo = triggerInfo;
			m_BattleInfo = btlInfo;

			// Computed once here, so Exec decides from this flag whether a second TargetChoice is
			// queued.
			m_HasSecondEfficary = BattleServer.Instance.AbilityManager.HaveEfficacy2(m_Ability);

			m_AbilityTaskInfo = taskInfo;
			// The task info is given the ability before TargetChoice receives it in Exec.
			m_AbilityTaskInfo.Ability = m_Ability;
			m_cardUserPlayer = BattleServer.Instance.BattleInfo.GetTurnPlayer(checkInfo.UserPlayerTurn);

			// With no attacking unit, for example a trigger-only timing, there is no attacking
			// player and the auto-attack cancel is skipped.
			m_nowAttackPlayer = checkInfo.BattleInfo.AtkHandle != CardHandle.None ? BattleServer.Instance.BattleInfo.GetPlayerAtCardHandle(checkInfo.BattleInfo.AtkHandle) : null;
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
			ServerPlayerInfo player = BattleServer.Instance.BattleInfo.PlayerInfo(m_PlayerId);

			// カード未使用とする
			m_Card.SetIsActivate(false);

			if (player.Index == BattleServer.Instance.BattleInfo.MyPlayer.Index)
			{
				// トリガー
				BattleServer.Instance.Mission.UseCardWithCategory(Alralin.Modules.StaticData.Types.CardCategory.Trigger);
			}

			// アタック状態をキャンセル
			if (m_nowAttackPlayer != null && !m_nowAttackPlayer.Equals(m_cardUserPlayer))
			{
				// Auto-attack is turned off only for the attacking player, and only when someone
				// else triggered the card.
				m_nowAttackPlayer.SetAutoAttackMode(false);
			}

			// 手札にない場合はトリガーから処理している。
			if (player.TriggerZoneInfo.GetCardInfo(m_Card.CardHandle) != null)
			{
				// The ability window is sent only when the card is still in the trigger zone and
				// its parent ability is not already active. The count of actions at this timing
				// goes with it.
				if (!BattleServer.Instance.AbilityManager.IsActiveParentAbility(m_Ability, m_Card, player.Turn, m_Card.CardHandle, m_Timing, m_TriggerInfo.CardHandle))
				{
					int count = BattleServer.Instance.AbilityManager.GetTimingActionCount(m_PlayerId, m_Timing);
					// 能力ウインドウ
					BattleServer.Instance.ActionManagerServer.AddAction(new ActionInfoAbilityUi(m_PlayerId, m_Ability.Id, -1, m_Card.CardId, m_Card.Index, count));
				}
			}
			BattleServer.Instance.AbilityManager.SetCardId((int)m_Card.BaseCardInfo.CardId.Val); // 宣言情報 CardIdをInspectとDefendで受け渡し
			// The card id and the condition flag are set on the AbilityManager before
			// TargetChoice, which runs after them.
			BattleServer.Instance.AbilityManager.SetAbilityCondition(true);
			BattleServer.Instance.AbilityManager.TargetChoice(
			  this, m_Ability, m_PlayerId, m_CardHandle, m_AbilityTaskInfo, m_TriggerInfo, m_BattleInfo, true, false);
			// TargetChoice leaves the tail of what it queued in CurrentTask, so the second
			// efficacy is chained behind the first one's tasks and resolves after them.
			m_LastTask = BattleServer.Instance.AbilityManager.CurrentTask;

			// セカンドエフィカシー
			if (m_HasSecondEfficary)
			{
				BattleServer.Instance.AbilityManager.TargetChoice(
				  m_LastTask, m_Ability, m_PlayerId, m_CardHandle, m_AbilityTaskInfo, m_TriggerInfo, m_BattleInfo, true, true);
				m_LastTask = BattleServer.Instance.AbilityManager.CurrentTask;
			}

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
