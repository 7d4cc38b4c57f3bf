/*
 * Replaces both players' state in one action. The constructor builds new ServerPlayerInfo objects
 * from the self and opponent arguments, and Call passes the action to
 * BattleServer.Instance.Sender.ActionPlayerUpdate.
 */
namespace Battle.Server
{
    using System;

    /// <summary>
    /// プレイヤーの情報そのものを書き換えるアクションインフォ
    /// </summary>
    [System.Serializable]
    public class ActionInfoPlayerUpdate : BaseActionInfo
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="self">自分情報</param>
        /// <param name="opponnet">対戦相手情報</param>
        public ActionInfoPlayerUpdate(ServerPlayerInfo self, ServerPlayerInfo opponnet)
        {
            // Either argument may be null. Null is stored as is, so SelfPlayer or OpponentPlayer
            // can return null and every reader must check before using them.
            m_SelfPlayer = (self != null) ? new ServerPlayerInfo(self) : null;
            m_OpponentPlayer = (opponnet != null) ? new ServerPlayerInfo(opponnet) : null;
        }

        /// <summary>
        /// アクションを実行する
        /// </summary>
        public override void Call()
        {
            BattleServer.Instance.Sender.ActionPlayerUpdate(this);
        }

        /// <summary>
        /// 自分情報
        /// </summary>
        public ServerPlayerInfo SelfPlayer { get { return m_SelfPlayer; } }

        /// <summary>
        /// 対戦相手情報
        /// </summary>
        public ServerPlayerInfo OpponentPlayer { get { return m_OpponentPlayer; } }

        private ServerPlayerInfo m_SelfPlayer = null;
        private ServerPlayerInfo m_OpponentPlayer = null;
    }
}
