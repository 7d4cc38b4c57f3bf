/*
 * Bundles a result type and result with progress and both players' state, and Call passes it to
 * the sender's ActionResult once the action queue reaches it. Unlike ActionInfoResultEnd, which
 * carries only the Result, this action also snapshots both players.
 */
namespace Battle.Server
{
    [System.Serializable]
    public class ActionInfoResult : BaseActionInfo
    {
        private ResultType m_Type;
        private Result m_Result;
        private ServerProgressInfo m_ProgressInfo = null;
        private ServerPlayerInfo m_PlayerInfo;
        private ServerPlayerInfo m_OpponentPlayerInfo;

        public ActionInfoResult(ResultType type, Result result
                                , ServerProgressInfo progress
                                , ServerPlayerInfo player
                                , ServerPlayerInfo opponent)
        {
            m_Type = type;
            m_Result = result;
            // Progress and player data are stored as new objects built from the arguments, while
            // type and result are assigned as given.
            m_ProgressInfo = new ServerProgressInfo(progress);
            m_PlayerInfo = new ServerPlayerInfo(player);
            m_OpponentPlayerInfo = new ServerPlayerInfo(opponent);
        }

        public ResultType Type { get { return m_Type; } }
        public Result Result { get { return m_Result; } }
        public ServerProgressInfo ProgressInfo { get { return m_ProgressInfo; } }
        public ServerPlayerInfo PlayerInfo { get { return m_PlayerInfo; } }
        public ServerPlayerInfo OpponentPlayerInfo { get { return m_OpponentPlayerInfo; } }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionResult(this);
        }
    }
}
