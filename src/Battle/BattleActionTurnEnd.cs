/*
 * Ends the current turn. Entry locks operation and the cemetery button, stores the progress, hides
 * the turn-end button and notifies the main-phase task. Exec completes only once no Actis window
 * is playing.
 */
using Battle.Server;
namespace Battle
{
    /// <summary>
    /// ターン終了
    /// </summary>
    public class BattleActionTurnEnd : BaseBattleAction
    {
        private ActionInfoTurnEnd m_Info;
        private BattleMainPhaseTask m_MainTask;

        public BattleActionTurnEnd(ActionInfoTurnEnd info)
        {
            m_Info = info;
            // The main-phase task is found once at construction, so it must exist in the scene
            // before this action is created.
            m_MainTask = UnityEngine.Object.FindObjectOfType<BattleMainPhaseTask>();
        }

        protected override bool Entry()
        {
            SingletonMonoBehaviour<OperationControllerBase>.Instance.Lock();
            SingletonMonoBehaviour<OperationControllerBase>.Instance.CemeteryButtonLock();

            SingletonMonoBehaviour<BattleContext>.Instance.SetProgress(m_Info.ProgressInfo);
            SingletonMonoBehaviour<UITurnEndChecker>.Instance.SetButtonActive(false);
            m_MainTask.OnTurnEnd();
            return true;
        }

        protected override bool Exec()
        {
            //Actisが存在するなら待機
            if (SingletonMonoBehaviour<ActisWindowController>.Instance.IsPlay()) return false;
            return true;
        }

        protected override bool Leave()
        {
            return true;
        }
    }
}
