/*
 * Serializable action info that carries a player index and a trigger zone index. Both are set once
 * in the constructor and are read-only afterward. Call passes the whole object to the battle
 * server's sender.
 */
using System;

namespace Battle.Server
{
    [Serializable]
    public class ActionInfoTriggerInvoke : BaseActionInfo
    {

        private int m_PlayerIndex;
        private int m_TriggerZoneIndex;

        public ActionInfoTriggerInvoke( int playerIndex, int triggerZoneIndex )
        {
            m_PlayerIndex = playerIndex;
            m_TriggerZoneIndex = triggerZoneIndex;
        }

        public int PlayerIndex
        {
            get { return m_PlayerIndex; }
        }

        public int TriggerZoneIndex
        {
            get { return m_TriggerZoneIndex; }
        }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionTriggerInvoke(this);
        }
    }
}
