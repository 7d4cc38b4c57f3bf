/*
 * Checks mission progress and collection against the user's loaded missions. The test requires
 * that missions exist, sends one update for the "winBattle" requirement, finds the matching
 * non-daily mission, and expects its value to have risen by one and its state to be Completed. It
 * then collects that mission and expects it to be Collected. Each step runs in the previous step's
 * callback, and the first failure goes to the constructor's callback, which logs it.
 */
using System;
using System.Linq;
using Dortario.Utils.Logger;

using Alralin.Modules.Managers;

using Alralin.Modules.Data.interfaces;

using Alralin.Modules.Data.Enums;
using Alralin.Modules.Missions.Data;
using System.Collections.Generic;

namespace Alralin.Modules.Tests
{
	public class TestMissions
	{
		public TestMissions()
		{
			TestLoadMissions((errorCreate) =>
			{
				if (errorCreate != null)
				{
					Log.Error(errorCreate);
					return;
				}
				Log.Debug("[Missions] Test Complete !!!");

			});
		}

		private void TestLoadMissions(Action<Exception> callback)
		{
            // The reference is taken once and read again inside the callbacks, so the later checks
            // see changes only if the manager updates this object in place rather than replacing
            // it.
            IUserMissions userMissions = UserDataManager.Instance.Missions;
            if (userMissions == null)
            {
                callback(new Exception("Missions not initialized"));
                return;
            }
            if (userMissions.Missions.Count == 0)
            {
                callback(new Exception("User has no missions"));
                return;
            }

            string missionName = "winBattle";
            MissionUpdate winBattleMission = new MissionUpdate(missionName);
            winBattleMission.SetData(1);
            // The check expects startValue + 1, so with startValue 0 and SetData(1) the mission
            // must read 1 after the update.
            int startValue = 0;

            UserDataManager.Instance.Missions.Update(new List<MissionUpdate>() { winBattleMission }, (updateException) =>
            {
                if (updateException != null)
                {
                    callback(updateException);
                    return;
                }
                IUserMission userMission = GetNormalMission(userMissions, missionName);
                if (userMission.GetValue() != startValue + 1)
                {
                    callback(new Exception("Mission was not updated correctly"));
                    return;
                }
                if (userMission.State != MissionState.Completed)
                {
                    callback(new Exception("Mission was not completed correctly"));
                    return;
                }
                UserDataManager.Instance.Missions.Collect(userMission.MissionId, userMission.Category, (complete, exception) =>
                {
                    if (exception != null)
                    {
                        callback(exception);
                        return;
                    }

                    // Looked up again by both id and category instead of reusing userMission, so
                    // the state is read from the current list entry.
                    IUserMission itself = userMissions.Missions.FirstOrDefault((mission) => mission.MissionId == userMission.MissionId && mission.Category == userMission.Category);
                    if (itself == null)
                    {
                        callback(new Exception("Mission was not in the users missions"));
                        return;
                    }
                    if (itself.State != MissionState.Collected)
                    {
                        callback(new Exception("Mission was not collected correctly"));
                        return;
                    }

                    callback(null);
                });
            });
        }

        /// <summary>
        /// Returns the first non-daily mission whose static normal-mission definition has a
        /// requirement type equal to name, or null when none matches; daily missions are skipped
        /// before the static lookup.
        /// </summary>
        private IUserMission GetNormalMission(IUserMissions userMissions, string name)
        {
            IUserMission normalUserMission = null;

            foreach(IUserMission mission in userMissions.Missions)
            {
                if (mission.Category == "daily")
                {
                    continue;
                }
                IMissionNormal normalMission = StaticDataManager.Instance.GetMissionNormal(mission.MissionId);
                string missionName = normalMission.Requirement.Type;
                if (missionName == name)
                {
                    normalUserMission = mission;
                    break;
                }
            }

            return normalUserMission;
        }
    }
}
