/*
 * Holds the battle's progress as the client last received it: round number, whether it is the
 * final round, whose turn it is, the turn time limit and the current game phase. Copy clones
 * another instance, and Convert takes the same five values from a server snapshot. The constructor
 * that takes a snapshot just runs Convert.
 */
namespace Battle
{
    public class ProgressInfo
    {
        //=================================================================================
        // 変数宣言
        //=================================================================================
        int m_Round = 0;            // ラウンド
        bool m_IsFinalRound = false;// ファイナルラウンドかどうか
        /// <summary>
        /// m_Turn and m_GameState have no initializer, so until Copy, Convert or a setter runs they
        /// hold their type's default value.
        /// </summary>
        Turn m_Turn;   // ターン
        /// <summary>
        /// The time limit is a float stored as received; nothing here counts it down or checks it
        /// against zero.
        /// </summary>
        float m_TimeLimit = 0;      // ターンの制限時間
        EGamePhase m_GameState;   // 現在のゲームの状態

        //=================================================================================
        // プロパティ
        //=================================================================================
        /// <summary>
        /// ラウンドを設定します。
        /// </summary>
        public void SetRound(int value)
        {
            m_Round = value;
        }
        /// <summary>
        /// ラウンドを取得します。
        /// </summary>
        public int Round
        {
            get { return m_Round; }
        }

        /// <summary>
        /// ファイナルラウンドかどうかを設定します。
        /// </summary>
        public void SetIsFinalRound(bool value)
        {
            m_IsFinalRound = value;
        }
        /// <summary>
        /// ファイナルラウンドかどうかを取得します。
        /// </summary>
        public bool IsFinalRound
        {
            get { return m_IsFinalRound; }
        }

        /// <summary>
        /// ターンを設定します。
        /// </summary>
        public void SetTurn(Turn value)
        {
            m_Turn = value;
        }
        /// <summary>
        /// ターンを取得します。
        /// </summary>
        public Turn Turn
        {
            get { return m_Turn; }
        }

        /// <summary>
        /// ターンの制限時間を設定します。
        /// </summary>
        public void SetTimeLimit(float value)
        {
            m_TimeLimit = value;
        }
        /// <summary>
        /// ターンの制限時間を取得します。
        /// </summary>
        public float TimeLimit
        {
            get { return m_TimeLimit; }
        }

        /// <summary>
        /// 現在のゲームの状態を設定します。
        /// </summary>
        public void SetGameState(EGamePhase value)
        {
            m_GameState = value;
        }
        /// <summary>
        /// 現在のゲームの状態を取得します。
        /// </summary>
        public EGamePhase GameState
        {
            get { return m_GameState; }
        }

        //================================================
        // 外部API
        //================================================
        public ProgressInfo() { }
        /// <summary>
        /// Gives the same result as creating an empty instance and then calling Convert with the
        /// snapshot.
        /// </summary>
        public ProgressInfo(Server.ServerProgressInfo param)
        {
            Convert(param);
        }
        public void Copy(ProgressInfo param)
        {
            // Overwrites all five fields in the same order Convert uses. The round, final-round
            // flag and time limit are plain values, so they are independent of param after the
            // copy.
            SetRound(param.Round);
            SetIsFinalRound(param.IsFinalRound);
            SetTurn(param.Turn);
            SetTimeLimit(param.TimeLimit);
            SetGameState(param.GameState);
        }
        public void Convert(Server.ServerProgressInfo param)
        {
            SetRound(param.Round);
            SetIsFinalRound(param.IsFinalRound);
            SetTurn(param.Turn);
            SetTimeLimit(param.TimeLimit);
            SetGameState(param.GameState);
        }
    }
}
