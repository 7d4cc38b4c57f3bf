/*
 * Holds one battle's shared values: its progress state, round number, final-round flag, turn, time
 * limit, and a PlayerInfo for each side. Each value is written through a SetXxx method and read
 * through a get-only property of the same name. Copy pulls every value except the state from
 * another instance, writing into the PlayerInfo objects this instance already holds rather than
 * taking the other instance's references.
 */
namespace Battle
{
    /// <summary>
    /// 基本情報
    /// </summary>
    public class BattleInfo
    {
        /// <summary>
        /// SetState accepts any value, so nothing in this class forces the order Wait, then Battle,
        /// then End.
        /// </summary>
        public enum BattleState
        {
            Wait,   // 何もしてない状態
            Battle, // バトル中
            End     // 対戦終了
        }


        private BattleState m_State          = BattleInfo.BattleState.Wait;         // 対戦の状態
        /// <summary>
        /// Has no initializer, so it reads 0 until SetRound is called.
        /// </summary>
        private int         m_Round;                       // ラウンド数
        private bool        m_IsFinalRound   = false;      // 最終ラウンドならtrue

        /// <summary>
        /// Keeps the default value of its Turn type until SetTurn is called.
        /// </summary>
        private Turn        m_Turn;                        // 先攻か後攻か
        private float       m_TimeLimit      = 0;          // 制限時間

        /// <summary>
        /// The constructor replaces both with new instances, so they are non-null after
        /// construction unless null is later passed to SetPlayerInfo or SetOpponentInfo.
        /// </summary>
        private PlayerInfo  m_PlayerInfo     = null;
        private PlayerInfo  m_OpponentInfo   = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BattleInfo()
        {
            m_State = BattleState.Wait;

            // Creating both objects here lets Copy call Copy on them without a null check.
            m_PlayerInfo = new PlayerInfo();
            m_OpponentInfo = new PlayerInfo();
        }


        /// <summary>
        /// 状態を設定
        /// </summary>
        public void SetState(BattleState value)
        {
            m_State = value;
        }


        /// <summary>
        /// 状態を取得
        /// </summary>
        public BattleState State
        {
            get
            {
                return m_State;
            }
        }


        /// <summary>
        /// ラウンド数を設定
        /// </summary>
        public void SetRound(int value)
        {
            m_Round = value;
        }


        /// <summary>
        /// ラウンド数を取得
        /// </summary>
        public int Round
        {
            get
            {
                return m_Round;
            }
        }


        /// <summary>
        /// 最終ラウンドかを設定
        /// </summary>
        public void SetIsFinalRound(bool value)
        {
            m_IsFinalRound = value;
        }


        /// <summary>
        /// 最終ラウンドかを取得
        /// </summary>
        public bool IsFinalRound
        {
            get
            {
                return m_IsFinalRound;
            }
        }


        /// <summary>
        /// ターンを設定
        /// </summary>
        public void SetTurn(Turn value)
        {
            m_Turn = value;
        }


        /// <summary>
        /// ターンを取得
        /// </summary>
        public Turn Turn
        {
            get
            {
                return m_Turn;
            }
        }

        public void SetTimeLimit(float value)
        {
            m_TimeLimit = value;
        }

        public float TimeLimit
        {
            get
            {
                return m_TimeLimit;
            }
        }

        /// <summary>
        /// Stores the reference as given, so changes made through the caller's object show up here
        /// too; Copy instead writes into whichever objects are held.
        /// </summary>
        public void SetPlayerInfo(PlayerInfo value)
        {
            m_PlayerInfo = value;
        }

        public PlayerInfo PlayerInfo
        {
            get
            {
                return m_PlayerInfo;
            }
        }

        public void SetOpponentInfo(PlayerInfo value)
        {
            m_OpponentInfo = value;
        }

        public PlayerInfo OpponentInfo
        {
            get
            {
                return m_OpponentInfo;
            }
        }

        /// <summary>
        /// バトル中のパラメータをコピーする
        /// </summary>
        /// <param name="_param"></param>
        public void Copy(BattleInfo _param)
        {
            // State is not copied, so the target keeps its own Wait, Battle or End value.
            SetRound(_param.Round);
            SetIsFinalRound(_param.IsFinalRound);
            
            SetTurn(_param.Turn);
            SetTimeLimit(_param.TimeLimit);

            // Copies into the objects held here instead of adopting _param's references; if
            // m_PlayerInfo has been set to null, this line throws NullReferenceException.
            m_PlayerInfo.Copy(_param.PlayerInfo);
            m_OpponentInfo.Copy(_param.OpponentInfo);
        }
    }
}
