/*
 * Owns the user's missions for the session and sends the server's missions commands. Setup sets
 * state to Waiting and registers a session.set handler. Each new session clears the current
 * missions, removes the mission event handlers and fetches userMissions for GameSettings.UserId.
 * On success it registers the handlers again and starts a coroutine that waits for the static data
 * module to be Ready before building UserMissions and setting state to Ready. Progress and
 * completion events are passed to that UserMissions object, and only integer values are accepted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Missions.Data;
using Alralin.Modules.Reward.Data;
using Alralin.Modules.StaticData;
using Dortario.MageSDK.MageClient;
using Dortario.MageSDK.Utils;
using Dortario.Utils;
using Newtonsoft.Json.Linq;
using Dortario.Utils.ExtensionMethods;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Missions
{
	public class MissionsModule : Module<MissionsModule>
	{
		/// <summary>
		/// Goes from Waiting to Session on each session.set and to Ready once missions are built; a
		/// failed fetch leaves it at Session.
		/// </summary>
		private ModuleState state;

		private Data.UserMissions missions;

		protected override string CommandPrefix
		{
			get { return "missions"; }
		}

		protected override List<string> Commands
		{
			get
			{
				return new List<string>
				{
					"update",
					"collect"
				};
			}
		}

		public ModuleState State
		{
			get { return state; }
		}

		public Alralin.Modules.Data.interfaces.IUserMissions Missions
        {
            get { return missions; }
        } 

        public void Setup(Action<Exception> callback)
		{
			state = ModuleState.Waiting;
            Mage.EventManager.On("session.set", (sender, session) =>
            {
				state = ModuleState.Session;

				// Removing the handlers first means a repeated session.set does not add them a
				// second time when RegisterMessageStream runs again.
				DeregisterMessageStream();

                // missions stays null until the new load finishes, and Missions returns null in
                // the meantime.
                missions = null;
                var ownerConditions = new JObject
				{
					{"userId", new JValue(GameSettings.UserId)}
				};
				
                Mage.Archivist.Get("userMissions", ownerConditions, null, (error, results) =>
				{
					
					if (error != null)
					{
						Log.Error("Mission Error", error);
						return;
					}
					
					RegisterMessageStream();
					// Carrying on with everything else
					var task = new Task(LoadUserMissions(results), false);
					// The coroutine starts after the handlers are registered, so events can arrive
					// before missions is built; those events are logged and dropped.
					task.Start();
				});
            });

			callback(null);
		}

		/// <summary>
		/// Loads the user missions.
		/// This uses a coroutine to make sure the sync is up to date before the user mission is ready
		/// </summary>
		/// <param name="userMissionData"></param>
		/// <returns></returns>
		private IEnumerator LoadUserMissions(JToken userMissionData)
		{
			// Yields on each step; if static data never reaches Ready, missions stays null and
			// state never becomes Ready.
			while (Singleton<StaticDataModule>.Instance.State != ModuleState.Ready)
			{
				yield return null;
			}
			
			missions = new Data.UserMissions(userMissionData);

			state = ModuleState.Ready;
		}

		public void RegisterMessageStream()
		{
			Mage.EventManager.On("mission.progress", ProgressUpdated);
			Mage.EventManager.On("mission.complete", MissionCompleted);
		}

		public void DeregisterMessageStream()
		{
			Mage.EventManager.Off("mission.progress", ProgressUpdated);
			Mage.EventManager.Off("mission.complete", MissionCompleted);
		}

		private void ProgressUpdated(object sender, JToken data)
		{
			if (missions == null)
			{
				Log.Warning("Got mission update event with no missions loaded");
				return;
			}

			var id = data["id"].ToObject<int>();
			var category = data["category"].ToObject<string>();
			// Only an integer value is handled; any other JSON type throws NotSupportedException
			// from inside the event handler.
			var type = data["value"].Type;
			
			switch (type)
			{
				case JTokenType.Integer:
					missions.UpdateUserMission(id, category, data["value"].ToObject<int>());
					break;
				default:
					throw new NotSupportedException("Type not supported in update missions" + type);
			}
		}

		private void MissionCompleted(object sender, JToken data)
		{
			if (missions == null)
			{
				Log.Warning("Got mission update event with no missions loaded");
				return;
			}

			var id = data["id"].ToObject<int>();
			var category = data["category"].ToObject<string>();
			var type = data["value"].Type;

			switch (type)
			{
				case JTokenType.Integer:
					// Same value-type rule as ProgressUpdated, but the mission is marked
					// Completed.
					missions.CompleteUserMission(id, category, data["value"].ToObject<int>());
					break;
				default:
					throw new NotSupportedException("Type not supported in complete missions" + type);
			}
		}

		public void Update(List<MissionUpdate> updates, Action<Exception> callback)
		{
			// JArray.FromObject serialises each MissionUpdate under its JsonProperty names: type,
			// params and data.
			var parameters = new JObject()
				{
					{"updates", JArray.FromObject(updates)}
				};
			Log.Info(string.Format(this + " Command: Update({0})", parameters));
			Command("update", parameters, (error, result) =>
			{
				Log.Debug(string.Format(this + " Command: Update() -> '{0}':'{1}'", result,error));

				// An error goes to the callback unchanged, and a reply with neither an error nor a
				// result is reported as an InvalidQuery failure.
				if (error != null)
				{
					callback(error);
				} 
				else if (result != null)
				{
					callback(null);
				}
				else
				{
					callback(new Exception("InvalidQuery"));
				}
			});

		}

		public void Collect(int missionId, string category, Action<IReward, Exception> callback)
		{
			var parameters = new JObject
			{
				{"missionId", new JValue(missionId)},
				{"category", new JValue(category)}
			};
			Log.Info(this + " Command: Collect({0})", parameters);
			Command("collect", parameters, (error, result) =>
			{
				if (error != null)
				{
					callback(null, error);
					return;
				}

				IReward reward = null;
				try
				{
					// An empty or unparseable result is not an error; the callback then gets a
					// null reward and no exception.
					reward = !result.IsNullOrEmpty() ? result.ToObject<MageReward>() : null;
				}
				catch
				{
					Log.Debug("No reward object");
				}

				callback(reward, null);
			});
		}


		public override string ToString()
		{
			return "[MissionsModule]";
		}
	}
}
