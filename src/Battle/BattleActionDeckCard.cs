/*
 * Applies a deck-card event to up to two players. Entry locks input and the hand and resolves each
 * player whose info is present. Exec finishes on its first call, and Leave writes the server info
 * into those players and releases the hand lock. The Direction machine steps Start, EffectWait,
 * End one call at a time, with CallBackEffectEnd as its only way into End.
 */
using Battle.Server;
using UnityEngine;

namespace Battle
{
    public class BattleActionDeckCard : BaseBattleAction
    {
        private enum EDirectionState
        {
            Start,          // 開始
            EffectWait,     // エフェクト終了待ち
            End,            // 終了
        }

        private EDirectionState m_DirectionState;
        private ActionInfoDeckCard m_Info;

        private PlayerController m_Player1;
        private PlayerController m_Player2;

        public BattleActionDeckCard(ActionInfoDeckCard info)
        {
            m_Info = info;
        }

        protected override bool Entry()
        {
            OperationControllerBase.Instance.Lock();
            OperationControllerBase.Instance.HandLock(true);

            // 対象プレイヤーを抽出
            if (m_Info.PlayerInfo1 != null)
            {
                // Either info may be null; that player then stays null and Leave skips it.
                var isSelf = BattleContext.Instance.PlayerSelf.PlayerInfo.Index == m_Info.PlayerInfo1.Index;
                m_Player1 = BattleContext.Instance.GetPlayer(isSelf);
            }

            if (m_Info.PlayerInfo2 != null)
            {
                var isSelf = BattleContext.Instance.PlayerSelf.PlayerInfo.Index == m_Info.PlayerInfo2.Index;
                m_Player2 = BattleContext.Instance.GetPlayer(isSelf);
            }

            // An empty CardIndexes below forces Leave, overriding the Exec state that OnEntry set
            // before calling Entry, so Exec does not run.
            m_DirectionState = EDirectionState.Start;

            // 対象がいない ?
            if (m_Info.CardIndexes.Count == 0)
            {
                // 演出なく終了
                StateChange(ActionState.Leave);
            }

            return true;
        }

        protected override bool Exec()
        {
            return true;
        }

        protected override bool Leave()
        {
            // プレイヤー情報の更新
            if (m_Player1 != null)
            {
                m_Player1.ParameterUpdate(m_Info.PlayerInfo1);
            }

            if (m_Player2 != null)
            {
                m_Player2.ParameterUpdate(m_Info.PlayerInfo2);
            }

            OperationControllerBase.Instance.HandLockRelease();

            return true;
        }

        /// <summary>
        /// Returns true only from End; starting at Start it takes three calls, Start to EffectWait,
        /// EffectWait to End, then true.
        /// </summary>
        private bool Direction()
        {
            switch (m_DirectionState)
            {
                // 開始
                case EDirectionState.Start:
                    {
                        // 演出終了待ち
                        m_DirectionState = EDirectionState.EffectWait;
                    }
                    break;

                // 演出終了待ち
                case EDirectionState.EffectWait:
                    {
                        // 終了
                        CallBackEffectEnd();
                    }
                    break;

                // 終了
                case EDirectionState.End:
                    {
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
