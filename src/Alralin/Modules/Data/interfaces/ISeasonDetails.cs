/*
 * Read-only season record: name, background id, start and end times, CurrentAp, CurrentApRankPos
 * and rewardRankId.
 */
using System;

namespace Alralin.Modules.Data.interfaces
{
    public interface ISeasonDetails
    {
        int BackgroundId { get; }
        string Name { get; }
        int CurrentAp { get; }
        int CurrentApRankPos { get; }
        DateTime StartAt { get; }
        DateTime EndAt { get; }
        int rewardRankId { get; }
    }
}
