/*
 * Announces a turn start with a new progress info and new player infos for both sides, each built
 * from its argument. Call forwards the object to BattleServer.Instance.Sender.ActionTurnStart.
 */
namespace Battle.Server
{
    using System;

    [Serializable]
    public class ActionInfoTurnStart : BaseActionInfo
    {
        public ActionInfoTurnStart(ServerProgressInfo progress, ServerPlayerInfo self, ServerPlayerInfo opponent)
        {
            m_ProgressInfo = new ServerProgressInfo(progress);
            // self maps to SelfPlayerInfo and opponent to OpponentPlayerInfo, so swapping the
            // arguments swaps the sides the receiver sees.
            m_SelfPlayerInfo = new ServerPlayerInfo(self);
            m_OpponentPlayerInfo = new ServerPlayerInfo(opponent);
        }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionTurnStart(this);
        }

        public ServerProgressInfo ProgressInfo { get { return m_ProgressInfo; } }
        public ServerPlayerInfo SelfPlayerInfo { get { return m_SelfPlayerInfo; } }
        public ServerPlayerInfo OpponentPlayerInfo { get { return m_OpponentPlayerInfo; } }

        ServerProgressInfo m_ProgressInfo;
        ServerPlayerInfo m_SelfPlayerInfo;
        ServerPlayerInfo m_OpponentPlayerInfo;
    }
}
