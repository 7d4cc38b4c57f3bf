/*
 * Shows a tutorial text, locks the hand in large mode and points a tracking cursor at the first
 * joker card in the player's hand, then waits for the tutorial controller to finish the step.
 * Direction advances one state per Exec: setup, polling IsEnd, then releasing the hand lock and
 * reporting completion. Leave hides the cursor when the event's CursorClear flag is set.
 */
using Battle.Server;
using Alralin.Modules.StaticData.Types;
using UnityEngine;
using UnityEngine.UI;

namespace Battle
{
    public class TutorialEventEmphasisJokerCard : BaseBattleAction
    {
        private enum EDirectionState
        {
            Start,
            Actis,
            End,
        }

        private EDirectionState m_DirectionState = EDirectionState.Start;
        private TutorialDefine.BaseEventInfo m_Event = null;

        public TutorialEventEmphasisJokerCard(TutorialDefine.BaseEventInfo e)
        {
            m_Event = e;
        }

        protected override bool Entry()
        {
            return true;
        }

        protected override bool Exec()
        {
            //ゲーム終了時は強制的に完了
            if (BattleServer.Instance.BattleInfo.ProgressInfo.GameState == EGamePhase.End) return true;

            //演出
            return Direction();
        }

        protected override bool Leave()
        {
            if (m_Event.CursorClear)
            {
                SingletonMonoBehaviour<TutorialController>.Instance.HideCursor();
            }
            return true;
        }

        private bool Direction()
        {
            switch (m_DirectionState)
            {
                case EDirectionState.Start:
                    {
                        SingletonMonoBehaviour<TutorialController>.Instance.SetActis(m_Event.Text, m_Event.PrevTextClear);
                        SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockLarge(true);
                        // Scans the hand front to back. With a hand of [normal, joker, joker], the
                        // cursor goes to index 1 and the break skips the second joker.
                        for (int i = 0; i < SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Hands.Hands.Count; i++)
                        {
                            if (SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Hands.Hands[i].CardInfo.BaseCardInfo.Category == CardCategory.Joker)
                            {
                                SingletonMonoBehaviour<TutorialController>.Instance.SetCursorTracking(TutorialResource.ERes.CardLarge, SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Hands.Hands[i].gameObject, false);
                                break;
                            }
                        }
                        // Reached whether or not a joker was found. With no joker, the step shows
                        // text only and still waits on IsEnd.
                        m_DirectionState = EDirectionState.Actis;
                    }
                    break;
                case EDirectionState.Actis:
                    {
                        if (SingletonMonoBehaviour<TutorialController>.Instance.IsEnd()) m_DirectionState = EDirectionState.End;
                    }
                    break;
                case EDirectionState.End:
                    {
                        // Undoes the HandLockLarge from Start before the step reports done.
                        SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockRelease();
                        return true;
                    }
            }
            return false;
        }
    }
}
