/*
 * Refreshes both players' parameters from the server's turn-start update in Entry; Exec and Leave
 * have nothing more to do and complete at once. No progress, lock or UI state is touched, only the
 * two players' parameter sets.
 */
using Battle.Server;

namespace Battle
{
    public class BattleActionTurnStartUpdate : BaseBattleAction
    {
        private ActionInfoTurnStartUpdate m_Info;

        public BattleActionTurnStartUpdate(ActionInfoTurnStartUpdate info)
        {
            m_Info = info;
        }

        protected override bool Entry()
        {
            // プレイヤーの情報更新
            SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.ParameterUpdate(m_Info.PlayerInfo);
            SingletonMonoBehaviour<BattleContext>.Instance.PlayerOpponent.ParameterUpdate(m_Info.OpponentPlayerInfo);

            return true;
        }
        protected override bool Exec()
        {
            return true;
        }
        protected override bool Leave()
        {
            return true;
        }
    }
}
