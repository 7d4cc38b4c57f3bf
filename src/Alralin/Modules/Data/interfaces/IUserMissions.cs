/*
 * Mission list and the uncollected subset, with MissionUpdated and MissionCompleted events. Update
 * sends a batch of MissionUpdate items; Collect, keyed by mission id and category, returns an
 * IReward through its callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Alralin.Modules.Missions.Data;

namespace Alralin.Modules.Data.interfaces
{
    public interface IUserMissions
    {
        event EventHandler MissionUpdated;
        event EventHandler MissionCompleted;

        ReadOnlyCollection<IUserMission> Missions { get; }
        ReadOnlyCollection<IUserMission> UncollectedMissions { get; }

        void Update(List<MissionUpdate> updates, Action<Exception> callback);
        void Collect(Int32 missionId, string category, Action<IReward, Exception> callback);
    }
}
