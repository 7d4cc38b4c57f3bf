/*
 * Shows tutorial text with a fixed cursor resource, locks the hand in normal mode and waits for
 * the tutorial controller to report the step done before unlocking. Direction moves through Start,
 * Actis and End one step per Exec, so completion comes no earlier than the third call. Leave hides
 * the cursor only when the event asks for it.
 */
using Battle.Server;
using Alralin.Modules.StaticData.Types;
using UnityEngine;
using UnityEngine.UI;

namespace Battle
{
    public class TutorialEventEmphasisHandWindowSmall : BaseBattleAction
    {
        private enum EDirectionState
        {
            Start,
            Actis,
            End,
        }

        private EDirectionState m_DirectionState = EDirectionState.Start;
        private TutorialDefine.BaseEventInfo m_Event = null;

        public TutorialEventEmphasisHandWindowSmall(TutorialDefine.BaseEventInfo e)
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
                        // The cursor is placed by resource alone, with no scene object to follow,
                        // unlike the tracking variants.
                        SingletonMonoBehaviour<TutorialController>.Instance.SetCursor(TutorialResource.ERes.HandSmall);
                        m_DirectionState = EDirectionState.Actis;
                    }
                    break;
                case EDirectionState.Actis:
                    {
                        // IsEnd is checked on every call while waiting. One call after it turns
                        // true, End releases the lock and returns true.
                        if (SingletonMonoBehaviour<TutorialController>.Instance.IsEnd()) m_DirectionState = EDirectionState.End;
                    }
                    break;
                case EDirectionState.End:
                    {
                        // Pairs with HandLockNormal in Start, and is reached only by running
                        // through End.
                        SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockRelease();
                        return true;
                    }
            }
            return false;
        }
    }
}
