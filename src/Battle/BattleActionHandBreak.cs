/*
 * Plays the hand-break presentation for one player, then applies the server's hand and cemetery
 * state. Entry locks input and the hand and resolves the player. Exec advances Direction, which
 * aligns the hand, starts HandBreak with a completion callback, waits for that callback, then
 * releases the hand lock; Leave copies the hand and cemetery info.
 */
using Battle.Server;
using UnityEngine;
using UnityEngine.Events;

namespace Battle
{
    // ======================
    //   手札破壊
    // ======================
    public class BattleActionHandBreak : BaseBattleAction
    {
        private enum EDirectionState
        {
            Start,
            EffectWait,
            End
        }

        private EDirectionState m_DirectionState;
        private ActionInfoHandBreak m_Info;
        private PlayerController m_Player;

        public BattleActionHandBreak(ActionInfoHandBreak info)
        {
            m_Info = info;
        }

        protected override bool Entry()
        {
            OperationControllerBase.Instance.Lock();
            OperationControllerBase.Instance.HandLock(true);


            var isSelf = BattleContext.Instance.PlayerSelf.PlayerInfo.Index == m_Info.PlayerIndex;
            m_Player = BattleContext.Instance.GetPlayer(isSelf);

            m_DirectionState = EDirectionState.Start;

            // 対象がいない ?
            if(m_Info.BreakCardHandIndexes.Count == 0)
            {
                // 演出なく終了
                OperationControllerBase.Instance.HandLockRelease();
                // With nothing to break, the hand lock is released just above because Direction's
                // End step will not run; forcing Leave overrides the Exec state set by OnEntry.
                StateChange(ActionState.Leave);
            }

            return true;
        }

        protected override bool Exec()
        {
            // 演出進行
            if (Direction() == true)
            {
                return true;
            }

            return false;
        }

        protected override bool Leave()
        {
            // Runs after the presentation or directly when nothing broke, so the hand and cemetery
            // end in the server state either way.
            m_Player.Hands.ParameterUpdate(m_Info.PlayerInfo.HandInfo);
            m_Player.Cemetery.ParameterUpdate(m_Info.PlayerInfo.CemeteryInfo);
            return true;
        }

        private bool Direction()
        {
            switch (m_DirectionState)
            {
                // 開始
                case EDirectionState.Start:
                {
                    // 演出終了待ち
                    m_DirectionState = EDirectionState.EffectWait;

                    // 手札表示を整頓
                    m_Player.Hands.AlignCards();

                    // 吹き出し表示
                    m_Player.HandBreak(m_Info.BreakCardHandIndexes, CallBackEffectEnd);
                }
                    break;

                // 演出終了待ち
                case EDirectionState.EffectWait:
                {
                    
                }
                    // Nothing happens while waiting; CallBackEffectEnd, passed to HandBreak, moves
                    // the state to End on a later frame.
                    break;

                // 終了
                case EDirectionState.End:
                {
                    // 行動ロック解除
                    OperationControllerBase.Instance.HandLockRelease();
                    return true;
                }
            }

            return false;
        }

        // 吹き出し終了通知
        private void CallBackEffectEnd()
        {
            m_DirectionState = EDirectionState.End;
        }
    }
}
