/*
 * Shows a tutorial text and locks input with the trigger-zone lock mode. When the event names a
 * card, it also tracks that card in the player's own trigger zone with the large card cursor.
 * Direction advances one state per Exec: setup, waiting on TutorialController.IsEnd, then
 * releasing the lock and returning true. Leave hides the cursor only if CursorClear is set.
 */
using Battle.Server;
using Alralin.Modules.StaticData.Types;
using UnityEngine;
using UnityEngine.UI;

namespace Battle
{
    public class TutorialEventEmphasisTriggerZoneLargeCard : BaseBattleAction
    {
        private enum EDirectionState
        {
            Start,
            Actis,
            End,
        }

        private EDirectionState m_DirectionState = EDirectionState.Start;
        private TutorialDefine.BaseEventInfo m_Event = null;

        public TutorialEventEmphasisTriggerZoneLargeCard(TutorialDefine.BaseEventInfo e)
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
                        SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockTriggerZone(true);
                        // A Param1 of -1 skips the cursor, leaving only the text and the lock. Any
                        // other value is used as a zero-based index into TriggerZone.Cards, so 0
                        // targets the first card there.
                        if (m_Event.Param1 != -1)
                        {
                            SingletonMonoBehaviour<TutorialController>.Instance.SetCursorTracking(TutorialResource.ERes.CardLarge, SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.TriggerZone.Cards[m_Event.Param1].gameObject, false);
                        }
                        // Set in both branches, so a missing cursor does not stop the wait on
                        // IsEnd.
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
                        // The same release call used after HandLockNormal and HandLockLarge in the
                        // other events, here balancing HandLockTriggerZone.
                        SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockRelease();
                        return true;
                    }
            }
            return false;
        }
    }
}
