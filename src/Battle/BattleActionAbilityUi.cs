/*
 * Plays the on-screen presentation of an ability activation sent by the server. Entry locks input
 * and finds the acting player by comparing its index with the local player's. Exec then drives a
 * three-step machine: Init builds the matching IAbilityUI, Direction ticks it each frame until
 * IsEnd reports true, and End releases the hand lock and finishes the action.
 */
using Battle.Server;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData.Types;
using UnityEngine;
using System;

namespace Battle
{
    public class BattleActionAbilityUi : BaseBattleAction
    {
        private enum EDirectionState
        {
            Init,
            Direction,
            End
        }

        private EDirectionState m_DirectionState;
        private ActionInfoAbilityUi m_Info;
        private IAbilityUI m_AbilityUI;

        private PlayerController m_Player;

        public BattleActionAbilityUi(ActionInfoAbilityUi info)
        {
            m_Info = info;
        }

        protected override bool Entry()
        {
            OperationControllerBase.Instance.Lock();

            var isSelf = BattleContext.Instance.PlayerSelf.PlayerInfo.Index == m_Info.PlayerIndex;
            m_Player = BattleContext.Instance.GetPlayer(isSelf);

            m_DirectionState = EDirectionState.Init;

            return true;
        }

        protected override bool Exec()
        {
            return Direction();
        }

        protected override bool Leave()
        {
            return true;
        }

        /// <summary>
        /// Returns true only from End. Init builds the UI in the same Update as Entry and returns
        /// false, so the first UI tick comes on the next frame.
        /// </summary>
        private bool Direction()
        {
            switch (m_DirectionState)
            {
                case EDirectionState.Init:
                {
                    var abilityInfo = AbilityManager.Instance.GetAbilityById(m_Info.AbilityId);

                    // The source is chosen by which index is set: a unit index other than -1 wins,
                    // then a card index in the trigger zone, and with both at -1 the joker UI is
                    // used. A unit or card that can't be found jumps straight to End, so no UI is
                    // built and the action still finishes.
                    if (m_Info.UnitIndex != -1)
                    {
                        var unitRef = m_Player.GetUnitFromIndex(m_Info.UnitIndex);
                        if(unitRef == null)
                        {
                            m_DirectionState = EDirectionState.End;
                            break;
                        }

                        m_AbilityUI = new AbilityUIUnit(unitRef, abilityInfo);
                    }
                    else if (m_Info.CardIndex != -1)
                    {
                        var triggerCardRef = m_Player.TriggerZone.GetFromCardIndex(m_Info.CardIndex);
                        if(triggerCardRef == null)
                        {
                            m_DirectionState = EDirectionState.End;
                            break;
                        }

                        var cardInfo = triggerCardRef.CardInfo;
                        // Intercept cards get the intercept presentation and every other
                        // trigger-zone card gets the trigger one; both receive the server's action
                        // count.
                        if (cardInfo.BaseCardInfo.Category == CardCategory.Intercept)
                        {
                            m_AbilityUI = new AbilityUIIntercept(m_Player, cardInfo, abilityInfo, m_Info.ActionCount);
                        }
                        else
                        {
                            m_AbilityUI = new AbilityUITrigger(m_Player, cardInfo, abilityInfo, m_Info.ActionCount);
                        }
                    }
                    else
                    {
                        // 英雄の場合
                        m_AbilityUI = new AbilityUIJoker(m_Player, abilityInfo);
                    }

                    m_DirectionState = EDirectionState.Direction;
                    break;
                }

                case EDirectionState.Direction:
                {
                    m_AbilityUI.Update();

                    // 演出終了
                    if (m_AbilityUI.IsEnd())
                    {
                        m_DirectionState = EDirectionState.End;
                    }

                    break;
                }

                case EDirectionState.End:
                {
                    OperationControllerBase.Instance.HandLockRelease();
                    return true;
                }
            }
            
            return false;
        }
    }
}
