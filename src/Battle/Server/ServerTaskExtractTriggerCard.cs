/*
 * Server task that pulls a card out of a player's trigger zone by the card's index. Only if the
 * zone returns a card does it add the stored card to that player's cemetery. Unlike the intercept
 * task, it does not refresh hand or unit states afterward.
 */
using System;
using System.Linq;

namespace Battle.Server
{
    public class ServerTaskExtractTriggerCard : ServerTaskBase
    {
        private ServerCardInfo m_Card;

        public ServerTaskExtractTriggerCard(int playerId, ServerCardInfo card)
        {
            m_PlayerId = playerId;
            this.m_Card = card;
        }

        protected override bool Entry()
        {
            return true;
        }

        protected override bool Exec()
        {
            var player = BattleServer.Instance.BattleInfo.PlayerInfo(m_PlayerId);
            var trigger = player.TriggerZoneInfo.ExtractCard(m_Card.Index);
            if (trigger != null)
            {
                player.CemeteryAddCard(m_Card);
            }
            return true;
        }

        protected override bool Leave()
        {
            return true;
        }
    }
}
