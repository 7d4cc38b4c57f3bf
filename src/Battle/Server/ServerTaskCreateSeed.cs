/*
 * Picks the battle's first random seed, primes the shared BattleRandom, and then chains the
 * mulligan tasks. Exec is a small state machine that Entry resets to CreateSeed. The first Exec
 * call chooses a seed and stores it in OtherInfo, and the next call seeds BattleRandom from that
 * stored value and advances one shuffle stream 100 times. Exec returns true only once the state
 * reaches End, so seeding takes two calls. Leave queues a mulligan task for my player and then one
 * for the opponent. When MageNetwork is off, Leave also reports the opponent's mulligan, either at
 * once or by replaying the recorded mulligan commands.
 */
using System;

namespace Battle.Server
{
    /// <summary>
    /// 乱数シードの作成.
    /// </summary>
    public class ServerTaskCreateSeed : ServerTaskBase
    {
        /// <summary>
        /// 処理状態.
        /// </summary>
        private EState m_EState;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public ServerTaskCreateSeed()
        {
        }

        /// <summary>
        /// 準備処理.
        /// </summary>
        protected override bool Entry()
        {
            // Resetting here makes every run of the task start from seed selection, whatever state
            // a previous run left behind.
            m_EState = EState.CreateSeed;
            return (true);
        }

        /// <summary>
        /// アクション実行.
        /// </summary>
        protected override bool Exec()
        {
            switch (m_EState)
            {
                case EState.CreateSeed:
                    int seed = 0;
                    // In replay mode the seed comes from the game id stored in the replay's init
                    // parameters, not from the current GameManager id.
                    if( General.GameDataManager.Instance.BattleData.BattlePlayerMode == General.BattleData.eBattlePlayerMode.REPLAY )
                    {
                        seed = Alralin.Modules.Game.GameHelpers.GameIdToSeed(General.GameDataManager.Instance.BattleData.ReplayData.InitParam.GameId);
                    }
                    else if (Alralin.Modules.Managers.GameManager.Instance.GameId != null)
                    {
                        seed = Alralin.Modules.Game.GameHelpers.GameIdToSeed(Alralin.Modules.Managers.GameManager.Instance.GameId);
                    }
                    else
                    {
                        // A generated seed is used only when the battle is not a replay and
                        // GameManager has no game id.
                        seed = Alralin.Modules.Game.GameHelpers.GenerateRandomSeed();
                    }
                    // The seed is stored before BattleRandom is touched; the InitSeed step reads
                    // it back from OtherInfo.
                    BattleServer.Instance.BattleInfo.OtherInfo.SetFirstSeed(seed);
                    Battle.Dbg.BattleDebug.Instance.AddLog("シード決定:" + seed);
                    // Moving to InitSeed and breaking makes this call return false, so
                    // BattleRandom is seeded on the following Exec call.
                    m_EState = EState.InitSeed;
                    break;
                case EState.InitSeed:
                    BattleRandom.Instance.SetSeed(BattleServer.Instance.BattleInfo.OtherInfo.FirstSeed);
                    // This is true when my player's index equals the second player's index, that
                    // is, when this side moves second.
                    bool isSecond = BattleServer.Instance.BattleInfo.MyPlayer.Index
                        == BattleServer.Instance.BattleInfo.SecondPlayerInfo.Index;
                    // Exactly one stream is advanced 100 times: SelfShuffleNext when this side
                    // moves second, OpponentShuffleNext otherwise.
                    for(int i = 0; i < 100; ++i)
                    {
                        if(isSecond)
                            BattleRandom.Instance.SelfShuffleNext();
                        else
                            BattleRandom.Instance.OpponentShuffleNext();
                    }
                    m_EState = EState.End;
                    break;
                default:
                    break;
            }

            // This returns false after the CreateSeed step and true after the InitSeed step. The
            // default branch leaves the state unchanged.
            return m_EState == EState.End;
        }

        /// <summary>
        /// 終了処理.
        /// </summary>
        protected override bool Leave()
        {
            // Reassigning task to each new task chains the inserts: this task, then my player's
            // mulligan, then the opponent's mulligan.
            ServerTaskBase task = this;
            ServerTaskBase next = new ServerTaskMulligan(BattleServer.Instance.BattleInfo.MyPlayer.Index, ServerTaskMulligan.ECallState.First);
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind(task, next);
            task = next;
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind(task, new ServerTaskMulligan(BattleServer.Instance.BattleInfo.OpponentPlayer.Index, ServerTaskMulligan.ECallState.First));
            // The opponent's mulligan is reported here only when MageNetwork is off; otherwise
            // nothing beyond the two mulligan tasks is done.
            if( Alralin.Modules.Managers.GameManager.Instance.MageNetwork == false )
            {
                if( General.GameDataManager.Instance.BattleData.BattlePlayerMode != General.BattleData.eBattlePlayerMode.REPLAY )
                {
                    // Outside replay, the opponent's mulligan is reported at once with time 0 and
                    // a false flag.
                    BattleServer.Instance.Listener.OnServerMulligan(BattleServer.Instance.BattleInfo.OpponentPlayer.Index, 0, false );
                }
                else
                {
                    // Replay mode assumes the operation controller singleton is an
                    // OperationControllerReplay; the cast throws if it is another type.
                    OperationControllerReplay replay = (OperationControllerReplay)SingletonMonoBehaviour<OperationControllerBase>.Instance;
                    bool LastMulliganExec = false;
                    // The loop drains the opponent's Mulligan-timing commands and stops at the
                    // first null. If no command with a first parameter other than 1 was seen,
                    // DisConnectionCommand is called.
                    while( true )
                    {
                        var command = replay.GetCommnad(Battle.Replay.CommandData.Timing.Mulligan, BattleServer.Instance.BattleInfo.OpponentPlayer.Index);
                        if( command == null )
                        {
                            if( LastMulliganExec == false )
                            {
                                replay.DisConnectionCommand();
                            }
                            break;
                        }
                        else
                        {
                            // A command whose first parameter is 1 is passed on with the flag
                            // true; any other value is passed with the flag false and marks
                            // LastMulliganExec.
                            if( command.Parameters[0] == 1 )
                            {
                                BattleServer.Instance.Listener.OnServerMulligan(BattleServer.Instance.BattleInfo.OpponentPlayer.Index, command.Time, true );
                            }
                            else
                            {
                                if( command.Time == 0 )
                                {
                                    LastMulliganExec = true;
                                    BattleServer.Instance.Listener.OnServerMulligan(BattleServer.Instance.BattleInfo.OpponentPlayer.Index, command.Time, false );
                                }
                                else
                                {
                                    LastMulliganExec = true;
                                    BattleServer.Instance.Listener.OnServerMulligan(BattleServer.Instance.BattleInfo.OpponentPlayer.Index, command.Time, false );
                                }
                            }
                        }
                    }
                }
            }
            
            return (true);
        }

        /// <summary>
        /// 処理状態.
        /// </summary>
        private enum EState
        {
            /// <summary>
            /// Exec runs CreateSeed, then InitSeed, then End; End is the only state that makes Exec
            /// return true.
            /// </summary>
            CreateSeed,
            InitSeed,

            End
        }
    }
}
