/*
 * Moves the flow from the end of a battle back to the main phase. Exec queues
 * ServerTaskToBattleMain, and right behind it the UnitBattleEndAfter event check, so the event
 * check runs after the phase change.
 */
namespace Battle.Server
{
    public class ServerTaskUnitBattleEndToResult : ServerTaskBase
    {
        public ServerTaskUnitBattleEndToResult()
        {
        }
        protected override bool Entry()
        {
            return true;
        }
        protected override bool Exec()
        {
            SingletonMonoBehaviour<Battle.Dbg.BattleDebug>.Instance.AddLog("バトル終了遷移");
            ServerTaskBase newTask = new ServerTaskToBattleMain();
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind(this, newTask);
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind(newTask, new ServerTaskEventCheck(EventDefine.Timing.UnitBattleEndAfter));
            return true;
        }

        protected override bool Leave()
        {
            return true;
        }
    }
}
