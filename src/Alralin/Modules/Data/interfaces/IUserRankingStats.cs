/*
 * Read-only ranking snapshot: Ap, its rank percentage and position, current and highest RankId,
 * and Rp.
 */
namespace Alralin.Modules.Data.interfaces
{
    public interface IUserRankingStats
    {
        int Ap { get; }
        float ApRankPercentage { get; }
        int ApRankPos { get; }
        int RankId { get; }
        int HighestRankId { get; }
        int Rp { get; }
    }
}
