/*
 * Describes library cards excluded for both players in one action: a count per side plus optional
 * player info for each side. Call sends the action through
 * BattleServer.Instance.Sender.LibraryExclusion.
 */
namespace Battle.Server
{
    using System;

    [System.Serializable]
    public class ActionInfoLibraryExclusion : BaseActionInfo
    {
        public ActionInfoLibraryExclusion(int selfCount, int opponentCount, ServerPlayerInfo selfPlayerInfo, ServerPlayerInfo oppoPlayerInfo)
        {
            // 一度に処理するのは大量に処理しないためint型で受取．
            m_SelfCount = selfCount;
            m_OpponentCount = opponentCount;
            // int型を受け取っていたが，ライブラリ総数がオーバー(int最大値超え)するため，ptayerInfoで受け取りクライアント側でカウントできるよう修正．
            m_SelfPlayerInfo = ( selfPlayerInfo != null ) ? new ServerPlayerInfo(selfPlayerInfo) : null;
            m_OpponentPlayerInfo = ( oppoPlayerInfo != null ) ? new ServerPlayerInfo(oppoPlayerInfo) : null;
        }

        public override void Call()
        {
            BattleServer.Instance.Sender.LibraryExclusion( this );
        }

        public int SelfCount { get { return m_SelfCount; } }
        public int OpponentCount { get { return m_OpponentCount; } }
        public ServerPlayerInfo SelfPlayerInfo { get { return m_SelfPlayerInfo; } }
        public ServerPlayerInfo OpponentPlayerInfo { get { return m_OpponentPlayerInfo; } }

        int m_SelfCount;
        int m_OpponentCount;
        ServerPlayerInfo m_SelfPlayerInfo;
        ServerPlayerInfo m_OpponentPlayerInfo;
    }
}
