/*
 * Collects debug records of a battle and, when the DEBUG_COMMAND flag is on, shows the connection
 * state on screen, maps keys to debug server requests and dumps the logs on quit. Each recorded
 * item goes two ways: a readable text block into the nested CommandLog and a structured entry into
 * BattleLogData, whose JSON form LogOutPut prints once as a replay log. Phase changes and
 * free-text messages go into the nested StateLog, grouped under the latest phase. Init creates all
 * three holders, so recording calls made before it would reach null fields. While the flag is
 * false, Start, Update, OnGUI and OnApplicationQuit do nothing, but the recording methods still
 * fill the logs in memory.
 */
using Battle.Server;
using General;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;


namespace Battle.Dbg
{
    public class BattleDebug : SingletonMonoBehaviour<BattleDebug>
    {
        /// <summary>
        /// Frame threshold for the timed view in PhaseValue.GetLog, where a message moves on only
        /// once its call counter has passed 3.
        /// </summary>
        private static readonly int LogViewFrame = 3;
        /// <summary>
        /// Indexed by the integer value of EGamePhase, so the order here has to follow that enum's
        /// order; with 11 entries, a phase value of 11 or more would index out of range.
        /// </summary>
        private static readonly string[] PhaseName = {
            "初期化",
            "マリガン",
            "バトル開始",
            "ターン開始時準備",
            "バトルメイン",
            "ユニット戦闘",
            "ターン終了",
            "タクティクス",
            "リザルト",
            "終了", 
            "通信切断による終了"
        };

        /// <summary>
        /// Master switch: when false, the debug GUI, key handling, quit dump and replay output are
        /// all skipped, and Init makes EnableDebug report false.
        /// </summary>
        public static readonly bool DEBUG_COMMAND = false;

        /// <summary>
        /// Phase-grouped free-text messages, for the timed view and the quit dump.
        /// </summary>
        private StateLog m_StateLog;
        /// <summary>
        /// Readable text sections printed to the console on quit.
        /// </summary>
        private CommandLog m_CommandLog;
        /// <summary>
        /// Structured replay record, printed as JSON by LogOutPut.
        /// </summary>
        private BattleLogData m_LogData;

        /// <summary>
        /// Box 200×70 placed 210 px from the right edge, computed once in Init from the screen size
        /// at that moment, so later resolution changes do not move it.
        /// </summary>
        private Rect m_ConnectionRect;
        /// <summary>
        /// OnGUI shows this in the centred box whenever it is non-empty.
        /// </summary>
        public string m_PublicLog = string.Empty;
        /// <summary>
        /// Centred half-screen box: on a 1920×1080 screen it starts at (480, 270) and is 960×540.
        /// </summary>
        private Rect m_PublicRect;
        /// <summary>
        /// Running number for AddCommand entries; it is used and then incremented, so the first
        /// command is 0.
        /// </summary>
        private int m_CommandIndex;

        //デバッグコマンドの表示・非表示を切り替えるためのデータ
        private GameObject m_debugCommand;       
        /// <summary>
        /// Static, so the F3 toggle is shared; Init overwrites it with DEBUG_COMMAND.
        /// </summary>
        private static bool m_enableDebugModule = true;

        //リプレイログを出力するかどうか
        [SerializeField, Tooltip("リプレイログを出力するか")]
        private bool m_OutputReplayLog = false;

        //デバッグモジュール有効判定用のゲッター
        public static bool EnableDebug
        {
            get { return m_enableDebugModule; }
        }
        
        protected override void Init()
        {
            m_StateLog = new StateLog();
            m_CommandLog = new CommandLog();
            m_LogData = new BattleLogData();
            m_ConnectionRect = new Rect(Screen.width - 210, 10, 200, 70);
            m_PublicRect = new Rect(Screen.width / 4, Screen.height / 4, Screen.width / 2, Screen.height / 2);
            m_CommandIndex = 0; 

            if (DEBUG_COMMAND)
            { 
                m_OutputReplayLog = true;
                // Looks up the spawned debug-command copy by hierarchy path; the F3 handler
                // repeats this lookup, so a miss here is not permanent.
                m_debugCommand = GameObject.Find("/Canvas/LayerMenu/DebugCommand(Clone)");
            }

            //判定用の値取得
            m_enableDebugModule = DEBUG_COMMAND;
        }

        private void Start()
        {
            if( DEBUG_COMMAND )
            {
                CreateDebugCommand();
            }
        }

        private void Update()
        {
            if( ! DEBUG_COMMAND )
            {
                return;
            }
            UpdateDebugKeyAssign();
        }

        /// <summary>
        /// デバッグコマンド作成
        /// </summary>
        private void CreateDebugCommand()
        {
            // Spawns the Debug_Command resource under the LayerMenu object; F3 later finds this
            // copy by its "(Clone)" path.
            UnityEx.CreateAddChild( BattleObjects.Get( EObject.LayerMenu ), ResourceManager<BattleResource.ERes, GameObject>.Get( BattleResource.ERes.Debug_Command ), false );
        }

        #region コマンドログ
        /// <summary>
        /// Records the starting parameters as "key = value" lines in the readable init section and
        /// as fields of the replay data.
        /// </summary>
        public void SetCommandHeader( int mode, int seed, int myTurn, float cardRevision, string gameId, string sha )
        {
            string log      = string.Empty;
            log += "mode = " + mode + "\n";
            log += "seed = " + seed + "\n";
            log += "myTurn = " + myTurn + "\n";
            log += "cardRevision = " + cardRevision + "\n";
            log += "gameId = " + gameId + "\n";
            log += "sha = " + sha + "\n";

            m_CommandLog.AddInitLog( log );
            m_LogData.SetInitParam( mode, seed, myTurn, cardRevision, gameId, sha );
        }

        /// <summary>
        /// Unpacks a ServerPlayerInfo into the detailed overload, casting the Turn value to the
        /// player id.
        /// </summary>
        public void SetCommandPlayerInfo(ServerPlayerInfo playerInfo)
        {
            SetCommandPlayerInfo(
                (int)playerInfo.Turn,
                playerInfo.UserId,
                playerInfo.AgentId,
                playerInfo.JokerInfo.CustomID,
                playerInfo.JokerInfo.JokerLv,
                playerInfo.UserName,
                playerInfo.BaseDeck.Name,
                playerInfo.BaseDeck.Cards,
                playerInfo.BaseDeck.GoldCards);
        }

        /// <summary>
        /// Builds a player's readable section with one line per deck card and gold card, and stores
        /// the same ids as int lists in the replay data. Slots whose Val is zero or below are
        /// skipped in both, but the printed [nn] index still counts them, so slots 5, 0, 12 print
        /// as [00] and [02].
        /// </summary>
        public void SetCommandPlayerInfo( int playerId, int userId, int charaId, int jokerCustomId, int jokerLv, string name, string deckName, List<CardID> deckList, List<CardID> goldCards )
        {
            string log      = "ユーザー:" + playerId + " --------------------\n";

            log += "userId = " + userId + "\n";
            log += "charaId = " + charaId + "\n";
            log += "jokerId = " + charaId + "\n";
            log += "customId = " + jokerCustomId + "\n";
            log += "jokerLv = " + jokerLv + "\n";
            log += "name = " + name + "\n";
            log += "deckName = " + deckName + "\n";
            var deckCards = new List<int>();
            for( int i = 0; i < deckList.Count; i++ )
            {
                var card = deckList[i];
                if( card.Val <= 0 )
                {
                    continue;
                }
                // The name lookup is only for the readable line; the replay data keeps just the
                // id.
                var cardInfo = BaseCardInfoDB.GetInfo( new CardID(card.Val) );
                // Two-digit index and the id right-aligned to five characters: index 3 and id 120
                // give "[03]ID =   120" followed by the name.
                log += "["+i.ToString("00")+"]ID = "+ string.Format("{0, 5}", card.Val) + " カード名 = " + cardInfo.Name + "\n";
                deckCards.Add((int)card.Val);                 
            }

            var goldDeckCards = new List<int>();
            log += "--goldCards--\n";
            for (int i = 0; i < goldCards.Count; i++)
            {
                var card = goldCards[i];
                if( card.Val <= 0)
                {
                    continue;
                }

                var cardInfo = BaseCardInfoDB.GetInfo(new CardID(card.Val));
                log += "[" + i.ToString("00") + "]ID = " + string.Format("{0, 5}", card.Val) + " カード名 = " + cardInfo.Name + "\n";
                goldDeckCards.Add((int)card.Val);
            }
            m_CommandLog.AddPlayerLog( log );
            m_LogData.AddPlayer( playerId, userId, charaId, jokerCustomId,jokerLv, name, deckName, deckCards, goldDeckCards );
        }

        /// <summary>
        /// コマンドログ追加
        /// </summary>
        public void AddCommand(CommandDefine.ECommand command, int sendPlayer, int time, params int[] parameters)
        {
            string value    = "-- "+ command.ToString() + " " + m_CommandIndex + " --\n";
            value += "SendPlayer:" + sendPlayer + "\n";
            value += "Time:" + time + "\n";

            int count       = parameters.Length;
            var logParam    = new List<int>();
            for (int i = 0; i < count; i++)
            { 
                 value += parameters[i] + "\n";
                 logParam.Add(parameters[i]);
            }

            // A blank line separates entries in the readable log.
            value           += "\n";
            m_CommandLog.AddCommandLog( value );
            m_LogData.AddCommand( (int)command, m_CommandIndex++,sendPlayer,time, logParam );
        }

        /// <summary>
        /// Records the outcome in both logs; the replay data stores both enums as ints.
        /// </summary>
        public void SetResult(ResultType resultType, Result result)
        {
            string log      = "リザルト--------------------\n";
            log += "resultType = " + resultType + "\n";
            log += "result = " + result + "\n";

            m_CommandLog.AddResultLog( log );
            m_LogData.SetResult((int)resultType, (int)result );
        }
        #endregion

        #region ステートログ
        /// <summary>
        /// フェーズログ追加
        /// </summary>
        public void AddPhase(EGamePhase phase)
        {
            m_StateLog.AddPhase(phase);
        }

        /// <summary>
        /// ログ追加
        /// </summary>
        public void AddLog(string log)
        { 
            m_StateLog.AddLog(log);
        }
        #endregion

        #region GUI表示
        /// <summary>
        /// Unity calls this for each GUI event; while the flag is on, the connection box always
        /// shows and the centred box only when m_PublicLog has text.
        /// </summary>
        private void OnGUI()
        {
            if (DEBUG_COMMAND)
            {
                GUI.Box(m_ConnectionRect, GetConnectionState());

                if (m_PublicLog != string.Empty)
                {
                    GUI.Box(m_PublicRect, m_PublicLog);
                }
            }
        }

        /// <summary>
        /// Maps the reachability reported by the server's connection check to a label and appends
        /// its debug text; "error" remains if the value matches none of the three cases.
        /// </summary>
        private string GetConnectionState()
        {
            string text = "error";

            switch (BattleServer.Instance.ConnectionCheck.MyConnection)
            {
                case NetworkReachability.NotReachable:
                    text = "通信できていません";
                    break;

                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    text = "通信中";
                    break;

                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    text = "Wi-Fiかケーブルで通信中";
                    break;
            }

            text += "\n";
            text += BattleServer.Instance.ConnectionCheck.DebugText;
            return text;            
        }
        #endregion

        /// <summary>
        /// Prints the phase log and the command log to the console as two separate messages, then
        /// hands off to LogOutPut for the replay JSON.
        /// </summary>
        private void OnApplicationQuit()
        {
            if (DEBUG_COMMAND)
            {
                string log = "---------- battle log ----------\n";

                if (m_StateLog != null)
                {
                    log += m_StateLog.GetLog();
                }
                Debug.Log(log);

                log = "---------- command log ----------\n";
                log += m_CommandLog.GetLog();
                Debug.Log(log);

                LogOutPut();
            }
        }
       

        #region ログの出力
        /// <summary>
        /// Prints the replay JSON at most once per instance: the output flag is cleared afterwards,
        /// so later calls, including the one from OnApplicationQuit, do nothing. The flag is
        /// cleared even when the mode is not BATTLE, which means nothing is printed for other
        /// modes.
        /// </summary>
        public void LogOutPut()
        {
            if (DEBUG_COMMAND &&  m_OutputReplayLog)
            { 
                var battelMode = SingletonMonoBehaviour<GameDataManager>.Instance.BattleData.BattlePlayerMode;

                //ログの出力設定にしていて、普通の対戦モードならば
                if (battelMode == BattleData.eBattlePlayerMode.BATTLE)
                { 
                    Debug.Log(m_LogData.DataToJson());
                }
                m_OutputReplayLog = false;
            }
            
        }
        #endregion

        /// <summary>
        /// デバッグ用キー配置
        /// </summary>
        private void UpdateDebugKeyAssign()
        {
            //Escキー:シーンをBattleDebugRootに戻す(デバッグ時はリザルトに進まないように)
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                SceneManager.LoadScene("BattleDebugRoot");
            }

            //F3:デバッグコマンドの表示切替
            if (Input.GetKeyDown(KeyCode.F3))
            {
                // Flipping the static flag also changes what EnableDebug returns. The object is
                // searched for again on each press, because it may not have existed when Init ran.
                m_enableDebugModule = !m_enableDebugModule;
                m_debugCommand      = GameObject.Find("/Canvas/LayerMenu/DebugCommand(Clone)");
                if (m_debugCommand) {
                    m_debugCommand.SetActive( m_enableDebugModule );
                }
            }

            //左Shiftキー:デバッグターゲットを切り替える
            int debugTurn = (int)BattleContext.Instance.UserDataSelf.Param.turn;
            if (Input.GetKey(KeyCode.LeftShift))
            {
                debugTurn = (int)BattleContext.Instance.UserDataOpponent.Param.turn;
            }

            //3キー:TimeLock
            if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                var timer = UITurnEndChecker.Instance.RemainingCentiSecond;
                BattleServer.Instance.Sender.DebugTimerLock(debugTurn, timer);
            }

            //wキー:HandDraw
            if (Input.GetKeyDown(KeyCode.W))
            {
                var timer = UITurnEndChecker.Instance.RemainingCentiSecond;
                BattleServer.Instance.Sender.DebugHandDraw(debugTurn, 7, timer);
            }

            //eキー:HandClear
            if (Input.GetKeyDown(KeyCode.E))
            {
                var timer = UITurnEndChecker.Instance.RemainingCentiSecond;
                BattleServer.Instance.Sender.DebugHandClear(debugTurn, timer);
            }

            //rキー:AvailableCpMax
            if (Input.GetKeyDown(KeyCode.R))
            {
                var timer = UITurnEndChecker.Instance.RemainingCentiSecond;
                BattleServer.Instance.Sender.DebugCpMax(debugTurn, timer);
            }

            //bキー:Board All Clear
            if (Input.GetKeyDown(KeyCode.B))
            {
                var timer = UITurnEndChecker.Instance.RemainingCentiSecond;
                BattleServer.Instance.Sender.DebugUnitClear(debugTurn, timer);
            }

            //iキー:呪文セットゾーン全消去
            if (Input.GetKeyDown(KeyCode.I))
            {
                var timer = UITurnEndChecker.Instance.RemainingCentiSecond;
                BattleServer.Instance.Sender.DebugTriggerZoneClear(debugTurn, timer);
            }
        }

        #region ステートログクラス
        /// <summary>
        /// Holds a list of phases, each with its own messages, plus a cursor that GetViewText uses
        /// to step through the phases for display.
        /// </summary>
        class StateLog
        {
            /// <summary>
            /// Phase currently returned by GetViewText.
            /// </summary>
            int m_Index;
            List<PhaseValue> m_List = new List<PhaseValue>();

            public StateLog()
            {
                m_Index = 0;
            }

            public void AddPhase( EGamePhase phase)
            {
                m_List.Add( new PhaseValue( phase ) );
            }

            /// <summary>
            /// Messages always go to the most recent phase, so AddPhase must have been called at
            /// least once before this; with an empty list the index is -1.
            /// </summary>
            public void AddLog( string log )
            {
                m_List[m_List.Count - 1].AddLog( log );
            }

            /// <summary>
            /// Returns the current phase name and the message that phase's timed cursor yields.
            /// Once that phase's IsEnd is true, the cursor moves to the next phase, provided a
            /// later one exists, so the last phase stays on screen. A phase with no messages
            /// returns only its name and counts as finished at once.
            /// </summary>
            public string GetViewText()
            {
                if( m_List.Count == 0 )
                {
                    return string.Empty;
                }

                string text         = string.Empty;

                var phase           = m_List[m_Index].GetPhase();
                var log             = m_List[m_Index].GetLog();

                text = PhaseName[(int)phase] + "\n" + log;

                if( m_List[m_Index].IsEnd() )
                {
                    if( (m_List.Count - 1) > m_Index )
                    {
                        m_Index++;
                    }
                }
                return text;
            }

            /// <summary>
            /// Full dump used on quit: each phase name, then all its messages indented by two
            /// spaces, then a blank line; unlike GetViewText it moves no cursor.
            /// </summary>
            public string GetLog()
            {
                string text = string.Empty;

                int phaseMax = m_List.Count;
                for (int i = 0; i < phaseMax; i++ )
                {
                    var phase = m_List[i];
                    text += PhaseName[(int)phase.GetPhase()] + "\n";

                    var valueList = phase.GetList();
                    int logMax = valueList.Count;

                    for( int k = 0; k < logMax; k++ )
                    {
                        text += "  " + valueList[k] + "\n";
                    }
                    text += "\n";
                }

                return text;
            }

            /// <summary>
            /// One phase with its messages, plus its own message cursor and frame counter for the
            /// timed view.
            /// </summary>
            private class PhaseValue
            {
                EGamePhase m_Phase;
                List<string> m_Logs = new List<string>();
                int m_Index;
                int m_FrameCount;

                public PhaseValue(EGamePhase phase)
                {
                    m_Phase = phase;
                    m_Index = 0;
                    m_FrameCount = 0;
                }

                public void AddLog(string log) {
                    m_Logs.Add( log );
                }

                public EGamePhase GetPhase()
                {
                    return m_Phase;
                }

                public List<string> GetList()
                {
                    return m_Logs;
                }

                /// <summary>
                /// Returns the message at the cursor and counts the call. The cursor advances,
                /// after the read, once the counter has passed LogViewFrame and a later message
                /// exists. The first message is therefore returned on five calls (counts 0 to 4),
                /// each later one on four, and the last message on every call after that.
                /// </summary>
                public string GetLog()
                {
                    if(m_Logs.Count == 0 )
                    { 
                       return string.Empty;
                    }

                    var log = m_Logs[m_Index];

                    if( ( m_Logs.Count - 1 ) > m_Index )
                    {
                        if( m_FrameCount > LogViewFrame )
                        {
                            m_Index++;
                            m_FrameCount = 0;
                        }
                    }
                    m_FrameCount++;
                    return log;
                }

                /// <summary>
                /// True once the cursor is on the last message, and also for a phase with no
                /// messages, since -1 &lt;= 0.
                /// </summary>
                public bool IsEnd()
                {
                    return ( m_Logs.Count - 1 ) <= m_Index;
                }
            }
        }
        #endregion

        #region コマンドログクラス
        /// <summary>
        /// Keeps four text sections, each seeded with its heading in the constructor, and GetLog
        /// joins them in the fixed order init, players, commands, result.
        /// </summary>
        class CommandLog
        {
            private List<string> m_InitLog = new List<string>();
            private List<string> m_PlayerLog = new List<string>();
            private List<string> m_CommandLog = new List<string>();
            private List<string> m_ResultLog = new List<string>();

            public CommandLog()
            {
                m_InitLog.Add( "■初期化パラメータ----------------------------------------\n" );
                m_PlayerLog.Add( "■プレイヤー情報----------------------------------------\n" );
                m_CommandLog.Add( "■コマンド情報----------------------------------------\n" );
                m_ResultLog.Add( "■リザルト情報----------------------------------------\n" );
            }

            public void AddInitLog(string value)
            {
                m_InitLog.Add(value);
            }

            public void AddPlayerLog(string value)
            {
                m_PlayerLog.Add(value);
            }

            public void AddCommandLog(string value)
            {
                m_CommandLog.Add(value);
            }

            public void AddResultLog(string value)
            {
                m_ResultLog.Add(value);
            }

            public string GetLog()
            {
                string text = string.Empty;
                text += CreateLog( m_InitLog );
                text += CreateLog( m_PlayerLog );
                text += CreateLog( m_CommandLog );
                text += CreateLog( m_ResultLog );

                return text;
            }

            /// <summary>
            /// Concatenates a section and closes it with a dash rule. The rule's length is the
            /// heading's Shift_JIS byte count minus one for its newline, so full-width characters
            /// count as two dashes. logs[0] is always the heading, because the constructor adds it
            /// first.
            /// </summary>
            private string CreateLog( List<string> logs )
            {
                string text = string.Empty;

                int max = logs.Count;
                for( int i = 0; i < logs.Count; i++ )
                {
                    text += logs[i];
                }

                max = System.Text.Encoding.GetEncoding("Shift_JIS").GetByteCount(logs[0]) - 1;
                for( int i = 0; i < max; i++ )
                {
                    text += "-";
                }
                text += "\n\n";
                return text;
            }
        }
        #endregion
    }
}
