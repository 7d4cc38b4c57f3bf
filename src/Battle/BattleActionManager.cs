/*
 * Runs battle actions one at a time from a list, head first. Each Update takes the head and
 * advances it through Entry, Exec, Leave and End in turn, so an action whose hooks all finish at
 * once runs and is removed in a single frame. One whose Exec returns false stays at the head for
 * later frames.
 */
using System.Collections.Generic;

namespace Battle
{
    public class BattleActionManager : SingletonMonoBehaviour<BattleActionManager>
    {
        private BaseBattleAction m_Current;
        private List<BaseBattleAction> m_List = new List<BaseBattleAction>();

        private bool m_IsLock; // trueの場合はロックしてAddActionしても登録しない。ゲーム終了時などに使います。

        public BattleActionManager() { }
        public int ListCount { get { return m_List.Count; } }
        public bool IsAction { get {return (m_Current != null);} }

        protected override void Init()
        {
            m_IsLock = false;
        }

        private void Update()
        {
            // Re-read every frame, so an action put in front by AddActionTop takes over on the
            // next Update, and the interrupted one resumes with its saved state once the newcomer
            // is removed.
            m_Current = TopAction();

            if(m_Current != null)
            {
                if( m_Current.State == BaseBattleAction.ActionState.Entry )
                {
                    m_Current.OnEntry();
                }

                if( m_Current.State == BaseBattleAction.ActionState.Exec )
                {
                    m_Current.OnExec();
                }

                if(m_Current.State == BaseBattleAction.ActionState.Leave)
                {
                    m_Current.OnLeave();
                }

                if(m_Current.State == BaseBattleAction.ActionState.End)
                {
                    RemoveTopAction();
                }
            }
        }

        public void AddAction(BaseBattleAction task)
        {
            if (m_IsLock) { return; }

            m_List.Add(task);
        }

        public void AddActionTop(BaseBattleAction task)
        {
            if (m_IsLock) { return; }

            // Goes ahead of the running action, which pauses until this one is removed.
            m_List.Insert(0,task);
        }

        public BaseBattleAction TopAction()
        {
            if (0 < m_List.Count)
            {
                return m_List[0];
            }
            else
            {
                return null;
            }
        }

        private void RemoveTopAction()
        {
            if (0 < m_List.Count)
            {
                m_List.RemoveAt(0);
            }
        }

        public void Clear()
        {
            m_List.Clear();
        }

        /// <summary>
        /// Called by the error action; Init resets the flag, and no method here clears it
        /// otherwise.
        /// </summary>
        public void Lock()
        {
            m_IsLock = true;
        }
    }
}
