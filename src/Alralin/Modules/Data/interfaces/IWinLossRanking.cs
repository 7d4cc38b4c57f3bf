/*
 * One row of a win ranking: user id, name, avatar, Ap, Win count, Percentage, RankId, RankPos and
 * a RankingStatus.
 */
using Alralin.Modules.Data.Enums;

namespace Alralin.Modules.Data.interfaces
{
    public interface IWinLossRanking
    {
        string UserId { get; }
        string Name { get; }
        int AvatarId { get; }
        int Ap { get; }
        int Win { get; }
        float Percentage { get; }
        int RankId { get; }
        int RankPos { get; }
        RankingStatus Status { get; }
    }
}
