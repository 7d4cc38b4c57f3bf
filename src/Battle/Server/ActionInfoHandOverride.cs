/*
 * Bundles a hand override for one player: two hand indexes, the drawn cards, and new hand, library
 * and cemetery info objects built from the arguments. Call passes the object to
 * BattleServer.Instance.Sender.ActionHandOverride. Unlike the draw action, the three zone objects
 * arrive as separate arguments rather than being read from one player info.
 */
namespace Battle.Server
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class ActionInfoHandOverride : BaseActionInfo
    {
        public ActionInfoHandOverride(int player, int baseIndex, int moveIndex, List<ServerCardInfo> drawCards, ServerHandInfo handInfo, ServerLibraryInfo library, ServerCemeteryInfo cemeteryInfo)
        {
            m_PlayerIndex = player;
            // Both hand indexes are stored as given, with no range check against handInfo.
            m_BaseHandIndex = baseIndex;
            m_MoveHandIndex = moveIndex;
            // drawCards must not be null; each entry is stored as its DeepCopy() result, keeping
            // the order.
            for (int i = 0; i < drawCards.Count; i++)
                m_DrawCards.Add( drawCards[i].DeepCopy() );
            m_HandInfo = new ServerHandInfo(handInfo);
            m_LibraryInfo = new ServerLibraryInfo(library);
            m_CemeteryInfo = new ServerCemeteryInfo(cemeteryInfo);
        }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionHandOverride(this);
        }

        public int PlayerIndex { get { return m_PlayerIndex; } }
        public int BaseHandIndex { get { return m_BaseHandIndex; } }
        public int MoveHandIndex { get { return m_MoveHandIndex; } }
        public List<ServerCardInfo> DrawCards { get { return m_DrawCards; } }
        public ServerHandInfo HandInfo { get { return m_HandInfo; } }
        public ServerLibraryInfo LibraryInfo { get { return m_LibraryInfo; } }
        public ServerCemeteryInfo CemeteryInfo { get { return m_CemeteryInfo; } }

        int m_PlayerIndex;
        int m_BaseHandIndex;
        int m_MoveHandIndex;
        List<ServerCardInfo> m_DrawCards = new List<ServerCardInfo>();
        ServerHandInfo m_HandInfo;
        ServerLibraryInfo m_LibraryInfo;
        ServerCemeteryInfo m_CemeteryInfo;
    }
}
