/*
 * Keeps the client-side list of the user's missions, built once from the server's mission document
 * and then kept current by progress and completion calls. The constructor parses a normal section
 * and a daily section. For normal missions it also checks the static mission table, dropping
 * out-of-window entries that were never started and adding in-progress placeholders for current
 * missions the user has no data for. UpdateUserMission and CompleteUserMission find a mission by
 * id and category, create it if absent, and raise MissionUpdated or MissionCompleted. Update and
 * Collect forward to MissionsModule, and Collect marks the local mission Collected only after the
 * server call succeeds.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Reward.Data;
using Alralin.Modules.StaticData;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Dortario.MageSDK.Utils;
using Dortario.Utils.ExtensionMethods;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Missions.Data
{
    public class UserMissions : IUserMissions
    {
        /// <summary>
        /// Entries are identified by MissionId together with Category, so one id can appear once as
        /// normal and once as daily. Lookups take the first match, so a duplicate pair hides the
        /// later entry.
        /// </summary>
        private readonly System.Collections.Generic.List<IUserMission> missions;

        /// <summary>
        /// This holds DateTime.MinValue only until the constructor reads lastResetAt from the daily
        /// section.
        /// </summary>
        private DateTime dailyMissionLastReset;

        public UserMissions(JToken data)
        {
            missions = new System.Collections.Generic.List<IUserMission>();

            dailyMissionLastReset = DateTime.MinValue;

            ParseUserMissions(data);
        }

        public event EventHandler MissionUpdated;
        public event EventHandler MissionCompleted;

        public ReadOnlyCollection<IUserMission> Missions
        {
            get { return missions.AsReadOnly(); }
        }

        public ReadOnlyCollection<IUserMission> UncollectedMissions
        {
            // Completed means finished but not yet collected; Collect moves a mission on to
            // Collected, which removes it from this list.
            get { return missions.FindAll(mission => mission.State == MissionState.Completed).AsReadOnly(); }
        }

        public DateTime DailyMissionLastReset
        {
            get { return dailyMissionLastReset; }
        }

        private void ParseUserMissions(JToken data)
        {
            // data must contain normal and daily sections; a missing key yields a null token, and
            // the ToObject call on it throws.
            var normalMissionData = data["normal"];
            var normalMissions = normalMissionData.ToObject<System.Collections.Generic.Dictionary<string, MissionData>>();
            
            foreach (var pair in normalMissions)
            {
                // Keys are mission ids as strings, and int.Parse throws on any key that is not a
                // whole number. Normal missions are created without the server's pickup flag.
                var mission = new UserMission(int.Parse(pair.Key), "normal", pair.Value.Value, (MissionState)pair.Value.Status);
                missions.Add(mission);
            }
            
            // Look for new missions injested
            var normalMissionList = Singleton<StaticDataModule>.Instance.NormalMissions;
            foreach (var missionNormal in normalMissionList)
            {
                var mission = missions.FirstOrDefault(m => m.MissionId == missionNormal.Id && m.Category == "normal");

                // Only missions with both StartAt and EndAt set are time-limited; MinValue in
                // either means there is no window. Example: StartAt yesterday and EndAt tomorrow
                // is current and falls through. EndAt yesterday skips the mission and removes the
                // user's entry only if it is NotStarted, so progressed or completed entries stay.
                if (missionNormal.StartAt != DateTime.MinValue && missionNormal.EndAt != DateTime.MinValue)
                {
                    //If:mission should not current
                    if (missionNormal.StartAt > DateTime.Now || missionNormal.EndAt < DateTime.Now)
                    {
                        //But User has mission data with the mission and its status is "Not started" -> Remove that mission
                        if (mission != null && mission.State == MissionState.NotStarted)
                        {
                            missions.Remove(mission);
                        }

                        continue;
                    }
                }

                // A current static mission with no user data is added at value 0 and InProgress.
                if (mission == null)
                {
                    mission = new UserMission(missionNormal.Id, "normal", 0, MissionState.InProgress);
                    missions.Add(mission);
                }
            }   

            // Parse Daily Missions
            var dailyMissionData = data["daily"];
            dailyMissionLastReset = dailyMissionData["lastResetAt"].ToObject<double>().ConvertFromUnixTimestamp();
            var dailyMissions =
                dailyMissionData["missions"].ToObject<System.Collections.Generic.Dictionary<string, MissionData>>();
            // Daily missions are taken as sent, keep their pickup flag, and are not checked
            // against static data.
            foreach (var pair in dailyMissions)
            {
                var mission = new UserMission(int.Parse(pair.Key), "daily", pair.Value.Value,
                    (MissionState) pair.Value.Status, pair.Value.IsPickup);
                missions.Add(mission);
            }
        }

        public void UpdateUserMission(int missionId, string category, int value)
        {
            UpdateUserMission<int>(missionId, category, value);
        }
        public void CompleteUserMission(int missionId, string category, int value)
        {
            CompleteUserMission<int>(missionId, category, value);
        }

        /// <summary>
        /// An unknown id and category pair creates a new InProgress mission. An existing one is set
        /// back to InProgress even if it was Completed or Collected.
        /// </summary>
        private void UpdateUserMission<T>(int missionId, string category, T value)
        {
            var mission = missions.FirstOrDefault(m => m.MissionId == missionId && m.Category == category);
            if (mission == null)
            {
                mission = new UserMission(missionId, category, value, MissionState.InProgress);
                missions.Add(mission);
            }
            else
            {
                mission.State = MissionState.InProgress;
                mission.SetValue(value);
            }

            MissionUpdated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Mirrors UpdateUserMission but sets Completed, which puts the mission into
        /// UncollectedMissions.
        /// </summary>
        private void CompleteUserMission<T>(int missionId, string category, T value)
        {
            var mission = missions.FirstOrDefault(m => m.MissionId == missionId && m.Category == category);
            if (mission == null)
            {
                mission = new UserMission(missionId, category, value, MissionState.Completed);
                missions.Add(mission);
            }
            else
            {
                mission.State = MissionState.Completed;
                mission.SetValue(value);
            }

            MissionCompleted?.Invoke(this, EventArgs.Empty);
        }

        public void Update(System.Collections.Generic.List<MissionUpdate> updates, Action<Exception> callback)
        {
	        // Only forwards the updates to MissionsModule; this list is not changed here.
	        Singleton<MissionsModule>.Instance.Update(updates, callback);
        }

        public void Collect(int missionId, string category, Action<IReward, Exception> callback)
        {
	        Singleton<MissionsModule>.Instance.Collect(missionId, category, (reward, error) =>
	        {
		        if (error != null)
		        {
			        callback(null, error);
			        return;
		        }

		        // The lookup runs after the server call returns, so a reward is passed on only
		        // when the mission also exists locally. Otherwise the callback gets an error even
		        // though the server call succeeded.
		        var mission = Missions.FirstOrDefault(m => m.MissionId == missionId && m.Category == category);
		        if (mission != null)
		        {
			        mission.State = MissionState.Collected;
			        callback(reward, null);
		        }
		        else
		        {
			        callback(null, new Exception("User mission does not exist"));
		        }
	        });
        }
    }
}
