/*
 * Records a change on one unit of one player, tagged with a Label timing, and forwards itself to
 * the sender's ActionUnitOverClock when Call runs.
 */
namespace Battle.Server
{
    [System.Serializable]
    public class ActionInfoUnitOverClock : BaseActionInfo
    {
        /// <summary>
        /// The initializer 0 is Label.Battle, the first enum member, and the constructor always
        /// overwrites it.
        /// </summary>
        private Label m_Timing = 0;
        private int m_PlayerIndex = 0;
        private int m_UnitIndex = 0;
        private ServerUnitInfo m_UnitInfo = null;

        public ActionInfoUnitOverClock(Label timing, int playerIndex, int unitIndex, ServerUnitInfo unitInfo)
        {
            m_Timing = timing;
            m_PlayerIndex = playerIndex;
            m_UnitIndex = unitIndex;
            m_UnitInfo = new ServerUnitInfo(unitInfo);
        }

        public Label Timing { get { return m_Timing; } }
        public int PlayerIndex { get { return m_PlayerIndex; } }
        public int UnitIndex { get { return m_UnitIndex; } }
        public ServerUnitInfo UnitInfo { get { return m_UnitInfo; } }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionUnitOverClock(this);
        }

        /// <summary>
        /// Timing tag for this action, with Battle as 0 and Summons as 1.
        /// </summary>
        public enum Label
        {
            Battle,
            Summons
        }
    }
}
