/*
 * Captures the cards one player drew, together with that player's library, cemetery and hand info,
 * and sends the snapshot through BattleServer.Instance.Sender.ActionHandDraw when Call runs. All
 * three zones are read from one ServerPlayerInfo, so playerInfo must not be null.
 */
namespace Battle.Server
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class ActionInfoHandDraw : BaseActionInfo
    {
        public ActionInfoHandDraw(int player, List<ServerCardInfo> drawCardList, ServerPlayerInfo playerInfo)
        {
            m_PlayerIndex = player;
            // Each drawn card is stored as its DeepCopy() result in the same order, so three drawn
            // cards give a three-item list. An empty list leaves DrawCardList empty, and a null
            // list throws on Count.
            for (int i = 0; i < drawCardList.Count; i++)
                m_DrawCardList.Add( drawCardList[i].DeepCopy() );
            m_LibraryInfo = new ServerLibraryInfo( playerInfo.LibraryInfo );
            m_CemeteryInfo = new ServerCemeteryInfo( playerInfo.CemeteryInfo );
            m_HandInfo = new ServerHandInfo( playerInfo.HandInfo );
        }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionHandDraw(this);
        }

        public int PlayerIndex { get { return m_PlayerIndex; } }
        /// <summary>
        /// Returns the stored list itself, so a receiver that edits it changes this action's data.
        /// </summary>
        public List<ServerCardInfo> DrawCardList { get { return m_DrawCardList; } }
        public ServerLibraryInfo LibraryInfo { get { return m_LibraryInfo; } }
        public ServerCemeteryInfo CemeteryInfo { get { return m_CemeteryInfo; } }
        public ServerHandInfo HandInfo { get { return m_HandInfo; } }

        int m_PlayerIndex;
        List<ServerCardInfo> m_DrawCardList = new List<ServerCardInfo>();
        ServerHandInfo m_HandInfo = new ServerHandInfo();
        ServerLibraryInfo m_LibraryInfo;
        ServerCemeteryInfo m_CemeteryInfo;

    }
}
