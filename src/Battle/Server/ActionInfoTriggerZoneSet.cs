/*
 * Records one card that a player placed into a trigger zone slot. It stores the card's DeepCopy()
 * result and a new hand info built from the given hand, and Call forwards it to
 * BattleServer.Instance.Sender.ActionTriggerZoneSet.
 */
namespace Battle.Server
{
    using System;

    [Serializable]
    public class ActionInfoTriggerZoneSet : BaseActionInfo
    {
        public ActionInfoTriggerZoneSet(int playerIndex, ServerCardInfo cardInfo, int zoneIndex, ServerHandInfo hand)
        {
            m_PlayerIndex = playerIndex;
            // cardInfo must not be null, since DeepCopy is called on it. The copy is exposed
            // through Cardnfo.
            m_Cardnfo = cardInfo.DeepCopy();
            m_TriggerZoneIndex = zoneIndex;
            m_HandInfo = new ServerHandInfo(hand);
        }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionTriggerZoneSet(this);
        }

        public int PlayerIndex { get { return m_PlayerIndex; } }
        public ServerCardInfo Cardnfo { get { return m_Cardnfo; } }
        public int TriggerZoneIndex { get { return m_TriggerZoneIndex; } }
        public ServerHandInfo HandInfo { get { return m_HandInfo; } }

        int m_PlayerIndex;
        ServerCardInfo m_Cardnfo;
        int m_TriggerZoneIndex;
        ServerHandInfo m_HandInfo;
    }
}
