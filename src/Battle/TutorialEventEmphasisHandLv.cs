/*
 * Shows a tutorial text and points a tracking cursor at one card in the player's own hand while
 * the hand is locked, until the tutorial controller reports the step finished. Each Exec call
 * moves Direction forward by at most one state, so a run takes at least three calls: setup,
 * waiting on IsEnd, then releasing the lock and completing.
 */
using Battle.Server;
using Alralin.Modules.StaticData.Types;
using UnityEngine;
using UnityEngine.UI;

namespace Battle
{
    public class TutorialEventEmphasisHandLv : BaseBattleAction
    {
        private enum EDirectionState
        {
            Start,
            Actis,
            End,
        }

        /// <summary>
        /// Set to Start only here, so an instance plays its sequence once and nothing in this class
        /// resets it.
        /// </summary>
        private EDirectionState m_DirectionState = EDirectionState.Start;
        private TutorialDefine.BaseEventInfo m_Event = null;

        public TutorialEventEmphasisHandLv(TutorialDefine.BaseEventInfo e)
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
            // Without CursorClear the cursor is left as it is when this event finishes.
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
                        // This setup runs once, on the first Direction call. Param1 is a
                        // zero-based position in the player's hand, so 0 targets the first card.
                        SingletonMonoBehaviour<TutorialController>.Instance.SetActis(m_Event.Text, m_Event.PrevTextClear);
                        SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockLarge(true);
                        SingletonMonoBehaviour<TutorialController>.Instance.SetCursorTracking(TutorialResource.ERes.LvCard, SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Hands.Hands[m_Event.Param1].gameObject, false);
                        m_DirectionState = EDirectionState.Actis;
                    }
                    break;
                case EDirectionState.Actis:
                    {
                        // Polled once per call. The state switches here, but completion is only
                        // returned on the next call, from End.
                        if (SingletonMonoBehaviour<TutorialController>.Instance.IsEnd()) m_DirectionState = EDirectionState.End;
                    }
                    break;
                case EDirectionState.End:
                    {
                        SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockRelease();
                        return true;
                    }
            }
            return false;
        }
    }
}
