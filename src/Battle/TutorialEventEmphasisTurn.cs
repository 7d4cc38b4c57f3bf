/*
 * Shows a tutorial text and a fixed cursor on one of two turn icons chosen by Param1, then waits
 * for the tutorial controller to end the step. No hand lock is taken, so End just returns true.
 * Direction advances one state per Exec: Start once, Actis polling IsEnd, then End on the call
 * after IsEnd first returns true. Leave hides the cursor when CursorClear is set.
 */
using Battle.Server;
using Alralin.Modules.StaticData.Types;
using UnityEngine;
using UnityEngine.UI;

namespace Battle
{
    public class TutorialEventEmphasisTurn : BaseBattleAction
    {
        private enum EDirectionState
        {
            Start,
            Actis,
            End,
        }

        private EDirectionState m_DirectionState = EDirectionState.Start;
        private TutorialDefine.BaseEventInfo m_Event = null;

        public TutorialEventEmphasisTurn(TutorialDefine.BaseEventInfo e)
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
                        // Only 0 picks TurnIconSelf; every other value, e.g. 1 or -1, picks
                        // TurnIconOpponent.
                        TutorialResource.ERes line = m_Event.Param1 == 0 ? TutorialResource.ERes.TurnIconSelf : TutorialResource.ERes.TurnIconOpponent;
                        // Placed by resource, so no scene object lookup is needed and Param1 is
                        // never used as an index.
                        SingletonMonoBehaviour<TutorialController>.Instance.SetCursor(line);

                        m_DirectionState = EDirectionState.Actis;
                    }
                    break;
                case EDirectionState.Actis:
                    {
                        // Polled each call. Even if IsEnd is already true here, the step still
                        // needs one more call to complete.
                        if (SingletonMonoBehaviour<TutorialController>.Instance.IsEnd()) m_DirectionState = EDirectionState.End;
                    }
                    break;
                case EDirectionState.End:
                    {
                        // Nothing to release, as Start locked nothing.
                        return true;
                    }
            }
            return false;
        }
    }
}
