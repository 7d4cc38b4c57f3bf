/*
 * Carries player and opponent state as new ServerPlayerInfo objects built from the arguments,
 * without the progress info that ActionInfoTurnStart holds. Call forwards it to
 * BattleServer.Instance.Sender.ActionTurnStartUpdate.
 */
namespace Battle.Server
{
    using System;

    [Serializable]
    public class ActionInfoTurnStartUpdate : BaseActionInfo
    {
        public ActionInfoTurnStartUpdate(ServerPlayerInfo player, ServerPlayerInfo opponent)
        {
            m_PlayerInfo = new ServerPlayerInfo(player);
            m_OpponentPlayerInfo = new ServerPlayerInfo(opponent);
        }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionTurnStartUpdate(this);
        }

        public ServerPlayerInfo PlayerInfo { get { return m_PlayerInfo; } }
        public ServerPlayerInfo OpponentPlayerInfo { get { return m_OpponentPlayerInfo; } }

        ServerPlayerInfo m_PlayerInfo;
        ServerPlayerInfo m_OpponentPlayerInfo;
    }
}
