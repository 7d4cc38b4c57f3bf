/*
 * Discards one hand card by index. Entry ends the task with an error action if the card is missing
 * or cannot be discarded. Exec moves the card to the cemetery, updates hand and unit states, sends
 * the discard action, then queues a return to the battle main step.
 */
using UnityEngine;
using Battle.Dbg;
using Battle.Server.Ability;

namespace Battle.Server
{
	public class ServerTaskHandDiscard : ServerTaskBase
	{
		private ServerPlayerInfo m_Player = null;
		private int m_CardIndex = 0;
		private ServerCardInfo m_CardInfo = null;

		public ServerTaskHandDiscard(int sendPlayer, int cardIndex)
		{
			m_PlayerId = sendPlayer;
			m_CardIndex = cardIndex;
		}

		protected override bool Entry()
		{
			m_Player = BattleServer.Instance.BattleInfo.PlayerInfo(m_PlayerId);
			// The card is looked up in Entry so that a bad index fails before any state changes;
			// Exec reuses the stored player.
			m_CardInfo = m_Player.GetHandCard(m_CardIndex);
			if (m_CardInfo == null)
			{
				UnityEngine.Debug.Log("手札に該当カードがない:CardIndex " + m_CardIndex);
				TaskStateChange(TaskState.End);

				// error
				BattleServer.Instance.ActionManagerServer.AddError(ActionInfoError.EErrorType.NonCard, this);
				return true;
			}

			// A card that exists but is flagged as not discardable ends the task with a Parameter
			// error instead of NonCard.
			if (m_CardInfo.IsDiscard == false)
			{
				UnityEngine.Debug.Log("何らかの理由で捨てられない:CardIndex " + m_CardIndex);
				TaskStateChange(TaskState.End);

				// error
				BattleServer.Instance.ActionManagerServer.AddError(ActionInfoError.EErrorType.Parameter, this);
				return true;
			}

			return true;
		}

		protected override bool Exec()
		{
			// ExtractCard removes the card from the hand. The hand that the action sends
			// afterwards no longer holds it.
			ServerCardInfo card = m_Player.HandInfo.ExtractCard(m_CardIndex);

			BattleDebug.Instance.AddLog("手札破棄:Player " + m_PlayerId + " / card " + card.BaseCardInfo.Name);

			m_Player.CemeteryAddCard(card, false);
			// Hand and unit states are refreshed after the move, since the cemetery change can
			// affect them.
			m_Player.HandsAndUnitsStateUpdate();

			BattleServer.Instance.ActionManagerServer.AddAction(new ActionInfoHandDiscard(m_PlayerId, m_CardIndex, m_Player.HandInfo, m_Player.CemeteryInfo));

			// Control goes back to the battle main step once the discard is complete.
			ServerTaskBase next = new ServerTaskToBattleMain();
			BattleServer.Instance.TaskManager.AddTaskInterruptBehind(this, next);

			return true;
		}

		protected override bool Leave()
		{
			return true;
		}
	}
}
