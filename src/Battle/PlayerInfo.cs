/*
 * Collects everything the client keeps about one battle player: identity, turn side, operation
 * right, LP and CP with their maximums, and six sub-objects for joker, library, graveyard, hand,
 * trigger zone and field. The constructor creates all six, and Copy and Convert update them in
 * place instead of replacing them, so references taken from the getters stay attached to this
 * player. Convert applies a server snapshot, delegating each zone to its own Convert so card and
 * unit objects are reused by Index.
 */
namespace Battle
{
    public class PlayerInfo
    {
        //=================================================================================
        // 変数宣言
        //=================================================================================
        int m_Index = 0;            // 切り分け用の番号
        string m_UserName = null;   // プレイヤー名
        int m_UserId = 0;           // ユーザーID
        int m_AgentId = 0;          // エージェントID
        bool m_IsOperation = false; // 操作権フラグ
        Turn m_Turn;	// プレイヤーの種類(1st,2nd)
        /// <summary>
        /// LP and CP are stored alongside their maximums exactly as given. No setter here clamps Lp
        /// to LpMax or Cp to CpMax.
        /// </summary>
        int m_Lp = 0;               // プレイヤーLP
        int m_LpMax = 0;            // プレイヤーLP最大値
        int m_Cp = 0;               // プレイヤーCP
        int m_CpMax = 0;            // プレイヤーCP最大値
        /// <summary>
        /// The sub-object fields start as null, but the constructor fills them, so they are null
        /// only after a Set call passes null.
        /// </summary>
        JokerInfo m_JokerInfo = null;   // ジョーカー情報

        LibraryInfo m_LibraryInfo = null;       // ライブラリ情報
        CemeteryInfo m_CemeteryInfo = null;     // 墓地情報
        HandInfo m_HandInfo = null;             // 手札情報
        TriggerZoneInfo m_TriggerZoneInfo = null;   // トリガーゾーン情報
        FieldInfo m_FieldInfo = null;           // フィールド情報

        //=================================================================================
        // プロパティ
        //=================================================================================
        /// <summary>
        /// 切り分け用の番号を設定します。
        /// </summary>
        public void SetIndex(int value)
        {
            m_Index = value;
        }
        /// <summary>
        /// 切り分け用の番号を取得します。
        /// </summary>
        public int Index
        {
            get { return m_Index; }
        }

        /// <summary>
        /// プレイヤー名を設定します。
        /// </summary>
        public void SetUserName(string value)
        {
            m_UserName = value;
        }
        /// <summary>
        /// プレイヤー名を取得します。
        /// </summary>
        public string UserName
        {
            get { return m_UserName; }
        }

        /// <summary>
        /// ユーザーIDを設定します。
        /// </summary>
        public void SetUserId(int value)
        {
            m_UserId = value;
        }
        /// <summary>
        /// ユーザーIDを取得します。
        /// </summary>
        public int UserId
        {
            get { return m_UserId; }
        }

        /// <summary>
        /// エージェントIDを設定します。
        /// </summary>
        public void SetAgentId(int value)
        {
            m_AgentId = value;
        }
        /// <summary>
        /// エージェントIDを取得します。
        /// </summary>
        public int AgentId
        {
            get { return m_AgentId; }
        }

        /// <summary>
        /// 操作権フラグを設定します。
        /// </summary>
        public void SetIsOperation(bool value)
        {
            m_IsOperation = value;
        }
        /// <summary>
        /// 操作権フラグを取得します。
        /// </summary>
        public bool IsOperation
        {
            get { return m_IsOperation; }
        }

        /// <summary>
        /// プレイヤーの種類を設定します。
        /// </summary>
        public void SetTurn(Turn value)
        {
            m_Turn = value;
        }
        /// <summary>
        /// プレイヤーの種類を取得します。
        /// </summary>
        public Turn Turn
        {
            get { return m_Turn; }
        }

        /// <summary>
        /// プレイヤーLPを設定します。
        /// </summary>
        public void SetLp(int value)
        {
            m_Lp = value;
        }
        /// <summary>
        /// プレイヤーLPを取得します。
        /// </summary>
        public int Lp
        {
            get { return m_Lp; }
        }

        /// <summary>
        /// プレイヤーLP最大値を設定します。
        /// </summary>
        public void SetLpMax(int value)
        {
            m_LpMax = value;
        }
        /// <summary>
        /// プレイヤーLP最大値を取得します。
        /// </summary>
        public int LpMax
        {
            get { return m_LpMax; }
        }

        /// <summary>
        /// プレイヤーCPを設定します。
        /// </summary>
        public void SetCp(int value)
        {
            m_Cp = value;
        }
        /// <summary>
        /// プレイヤーCPを取得します。
        /// </summary>
        public int Cp
        {
            get { return m_Cp; }
        }

        /// <summary>
        /// プレイヤーCP最大値を設定します。
        /// </summary>
        public void SetCpMax(int value)
        {
            m_CpMax = value;
        }
        /// <summary>
        /// プレイヤーCP最大値を取得します。
        /// </summary>
        public int CpMax
        {
            get { return m_CpMax; }
        }

        /// <summary>
        /// ジョーカー情報を設定します。
        /// </summary>
        public void SetJokerInfo(JokerInfo value)
        {
            // This and the other sub-object setters keep the passed reference rather than copying
            // it, so the caller and this player share the object afterwards.
            m_JokerInfo = value;
        }
        /// <summary>
        /// ジョーカー情報を取得します。
        /// </summary>
        public JokerInfo JokerInfo
        {
            get { return m_JokerInfo; }
        }

        /// <summary>
        /// ライブラリ情報を設定します。
        /// </summary>
        public void SetLibraryInfo(LibraryInfo value)
        {
            m_LibraryInfo = value;
        }
        /// <summary>
        /// ライブラリ情報を取得します。
        /// </summary>
        public LibraryInfo LibraryInfo
        {
            get { return m_LibraryInfo; }
        }

        /// <summary>
        /// 墓地情報を設定します。
        /// </summary>
        public void SetCemeteryInfo(CemeteryInfo value)
        {
            m_CemeteryInfo = value;
        }
        /// <summary>
        /// 墓地情報を取得します。
        /// </summary>
        public CemeteryInfo CemeteryInfo
        {
            get { return m_CemeteryInfo; }
        }

        /// <summary>
        /// 手札情報を設定します。
        /// </summary>
        public void SetHandInfo(HandInfo value)
        {
            m_HandInfo = value;
        }
        /// <summary>
        /// 手札情報を取得します。
        /// </summary>
        public HandInfo HandInfo
        {
            get { return m_HandInfo; }
        }

        /// <summary>
        /// トリガーゾーン情報を設定します。
        /// </summary>
        public void SetTriggerZoneInfo(TriggerZoneInfo value)
        {
            m_TriggerZoneInfo = value;
        }
        /// <summary>
        /// トリガーゾーン情報を取得します。
        /// </summary>
        public TriggerZoneInfo TriggerZoneInfo
        {
            get { return m_TriggerZoneInfo; }
        }

        /// <summary>
        /// フィールド情報を設定します。
        /// </summary>
        public void SetFieldInfo(FieldInfo value)
        {
            m_FieldInfo = value;
        }
        /// <summary>
        /// フィールド情報を取得します。
        /// </summary>
        public FieldInfo FieldInfo
        {
            get { return m_FieldInfo; }
        }

        //=================================================================================
        // コンストラクタ
        //=================================================================================
        public PlayerInfo()
        {
            // Creating every sub-object here lets Copy and Convert call into them without building
            // them first.
            m_JokerInfo = new JokerInfo();
            m_LibraryInfo = new LibraryInfo();
            m_CemeteryInfo = new CemeteryInfo();
            m_HandInfo = new HandInfo();
            m_TriggerZoneInfo = new TriggerZoneInfo();
            m_FieldInfo = new FieldInfo();
        }

        //=================================================================================
        // 外部API
        //=================================================================================
        public void Copy(PlayerInfo param)
        {
            // Scalar fields are overwritten, and the sub-objects are filled through their own Copy
            // methods, so neither player's zone objects are replaced. None of the six sub-object
            // references is null-checked here, so a null on either side throws
            // NullReferenceException.
            SetIndex(param.Index);
            SetUserName(param.UserName);
            SetUserId(param.UserId);
            SetIsOperation(param.IsOperation);
            SetTurn(param.Turn);
            SetAgentId(param.AgentId);
            SetLp(param.Lp);
            SetLpMax(param.LpMax);
            SetCp(param.Cp);
            SetCpMax(param.CpMax);
            // JokerInfo and LibraryInfo hold only value-type fields and share nothing with param
            // afterwards. The hand, graveyard, trigger zone and field copies copy references, so
            // both players then hold the same CardInfo and UnitInfo objects.
            m_JokerInfo.Copy(param.JokerInfo);
            m_LibraryInfo.Copy(param.LibraryInfo);
            m_CemeteryInfo.Copy(param.CemeteryInfo);
            m_HandInfo.Copy(param.HandInfo);
            m_TriggerZoneInfo.Copy(param.TriggerZoneInfo);
            m_FieldInfo.Copy(param.FieldInfo);
        }
        /// <summary>
        /// Applies a server snapshot. Unlike Copy, each sub-object is recreated when null before
        /// its Convert runs, so zones set to null through a setter are rebuilt instead of throwing.
        /// </summary>
        public void Convert(Server.ServerPlayerInfo param)
        {
            SetIndex(param.Index);
            SetUserName(param.UserName);
            SetUserId(param.UserId);
            SetIsOperation(param.IsOperation);
            SetTurn(param.Turn);
            SetAgentId(param.AgentId);
            SetLp(param.Lp);
            SetLpMax(param.LpMax);
            SetCp(param.Cp);
            SetCpMax(param.CpMax);

            if (m_JokerInfo == null)
            {
                m_JokerInfo = new JokerInfo();
            }
            m_JokerInfo.Convert(param.JokerInfo);
            if (m_LibraryInfo == null)
            {
                m_LibraryInfo = new LibraryInfo();
            }
            m_LibraryInfo.Convert(param.LibraryInfo);
            if (m_CemeteryInfo == null)
            {
                m_CemeteryInfo = new CemeteryInfo();
            }
            // The zone Convert methods reconcile against their current lists. Keeping the existing
            // zone objects therefore lets cards and units with an unchanged Index keep their
            // object identity across snapshots.
            m_CemeteryInfo.Convert(param.CemeteryInfo);
            if (m_HandInfo == null)
            {
                m_HandInfo = new HandInfo();
            }
            m_HandInfo.Convert(param.HandInfo);
            if (m_TriggerZoneInfo == null)
            {
                m_TriggerZoneInfo = new TriggerZoneInfo();
            }
            m_TriggerZoneInfo.Convert(param.TriggerZoneInfo);
            if (m_FieldInfo == null)
            {
                m_FieldInfo = new FieldInfo();
            }
            m_FieldInfo.Convert(param.FieldInfo);
        }
    }
}
