/*
 * Holds a player's joker state from the battle server: joker and custom IDs, joker level, a draw
 * flag, and current and maximum joker power. It is a plain value holder with paired Set methods
 * and getters. Copy clones another instance, and Convert takes the same six values from a server
 * snapshot in the same order, with no checks or clamping.
 */
namespace Battle
{
    public class JokerInfo
    {
        //=================================================================================
        // 変数宣言
        //=================================================================================
        int m_JokerID = 0;          // ジョーカーID
        int m_CustomID = 0;         // カスタムID
        int m_JokerLv = 0;          // ジョーカーレベル
        bool m_IsDraw = false;      // ドローフラグ
        /// <summary>
        /// Power and its maximum are floats, and nothing here keeps JokerPower between 0 and
        /// JokerPowerMax; any value received is stored as is.
        /// </summary>
        float m_JokerPower = 0.0f;      // ジョーカーパワー
        float m_JokerPowerMax = 0.0f;   // ジョーカーパワー最大値

        public JokerInfo()
        {
            // These assignments repeat the field initializers, so a new instance starts with zero
            // IDs, level and power and with the draw flag off.
            m_JokerID = 0;
            m_CustomID = 0;
            m_JokerLv = 0;
            m_IsDraw = false;
            m_JokerPower = 0.0f;
            m_JokerPowerMax = 0.0f;
        }

        //=================================================================================
        // プロパティ
        //=================================================================================
        /// <summary>
        /// ジョーカーIDを設定します。
        /// </summary>
        public void SetJokerID(int value)
        {
            m_JokerID = value;
        }
        /// <summary>
        /// ジョーカーIDを取得します。
        /// </summary>
        public int JokerID
        {
            get { return m_JokerID; }
        }

        /// <summary>
        /// カスタムIDを設定します。
        /// </summary>
        public void SetCustomID(int value)
        {
            m_CustomID = value;
        }
        /// <summary>
        /// カスタムIDを取得します。
        /// </summary>
        public int CustomID
        {
            get { return m_CustomID; }
        }

        /// <summary>
        /// ジョーカーLvを設定します。
        /// </summary>
        public void SetJokerLv(int value)
        {
            m_JokerLv = value;
        }
        /// <summary>
        /// ジョーカーLvを取得します。
        /// </summary>
        public int JokerLv
        {
            get { return m_JokerLv; }
        }

        /// <summary>
        /// ドローフラグを設定します。
        /// </summary>
        public void SetIsDraw(bool value)
        {
            m_IsDraw = value;
        }
        /// <summary>
        /// ドローフラグを取得します。
        /// </summary>
        public bool IsDraw
        {
            get { return m_IsDraw; }
        }

        /// <summary>
        /// ジョーカーパワーを設定します。
        /// </summary>
        public void SetJokerPower(float value)
        {
            m_JokerPower = value;
        }
        /// <summary>
        /// ジョーカーパワーを取得します。
        /// </summary>
        public float JokerPower
        {
            get { return m_JokerPower; }
        }

        /// <summary>
        /// ジョーカーパワー最大値を設定します。
        /// </summary>
        public void SetJokerPowerMax(float value)
        {
            m_JokerPowerMax = value;
        }
        /// <summary>
        /// ジョーカーパワー最大値を取得します。
        /// </summary>
        public float JokerPowerMax
        {
            get { return m_JokerPowerMax; }
        }

        //=================================================================================
        // 外部API
        //=================================================================================
        public void Copy(JokerInfo param)
        {
            // Overwrites every field of this instance. All six are value types, so nothing is
            // shared with param afterwards.
            SetJokerID(param.JokerID);
            SetCustomID(param.CustomID);
            SetJokerLv(param.JokerLv);
            SetIsDraw(param.IsDraw);
            SetJokerPower(param.JokerPower);
            SetJokerPowerMax(param.JokerPowerMax);
        }
        public void Convert(Server.ServerJokerInfo param)
        {
            // Values are stored exactly as received from the snapshot, with no conversion or
            // validation between server and client.
            SetJokerID(param.JokerID);
            SetCustomID(param.CustomID);
            SetJokerLv(param.JokerLv);
            SetIsDraw(param.IsDraw);
            SetJokerPower(param.JokerPower);
            SetJokerPowerMax(param.JokerPowerMax);
        }
    }
}
