/*
 * Queues outgoing action objects and sends at most one per Update. A command created with the
 * direction lock stays at the head after its Call until OnDirectionEnd has cleared both players'
 * locks, and it blocks every command behind it until then. An unlocked command is removed as soon
 * as it is sent. Errors join the same queue unlocked, and the interrupt methods insert next to a
 * queued action found with ==.
 */
using System.Collections.Generic;

namespace Battle.Server
{
    public class BattleServerActionManager
    {
        /// <summary>
        /// Only the head is ever sent or moved to DirectionLock, so every entry after index 0 is
        /// still in Wait.
        /// </summary>
        private List<ActionCommand> m_ActionList = new List<ActionCommand>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BattleServerActionManager()
        {

        }

        /// <summary>
        /// 更新
        /// </summary>
        public void Update()
        {
            if (m_ActionList.Count > 0)
            {
                SendAction();
            }
        }

        /// <summary>
        /// アクション情報追加
        /// </summary>
        public void AddAction(BaseActionInfo act, bool isDirectionLock = false)
        {
            // Appends at the tail. With isDirectionLock true, the queue stops at this entry until
            // both players report that their direction has ended.
            m_ActionList.Add(new ActionCommand(act, isDirectionLock));
        }

        /// <summary>
        /// エラー通知追加
        /// </summary>
        public void AddError(ActionInfoError.EErrorType type, ServerTaskBase task)
        {
            AddError(type, task.ToString());
        }
        public void AddError(ActionInfoError.EErrorType type, string taskName)
        {
            m_ActionList.Add(new ActionCommand(new ActionInfoError(type, taskName), false));
        }

        /// <summary>
        /// アクションに割り込ませて、アクションを挿入。
        /// </summary>
        public void AddActionInterruptFront(BaseActionInfo baseAct, BaseActionInfo addAct, bool isDirectionLock = false)
        {
            // With no base action, or one no longer in the queue, the new action is simply
            // appended.
            if (baseAct == null)
            {
                UnityEngine.Debug.Log("baseAct is null");
                AddAction(addAct, isDirectionLock);
                return;
            }

            int baseIndex = -1;
            for (int i = 0; i < m_ActionList.Count; i++)
            {
                if (m_ActionList[i].Info == baseAct)
                {
                    baseIndex = i;
                    break;
                }
            }

            if (baseIndex == -1)
            {
                UnityEngine.Debug.Log("baseAct not found for TaskList");
                AddAction(addAct, isDirectionLock);
                return;
            }

            // The new action goes directly before the base. The exception is a base that is the
            // head and already sent (DirectionLock); then the new action goes right after it, so
            // the locked head stays first and keeps receiving OnDirectionEnd. For example, from [A
            // locked, B], inserting X in front of A gives [A, X, B], but with A still in Wait it
            // gives [X, A, B].
            int insertIndex = (baseIndex == 0 && m_ActionList[0].State != ActionCommand.SendState.Wait) ? 1 : baseIndex;
            m_ActionList.Insert(insertIndex, new ActionCommand(addAct, isDirectionLock));
        }

        public void AddActionInterruptBehind(BaseActionInfo baseAct, BaseActionInfo addAct, bool isDirectionLock = false)
        {
            if (baseAct == null)
            {
                UnityEngine.Debug.Log("baseAct is null");
                AddAction(addAct, isDirectionLock);
                return;
            }

            int baseIndex = -1;
            for (int i = 0; i < m_ActionList.Count; i++)
            {
                if (m_ActionList[i].Info == baseAct)
                {
                    baseIndex = i;
                    break;
                }
            }

            if (baseIndex == -1)
            {
                UnityEngine.Debug.Log("baseAct not found for TaskList");
                AddAction(addAct, isDirectionLock);
                return;
            }

            // Inserts right after the base, or appends when the base is the last entry; for
            // example, [A, B] with base A becomes [A, X, B].
            if (baseIndex < m_ActionList.Count - 1)
            {
                m_ActionList.Insert(baseIndex + 1, new ActionCommand(addAct, isDirectionLock));
            }
            else
            {
                AddAction(addAct, isDirectionLock);
            }
        }

        /// <summary>
        /// 先頭のアクションを取得
        /// </summary>
        private ActionCommand GetTopAction()
        {
            // Returns null on an empty queue, which OnDirectionEnd uses to detect a signal that
            // arrives with nothing queued.
            if (m_ActionList.Count == 0)
            {
                return null;
            }

            return m_ActionList[0];
        }

        /// <summary>
        /// 先頭のアクションを削除
        /// </summary>
        private void RemoveAction()
        {
            if (m_ActionList.Count == 0)
            {
                return;
            }
            m_ActionList.RemoveAt(0);
        }

        /// <summary>
        /// アクション送信
        /// </summary>
        private void SendAction()
        {
            if (m_ActionList.Count == 0)
            {
                return;
            }

            ActionCommand command = GetTopAction();
            // A waiting head is called exactly once. It is then dropped unless locked; a locked
            // head is kept as DirectionLock so it is never called again. For example, an unlocked
            // queue [A, B] sends A on one Update and B on the next.
            if (command.State == ActionCommand.SendState.Wait)
            {
                command.Info.Call();

                if (!command.IsLock())
                {
                    RemoveAction();
                }
                else
                {
                    command.State = ActionCommand.SendState.DirectionLock;
                }
            }
            else if (command.State == ActionCommand.SendState.DirectionLock)
            {
                // A locked head is checked on every Update and removed once both locks are clear,
                // and the next entry is sent on the following Update.
                if (!command.IsLock())
                {
                    RemoveAction();
                }
            }
        }

        /// <summary>
        /// クライアント側での演出が終了した際の受信
        /// </summary>
        public void OnDirectionEnd(int sendPlayer)
        {
            ActionCommand command = GetTopAction();
            if (command == null)
            {
                UnityEngine.Debug.Log("コマンド待ちしてない。おかしい");
                return;
            }

            // An index other than 0 or 1 is only logged. Processing continues, and if the index
            // differs from MyPlayer.Index it clears the second lock.
            if (sendPlayer != 0 && sendPlayer != 1)
            {
                UnityEngine.Debug.Log("不正な番号のプレイヤー:" + sendPlayer);
            }

            // The local player's report clears FirstDirectionLock, and any other index clears
            // SecondDirectionLock. This acts on the head whatever its state, and a repeated report
            // from the same player leaves the other lock set.
            if(sendPlayer == BattleServer.Instance.BattleInfo.MyPlayer.Index)
            {
                command.FirstDirectionLock = false;
            }
            else
            {
                command.SecondDirectionLock = false;
            }
        }

        /// <summary>
        /// アクション送信リストにためているコマンド
        /// </summary>
        private class ActionCommand
        {
            /// <summary>送信状態</summary>
            public SendState State = SendState.Wait;

            /// <summary>アクション情報</summary>
            public BaseActionInfo Info { get; private set; }

            /// <summary>演出ロック</summary>
            public bool FirstDirectionLock {get; set;}

            /// <summary>演出ロック</summary>
            public bool SecondDirectionLock { get; set; }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public ActionCommand(BaseActionInfo info, bool isDirectionLock)
            {
                // Both locks start with the same value, so a locked command is released only after
                // one report from each player.
                Info = info;
                FirstDirectionLock = isDirectionLock;
                SecondDirectionLock = isDirectionLock;
            }

            /// <summary>
            /// 演出がロックされているか
            /// </summary>
            public bool IsLock()
            {
                return (FirstDirectionLock || SecondDirectionLock);
            }

            /// <summary>
            /// 送信状態を管理するenum
            /// </summary>
            public enum SendState
            {
                /// <summary>送信待ち</summary>
                Wait,

                /// <summary>演出ロック中</summary>
                DirectionLock,
            }
        }
    }

}
