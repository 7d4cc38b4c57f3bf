/*
 * Records one player's mulligan redraw: the drawn cards, plus the library, cemetery and hand taken
 * from the given ServerPlayerInfo when the object is constructed. Call hands the object to the
 * sender's ActionMulliganHandDraw when the action queue reaches it.
 */
using System.Collections.Generic;
using Alralin;

namespace Battle.Server
{
    [System.Serializable]
	public class ActionInfoMulliganHandDraw : BaseActionInfo
    {
        private int m_PlayerIndex;
        private ServerLibraryInfo m_LibraryInfo = null;
        private ServerCemeteryInfo m_CemeteryInfo = null;
        private List<ServerCardInfo> m_DrawCardList = new List<ServerCardInfo>();
        private ServerHandInfo m_HandInfo = new ServerHandInfo();
        
        public ActionInfoMulliganHandDraw(int player, List<ServerCardInfo> drawCardList, ServerPlayerInfo playerInfo)
        {
            m_PlayerIndex = player;
            // Each drawn card goes through DeepCopy before it is stored, and a null drawCardList
            // throws here on Count.
            for (int i = 0; i < drawCardList.Count; i++)
            {
                m_DrawCardList.Add(drawCardList[i].DeepCopy());
            }
            // Only the library, cemetery and hand of playerInfo are kept, each rebuilt as a new
            // object, and the rest of the player state is dropped.
            m_LibraryInfo = new ServerLibraryInfo(playerInfo.LibraryInfo);
			m_CemeteryInfo = new ServerCemeteryInfo (playerInfo.CemeteryInfo);
            m_HandInfo = new ServerHandInfo(playerInfo.HandInfo);
        }

        public int PlayerIndex { get { return m_PlayerIndex; } }
        public List<ServerCardInfo> DrawCardList { get { return m_DrawCardList; } }
        public ServerLibraryInfo LibraryInfo { get { return m_LibraryInfo; } }
		public ServerCemeteryInfo CemeteryInfo { get { return m_CemeteryInfo; } }
        public ServerHandInfo HandInfo { get { return m_HandInfo; } }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionMulliganHandDraw(this);
        }
    }
}
