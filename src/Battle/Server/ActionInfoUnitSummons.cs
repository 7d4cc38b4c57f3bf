/*
 * Carries the data for the sender's ActionUnitSummons: the player, the card index, a trigger
 * index, the resulting unit and a snapshot of the player's state. It has the same layout as
 * ActionInfoUnitEvolve but has no base unit index.
 */
namespace Battle.Server
{
    [System.Serializable]
    public class ActionInfoUnitSummons : BaseActionInfo
    {
        private int m_PlayerIndex = 0;
        private int m_CardIndex = 0;
        private int m_TriggerIndex = 0;

        private ServerUnitInfo m_UnitInfo = null;

        private ServerPlayerInfo m_PlayerInfo = null;

        public ActionInfoUnitSummons(int player, int summonsCardIndex, int triggerIndex,
                                    ServerUnitInfo unitInfo, ServerPlayerInfo playerInfo)
        {
            m_PlayerIndex = player;
            // The summonsCardIndex argument becomes CardIndex. The unit and player state are
            // rebuilt as new objects, and the indexes are kept as given.
            m_CardIndex = summonsCardIndex;
            m_TriggerIndex = triggerIndex;
            m_UnitInfo = new ServerUnitInfo(unitInfo);
            m_PlayerInfo = new ServerPlayerInfo(playerInfo);
        }

        public int PlayerIndex { get { return m_PlayerIndex; } }
        public int CardIndex { get { return m_CardIndex; } }
        public int TriggerIndex { get { return m_TriggerIndex; } }
        public ServerUnitInfo UnitInfo { get { return m_UnitInfo; } }
        public ServerPlayerInfo PlayerInfo { get { return m_PlayerInfo; } }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionUnitSummons(this);
        }
    }
}
