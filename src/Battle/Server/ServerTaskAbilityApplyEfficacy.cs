/*
 * Server task that applies an ability's effect when it runs. The constructor copies the given unit
 * and card lists into lists the task owns, so items the caller adds or removes later do not reach
 * the task. A null list throws from AddRange. Exec registers this task as the ability manager's
 * current task and then calls ApplyEfficacy with the stored values. Entry and Leave only return
 * true.
 */
using System.Collections.Generic;
using Battle.Server.Ability;

namespace Battle.Server
{
    /// <summary>
    /// アビリティの効果を適用する.
    /// </summary>
    public class ServerTaskAbilityApplyEfficacy : ServerTaskBase
    {
        private AbilityInfo m_Ability;

        private bool m_IsSecond;
        private BattleServerAbilityManager.AblInfo m_AbilityInfo;
        private List<ServerUnitInfo> m_UnitList = new List<ServerUnitInfo>();
        private List<ServerCardInfo> m_CardList = new List<ServerCardInfo>();

        public ServerTaskAbilityApplyEfficacy( AbilityInfo ability, bool isSecond, List<ServerUnitInfo> unitList, List<ServerCardInfo> cardList, BattleServerAbilityManager.AblInfo abilityInfo )
        {
            m_Ability = ability;
            m_IsSecond = isSecond;
            m_UnitList.AddRange( unitList );
            m_CardList.AddRange( cardList );
            m_AbilityInfo = abilityInfo;
        }

        protected override bool Entry()
        {
            return true;
        }

        protected override bool Exec()
        {
            BattleServer.Instance.AbilityManager.SetCurrentTask( this );
            BattleServer.Instance.AbilityManager.ApplyEfficacy( m_Ability, m_IsSecond, m_UnitList, m_CardList, m_AbilityInfo, true );
            return true;
        }

        protected override bool Leave()
        {
            return true;
        }
    }
}
