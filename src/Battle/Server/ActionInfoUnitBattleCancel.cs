/*
 * Records a cancelled unit battle: the attacker's player index, the attacking and blocking unit
 * indexes, new player infos for both sides and an IsTouchUnit flag. Call forwards it to
 * BattleServer.Instance.Sender.ActionUnitBattleCancel. Unlike ActionInfoUnitBattle, it holds no
 * per-unit state.
 */
namespace Battle.Server
{
    using System;

    [Serializable]
    public class ActionInfoUnitBattleCancel : BaseActionInfo
    {
        public ActionInfoUnitBattleCancel(int attackPlayer, int atkUnit, int blkUnit, ServerPlayerInfo atkPlayer, ServerPlayerInfo defPlayer, bool isTouchUnit = false)
        {
            m_AttackPlayerIndex = attackPlayer;
            m_AttackUnitIndex = atkUnit;
            m_BlockUnitIndex = blkUnit;
            m_AtkPlayerInfo = new ServerPlayerInfo(atkPlayer);
            m_BlockPlayerInfo = new ServerPlayerInfo(defPlayer);
            // isTouchUnit is false when the caller passes only the first five arguments.
            m_IsTouchUnit = isTouchUnit;
        }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionUnitBattleCancel(this);
        }

        public int AttackPlayerIndex { get { return m_AttackPlayerIndex; } }
        public int AttackUnitIndex { get { return m_AttackUnitIndex; } }
        public int BlockUnitIndex { get { return m_BlockUnitIndex; } }
        public ServerPlayerInfo AtkPlayer { get { return m_AtkPlayerInfo; } }
        public ServerPlayerInfo BlockPlayerInfo { get { return m_BlockPlayerInfo; } }
        public bool IsTouchUnit { get { return m_IsTouchUnit; } }

        int m_AttackPlayerIndex;
        int m_AttackUnitIndex;
        int m_BlockUnitIndex;
        ServerPlayerInfo m_AtkPlayerInfo;
        ServerPlayerInfo m_BlockPlayerInfo;
        bool m_IsTouchUnit;
    }
}
