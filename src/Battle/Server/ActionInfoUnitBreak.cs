/*
 * Lists unit indexes on the self and opponent sides together with both sides' cemetery state, and
 * forwards itself to the sender's ActionUnitBreak when Call runs.
 */
namespace Battle.Server
{
    [System.Serializable]
    public class ActionInfoUnitBreak : BaseActionInfo
    {
        private ServerCemeteryInfo m_SelfCemeteryInfo;
        private ServerCemeteryInfo m_OpponentCemeteryInfo;
        private System.Collections.Generic.List<int> m_SelfUnitIndexes =
        new System.Collections.Generic.List<int>();
        private System.Collections.Generic.List<int> m_OpponentUnitIndexes =
        new System.Collections.Generic.List<int>();

        public ActionInfoUnitBreak(System.Collections.Generic.List<int> selfUnitIndexes, System.Collections.Generic.List<int> OpponentUnitIndexes, ServerCemeteryInfo selfCemetery, ServerCemeteryInfo opponentCemetery)
        {
            // The index lists are copied into new lists, so later edits to the caller's lists do
            // not alter this action. Either list may be empty, but a null list throws in AddRange.
            m_SelfUnitIndexes.AddRange(selfUnitIndexes);
            m_OpponentUnitIndexes.AddRange(OpponentUnitIndexes);
            m_SelfCemeteryInfo = new ServerCemeteryInfo(selfCemetery);
            m_OpponentCemeteryInfo = new ServerCemeteryInfo(opponentCemetery);
        }
        /// <summary>
        /// These getters return the internal lists, so a caller that edits them changes what the
        /// sender receives.
        /// </summary>
        public System.Collections.Generic.List<int> SelfUnitIndexes { get { return m_SelfUnitIndexes; } }
        public System.Collections.Generic.List<int> OpponentUnitIndexes { get { return m_OpponentUnitIndexes; } }
        public ServerCemeteryInfo SelfCemeteryInfo { get { return m_SelfCemeteryInfo; } }
        public ServerCemeteryInfo OpponentCemeteryInfo { get { return m_OpponentCemeteryInfo; } }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionUnitBreak(this);
        }
    }
}
