/*
 * Records that a player used the card at a hand index. It stores both indexes and a new
 * ServerPlayerInfo built from the player's state, and Call forwards it to
 * BattleServer.Instance.Sender.ActionHandUse.
 */
namespace Battle.Server
{
    using System;

    [Serializable]
    public class ActionInfoHandUse : BaseActionInfo
    {
        public ActionInfoHandUse(int playerIndex, int cardIndex, ServerPlayerInfo playerInfo)
        {
            m_PlayerIndex = playerIndex;
            m_CardIndex = cardIndex;
            // The whole player state is carried here, instead of one object per zone as in the
            // discard and draw actions.
            m_PlayerInfo = new ServerPlayerInfo(playerInfo);
        }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionHandUse(this);
        }

        public int PlayerIndex { get { return m_PlayerIndex; } }
        public int CardIndex { get { return m_CardIndex; } }
        public ServerPlayerInfo PlayerInfo { get { return m_PlayerInfo; } }

        int m_PlayerIndex;
        int m_CardIndex;
        ServerPlayerInfo m_PlayerInfo;
    }
}
