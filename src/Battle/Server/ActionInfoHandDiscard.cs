/*
 * Records a hand discard for one player. The constructor stores the player index and hand slot
 * index, plus new hand and cemetery info objects built from the arguments. Call then hands the
 * whole object to BattleServer.Instance.Sender.ActionHandDiscard.
 */
namespace Battle.Server
{
    using System;

    /// <summary>
    /// Serializable lets formatters that honor the attribute write every field of this action,
    /// private ones included.
    /// </summary>
    [Serializable]
    public class ActionInfoHandDiscard : BaseActionInfo
    {
        public ActionInfoHandDiscard(int player, int handIndex, ServerHandInfo handInfo, ServerCemeteryInfo cemeteryInfo)
        {
            m_PlayerIndex = player;
            m_CardIndex = handIndex;
            // New objects are built here, so the action does not hold the caller's own hand and
            // cemetery references.
            m_HandInfo = new ServerHandInfo(handInfo);
            m_CemeteryInfo = new ServerCemeteryInfo(cemeteryInfo);
        }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionHandDiscard(this);
        }

        public int PlayerIndex { get { return m_PlayerIndex; } }
        public int CardIndex { get { return m_CardIndex; } }
        public ServerHandInfo HandInfo { get { return m_HandInfo; } }
        public ServerCemeteryInfo CemeteryInfo { get { return m_CemeteryInfo; } }

        int m_PlayerIndex;
        int m_CardIndex;
        ServerHandInfo m_HandInfo;
        ServerCemeteryInfo m_CemeteryInfo;
    }
}
