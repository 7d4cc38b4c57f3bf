/*
 * Applies the server snapshot carried in the action info when play moves into the main battle,
 * then gives control back to the player. Entry pushes both players' parameters and the progress
 * into the shared BattleContext; Exec unlocks operation and the cemetery button and redraws the
 * auto-attack button.
 */
using Battle.Server;

namespace Battle
{
    /// <summary>
    /// トランジション処理
    /// </summary>
    public class BattleActionToBattleMain : BaseBattleAction
    {
        private ActionInfoToBattleMain m_Info;

        public BattleActionToBattleMain(ActionInfoToBattleMain info)
        {
            m_Info = info;
        }

        protected override bool Entry()
        {
            SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.ParameterUpdate(m_Info.PlayerInfo);
            SingletonMonoBehaviour<BattleContext>.Instance.PlayerOpponent.ParameterUpdate(m_Info.OpponentPlayerInfo);
            SingletonMonoBehaviour<BattleContext>.Instance.SetProgress(m_Info.ProgressInfo);

            return true;
        }

        protected override bool Exec()
        {
            // UIなどを有効する
            SingletonMonoBehaviour<OperationControllerBase>.Instance.UnLock();
            SingletonMonoBehaviour<OperationControllerBase>.Instance.CemeteryButtonUnLock();
            // The auto-attack button is redrawn after the unlock so its view reflects the player
            // state just applied in Entry.
            AutoAttackButton button = BattleObjects.Get<AutoAttackButton>(EObject.AutoAttack);
            button.ViewUpdate();

            return true;
        }

        protected override bool Leave()
        {
            return true;
        }
    }

}
