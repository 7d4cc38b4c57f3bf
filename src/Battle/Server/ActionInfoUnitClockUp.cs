/*
 * Records a change on one unit of one player, with isUp giving its direction, and sends the unit's
 * state through the sender's ActionUnitClockUp when Call runs.
 */
namespace Battle.Server
{
    [System.Serializable]
    public class ActionInfoUnitClockUp : BaseActionInfo
    {
        private int m_PlayerIndex = 0;
        private int m_UnitIndex = 0;
        private ServerUnitInfo m_UnitInfo = null;
        private bool m_IsUp = false;

        public ActionInfoUnitClockUp(int playerId, int unitIndex, ServerUnitInfo unitInfo, bool isUp)
        {
            m_PlayerIndex = playerId;
            m_UnitIndex = unitIndex;
            // The unit state is kept as a new ServerUnitInfo built from the argument, while the
            // indexes and the flag are stored as given.
            m_UnitInfo = new ServerUnitInfo(unitInfo);
            m_IsUp = isUp;
        }

        public int PlayerIndex { get { return m_PlayerIndex; } }
        public int UnitIndex { get { return m_UnitIndex; } }
        public ServerUnitInfo UnitInfo { get { return m_UnitInfo; } }
        public bool IsUp { get { return m_IsUp; } }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionUnitClockUp(this);
        }
    }
}
