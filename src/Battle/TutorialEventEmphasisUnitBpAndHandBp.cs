/*
 * Shows a tutorial text, locks the hand in large mode and sets two tracking cursors at once:
 * BPUnit on a field unit chosen by Param1 and BPCard on a hand card chosen by Param2. It then
 * waits for TutorialController.IsEnd, releasing the lock and returning true one call after IsEnd
 * first turns true. Direction advances one state per Exec call. Leave hides the cursor when
 * CursorClear is set.
 */
using Battle.Server;
using Alralin.Modules.StaticData.Types;
using UnityEngine;
using UnityEngine.UI;

namespace Battle
{
    public class TutorialEventEmphasisUnitBpAndHandBp : BaseBattleAction
    {
        private enum EDirectionState
        {
            Start,
            Actis,
            End,
        }

        private EDirectionState m_DirectionState = EDirectionState.Start;
        private TutorialDefine.BaseEventInfo m_Event = null;

        public TutorialEventEmphasisUnitBpAndHandBp(TutorialDefine.BaseEventInfo e)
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
                        // The two indexes are zero-based and independent: Param1 = 0 and Param2 =
                        // 2 point at the first field unit and the third hand card.
                        SingletonMonoBehaviour<TutorialController>.Instance.SetCursorTracking(TutorialResource.ERes.BPUnit, SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Field.Units[m_Event.Param1].UI.gameObject, false);
                        // Issued in the same call as the unit cursor, with a different resource
                        // and a hand card as the target.
                        SingletonMonoBehaviour<TutorialController>.Instance.SetCursorTracking(TutorialResource.ERes.BPCard, SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Hands.Hands[m_Event.Param2].gameObject, false);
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
                        // Undoes the HandLockLarge from Start before completion is reported.
                        SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockRelease();
                        return true;
                    }
            }
            return false;
        }
    }
}
