/*
 * Base of every queued battle action: a four-state lifecycle Entry, Exec, Leave, End that
 * BattleActionManager advances each frame through OnEntry, OnExec and OnLeave. Subclasses supply
 * the three hooks, and only Exec's return value is used: true moves the action to Leave.
 */
namespace Battle
{
    public abstract class BaseBattleAction
    {
        public enum ActionState
        {
            Entry,          // 開始
            Exec,           // 実行中
            Leave,          // 実行終了
            End,            // 削除待ち
        }

        private ActionState m_State;
        protected int m_PlayerId;

        // 継承先でオーバーライドして使う。
        protected abstract bool Entry();
        protected abstract bool Exec();
        protected abstract bool Leave();

        public BaseBattleAction()
        {
            StateChange(ActionState.Entry);
        }

        public ActionState State { get { return m_State; } }

        public void OnEntry()
        {
            // The state moves to Exec before Entry runs, so a subclass's Entry can override it,
            // e.g. with StateChange(Leave) to skip Exec.
            StateChange(ActionState.Exec);
            Entry();
        }

        public void OnExec()
        {
            if (Exec())
            {
                StateChange(ActionState.Leave);
            }
        }

        public void OnLeave()
        {
            // End is set before Leave runs, so the manager removes the action in the same Update
            // right after Leave.
            StateChange(ActionState.End);
            Leave();
        }

        public void StateChange(ActionState state)
        {
            m_State = state;
        }
    }
}
