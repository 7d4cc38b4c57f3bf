/*
 * Carries the data for the sender's ActionUnitEvolve: the player, the base unit index, a trigger
 * index, the resulting unit, a card index and a snapshot of the player's whole state. Call hands
 * the object over once BattleServerActionManager reaches it at the head of its queue.
 */
namespace Battle.Server
{
    [System.Serializable]
    public class ActionInfoUnitEvolve : BaseActionInfo
    {
        private int m_PlayerIndex = 0;
        private int m_BaseUnitIndex = 0;
        private int m_TriggerIndex = 0;

        private ServerUnitInfo m_EvolveUnit = null;
        private int m_CardIndex = 0;

        private ServerPlayerInfo m_PlayerInfo = null;

        public ActionInfoUnitEvolve(int player,
                                    int baseUnitIndex, int triggerIndex,
                                    ServerUnitInfo evolveUnit, int cardIndex,
                                    ServerPlayerInfo playerInfo)
        {
            m_PlayerIndex = player;
            m_BaseUnitIndex = baseUnitIndex;
            m_TriggerIndex = triggerIndex;
            // Only the unit and player state are rebuilt as new objects. The indexes are plain
            // ints stored as given, and none of them is range-checked here.
            m_EvolveUnit = new ServerUnitInfo(evolveUnit);
            m_CardIndex = cardIndex;
            m_PlayerInfo = new ServerPlayerInfo(playerInfo);
        }

        public int PlayerIndex { get { return m_PlayerIndex; } }
        public int BaseUnitIndex { get { return m_BaseUnitIndex; } }
        public int TriggerIndex { get { return m_TriggerIndex; } }
        public ServerUnitInfo EvolveUnit { get { return m_EvolveUnit; } }
        public int CardIndex { get { return m_CardIndex; } }
        public ServerPlayerInfo PlayerInfo { get { return m_PlayerInfo; } }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionUnitEvolve(this);
        }
    }
}
