/*
 * Moves the battle into the main phase. Entry sets the Battle_Main state, resets ability timing to
 * the Dummy value and empties both players' trash boxes. Exec then queues three follow-up tasks
 * behind itself: a field ability update, unit death handling for the inherited m_PlayerId, and the
 * main-phase action task. The progress info is read from the BattleServer singleton at entry and
 * kept in a field for the rest of the task.
 */
namespace Battle.Server{
/// <summary>
/// バトルメイン確認タスク
/// - 進行状況情報をバトルメインに更新
/// </summary>
public class ServerTaskToBattleMainCheck : ServerTaskBase
{
    //-------------------
    // private field
    //-------------------
    private ServerProgressInfo m_Progress = null;

    //-------------------
    // property
    //-------------------

    //-------------------
    // public method
    //-------------------
    /// <summary>コンストラクタ</summary>
    public ServerTaskToBattleMainCheck () : base(){}

    //-------------------
    // private method
    //-------------------

    //-------------------
    // protected method
    //-------------------
    /// <summary>開始処理</summary>
    protected override bool Entry()
    {
        // 参照先情報の取得
        m_Progress = BattleServer.Instance.BattleInfo.ProgressInfo;
        // 進行状況更新
        m_Progress.SetGameState(EGamePhase.Battle_Main);
        // タイミング情報初期化
        BattleServer.Instance.AbilityManager.InitAbilityTiming(Ability.Ability_Timing.Dummy); //実行しているカードがProgressInfoの情報をもっていないので、ここでセットすることにした
        // Both trash boxes are emptied each time this task enters, the first player's before the
        // second's, not only the turn player's.
        BattleServer.Instance.BattleInfo.FirstPlayerInfo.TrashBoxInfo.Clear();
        BattleServer.Instance.BattleInfo.SecondPlayerInfo.TrashBoxInfo.Clear();
        
        return true;
    }

    /// <summary>実行処理</summary>
    protected override bool Exec()
    {
        ServerTaskBase task = null;
        // lastTask starts at this task and then moves to each task just added, so each insertion
        // lands behind the previous one and the three tasks keep the order written here.
        ServerTaskBase lastTask = this;

        // フィールドのカード(イベントカード、スキルカード、ユニットカードの一部)能力更新
        task = new ServerTaskFieldAbilityUpdate();
        BattleServer.Instance.TaskManager.AddTaskInterruptBehind(lastTask, task);
        lastTask = task;

        // ユニット死亡処理
        task = new ServerTaskUnitDeath(m_PlayerId);
        BattleServer.Instance.TaskManager.AddTaskInterruptBehind(lastTask, task);
        lastTask = task;

        // バトルメイン行動タスク追加
        task = new ServerTaskToBattleMainAction();
        BattleServer.Instance.TaskManager.AddTaskInterruptBehind(lastTask, task);
        lastTask = task;

        return true;
    }

    /// <summary>終了処理</summary>
    protected override bool Leave()
    {
        return true;
    }

    //-------------------
    // public method
    //-------------------

    //-------------------
    // private method
    //-------------------
}
}
