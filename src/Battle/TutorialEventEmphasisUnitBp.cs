/*
 * Shows a tutorial text, locks the hand in normal mode and draws the BPUnit cursor tracking one of
 * the player's own field units, chosen by Param1, until the tutorial controller reports the step
 * finished. Direction advances one state per Exec call: setup once, polling IsEnd, then releasing
 * the hand lock and returning true. Leave hides the cursor only if the event's CursorClear flag is
 * set.
 */
using Battle.Server;
using Alralin.Modules.StaticData.Types;
using UnityEngine;
using UnityEngine.UI;

namespace Battle
{
    public class TutorialEventEmphasisUnitBp : BaseBattleAction
    {
        private enum EDirectionState
        {
            Start,
            Actis,
            End,
        }

        private EDirectionState m_DirectionState = EDirectionState.Start;
        private TutorialDefine.BaseEventInfo m_Event = null;

        public TutorialEventEmphasisUnitBp(TutorialDefine.BaseEventInfo e)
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
                        SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockNormal(true);
                        // Param1 indexes the player's field units from zero, and the BPUnit
                        // resource follows that unit's UI object.
                        SingletonMonoBehaviour<TutorialController>.Instance.SetCursorTracking(TutorialResource.ERes.BPUnit, SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Field.Units[m_Event.Param1].UI.gameObject, false);
                        m_DirectionState = EDirectionState.Actis;
                    }
                    break;
                case EDirectionState.Actis:
                    {
                        // While IsEnd is false, each call returns false and the hand stays locked.
                        if (SingletonMonoBehaviour<TutorialController>.Instance.IsEnd()) m_DirectionState = EDirectionState.End;
                    }
                    break;
                case EDirectionState.End:
                    {
                        // Releases the lock one call after IsEnd turned true.
                        SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockRelease();
                        return true;
                    }
            }
            return false;
        }
    }
}
