/*
 * Sends a turn end holding a new ServerProgressInfo built from the given progress, via
 * BattleServer.Instance.Sender.ActionTurnEnd when Call runs.
 */
namespace Battle.Server
{
    using System;

    [Serializable]
    public class ActionInfoTurnEnd : BaseActionInfo
    {
        public ActionInfoTurnEnd(ServerProgressInfo progress)
        {
            m_ProgressInfo = new ServerProgressInfo(progress);
        }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionTurnEnd(this);
        }

        public ServerProgressInfo ProgressInfo { get { return m_ProgressInfo; } }

        ServerProgressInfo m_ProgressInfo;
    }
}
