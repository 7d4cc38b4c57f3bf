/*
 * Records the trigger zone cards broken for one player, listing their indexes with a new
 * ServerPlayerInfo built from that player. Call forwards it to
 * BattleServer.Instance.Sender.ActionTriggerZoneBreak.
 */
namespace Battle.Server
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class ActionInfoTriggerZoneBreak : BaseActionInfo
    {
        public ActionInfoTriggerZoneBreak(ServerPlayerInfo breakPlayer, List<int> cardIndexes)
        {
            // The index is read from breakPlayer itself, so PlayerIndex matches the player info at
            // construction and breakPlayer must not be null.
            m_PlayerIndex = breakPlayer.Index;
            m_CardIndexes.AddRange(cardIndexes);
            m_PlayerInfo = new ServerPlayerInfo(breakPlayer);
        }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionTriggerZoneBreak(this);
        }

        public int PlayerIndex { get { return m_PlayerIndex; } }
        public List<int> CardIndexes { get { return m_CardIndexes; } }
        public ServerPlayerInfo PlayerInfo { get { return m_PlayerInfo; } }

        int m_PlayerIndex;
        List<int> m_CardIndexes = new List<int>();
        ServerPlayerInfo m_PlayerInfo;
    }
}
