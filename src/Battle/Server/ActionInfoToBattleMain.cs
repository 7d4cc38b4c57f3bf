/*
 * Carries player, opponent and progress state for the ActionToBattleMain send. Each is held as a
 * new object built from its argument, and Call forwards the object to
 * BattleServer.Instance.Sender.ActionToBattleMain.
 */
namespace Battle.Server
{
    using System;

    [Serializable]
    public class ActionInfoToBattleMain : BaseActionInfo
    {
        public ActionInfoToBattleMain(ServerPlayerInfo player, ServerPlayerInfo opponent, ServerProgressInfo progress)
        {
            // Each side gets its own new object, so PlayerInfo and OpponentPlayerInfo never share
            // an instance, even if the same argument is passed twice.
            m_PlayerInfo = new ServerPlayerInfo(player);
            m_OpponentPlayerInfo = new ServerPlayerInfo(opponent);
            m_ProgressInfo = new ServerProgressInfo(progress);
        }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionToBattleMain(this);
        }

        public ServerPlayerInfo PlayerInfo { get { return m_PlayerInfo; } }
        public ServerPlayerInfo OpponentPlayerInfo { get { return m_OpponentPlayerInfo; } }
        public ServerProgressInfo ProgressInfo { get { return m_ProgressInfo; } }

        private ServerPlayerInfo m_PlayerInfo;
        private ServerPlayerInfo m_OpponentPlayerInfo; 
        private ServerProgressInfo m_ProgressInfo;
    }
}
