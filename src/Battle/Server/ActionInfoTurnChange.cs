/*
 * Sends a turn change holding a new ServerProgressInfo built from the given progress, via
 * BattleServer.Instance.Sender.ActionTurnChange when Call runs.
 */
namespace Battle.Server
{
    using System;

    [Serializable]
    public class ActionInfoTurnChange : BaseActionInfo
    {
        public ActionInfoTurnChange(ServerProgressInfo progress)
        {
            m_Progress = new ServerProgressInfo(progress);
        }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionTurnChange(this);
        }

        public ServerProgressInfo Progress { get { return m_Progress; } }

        ServerProgressInfo m_Progress;
    }
}
