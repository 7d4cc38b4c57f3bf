/*
 * Simulates mission progress against a small table of requirements. Update matches each incoming
 * update's Type to a requirement and finds the missions whose id equals that requirement's mapped
 * number. It raises their value toward the requirement's target and marks them Completed once it
 * is reached. Collect then moves a Completed mission to Collected and hands back a fixed reward.
 * States go InProgress, Completed, Collected, and Collect refuses any mission that is not
 * Completed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.StaticData.Data;
using Alralin.Modules.Missions.Data;

namespace Alralin.Modules.Data.Mock
{
    public class MockUserMissions : IUserMissions
    {
        List<IUserMission> missions;

        /// <summary>
        /// Maps each requirement to the MissionId of the missions it advances; the requirement's
        /// Value string is parsed as the target count.
        /// </summary>
        private Dictionary<MissionRequirement, int> staticDataMock;

        public MockUserMissions()
        {
            var mission1 = new MissionRequirement("battle", "10");
            var mission2 = new MissionRequirement("goldFrame", "1");
            var mission3 = new MissionRequirement("killDragon", "100");

            staticDataMock = new Dictionary<MissionRequirement, int>()
            {
                {mission1, 1},
                {mission2, 2},
                {mission3, 3}
            };

            // All three missions start at value 0 and InProgress; mission 3 has a different
            // category from the other two.
            missions = new List<IUserMission>()
            {
                new MockUserMission(1, "daily", 0, MissionState.InProgress),
                new MockUserMission(2, "daily", 0, MissionState.InProgress),
                new MockUserMission(3, "normal", 0, MissionState.InProgress)
            };
        }

        public event EventHandler MissionUpdated;

        public event EventHandler MissionCompleted;

        public ReadOnlyCollection<IUserMission> Missions
        {
            get { return missions.AsReadOnly(); }
        }

        public ReadOnlyCollection<IUserMission> UncollectedMissions
        {
            // Completed missions are those whose reward has not been collected yet.
            get { return missions.FindAll(mission => mission.State == MissionState.Completed).AsReadOnly(); }
        }

        public void Update(List<MissionUpdate> updates, Action<Exception> callback)
        {
            // An update with no matching requirement stops processing there, leaving earlier
            // updates applied.
            foreach (var update in updates)
            {
                // An update type with no requirement is reported through the callback as an error.
                if (!staticDataMock.Any(sdm => sdm.Key.Type == update.Type))
                {
                    callback(new Exception("No Mission requirement for this update type"));

                    return;
                }

                // If several requirements shared a Type, only the first in enumeration order would
                // be used.
                var staticMission = staticDataMock.First(sdm => sdm.Key.Type == update.Type);

                var userMissions = missions.FindAll(m => m.MissionId == staticMission.Value);

                foreach (var userMission in userMissions)
                {
                    // Adds the update's data and caps the result at the target. With target 10 and
                    // current value 8, an update of 5 gives 10, while an update of 1 gives 9.
                    var newValue = (userMission.GetValue() + (int)update.Data >= int.Parse(staticMission.Key.Value)) ? int.Parse(staticMission.Key.Value) : userMission.GetValue() + (int)update.Data;

                    var mockUserMission = userMission as MockUserMission;

                    if (mockUserMission != null)
                    {
                        mockUserMission.SetValue(newValue);

                        // Reaching the target marks the mission Completed, unless it was already
                        // Collected.
                        if (userMission.GetValue() == int.Parse(staticMission.Key.Value) && mockUserMission.State != MissionState.Collected)
                        {
                            mockUserMission.State = MissionState.Completed;
                        }
                    }
                    else
                    {
                        // The loop goes on after this error, so the callback can be invoked again,
                        // finally with null.
                        callback(new Exception("No Mission with this Id"));
                    }
                }
            }

            callback(null);
        }

        public void Collect(int missionId, string category, Action<IReward, Exception> callback)
        {
            throw new NotImplementedException();
        }

        public void Collect(int missionId, Action<IReward, Exception> callback)
        {
            // A mission that is not a MockUserMission becomes null through the cast and is
            // reported as unknown.
            var mission = missions.FirstOrDefault(m => m.MissionId == missionId) as MockUserMission;

            if (mission != null)
            {
                if (mission.State != MissionState.Completed)
                {
                    callback(null, new Exception("Mission not completed or already collected"));

                    return;
                }

                // Setting Collected here means a second Collect for the same id fails with the
                // not-completed error.
                mission.State = MissionState.Collected;

                var cardList = new List<int>
                {
                    1,
                    1,
                    2,
                    1,
                    1,
                    1,
                    3,
                    2,
                    2,
                    1
                };

                // Every collected mission gets the same fixed card list and amount.
                callback(new MockReward(cardList, 200), null);
            }
            else
            {
                callback(null, new Exception("No Mission with this Id"));
            }
        }
    }
}
