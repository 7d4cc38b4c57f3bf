/*
 * Plays the removal of the listed cards from one player's trigger zone, then refreshes that
 * player's cemetery from the server data. Entry locks operation and resolves the acting player.
 * Exec steps a small state machine: it starts the break effect, idles until the effect's callback
 * moves it to End, then realigns the zone and releases the hand lock. Leave applies the cemetery
 * info last, after the cards have left the zone.
 */
using Battle.Server;

namespace Battle
{
    /// <summary>
    /// トリガーゾーンからのカード除去
    /// </summary>
    public class BattleActionTriggerZoneBreak : BaseBattleAction
    {
        /// <summary>
        /// Start moves to EffectWait as soon as the break is started, and EffectWait changes to End
        /// only when CallBackEnd runs.
        /// </summary>
        private enum EDirectionState
        {
            Start = 0,
            EffectWait,
            End,
        }

        private EDirectionState m_DirectionState;

        private ActionInfoTriggerZoneBreak m_Info;
        private PlayerController m_Player;

        public BattleActionTriggerZoneBreak(ActionInfoTriggerZoneBreak info)
        {
            m_Info     = info;
        }

        protected override bool Entry()
        {
            SingletonMonoBehaviour<OperationControllerBase>.Instance.Lock();
            bool isSelf = SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.PlayerInfo.Index == m_Info.PlayerIndex;
            m_Player = SingletonMonoBehaviour<BattleContext>.Instance.GetPlayer(isSelf);

            m_DirectionState = EDirectionState.Start;

            // With no card indexes there is nothing to remove, so the action asks for the Leave
            // state directly instead of starting the break direction.
            if(m_Info.CardIndexes.Count == 0)
            {
                StateChange(ActionState.Leave);
            }

            return true;
        }

        protected override bool Exec()
        {        
            return Direction();
        }

        protected override bool Leave()
        {
            m_Player.Cemetery.ParameterUpdate(m_Info.PlayerInfo.CemeteryInfo);
            return true;
        }

        private bool Direction()
        {
            switch (m_DirectionState)
            {
                case EDirectionState.Start:
                    // 排除
                    if (SingletonMonoBehaviour<BattleContext>.Instance.IsSelfTurn())
                    {
                        // The hand is locked only on the local player's turn, but End releases it
                        // in either case.
                        SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLock(true);
                    }

                    m_Player.BreakTriggerCards(m_Info.CardIndexes, CallBackEnd);

                    m_DirectionState = EDirectionState.EffectWait;
                    break;
                case EDirectionState.EffectWait:
                    break;
                case EDirectionState.End:
                //カードリストの整列
                    m_Player.TriggerZone.AlignCards();
                    SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockRelease();
                    return true;
            }
            // Returning false in Start and EffectWait keeps Exec running until the End state has
            // aligned the zone.
            return false;
        }
        private void CallBackEnd()
        {
            m_DirectionState = EDirectionState.End;
        }
    }
}
