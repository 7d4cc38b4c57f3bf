/*
 * Marks the start of a battle by one attacking unit, holding only the attacker's player index and
 * unit index. Call forwards it to BattleServer.Instance.Sender.ActionUnitBattleStart.
 */
namespace Battle.Server
{
    using System;

    [Serializable]
    public class ActionInfoUnitBattleStart : BaseActionInfo
    {
        public ActionInfoUnitBattleStart(int attackPlayer, int atkUnit)
        {
            m_AttackPlayerIndex = attackPlayer;
            m_AttackUnitIndex = atkUnit;
        }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionUnitBattleStart(this);
        }

        public int AttackPlayerIndex { get { return m_AttackPlayerIndex; } }
        public int AttackUnitIndex { get { return m_AttackUnitIndex; } }

        int m_AttackPlayerIndex;
        int m_AttackUnitIndex;
    }
}
