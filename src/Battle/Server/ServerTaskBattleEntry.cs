/*
 * Starts the battle in three phases. Entry writes a debug command header (battle mode, current
 * BattleRandom seed, my player's turn, time 0, game id and an empty url) and then records both
 * players' info. Exec queues the battle-entry action, built from the progress info and both
 * players, and notifies the battle manager that the battle has started. Leave queues the
 * seed-creation task directly behind this one, so seeding follows entry.
 */
namespace Battle.Server
{
    /// <summary>
    /// 戦闘エントリー.
    /// </summary>
    public class ServerTaskBattleEntry : ServerTaskBase
    {
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public ServerTaskBattleEntry()
        {
        }

        /// <summary>
        /// 準備処理.
        /// </summary>
        protected override bool Entry()
        {
            string url = string.Empty;
            // When GameManager has no game id, the fixed text "gameID" is written into the debug
            // header instead, so the header always gets a non-null id.
            string gameId = Alralin.Modules.Managers.GameManager.Instance.GameId != null ?
                Alralin.Modules.Managers.GameManager.Instance.GameId : "gameID";
            Battle.Dbg.BattleDebug.Instance.SetCommandHeader(
                (int)General.GameDataManager.Instance.BattleMode
                , BattleRandom.Instance.Seed
                , (int)BattleServer.Instance.BattleInfo.MyPlayer.Turn
                , 0f
                , gameId
                , url);
            // Both players are recorded, my player first and then the opponent, so the debug log
            // holds the info of both sides.
            Battle.Dbg.BattleDebug.Instance.SetCommandPlayerInfo(BattleServer.Instance.BattleInfo.MyPlayer);
            Battle.Dbg.BattleDebug.Instance.SetCommandPlayerInfo(BattleServer.Instance.BattleInfo.OpponentPlayer);
            return (true);
        }

        /// <summary>
        /// アクション実行.
        /// </summary>
        protected override bool Exec()
        {
            ServerProgressInfo battleInfo = BattleServer.Instance.BattleInfo.ProgressInfo;
            ServerPlayerInfo myPlayer = BattleServer.Instance.BattleInfo.MyPlayer;
            ServerPlayerInfo opponentPlayer = BattleServer.Instance.BattleInfo.OpponentPlayer;

            Battle.Dbg.BattleDebug.Instance.AddLog("戦闘開始");
            BattleServer.Instance.ActionManagerServer.AddAction(new ActionInfoBattleEntry(battleInfo, myPlayer, opponentPlayer));
            BattleServer.Instance.BattleManager.OnBattleStart();
            return (true);
        }

        /// <summary>
        /// 終了処理.
        /// </summary>
        protected override bool Leave()
        {
            // The seed task goes behind this task, not at the end of the queue, so it follows
            // battle entry before anything queued earlier.
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind(this, new ServerTaskCreateSeed());
            return (true);
        }
    }
}
