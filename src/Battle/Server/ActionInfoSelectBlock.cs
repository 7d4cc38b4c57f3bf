/*
 * Carries a block choice against one attacking unit: the blocking player, the attack unit index,
 * the indexes of units allowed to block, and whether blocking is forced. Call forwards it to
 * BattleServer.Instance.Sender.ActionSelectBlock.
 */
namespace Battle.Server
{
    using System;
    using System.Collections.Generic;

    [System.Serializable]
    public class ActionInfoSelectBlock : BaseActionInfo
    {//ブロック対象選択処理のリモート呼び出し
        public ActionInfoSelectBlock(int blockPlayer, int attackUnit, List<int> blockList, bool isForceBlock = false)
        {
            m_BlockPlayerIndex = blockPlayer;
            m_AttackUnitIndex = attackUnit;
            // AddRange copies the int values, so later edits to blockList do not reach this
            // action. A null blockList throws ArgumentNullException, and an empty one lists no
            // unit as able to block.
            m_CanBlockUnitList.AddRange(blockList);
            // isForceBlock is false when the caller passes only three arguments.
            m_IsForceBlock = isForceBlock;
        }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionSelectBlock(this);
        }

        public int BlockPlayerIndex { get { return m_BlockPlayerIndex; } }
        public int AttackUnitIndex { get { return m_AttackUnitIndex; } }
        public List<int> CanBlockUnitList { get { return m_CanBlockUnitList; } }
        public bool IsForceBlock { get { return m_IsForceBlock; } }

        int m_BlockPlayerIndex;
        int m_AttackUnitIndex;
        bool m_IsForceBlock;//ブロック指定されているかどうか
        List<int> m_CanBlockUnitList = new List<int>();//ブロックが選択できるユニットのインデックスリスト
    }
}
