/*
 * Reports a battle between an attacking and a blocking unit. It holds the player and unit indexes,
 * the attacker and blocker unit info passed as after-battle state, and new player infos for the
 * attacker and defender. Call forwards it to BattleServer.Instance.Sender.ActionUnitBattle.
 */
namespace Battle.Server
{
    using System;

    [Serializable]
    public class ActionInfoUnitBattle : BaseActionInfo
    {
        public ActionInfoUnitBattle(int attackPlayer, int atkUnit, int blkUnit, ServerUnitInfo afterAtkUnitInfo, ServerUnitInfo afterBlkUnitInfo, ServerPlayerInfo atkPlayer, ServerPlayerInfo defPlayer)
        {
            m_AttackPlayerIndex = attackPlayer;
            m_AttackUnitIndex = atkUnit;
            m_BlockUnitIndex = blkUnit;
            // Either unit info may be null and is kept as null, so AfterAttackUnit and
            // AfterBlockUnit can return null. The two player infos are each built as new objects.
            m_AfterAttackUnit = ( afterAtkUnitInfo != null )? new ServerUnitInfo(afterAtkUnitInfo):null;
            m_AfterBlockUnit = ( afterBlkUnitInfo != null ) ? new ServerUnitInfo(afterBlkUnitInfo) : null;
            m_AtkPlayerInfo = new ServerPlayerInfo(atkPlayer);
            m_BlockPlayerInfo = new ServerPlayerInfo(defPlayer);
        }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionUnitBattle(this);
        }

        public int AttackPlayerIndex { get { return m_AttackPlayerIndex; } }
        public int AttackUnitIndex { get { return m_AttackUnitIndex; } }
        public int BlockUnitIndex { get { return m_BlockUnitIndex; } }
        public ServerUnitInfo AfterAttackUnit { get { return m_AfterAttackUnit; } }
        public ServerUnitInfo AfterBlockUnit { get { return m_AfterBlockUnit; } }
        public ServerPlayerInfo AtkPlayer { get { return m_AtkPlayerInfo; } }
        public ServerPlayerInfo BlockPlayerInfo { get { return m_BlockPlayerInfo; } }

        int m_AttackPlayerIndex;
        int m_AttackUnitIndex;
        int m_BlockUnitIndex;
        ServerUnitInfo m_AfterAttackUnit;
        ServerUnitInfo m_AfterBlockUnit;
        ServerPlayerInfo m_AtkPlayerInfo;
        ServerPlayerInfo m_BlockPlayerInfo;
    }
}
