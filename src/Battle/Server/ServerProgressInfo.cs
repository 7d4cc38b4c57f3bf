/*
 * Tracks battle progress: round number, final-round flag, current game phase, whose turn it is,
 * and a time limit. A new instance starts at round 1, the first turn, a limit of 60 and the Num
 * phase. The copy constructor copies all five fields.
 */
namespace Battle.Server
{
    [System.Serializable]
    public class ServerProgressInfo
    {
        private int m_Round;
        private bool m_IsFinalRound;
        private EGamePhase m_GameState;
        private Turn m_Turn;
        private float m_TimeLimit;

        public ServerProgressInfo()
        {
            m_Round = 1;
            m_IsFinalRound = false;
            m_Turn = Battle.Turn.First;
            m_TimeLimit = 60f;
            m_GameState = EGamePhase.Num;
        }

        public ServerProgressInfo(ServerProgressInfo src)
        {
            m_Round = src.m_Round;
            m_IsFinalRound = src.m_IsFinalRound;
            m_Turn = src.m_Turn;
            m_TimeLimit = src.m_TimeLimit;
            m_GameState = src.m_GameState;
        }

        public void SetRound(int value) { m_Round = value; }
        public int Round { get { return m_Round; } }

        public void SetIsFinalRound(bool value) { m_IsFinalRound = value; }
        public bool IsFinalRound { get { return m_IsFinalRound; } }

        public void SetGameState(EGamePhase value)
        {
            // The phase is logged to the battle debug view only on an actual change, so setting
            // the same phase twice adds a single entry.
            if (m_GameState != value)
            {
                SingletonMonoBehaviour<Battle.Dbg.BattleDebug>.Instance.AddPhase(value);
            }
            m_GameState = value;
        }
        public EGamePhase GameState { get { return m_GameState; } }

        public void SetTurn(Turn value) { m_Turn = value; }
        public Turn Turn { get { return m_Turn; } }

        public void SetTimeLimit(float value) { m_TimeLimit = value; }
        public float TimeLimit { get { return m_TimeLimit; } }
    }
}
