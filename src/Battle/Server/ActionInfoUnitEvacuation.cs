/*
 * Identifies one unit of one player by index and carries that player's hand and cemetery state,
 * then forwards itself to the sender's ActionUnitEvacuation when Call runs.
 */
namespace Battle.Server
{
    [System.Serializable]
    public class ActionInfoUnitEvacuation : BaseActionInfo
    {
        private int m_PlayerIndex = 0;
        private int m_UnitIndex = 0;
        private ServerHandInfo m_HandInfo = null;
        private ServerCemeteryInfo m_CemeteryInfo = null;

        public ActionInfoUnitEvacuation(int player, int unit, ServerHandInfo hand, ServerCemeteryInfo cemeteryInfo)
        {
            m_PlayerIndex = player;
            m_UnitIndex = unit;
            // Cemetery and hand are stored as new objects built from the arguments rather than the
            // passed references, and neither index is range-checked.
            m_CemeteryInfo = new ServerCemeteryInfo(cemeteryInfo);
            m_HandInfo = new ServerHandInfo(hand);
        }

        public int PlayerIndex { get { return m_PlayerIndex; } }
        public int UnitIndex { get { return m_UnitIndex; } }
        public ServerHandInfo HandInfo { get { return m_HandInfo; } }
        public ServerCemeteryInfo CemeteryInfo { get { return m_CemeteryInfo; } }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionUnitEvacuation(this);
        }
    }
}
