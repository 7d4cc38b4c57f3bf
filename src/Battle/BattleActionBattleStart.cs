/*
 * Closes the mulligan phase and starts the battle. Entry locks input and ends the mulligan task
 * found when the action was built, Exec applies both players' server state in one call, and Leave
 * destroys the start mask object.
 */
using Battle.Server;
using UnityEngine;

namespace Battle
{
    // バトル開始前のアクション
    public class BattleActionBattleStart : BaseBattleAction
    {
        private ActionInfoBattleStart m_Info;

        private BattleMulliganPhaseTask m_MulliganTask;

        public BattleActionBattleStart(ActionInfoBattleStart info)
        {
            m_Info = info;

            // The lookup runs at construction, so the mulligan task must already be in the scene
            // when this action is created.
            m_MulliganTask = Object.FindObjectOfType<BattleMulliganPhaseTask>();
        }

        protected override bool Entry()
        {
            OperationControllerBase.Instance.Lock();

            m_MulliganTask.EndPhase();

            return true;
        }

        protected override bool Exec()
        {
            // プレイヤー情報の反映
            BattleContext.Instance.PlayerSelf.ParameterUpdate(m_Info.SelfPlayerInfo);
            BattleContext.Instance.PlayerOpponent.ParameterUpdate(m_Info.OpponentPlayerInfo);
            return true;
        }

        protected override bool Leave()
        {
            // マスク表示を消す
            Object.Destroy(BattleObjects.Get(EObject.StartMask));
            return true;
        }
    }
}
