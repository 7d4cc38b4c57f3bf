/*
 * Records which unit blocks a given attacking unit, storing the attacking player index and the
 * attack and block unit indexes with no player state. Call forwards it to
 * BattleServer.Instance.Sender.ActionUnitBlock.
 */
namespace Battle.Server
{
    using System;

    [Serializable]
    public class ActionInfoUnitBlock : BaseActionInfo
    {
        public ActionInfoUnitBlock(int attackPlayer, int attackUnit, int blockUnit)
        {
            m_AttackPlayerIndex = attackPlayer;
            m_AttackUnitIndex = attackUnit;
            m_BlockUnitIndex = blockUnit;
        }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionUnitBlock(this);
        }

        public int AttackPlayerIndex { get { return m_AttackPlayerIndex; } }
        public int AttackUnitIndex { get { return m_AttackUnitIndex; } }
        public int BlockUnitIndex { get { return m_BlockUnitIndex; } }

        int m_AttackPlayerIndex;
        int m_AttackUnitIndex;
        int m_BlockUnitIndex;
    }
}
