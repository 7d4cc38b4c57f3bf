/*
 * Read-only stats: a score, battle grades, GoldFrames counts per rarity, and IAgentStats keyed by
 * integer.
 */
using System.Collections.Generic;

namespace Alralin.Modules.Data.interfaces
{
    public interface IStats
    {
        int Score { get; }
        IBattleGrade BattleGrades { get; }
        Dictionary<Data.Enums.CardRpRarity, int> GoldFrames { get; }
        Dictionary<int, IAgentStats> AgentStats { get; }
    }
}
