/*
 * Carries the progress and both players' state for the initialization step. When
 * BattleServerActionManager reaches this entry at the head of its queue, Call forwards the object
 * to the sender's ActionInitialize. It has the same shape as ActionInfoBattleEntry but goes to a
 * different sender method.
 */
namespace Battle.Server
{
    [System.Serializable]
    public class ActionInfoInitialize : BaseActionInfo
    {
        private ServerProgressInfo m_ProgressInfo;
        private ServerPlayerInfo m_SelfPlayerInfo;
        private ServerPlayerInfo m_OpponentPlayerInfo;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ActionInfoInitialize(ServerProgressInfo progress
                                    ,ServerPlayerInfo self
                                    ,ServerPlayerInfo opponent)
        {
            // New objects are built from the arguments instead of storing the passed references.
            m_ProgressInfo = new ServerProgressInfo(progress);
            m_SelfPlayerInfo = new ServerPlayerInfo(self);
            m_OpponentPlayerInfo = new ServerPlayerInfo(opponent);
        }

        public ServerProgressInfo ProgressInfo { get { return m_ProgressInfo; } }
        public ServerPlayerInfo SelfPlayerInfo { get { return m_SelfPlayerInfo; } }
        public ServerPlayerInfo OpponentPlayerInfo { get { return m_OpponentPlayerInfo; } }

        /// <summary>
        /// 送信
        /// </summary>
        public override void Call()
        {
            BattleServer.Instance.Sender.ActionInitialize(this);
        }
    }
}
