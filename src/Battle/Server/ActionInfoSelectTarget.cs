/*
 * Describes a unit target selection for a player, with select counts, and is dispatched through
 * BattleServer.Instance.Sender.ActionSelectTarget by Call. The two constructors fill different
 * fields and share only the player index and the counts.
 */
namespace Battle.Server
{
    using System;
    using System.Collections.Generic;
    

    [Serializable]
    public class ActionInfoSelectTarget : BaseActionInfo
    {
        /// <summary>
        /// Marked Obsolete, so any call site gets a compiler warning. With this constructor
        /// UnitList stays the empty list from its field initializer.
        /// </summary>
        [Obsolete("使用しないでください.")]
        public ActionInfoSelectTarget(int playerIndex, int selectNum, int selectMax, int abilityId, int unitIndex, int cardId)
        {
            m_PlayerIndex = playerIndex;
            m_SelectNum = selectNum;
            m_SelectMax = selectMax;
            m_AbilityId = abilityId;
            m_UnitIndex = unitIndex;
            m_CardId = cardId;
        }

        public ActionInfoSelectTarget(int playerIndex, int selectNum, int selectMax, List<ServerUnitInfo> unitList)
        {
            m_PlayerIndex = playerIndex;
            m_SelectNum = selectNum;
            m_SelectMax = selectMax;
            // unitList must not be null; each candidate becomes a new ServerUnitInfo built from
            // its entry, in the same order.
            for (int i = 0; i < unitList.Count; i++)
                m_UnitList.Add(new ServerUnitInfo(unitList[i]));
        }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionSelectTarget(this);
        }

        public int PlayerIndex { get { return m_PlayerIndex; } }
        public int SelectNum { get { return m_SelectNum; } }
        public int SelectMax { get { return m_SelectMax; } }
        public List<ServerUnitInfo> UnitList { get { return m_UnitList; } }

        /// <summary>
        /// These getters return values set only by the Obsolete constructor. They read 0 for
        /// actions built with the unit list.
        /// </summary>
        [Obsolete("使用しないでください.")]
        public int UnitIndex { get { return m_UnitIndex; } }
        [Obsolete("使用しないでください.")]
        public int AbilityId { get { return m_AbilityId; } }
        [Obsolete("使用しないでください.")]
        public int CardId { get { return m_CardId; } }

        int m_PlayerIndex;
        int m_SelectNum;
        int m_SelectMax;
        [Obsolete("使用しないでください.")]
        int m_UnitIndex;
        [Obsolete("使用しないでください.")]
        int m_AbilityId;
        [Obsolete("使用しないでください.")]
        int m_CardId;

        List<ServerUnitInfo> m_UnitList = new List<ServerUnitInfo>();
    }
}
