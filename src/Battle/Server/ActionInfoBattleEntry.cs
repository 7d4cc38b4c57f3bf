/*
 * Holds a snapshot of battle progress and of both players' state. When BattleServerActionManager
 * reaches this entry at the head of its queue, Call passes the object to the sender's
 * ActionBattleEntry.
 */
namespace Battle.Server
{
    [System.Serializable]
    public class ActionInfoBattleEntry : BaseActionInfo
    {
        private ServerProgressInfo m_ProgressInfo;
        private ServerPlayerInfo m_SelfPlayerInfo;
        private ServerPlayerInfo m_OpponentPlayerInfo;

        public ActionInfoBattleEntry(ServerProgressInfo progress
                                    , ServerPlayerInfo selfPlayer
                                    , ServerPlayerInfo opponentPlayer)
        {
            // The fields hold new objects built from the arguments, not the passed references
            // themselves.
            m_ProgressInfo = new ServerProgressInfo(progress);
            m_SelfPlayerInfo = new ServerPlayerInfo(selfPlayer);
            m_OpponentPlayerInfo = new ServerPlayerInfo(opponentPlayer);
        }

        public ServerProgressInfo ProgressInfo { get { return m_ProgressInfo; } }
        public ServerPlayerInfo SelfPlayerInfo { get { return m_SelfPlayerInfo; } }
        public ServerPlayerInfo OpponentPlayerInfo { get { return m_OpponentPlayerInfo; } }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionBattleEntry(this);
        }
    }
}
