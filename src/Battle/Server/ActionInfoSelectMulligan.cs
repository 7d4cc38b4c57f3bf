/*
 * Packages the cards offered for a mulligan choice with the library and progress state, and passes
 * itself to the sender's ActionSelectMulligan when Call runs.
 */
using System.Collections.Generic;
using Alralin;

namespace Battle.Server
{
    [System.Serializable]
    public class ActionInfoSelectMulligan : BaseActionInfo
    {
        private ServerLibraryInfo m_Library = null;
        private ServerProgressInfo m_ProgressInfo = null;
        private List<ServerCardInfo> m_CardList = new List<ServerCardInfo>();

        public ActionInfoSelectMulligan(List<ServerCardInfo> list, ServerLibraryInfo library, ServerProgressInfo progress)
        {
            // AddRange copies the references into a new list, so the card objects are shared with
            // the caller, unlike ActionInfoMulliganHandDraw which calls DeepCopy on each one. A
            // null list throws here.
            m_CardList.AddRange(list);
            m_Library = new ServerLibraryInfo(library);
            m_ProgressInfo = new ServerProgressInfo(progress);
        }

        public List<ServerCardInfo> CardList { get { return m_CardList; } }
        public ServerLibraryInfo Library { get { return m_Library; } }
        public ServerProgressInfo ProgressInfo { get { return m_ProgressInfo; } }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionSelectMulligan(this);
        }
    }
}
