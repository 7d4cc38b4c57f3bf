/*
 * Advances the turn display when the turn passes between players. Entry locks operation and stores
 * the server's progress in BattleContext. Exec reads that progress back, updates the round
 * counter, background color and turn-end checker color, resets the turn timer, sends the end-phase
 * task into turn setup and shrinks the hand window, all in one call.
 */
using Battle.Server;

namespace Battle
{
    /// <summary>
    /// ターン切り替え
    /// </summary>
    public class BattleActionTurnChange : BaseBattleAction
    {
        private ActionInfoTurnChange m_Info;
        private RoundUI m_Round;
        private static readonly string ObjPath_RoundCount = "Round_Count";
        private BattleTurnEndPhaseTask m_EndTask;

        public BattleActionTurnChange(ActionInfoTurnChange info)
        {
            m_Info = info;
            // The round counter is the child named Round_Count under the turn-end checker object,
            // so that hierarchy must exist when the action is constructed.
            m_Round = BattleObjects.Get<UnityEngine.Transform>(EObject.TurnEndChecker).FindChild(ObjPath_RoundCount).GetComponent<RoundUI>();
            // The end-phase task is looked up once here, so it must already be in the scene.
            m_EndTask = UnityEngine.Object.FindObjectOfType<BattleTurnEndPhaseTask>();
        }

        protected override bool Entry()
        {
            SingletonMonoBehaviour<OperationControllerBase>.Instance.Lock();
            SingletonMonoBehaviour<BattleContext>.Instance.SetProgress(m_Info.Progress);

            return true;
        }

        protected override bool Exec()
        {
            var progress = SingletonMonoBehaviour<BattleContext>.Instance.Progress;
            m_Round.SetRound(progress.Round);
            BattleObjects.Get<BackGroundController>(EObject.BackGround).SetColor(progress.Turn);
            SingletonMonoBehaviour<UITurnEndChecker>.Instance.SetBaseColor(SingletonMonoBehaviour<BattleContext>.Instance.Progress.Turn);
            SingletonMonoBehaviour<UITurnEndChecker>.Instance.OnTimerReset();
            m_EndTask.ToTurnSetup();

            SelfHandWindowSwitchController windowController = BattleObjects.Get<SelfHandWindowSwitchController>(EObject.SelfHandWindowSwitchController);
            windowController.LargeToNormal();

            return true;
        }

        protected override bool Leave()
        {
            return true;
        }
    }

}
